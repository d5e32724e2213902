namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// NetWare SMS version 2 folder OS specific data; its layout is not documented, so nothing of it is read
    /// </summary>
    public class NetwareSMEDirB : OSBaseData
    {
        public NetwareSMEDirB(NTBackupStream Reader)
        {
        }
    }
}
