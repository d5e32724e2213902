namespace PrinoVex.Product.BKFRepair
{
    class EOPadSetBlock :TapeBlockData
    {
        /// <summary>
        /// Reads the block header and its streams
        /// </summary>
        /// <param name="Reader"></param>
        public EOPadSetBlock(NTBackupStream Reader)
        {
            // The header has to be read first, as ReadStreams finds the first stream from
            // StartPosition and OffsetToFirstEvent.
            ReadData(Reader);
            ReadStreams(Reader);
        }
    }
}
