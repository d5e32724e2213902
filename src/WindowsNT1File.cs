namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 1) file OS specific data; no job reads its fields, so nothing of it is read
    /// </summary>
    public class WindowsNT1File : OSBaseData
    {
        public WindowsNT1File(NTBackupStream Reader)
        {
        }
    }
}
