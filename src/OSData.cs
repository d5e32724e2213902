namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Operating system that wrote a block, as its header gives it
    /// </summary>
    public enum OSData : byte
    {
        NetWare = 1,
        NetWare_SMS = 13,
        Windows_NT = 14,
        OS_2 = 25,
        Windows_95 = 26,
        Macintosh = 27
    }
}
