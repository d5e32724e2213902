namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 1) volume OS specific data; no job reads its fields, so nothing of it is read
    /// </summary>
    public class WindowsNT1VolB : OSBaseData
    {
        public WindowsNT1VolB(NTBackupStream Reader)
        {
        }
    }
}
