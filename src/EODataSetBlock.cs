namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// The end of a backup set (ESET) block
    /// </summary>
    public class EODataSetBlock : TapeBlockData
    {
        /// <summary>
        /// Reads the block header and its streams
        /// </summary>
        /// <param name="Reader"></param>
        public EODataSetBlock(NTBackupStream Reader)
        {
            ReadData(Reader);
            ReadStreams(Reader);
        }
    }
}
