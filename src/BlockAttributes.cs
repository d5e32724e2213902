namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Attribute bits of the common block header
    /// </summary>
    [System.Flags]
    public enum BlockAttributes : uint
    {
    }
}
