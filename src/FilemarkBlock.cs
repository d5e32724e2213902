/*
 * Reads a filemark block: the common header through ReadData, two entry counts, then a table of
 * filemark addresses, of which only the used entries are kept.
 */
using System;

namespace PrinoVex.Product.BKFRepair
{
    class FilemarkBlock : TapeBlockData
    {

        public uint NumberOfFilemarkEntries;
        public uint FilemarkEntriesUsed;
        public UInt32[] PBAofPreviousFilemarksArray;
        /// <summary>
        /// Reads the block header and the filemark entries
        /// </summary> 
        /// <param name="Reader"></param>
        public FilemarkBlock(NTBackupStream Reader)
        {
            ReadData(Reader);
            NumberOfFilemarkEntries = Reader.ReadUInt32();
            FilemarkEntriesUsed = Reader.ReadUInt32();
            // Each entry is four bytes, so a declared count larger than what remains in the stream
            // throws before the array is allocated.
            long remainingEntries = (Reader.BaseStream.Length - Reader.BaseStream.Position) / 4;
            if (NumberOfFilemarkEntries > remainingEntries)
                throw new System.IO.EndOfStreamException();
            // Example: 5 entries with 3 used gives an array of 3; all 5 values are read to move
            // past the table, but only the first 3 are stored.
            PBAofPreviousFilemarksArray = new uint[Math.Min(FilemarkEntriesUsed, NumberOfFilemarkEntries)];
            for (uint i = 0; i < NumberOfFilemarkEntries; i++)
            {
                uint id = Reader.ReadUInt32();
                if (i < FilemarkEntriesUsed)
                    PBAofPreviousFilemarksArray.SetValue(id, i);
            }



        }
    }
}
