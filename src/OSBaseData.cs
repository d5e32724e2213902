namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Operating system specific data of a block; this base holds none, and is what a block
    /// whose OS layout is not known gets
    /// </summary>
    public class OSBaseData
    {
    }
}
