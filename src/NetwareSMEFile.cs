namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// NetWare SMS version 2 file OS specific data; its layout is not documented, so nothing of it is read
    /// </summary>
    public class NetwareSMEFile : OSBaseData
    {
        public NetwareSMEFile(NTBackupStream Reader)
        {
        }
    }
}
