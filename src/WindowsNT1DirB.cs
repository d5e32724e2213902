namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 1) folder OS specific data; no job reads its fields, so nothing of it is read
    /// </summary>
    public class WindowsNT1DirB : OSBaseData
    {
        public WindowsNT1DirB(NTBackupStream Reader)
        {
        }
    }
}
