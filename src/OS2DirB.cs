namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// OS/2 folder OS specific data; its layout is not documented, so nothing of it is read
    /// </summary>
    public class OS2DirB : OSBaseData
    {
        public OS2DirB(NTBackupStream Reader)
        {
        }
    }
}
