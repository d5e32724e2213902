/*
 * Parses the common header that starts each tape block and reads the streams that follow it into
 * Streams. ReadData or ReadData1 must run first, because it records StartPosition and
 * OffsetToFirstEvent and creates a fresh Streams list. ReadStreams, ReadFileStream and
 * ReadVolumeStream then seek to StartPosition + OffsetToFirstEvent and read stream objects until a
 * stop condition. The shared GlobalData.Corrupted flag, set by validStreamMarker, decides whether
 * ReadStreams and ReadFileStream round that position up to a four-byte boundary. ReadStreams may
 * also rewind the reader 500 bytes and records each such position in BKFFile.BackTrackedOffset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PrinoVex.outlook_bkf;

namespace PrinoVex.Product.BKFRepair
{
    public class TapeBlockData
    {
        #region Variables

        public delegate void OnPercentDone(NTBackupStream Reader);
        public event OnPercentDone PercentDone;

        public byte Reserved5;
        public byte OSVersion;
        public uint ControlBlock;
        public uint Reserved4;
        public ushort ReservedMBC;
        public ushort Reserved1;
        public ushort Reserved2;
        public ushort Reserved3;
        public ushort OffsetToFirstEvent;
        public ushort HeaderChecksum;
        /// <summary>
        /// Reader position where the header began; every stream reader adds OffsetToFirstEvent to
        /// it to find the first stream.
        /// </summary>
        public long StartPosition;
        public UInt64 DisplayableSize;
        public UInt64 FormatLogicalAddress;
        public OSData OSID = new OSData();
        public OSBaseData OsSpecificData = null;
        public StringCodeType StringType;
        public BlockAttributes Attributes;
        public DataSetBlockType BlockType;
        public List<NTBackupDataStream> Streams;
        #endregion

        #region Constructors
        /// <summary>
        /// Empty Constructor
        /// </summary>
        public TapeBlockData ()
        {
        }
        /// <summary>
        /// Parameterised Constructor
        /// </summary>
        /// <param name="Reader"></param>
        public TapeBlockData ( NTBackupStream Reader )
        {
            ReadData(Reader); 
        }
        /// <summary>
        /// Assign the streams
        /// </summary>
        /// <param name="Reader"></param>
        protected void ReadData(NTBackupStream Reader)
        {
            try
            {
                StartPosition = Reader.BaseStream.Position;
                // A new list on each call, so streams from an earlier read of this object are
                // dropped.
                Streams = new List<NTBackupDataStream>();
                BlockType = (DataSetBlockType)Reader.ReadUInt32();
                Attributes = (BlockAttributes)Reader.ReadUInt32();
                OffsetToFirstEvent = Reader.ReadUInt16();
                OSID = (OSData)Reader.ReadByte();
                OSVersion = Reader.ReadByte();
                DisplayableSize = Reader.ReadUInt64();
                FormatLogicalAddress = Reader.ReadUInt64();
                ReservedMBC = Reader.ReadUInt16();
                Reserved1 = Reader.ReadUInt16();
                Reserved2 = Reader.ReadUInt16();
                Reserved3 = Reader.ReadUInt16();
                ControlBlock = Reader.ReadUInt32();
                Reserved4 = Reader.ReadUInt32();
                // The OS-specific part is read by the reader itself from the block start, OS id,
                // version and block type, between the fixed fields and the string type byte.
                OsSpecificData = Reader.ReadOsSpecificData(StartPosition, OSID, OSVersion, BlockType);
                StringType = (StringCodeType)Reader.ReadByte();
                Reserved5 = Reader.ReadByte();
                HeaderChecksum = Reader.ReadUInt16();
                // 4 * 1024 * 1024, scaled by another 1024 * 1024 below, gives 4 * 2^40 bytes; a
                // DisplayableSize above that, or above Int64.MaxValue, is reset to 0 rather than
                // failing the read.
                ulong tapeMaximumSize = ((ulong)4 * 1024 * 1024);
                if (DisplayableSize > Int64.MaxValue || DisplayableSize > (tapeMaximumSize * 1024 * 1024))
                {
                    DisplayableSize = 0;
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
            return;
        }
        /// <summary>
        /// Assign the streams
        /// </summary>
        /// <param name="Reader"></param>
        internal void ReadData1(NTBackupStream Reader)
        {
            try
            {
                StartPosition = Reader.BaseStream.Position;
                Streams = new List<NTBackupDataStream>();
                BlockType = (DataSetBlockType)Reader.ReadUInt32();
                Attributes = (BlockAttributes)Reader.ReadUInt32();
                OffsetToFirstEvent = Reader.ReadUInt16();
                OSID = (OSData)Reader.ReadByte();
                OSVersion = Reader.ReadByte();
                DisplayableSize = Reader.ReadUInt64();
                FormatLogicalAddress = Reader.ReadUInt64();
                ReservedMBC = Reader.ReadUInt16();
                Reserved1 = Reader.ReadUInt16();
                Reserved2 = Reader.ReadUInt16();
                Reserved3 = Reader.ReadUInt16();
                ControlBlock = Reader.ReadUInt32();
                Reserved4 = Reader.ReadUInt32();
                OsSpecificData = Reader.ReadOsSpecificData(StartPosition, OSID, OSVersion, BlockType);
                StringType = (StringCodeType)Reader.ReadByte();
                Reserved5 = Reader.ReadByte();
                HeaderChecksum = Reader.ReadUInt16();
                // Unlike ReadData, an out-of-range size is an error here: anything above 3 * 2^40
                // throws, and the catch passes the exception on to the caller.
                if (DisplayableSize > ((ulong)3 * 1024 * 1024 * 1024 * 1024))
                {
                    throw new Exception();
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Peeks at the four bytes at p_offset and leaves the reader there. GlobalData.Corrupted
        /// becomes true when they are one of the listed stream IDs and false otherwise, so callers
        /// start at the unpadded offset only when a known stream ID already begins there.
        /// </summary>
        private void validStreamMarker(NTBackupStream Reader,long p_offset)
        {
            Reader.BaseStream.Seek(p_offset,System.IO.SeekOrigin.Begin);
            StreamType streamtype=(StreamType)Reader.ReadUInt32();
            Reader.BaseStream.Seek(-4,System.IO.SeekOrigin.Current);



            if((streamtype != StreamType.ADAT) && (streamtype != StreamType.NACL) 
                && (streamtype != StreamType.NTEA) && (streamtype != StreamType.NTED) 
                &&(streamtype != StreamType.NTOI) && (streamtype != StreamType.NTPR)
                &&(streamtype!= StreamType.NTQU) && (streamtype != StreamType.NTRP) 
                && (streamtype != StreamType.SPAD) && (streamtype != StreamType.SPAR) 
                && (streamtype != StreamType.PNAM) && (streamtype != StreamType.FNAM) 
                && (streamtype != StreamType.CSUM) && (streamtype != StreamType.CRPT) 
                && (streamtype != StreamType.TSMP) && (streamtype != StreamType.TFDD) 
                && (streamtype != StreamType.MAP2) && (streamtype != StreamType.FDD2) 
                && (streamtype != StreamType.CPAD) && (streamtype != StreamType.STAN) )
            {
                GlobalData.Corrupted = false;
            }
            else
                GlobalData.Corrupted = true;

        }
       
        /// <summary>
        /// Read all the Streams in that particular Block.
        /// </summary>
        /// <param name="Reader"></param>
        protected void ReadStreams(NTBackupStream Reader)
        {
            try
            {
                // Example: StartPosition 1000 and OffsetToFirstEvent 90 give offset 1090; 1090 % 4
                // is 2, so pad is 2 and the aligned start is 1092. An offset already on a boundary
                // gives pad 0 because of the outer % 4.
                long offset = OffsetToFirstEvent + StartPosition;
                validStreamMarker(Reader, offset);
                long pad = (4 - offset % 4) % 4;
                if (!GlobalData.Corrupted)
                    Reader.BaseStream.Seek(offset + pad, SeekOrigin.Begin);
                else
                    Reader.BaseStream.Seek(offset, SeekOrigin.Begin);

                string StreamType = "";
                do
                {
                    // Tested against the ID from the previous pass, which is empty on the first
                    // pass, so the first stream is always read and a stop comes one stream after a
                    // block-type ID.
                    bool Proceed = CheckStreamtype(StreamType);
                    NTBackupDataStream stream = new NTBackupDataStream(Reader);
                    StreamType = stream.Header.StreamID;
                    // An ID holding two NUL characters counts as no stream: the reader returns to
                    // the unpadded first-event offset and the stream is not added.
                    if (StreamType.Contains("\0\0"))
                    {
                        Reader.BaseStream.Position = offset;
                        break;
                    }
                    Streams.Add(stream);

                    if (Proceed)
                    {
                        if (stream.Header != null)
                        {
                            // When the stream after a block-type ID is itself FILE, SSET, VOLB or
                            // DIRB, the reader steps back 500 bytes unless that target is already
                            // in BKFFile.BackTrackedOffset, so each position is rewound to at most
                            // once; the loop ends either way.
                            if (StreamType == "FILE" || StreamType == "SSET" || StreamType == "VOLB" || StreamType == "DIRB")
                            {
                                if (!BKFFile.BackTrackedOffset.Contains(Reader.BaseStream.Position - 500))
                                {

                                    Reader.BaseStream.Seek(-500, SeekOrigin.Current);
                                    BKFFile.BackTrackedOffset.Add(Reader.BaseStream.Position);
                                }
                            }
                        }
                        break;
                    }
                } while (StreamType != "SPAD" && StreamType != "");
            }
            catch (System.Exception e)
            {
                throw e;
            }
            return;
        }
        /// <summary>
        /// Check for Data Block is it equal to any of the Streamtype.
        /// </summary>
        /// <param name="StreamType"></param>
        /// <returns></returns>
        private bool CheckStreamtype(string StreamType)
        {
            // True for the nine IDs that end a stream walk, SSET, VOLB, DIRB, FILE, CFIL, ESPB,
            // EOTM, SFMB and SPAD; any other ID, including the empty string, gives false.
            switch (StreamType)
            {
                case "SSET":
                    return true;
                case "VOLB":
                    return true;
                case "DIRB":
                    return true;
                case "FILE":
                    return true;
                case "CFIL":
                    return true;
                case "ESPB":
                    return true;
                case "EOTM":
                    return true;
                case "SFMB":
                    return true;
                case "SPAD":
                    return true;
                default:
                    return false;
            }

        }
        /// <summary>
        /// Seeks to the end of the underlying stream, leaving nothing further to read from this
        /// reader.
        /// </summary>
        public void MoveToNextBlock(NTBackupStream Reader)
        {
            Reader.BaseStream.Seek(0, SeekOrigin.End);
        }
        /// <summary>
        /// Read Streams inorder to get file data
        /// </summary>
        /// <param name="Reader"></param>
        /// <param name="TargetPath"></param>
        /// <param name="FileName"></param>
        protected void ReadFileStream(NTBackupStream Reader, string TargetPath, string FileName, PrinoVex.Product.BKFRepair.TapesSection.OnSave FileSave)
        {
            // Since validStreamMarker is not called here, whatever GlobalData.Corrupted value was
            // last set chooses between the padded and unpadded start.
            long offset = OffsetToFirstEvent + StartPosition;
            long pad = (4 - offset % 4) % 4;
            if (!GlobalData.Corrupted)
                Reader.BaseStream.Seek(offset + pad, SeekOrigin.Begin);
            else
                Reader.BaseStream.Seek(offset, SeekOrigin.Begin);

            string StreamType = "";
            do
            {
                // Any exception while reading a file stream ends the walk quietly, keeping the
                // streams added so far.
                try
                {
                    NTBackupFileDataStream stream = new NTBackupFileDataStream(Reader, TargetPath, FileName);
                    stream_PercentDone(Reader);
                    StreamType = stream.Header.StreamID;
                    Streams.Add(stream);
                    // Here the current stream's own ID is tested, so the walk stops right after
                    // adding the first stream whose ID is a block type name or SPAD.
                    bool Proceed = CheckStreamtype(StreamType);
                    if (Proceed)
                    {
                        break;
                    }
                }
                catch (Exception) { break; }
            } while (StreamType != "SPAD" && StreamType != "");
        }

        private void stream_PercentDone(NTBackupStream Reader)
        {
            if (PercentDone != null)
            {
            }
        }
        /// <summary>
        /// Read Volume Stream
        /// </summary>
        /// <param name="Reader"></param>
        protected void ReadVolumeStream(NTBackupStream Reader)
        {
            // Always rounds up to a four-byte boundary, ignoring GlobalData.Corrupted, and has no
            // catch, so a read failure reaches the caller.
            long offset = OffsetToFirstEvent + StartPosition;
            long pad = (4 - offset % 4) % 4;
            Reader.BaseStream.Seek(offset + pad, SeekOrigin.Begin);
            string StreamType = "";
            do
            {
                NTBackupVolumeDataStream stream = new NTBackupVolumeDataStream(Reader);
                StreamType = stream.Header.StreamID;
                Streams.Add(stream);
                bool Proceed = CheckStreamtype(StreamType);
                if (Proceed)
                {
                    break;
                }
            } while (StreamType != "SPAD" && StreamType != "");
        }
        #endregion
    }
}
