namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 0) file OS specific data; nothing uses its fields, so none of them are read
    /// </summary>
    public class WindowsNT0File : OSBaseData
    {
        public WindowsNT0File(NTBackupStream Reader)
        {
        }
    }
}
