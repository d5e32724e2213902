namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// NetWare SMS file OS specific data; its layout is not documented, so nothing of it is read
    /// </summary>
    public class NetwareSMSFile : OSBaseData
    {
        public NetwareSMSFile(NTBackupStream Reader)
        {
        }
    }
}
