namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 0) OS specific data of a file
    /// </summary>
    public class WindowsNT0File : OSBaseData
    {
        public uint FileAttributes;
        public ushort ShortNameOffset;
        public ushort ShortNameSize;
        public ushort LinkFlag;

        public WindowsNT0File(NTBackupStream Reader)
        {
            FileAttributes = Reader.ReadUInt32();
            ShortNameOffset = Reader.ReadUInt16();
            ShortNameSize = Reader.ReadUInt16();
            LinkFlag = Reader.ReadUInt16();
        }
    }
}
