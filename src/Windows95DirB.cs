namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows 95 folder OS specific data; its layout is not documented, so nothing of it is read
    /// </summary>
    public class Windows95DirB : OSBaseData
    {
        public Windows95DirB(NTBackupStream Reader)
        {
        }
    }
}
