namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 0) folder OS specific data; nothing uses its fields, so none of them are read
    /// </summary>
    public class WindowsNT0DirB : OSBaseData
    {
        public WindowsNT0DirB(NTBackupStream Reader)
        {
        }
    }
}
