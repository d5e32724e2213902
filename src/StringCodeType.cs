namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// String type of a block, as its header gives it
    /// </summary>
    public enum StringCodeType : byte
    {
        ANSI = 1,
        Unicode = 2
    }
}
