namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// NetWare folder OS specific data; its layout is not documented, so nothing of it is read
    /// </summary>
    public class NetwareDirB : OSBaseData
    {
        public NetwareDirB(NTBackupStream Reader)
        {
        }
    }
}
