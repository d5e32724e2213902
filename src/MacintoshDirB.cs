namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Macintosh folder OS specific data; its layout is not documented, so nothing of it is read
    /// </summary>
    public class MacintoshDirB : OSBaseData
    {
        public MacintoshDirB(NTBackupStream Reader)
        {
        }
    }
}
