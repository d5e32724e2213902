namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 0) folder OS specific data; no job reads its fields, so nothing of it is read
    /// </summary>
    public class WindowsNT0DirB : OSBaseData
    {
        public WindowsNT0DirB(NTBackupStream Reader)
        {
        }
    }
}
