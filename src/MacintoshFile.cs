namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Macintosh file OS specific data; its layout is not documented, so nothing of it is read
    /// </summary>
    public class MacintoshFile : OSBaseData
    {
        public MacintoshFile(NTBackupStream Reader)
        {
        }
    }
}
