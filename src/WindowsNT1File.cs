namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 1) OS specific data of a file: the same layout as version 0
    /// </summary>
    public class WindowsNT1File : WindowsNT0File
    {
        public WindowsNT1File(NTBackupStream Reader) : base(Reader)
        {
        }
    }
}
