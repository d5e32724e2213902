namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// OS/2 file OS specific data; its layout is not documented, so nothing of it is read
    /// </summary>
    public class OS2File : OSBaseData
    {
        public OS2File(NTBackupStream Reader)
        {
        }
    }
}
