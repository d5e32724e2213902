namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 0) OS specific data of a folder
    /// </summary>
    public class WindowsNT0DirB : OSBaseData
    {
        public uint DirectoryAttributes;

        public WindowsNT0DirB(NTBackupStream Reader)
        {
            DirectoryAttributes = Reader.ReadUInt32();
        }
    }
}
