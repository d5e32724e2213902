/*
 * Builds MTF blocks as byte arrays and writes them to a temporary file that an NTBackupStream then
 * opens. Block lays out the 52-byte header, the fixed fields, a string area with the OS data after
 * the strings, and zeros up to the 4-byte aligned first stream. It then adds the given streams and
 * an SPAD stream that ends the block on a multiple of 1024 bytes. Set, Volume, Folder and File
 * supply fixed fields that mark each string's address with an At placeholder, which Block
 * overwrites with that string's size and offset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrinoVex.Product.BKFRepair.Tests
{
    /// <summary>
    /// Writes MTF blocks for the tests, laid out as ../shared/make-bkf.py lays them: UTF-16 strings,
    /// Windows NT OS data, every block padded by an SPAD stream to 1024 bytes
    /// </summary>
    internal static class Mtf
    {
        public static readonly byte[] When = Date(2006, 5, 17, 14, 30, 12);

        public static byte[] Date(int Year, int Month, int Day, int Hour, int Minute, int Second)
        {
            // Year from bit 26, then month in four bits, day and hour in five, and minute and
            // second in six; 2004-03-15 10:30:45 packs to 0x1F50DEA7AD.
            ulong Value = ((ulong)Year << 26) | ((ulong)Month << 22) | ((ulong)Day << 17) | ((ulong)Hour << 12) | ((ulong)Minute << 6) | (ulong)Second;
            byte[] Bytes = new byte[5];
            // The 40 bits go out high byte first, so 0x1F50DEA7AD becomes 1F 50 DE A7 AD.
            for (int i = 0; i < 5; i++)
                Bytes[i] = (byte)(Value >> (8 * (4 - i)));
            return Bytes;
        }

        /// <summary>
        /// Writes a 22-byte header (ID, four zero attribute bytes, length, six zero bytes), then
        /// the data, padded to a multiple of 4; three bytes of data make 28 bytes in all.
        /// </summary>
        public static byte[] Stream(string Id, byte[] Data)
        {
            List<byte> Bytes = new List<byte>(Encoding.ASCII.GetBytes(Id));
            Bytes.AddRange(new byte[4]);
            Bytes.AddRange(BitConverter.GetBytes((ulong)Data.Length));
            Bytes.AddRange(new byte[6]);
            Bytes.AddRange(Data);
            while (Bytes.Count % 4 != 0)
                Bytes.Add(0);
            return Bytes.ToArray();
        }

        /// <summary>
        /// A block: Fixed holds the fields after the 52-byte header, with "@@" and the index for
        /// each string's address
        /// </summary>
        public static byte[] Block(string Type, byte[] Fixed, string[] Strings, byte[] OsData, ulong Size, params byte[][] Streams)
        {
            byte[] Body = (byte[])Fixed.Clone();
            List<byte> Area = new List<byte>();
            for (int i = 0; i < Strings.Length; i++)
            {
                byte[] Text = Encoding.Unicode.GetBytes(Strings[i]);
                int At = IndexOf(Body, new byte[] { (byte)'@', (byte)'@', (byte)i, 0 });
                BitConverter.GetBytes((ushort)Text.Length).CopyTo(Body, At);
                // The offset counts from the block's start: the 52 header bytes, the fixed fields,
                // then the strings already placed.
                BitConverter.GetBytes((ushort)(52 + Body.Length + Area.Count)).CopyTo(Body, At + 2);
                Area.AddRange(Text);
            }
            int OsOffset = 52 + Body.Length + Area.Count;
            Area.AddRange(OsData);
            // The first stream starts at the next multiple of 4; a folder "Docs\0" has 32 fixed
            // bytes, 10 string bytes and 8 OS bytes, so 102 rounds up to 104.
            int First = (52 + Body.Length + Area.Count + 3) / 4 * 4;

            MemoryStream Output = new MemoryStream();
            BinaryWriter Writer = new BinaryWriter(Output);
            Writer.Write(Encoding.ASCII.GetBytes(Type));
            Writer.Write(0u);
            Writer.Write((ushort)First);
            Writer.Write((byte)OSData.Windows_NT);
            // The OS version is 1 when OS data is given; without it, the OS data's size and offset
            // both stay 0.
            Writer.Write((byte)(OsData.Length > 0 ? 1 : 0));
            Writer.Write(Size);
            Writer.Write(new byte[24]);
            Writer.Write((ushort)OsData.Length);
            Writer.Write((ushort)(OsData.Length > 0 ? OsOffset : 0));
            Writer.Write((byte)StringCodeType.Unicode);
            Writer.Write(new byte[3]);
            Writer.Write(Body);
            Writer.Write(Area.ToArray());
            Writer.Write(new byte[First - Output.Length]);
            foreach (byte[] Data in Streams)
                Writer.Write(Data);
            // The SPAD data brings header plus data to the next 1024 boundary: at 104 bytes
            // written it holds 898, and 104 + 22 + 898 makes 1024.
            Writer.Write(Stream("SPAD", new byte[(1024 - (Output.Length + 22) % 1024) % 1024]));
            return Output.ToArray();
        }

        public static byte[] Set(int Number, string Name)
        {
            // The three placeholders get the set name, an empty string and "tester", which
            // ReadDBLK returns as DataSetName and UserName.
            byte[] Fixed = Join(new byte[10], BitConverter.GetBytes((ushort)Number), At(0), At(1), new byte[4], At(2), new byte[8], When, new byte[5]);
            return Block("SSET", Fixed, new string[] { Name, "", "tester" }, new byte[0], 0);
        }

        public static byte[] Volume(string Device)
        {
            return Block("VOLB", Join(new byte[4], At(0), At(1), At(2), When), new string[] { Device, "", "" }, new byte[8], 0);
        }

        /// <summary>
        /// A folder: its MTF path, with NUL for each separator and at the end
        /// </summary>
        public static byte[] Folder(string Path)
        {
            return Block("DIRB", Join(new byte[4], When, When, When, When, new byte[4], At(0)), new string[] { Path }, new byte[8], 0);
        }

        public static byte[] File(string Name, byte[] Content, params byte[][] Streams)
        {
            // Without extra streams the file gets one STAN stream of its content, and the header's
            // size is the content's length.
            return Block("FILE", Join(BitConverter.GetBytes(0x800), When, When, When, When, new byte[8], At(0)), new string[] { Name }, new byte[12], (ulong)Content.Length, Streams.Length > 0 ? Streams : new byte[][] { Stream("STAN", Content) });
        }

        /// <summary>
        /// Writes the blocks to a temporary file and opens it
        /// </summary>
        public static NTBackupStream Open(params byte[][] Blocks)
        {
            return new NTBackupStream(Write(Blocks));
        }

        public static string Write(params byte[][] Blocks)
        {
            string FileName = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllBytes(FileName, Join(Blocks));
            return FileName;
        }

        public static byte[] At(int Index)
        {
            return new byte[] { (byte)'@', (byte)'@', (byte)Index, 0 };
        }

        public static byte[] Join(params byte[][] Parts)
        {
            List<byte> Bytes = new List<byte>();
            foreach (byte[] Part in Parts)
                Bytes.AddRange(Part);
            return Bytes.ToArray();
        }

        private static int IndexOf(byte[] Bytes, byte[] Part)
        {
            for (int i = 0; i + Part.Length <= Bytes.Length; i++)
                if (Bytes[i] == Part[0] && Bytes[i + 1] == Part[1] && Bytes[i + 2] == Part[2] && Bytes[i + 3] == Part[3])
                    return i;
            // Reached when a string index has no placeholder in the fixed fields.
            throw new ArgumentException("no string address to fill");
        }
    }
}
