using System;

namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// The tape header (TAPE) block that starts a BKF file
    /// </summary>
    public class HeaderDescriptorBlock : TapeBlockData
    {
        public string MediaName;
        public DateTime MediaDate;

        /// <summary>
        /// Reads the block header, the media name and date, and its streams
        /// </summary>
        /// <param name="Reader"></param>
        public HeaderDescriptorBlock(NTBackupStream Reader)
        {
            ReadData(Reader);
            // media family id, attributes, sequence, password algorithm, soft filemark size and
            // catalog type
            Reader.ReadBytes(16);
            MediaName = Reader.ReadString(StartPosition, StringType);
            // media description, media password and software name addresses, format logical
            // block size and vendor id
            Reader.ReadBytes(16);
            MediaDate = Reader.ReadDate();
            ReadStreams(Reader);
        }
    }
}
