namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// A corrupt object (CFIL) block
    /// </summary>
    public class CorruptBlock : TapeBlockData
    {
        /// <summary>
        /// Reads the block header and its streams
        /// </summary>
        /// <param name="Reader"></param>
        public CorruptBlock(NTBackupStream Reader)
        {
            ReadData(Reader);
            ReadStreams(Reader);
        }
    }
}
