namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// The start of a backup set (SSET) block
    /// </summary>
    public class BODataSetBlock : TapeBlockData
    {
        public ushort DataSetNumber;
        public string DataSetName;
        public string UserName;

        /// <summary>
        /// Reads the block header, the set's number, name and user, and its streams
        /// </summary>
        /// <param name="Reader"></param>
        public BODataSetBlock(NTBackupStream Reader)
        {
            ReadData(Reader);
            ReadSetData(Reader);
            ReadStreams(Reader);
        }
        /// <summary>
        /// Checks that a set block parses: the header through ReadData1 and the set's fields; the
        /// streams are not read
        /// </summary>
        /// <param name="Reader"></param>
        /// <param name="p_Version">only selects this overload</param>
        public BODataSetBlock(NTBackupStream Reader, int p_Version)
        {
            ReadData1(Reader);
            ReadSetData(Reader);
        }

        private void ReadSetData(NTBackupStream Reader)
        {
            // attributes, password algorithm, compression algorithm and vendor id
            Reader.ReadBytes(10);
            DataSetNumber = Reader.ReadUInt16();
            DataSetName = Reader.ReadString(StartPosition, StringType);
            // description and password addresses
            Reader.ReadBytes(8);
            UserName = Reader.ReadString(StartPosition, StringType);
        }
    }
}
