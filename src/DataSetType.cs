namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Kind of a node in the tree that a scan builds
    /// </summary>
    public enum DataSetType
    {
        Root,
        Set,
        Volume,
        Folder,
        File
    }
}
