namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows 95 file OS specific data; its layout is not documented, so nothing of it is read
    /// </summary>
    public class Windows95File : OSBaseData
    {
        public Windows95File(NTBackupStream Reader)
        {
        }
    }
}
