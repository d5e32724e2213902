using System;

namespace PrinoVex.Product.BKFRepair
{
    public class EOFTapeMarkerBlock : TapeBlockData
    {
        public UInt64 LastESETPBA;    
        /// <summary>
        /// Reads the end of tape marker block and its streams
        /// </summary>
        /// <param name="Reader"></param>
        public EOFTapeMarkerBlock(NTBackupStream Reader)
        {
            ReadData(Reader);
            // The last ESET address comes straight after the fixed header and before the streams,
            // so this read must stay between the two calls.
            LastESETPBA=Reader.ReadUInt64();
            ReadStreams(Reader);
        }
    }
}
