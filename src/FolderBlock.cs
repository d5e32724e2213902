namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// A folder (DIRB) block
    /// </summary>
    public class FolderBlock : TapeBlockData
    {
        public EDIRBAttributes DIRBAttributes;
        /// <summary>
        /// The path from the volume root, with NUL for each separator and at the end
        /// </summary>
        public string DirectoryName;

        /// <summary>
        /// Reads the block header, the folder's attributes and name, and its streams
        /// </summary>
        /// <param name="Reader"></param>
        public FolderBlock(NTBackupStream Reader)
        {
            ReadData(Reader);
            ReadFolderData(Reader);
            ReadStreams(Reader);
        }
        /// <summary>
        /// Checks that a folder block parses: the header through ReadData1 and the folder's
        /// fields; the streams are not read
        /// </summary>
        /// <param name="Reader"></param>
        /// <param name="p_Version">only selects this overload</param>
        public FolderBlock(NTBackupStream Reader, int p_Version)
        {
            ReadData1(Reader);
            ReadFolderData(Reader);
        }

        private void ReadFolderData(NTBackupStream Reader)
        {
            DIRBAttributes = (EDIRBAttributes)Reader.ReadUInt32();
            // last modification, creation, backup and last access dates, directory id
            Reader.ReadBytes(24);
            DirectoryName = Reader.ReadString(StartPosition, StringType);
        }
    }
}
