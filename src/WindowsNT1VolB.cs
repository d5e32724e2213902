namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Windows NT (version 1) OS specific data of a volume
    /// </summary>
    public class WindowsNT1VolB : OSBaseData
    {
        public uint FileSystemFlags;
        public uint BackupSetAttributes;

        public WindowsNT1VolB(NTBackupStream Reader)
        {
            FileSystemFlags = Reader.ReadUInt32();
            BackupSetAttributes = Reader.ReadUInt32();
        }
    }
}
