namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 1) file OS specific data; nothing uses its fields, so none of them are read
    /// </summary>
    public class WindowsNT1File : OSBaseData
    {
        public WindowsNT1File(NTBackupStream Reader)
        {
        }
    }
}
