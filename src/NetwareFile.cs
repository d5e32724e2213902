namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// NetWare file OS specific data; its layout is not documented, so nothing of it is read
    /// </summary>
    public class NetwareFile : OSBaseData
    {
        public NetwareFile(NTBackupStream Reader)
        {
        }
    }
}
