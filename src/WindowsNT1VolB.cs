namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 1) volume OS specific data; nothing uses its fields, so none of them are read
    /// </summary>
    public class WindowsNT1VolB : OSBaseData
    {
        public WindowsNT1VolB(NTBackupStream Reader)
        {
        }
    }
}
