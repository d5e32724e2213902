using System;
using System.IO;

namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// One data stream of a block: its header, and the bytes of a path (PNAM) or file name (FNAM)
    /// stream. The data of other streams is skipped, not loaded.
    /// </summary>
    public class NTBackupDataStream
    {
        #region Nested Types
        /// <summary>
        /// The 22-byte header that comes before each stream's data
        /// </summary>
        public class BackupStreamHeader
        {
            public string StreamID;
            public UInt64 StreamLength;

            /// <summary>
            /// Reads the header at the reader's position
            /// </summary>
            /// <param name="Reader"></param>
            public BackupStreamHeader(NTBackupStream Reader)
            {
                StreamID = Reader.ReadFixedSizeString(4, StringCodeType.ANSI);
                // file system attributes and media format attributes
                Reader.ReadUInt32();
                StreamLength = Reader.ReadUInt64();
                // encryption algorithm, compression algorithm and checksum
                Reader.ReadBytes(6);
            }
        }
        #endregion

        #region Variables
        public BackupStreamHeader Header;
        public byte[] Data;
        #endregion

        #region Constructors
        /// <summary>
        /// Empty Constructor, for the streams that read their data themselves
        /// </summary>
        protected NTBackupDataStream()
        {
        }
        /// <summary>
        /// Reads the stream at the reader's position and leaves it at the next stream
        /// </summary>
        /// <param name="Reader"></param>
        public NTBackupDataStream(NTBackupStream Reader)
        {
            Header = Reader.ReadStreamHeader();
            if (Header.StreamID == "PNAM" || Header.StreamID == "FNAM")
                Data = Reader.ReadBytes((int)Header.StreamLength);
            else
                Reader.BaseStream.Seek((long)Header.StreamLength, SeekOrigin.Current);
            SkipAlignment(Reader);
        }
        #endregion

        /// <summary>
        /// Moves the reader to the next 4-byte boundary, where the next stream header starts
        /// </summary>
        /// <param name="Reader"></param>
        protected void SkipAlignment(NTBackupStream Reader)
        {
            Reader.BaseStream.Seek((4 - Reader.BaseStream.Position % 4) % 4, SeekOrigin.Current);
        }
    }
}
