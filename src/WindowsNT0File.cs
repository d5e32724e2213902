namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 0) file OS specific data; no job reads its fields, so nothing of it is read
    /// </summary>
    public class WindowsNT0File : OSBaseData
    {
        public WindowsNT0File(NTBackupStream Reader)
        {
        }
    }
}
