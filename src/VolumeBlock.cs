namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// A volume (VOLB) block
    /// </summary>
    public class VolumeBlock : TapeBlockData
    {
        public string DeviceName;

        /// <summary>
        /// Reads the block header, the device name, and its streams
        /// </summary>
        /// <param name="Reader"></param>
        public VolumeBlock(NTBackupStream Reader)
        {
            ReadData(Reader);
            ReadVolumeData(Reader);
            ReadStreams(Reader);
        }
        /// <summary>
        /// Checks that a volume block parses: the header through ReadData1 and the device name;
        /// the streams are not read
        /// </summary>
        /// <param name="Reader"></param>
        /// <param name="p_Version">only selects this overload</param>
        public VolumeBlock(NTBackupStream Reader, int p_Version)
        {
            ReadData1(Reader);
            ReadVolumeData(Reader);
        }
        /// <summary>
        /// Reads the block header, the device name, and its streams as volume data streams
        /// </summary>
        /// <param name="Reader"></param>
        /// <param name="p_VolumeStreams">only selects this overload</param>
        public VolumeBlock(NTBackupStream Reader, bool p_VolumeStreams)
        {
            ReadData(Reader);
            ReadVolumeData(Reader);
            ReadVolumeStream(Reader);
        }

        private void ReadVolumeData(NTBackupStream Reader)
        {
            // attributes
            Reader.ReadUInt32();
            DeviceName = Reader.ReadString(StartPosition, StringType);
        }
    }
}
