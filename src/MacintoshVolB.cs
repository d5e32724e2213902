namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Macintosh volume OS specific data; its layout is not documented, so nothing of it is read
    /// </summary>
    public class MacintoshVolB : OSBaseData
    {
        public MacintoshVolB(NTBackupStream Reader)
        {
        }
    }
}
