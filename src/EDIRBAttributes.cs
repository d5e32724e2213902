namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Attribute bits of a folder (DIRB) block
    /// </summary>
    [System.Flags]
    public enum EDIRBAttributes : uint
    {
        DIRB_PATH_IN_STREAM_BIT = 0x20000
    }
}
