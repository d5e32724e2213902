/*
 * Checks NTBackupStream against blocks built by Mtf. It covers ReadDBLK over each block type and
 * the position it leaves, PeekNextBlockType finding a tag after damaged bytes, and ReadDate's
 * packed form. It also covers the limits that make the reader refuse a string, a filemark count or
 * a size. Tests that peek reset GlobalData's static flags first, so Corrupted reflects only their
 * own reads.
 */
using System;
using System.IO;
using System.Text;
using PrinoVex.outlook_bkf;
using Xunit;

namespace PrinoVex.Product.BKFRepair.Tests
{
    /// <summary>
    /// The reader as a library and the rules the scans rest on
    /// </summary>
    public class ReaderTests
    {
        /// <summary>
        /// Gives a block another type tag while keeping its layout, so 2CWC, 2CCC and ETED blocks
        /// are read with file and volume fields.
        /// </summary>
        private static byte[] Retype(byte[] Block, string Type)
        {
            byte[] Copy = (byte[])Block.Clone();
            Encoding.ASCII.GetBytes(Type).CopyTo(Copy, 0);
            return Copy;
        }

        /// <summary>
        /// Packs the values as consecutive 4-byte fields, for fixed fields such as SFMB's.
        /// </summary>
        private static byte[] UInts(params uint[] Values)
        {
            byte[] Bytes = new byte[Values.Length * 4];
            for (int i = 0; i < Values.Length; i++)
                BitConverter.GetBytes(Values[i]).CopyTo(Bytes, i * 4);
            return Bytes;
        }

        [Fact]
        public void ReadDBLK_ReadsEveryBlockTypeWithItsFields()
        {
            byte[] Tape = Mtf.Block("TAPE", Mtf.Join(new byte[16], Mtf.At(0), Mtf.At(1), new byte[8], new byte[4], Mtf.When, new byte[1]), new string[] { "Weekly backup", "" }, new byte[0], 0);
            byte[] File = Mtf.File("a.txt", Encoding.ASCII.GetBytes("abc"));
            NTBackupStream Reader = Mtf.Open(Tape, Mtf.Set(3, "Set 3"), Mtf.Volume("C:"), Mtf.Folder("Docs\0"), File, Retype(File, "2CWC"), Retype(File, "2CCC"),
                Mtf.Block("CFIL", new byte[18], new string[0], new byte[0], 0), Mtf.Block("ESPB", new byte[0], new string[0], new byte[0], 0),
                Mtf.Block("ESET", new byte[28], new string[0], new byte[0], 0), Mtf.Block("EOTM", new byte[8], new string[0], new byte[0], 0),
                Mtf.Block("SFMB", UInts(3, 1, 0x1111, 0x2222, 0x3333), new string[0], new byte[0], 0));

            HeaderDescriptorBlock Header = (HeaderDescriptorBlock)Reader.ReadDBLK();
            Assert.Equal("Weekly backup", Header.MediaName);
            Assert.Equal(new DateTime(2006, 5, 17, 14, 30, 12), Header.MediaDate);
            BODataSetBlock Set = (BODataSetBlock)Reader.ReadDBLK();
            Assert.Equal(new object[] { (ushort)3, "Set 3", "tester" }, new object[] { Set.DataSetNumber, Set.DataSetName, Set.UserName });
            // VOLB, DIRB and FILE carry Windows NT OS data: the string type after it must still be read
            VolumeBlock Volume = (VolumeBlock)Reader.ReadDBLK();
            Assert.Equal(StringCodeType.Unicode, Volume.StringType);
            Assert.Equal("C:", Volume.DeviceName);
            Assert.Equal("Docs\0", ((FolderBlock)Reader.ReadDBLK()).DirectoryName);
            FileBlock FileData = (FileBlock)Reader.ReadDBLK();
            // Five 1024-byte blocks lie before this point, so 5120 shows that ReadDBLK consumed
            // the file's STAN and SPAD streams, not just its header.
            Assert.Equal(new object[] { "a.txt", 3UL, new DateTime(2006, 5, 17, 14, 30, 12), 5120L }, new object[] { FileData.FileName, FileData.DisplayableSize, FileData.LastModificationDate, Reader.BaseStream.Position });
            Assert.Equal("a.txt", ((FileBlock)Reader.ReadDBLK()).FileName);
            Assert.Equal("a.txt", ((FileBlock)Reader.ReadDBLK()).FileName);
            Assert.IsType<CorruptBlock>(Reader.ReadDBLK());
            Assert.IsType<EOPadSetBlock>(Reader.ReadDBLK());
            Assert.IsType<EODataSetBlock>(Reader.ReadDBLK());
            Assert.IsType<EOFTapeMarkerBlock>(Reader.ReadDBLK());
            // three entries are declared and read, one is used and kept
            FilemarkBlock Filemark = (FilemarkBlock)Reader.ReadDBLK();
            Assert.Equal(new uint[] { 0x1111 }, Filemark.PBAofPreviousFilemarksArray);
            // Eleven 1024-byte blocks, then SFMB's header and its five UInt32 fields: this block
            // leaves the reader just after its fields, not at the next 1024-byte boundary.
            Assert.Equal(11 * 1024 + 52 + 20, Reader.BaseStream.Position);
            Reader.BaseStream.Seek(0, SeekOrigin.End);
            // Past the last block ReadDBLK returns null rather than throwing.
            Assert.Null(Reader.ReadDBLK());
        }

        [Fact]
        public void PeekNextBlockType_ResyncsOverADamagedRegionToTheNextTag()
        {
            // Filler of 0xEE bytes, which contain no block tag.
            byte[] Damage = new byte[4094];
            for (int i = 0; i < Damage.Length; i++)
                Damage[i] = 0xEE;
            GlobalData.StopProcessing = false;
            GlobalData.Corrupted = false;
            // the tag straddles the first 4096-byte chunk's end
            NTBackupStream Reader = Mtf.Open(Damage, Mtf.Folder("Docs\0"), Damage);
            Assert.Equal(DataSetBlockType.MTF_DIRB, Reader.PeekNextBlockType());
            // The peek leaves the reader on the tag, where ReadDBLK then reads the whole folder.
            Assert.Equal(4094, Reader.BaseStream.Position);
            Assert.True(GlobalData.Corrupted);
            Assert.Equal("Docs\0", ((FolderBlock)Reader.ReadDBLK()).DirectoryName);

            Reader = Mtf.Open(Damage, Damage);
            Assert.Equal(DataSetBlockType.MTF_INVALID, Reader.PeekNextBlockType());
            // With no tag anywhere, the search runs to the end of the file.
            Assert.Equal(Reader.BaseStream.Length, Reader.BaseStream.Position);

            // the tag lies in the last chunk read before the end of the file
            Reader = Mtf.Open(Damage, Mtf.Folder("Docs\0"));
            Assert.Equal(DataSetBlockType.MTF_DIRB, Reader.PeekNextBlockType());
            Assert.Equal(4094, Reader.BaseStream.Position);

            // ETED: only when no other tag comes first, and the position is left on it
            byte[] Eted = Retype(Mtf.Volume("D:"), "ETED");
            // Zeros hold no tag either, so the folder at 100 is found before the ETED block that
            // follows it.
            Reader = Mtf.Open(new byte[100], Mtf.Folder("Docs\0"), Eted);
            Assert.Equal(DataSetBlockType.MTF_DIRB, Reader.PeekNextBlockType());
            Assert.Equal(100, Reader.BaseStream.Position);
            Reader = Mtf.Open(Eted, Damage);
            Assert.Equal(DataSetBlockType.MTF_ETED, Reader.PeekNextBlockType());
            Assert.Equal("D:", ((VolumeBlock)Reader.ReadDBLK()).DeviceName);
        }

        [Fact]
        public void ReadDate_DecodesPackedDatesWithItsDefaultAndFallback()
        {
            // Holds five zero bytes, the packed 2004-03-15 10:30:45, and a date with month 0.
            NTBackupStream Reader = Mtf.Open(new byte[5], new byte[] { 0x1F, 0x50, 0xDE, 0xA7, 0xAD }, Mtf.Date(2005, 0, 1, 0, 0, 0));
            Assert.Equal(default(DateTime), Reader.ReadDate());
            Assert.Equal(new DateTime(2004, 3, 15, 10, 30, 45), Reader.ReadDate());
            // Month 0 cannot make a DateTime, so the reader returns its fallback date.
            Assert.Equal(new DateTime(1901, 1, 1, 1, 1, 1), Reader.ReadDate());
        }

        [Fact]
        public void ReadString_RefusesASizeOver50000()
        {
            // Position 16 holds a string size of 50001, one over the limit, and an offset of 0.
            NTBackupStream Reader = Mtf.Open(new byte[16], BitConverter.GetBytes((ushort)50001), BitConverter.GetBytes((ushort)0), new byte[16]);
            Reader.BaseStream.Position = 16;
            Assert.ThrowsAny<Exception>(() => Reader.ReadString(0, StringCodeType.ANSI));
            // The test also pins the position that the refused read leaves, 8.
            Assert.Equal(8, Reader.BaseStream.Position);
        }

        [Fact]
        public void FilemarkBlock_RefusesMoreEntriesThanTheFileHolds()
        {
            // Declares 0x10000000 entries of 4 bytes, 1 GiB, far more than this 1024-byte file
            // holds.
            NTBackupStream Reader = Mtf.Open(Mtf.Block("SFMB", UInts(0x10000000, 0), new string[0], new byte[0], 0));
            Assert.Throws<EndOfStreamException>(() => Reader.ReadDBLK());
        }

        [Fact]
        public void ReadData_ResetsASizeOver4TiB_AndReadData1RefusesOver3TiB()
        {
            byte[] File = Mtf.File("big", new byte[1]);
            // Byte 12 is the header's 8-byte size field; 5 << 40 is 5 TiB, above both limits.
            BitConverter.GetBytes(5UL << 40).CopyTo(File, 12);
            Assert.Equal(0UL, Mtf.Open(File).ReadDBLK().DisplayableSize);
            Assert.ThrowsAny<Exception>(() => Mtf.Open(File).ReadDBLK1());
        }
    }
}
