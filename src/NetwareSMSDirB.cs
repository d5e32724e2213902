namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// NetWare SMS folder OS specific data; its layout is not documented, so nothing of it is read
    /// </summary>
    public class NetwareSMSDirB : OSBaseData
    {
        public NetwareSMSDirB(NTBackupStream Reader)
        {
        }
    }
}
