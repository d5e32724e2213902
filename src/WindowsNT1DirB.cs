namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 1) folder OS specific data; nothing uses its fields, so none of them are read
    /// </summary>
    public class WindowsNT1DirB : OSBaseData
    {
        public WindowsNT1DirB(NTBackupStream Reader)
        {
        }
    }
}
