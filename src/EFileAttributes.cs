namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Attribute bits of a file (FILE) block
    /// </summary>
    [System.Flags]
    public enum EFileAttributes : uint
    {
        FILE_READ_ONLY_BIT = 0x100,
        FILE_HIDDEN_BIT = 0x200,
        FILE_SYSTEM_BIT = 0x400,
        FILE_MODIFIED_BIT = 0x800,
        FILE_IN_USE_BIT = 0x10000,
        FILE_NAME_IN_STREAM_BIT = 0x20000,
        FILE_CORRUPT_BIT = 0x40000
    }
}
