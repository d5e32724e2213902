namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 1) OS specific data of a folder
    /// </summary>
    public class WindowsNT1DirB : OSBaseData
    {
        public uint DirectoryAttributes;
        public ushort ShortNameOffset;
        public ushort ShortNameSize;

        public WindowsNT1DirB(NTBackupStream Reader)
        {
            DirectoryAttributes = Reader.ReadUInt32();
            ShortNameOffset = Reader.ReadUInt16();
            ShortNameSize = Reader.ReadUInt16();
        }
    }
}
