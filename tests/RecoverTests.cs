/*
 * Recovers files through ReadFileDBLK after placing the reader at a file block. One test uses a
 * node found by scanning default.bkf; the other uses a built file with extra streams. Both check
 * the bytes written, the OnSave reports and where the reader stops.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using PrinoVex.outlook_bkf;
using Xunit;

namespace PrinoVex.Product.BKFRepair.Tests
{
    /// <summary>
    /// Recovering files, as the window does it: the reader at the file's block, then
    /// ReadFileDBLK with the target folder and an OnSave handler
    /// </summary>
    public class RecoverTests
    {
        /// <summary>
        /// Holds the paths passed to OnSave; xUnit makes a new test object for each test, so the
        /// list starts empty.
        /// </summary>
        private List<string> m_Saved = new List<string>();

        private static string NewFolder()
        {
            string Folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Folder);
            return Folder;
        }

        [Fact]
        public void Recover_WritesExactlyTheFilesBytes()
        {
            GlobalData.StopProcessing = false;
            BKFFile File = new BKFFile("default.bkf");
            File.OnProgressChange += delegate (int Progress, ulong Done, ulong Size) { };
            // This index path reaches the node for hello.txt in default.bkf, whose content is the
            // line below written 40 times.
            TapesSection Hello = (TapesSection)File.ReadBKFFile().Nodes[1].Nodes[0].Nodes[1].Nodes[0];
            string Target = NewFolder();
            File.Stream.BaseStream.Position = Hello.Position;
            File.Stream.ReadFileDBLK(Target, new TapesSection.OnSave(m_Saved.Add));
            string Saved = Path.Combine(Target, "hello.txt");
            Assert.Equal(new string[] { Saved }, m_Saved.ToArray());
            string Line = "hello.txt of set 2\n";
            Assert.Equal(new StringBuilder().Insert(0, Line, 40).ToString(), System.IO.File.ReadAllText(Saved));
        }

        [Fact]
        public void Recover_WritesOnlyTheStanStream_AndLeavesTheReaderAtTheNextBlock()
        {
            // Two full buffers plus 3 bytes, so the copy loop ends with a short read.
            byte[] Content = new byte[GlobalData.BufferSize * 2 + 3];
            for (int i = 0; i < Content.Length; i++)
                Content[i] = (byte)i;
            // The NACL stream before STAN and the CSUM stream after it must be skipped, and CSUM's
            // 5 bytes exercise the 4-byte alignment.
            NTBackupStream Reader = Mtf.Open(Mtf.File("data.bin", Content, Mtf.Stream("NACL", new byte[] { 1, 2, 3 }), Mtf.Stream("STAN", Content), Mtf.Stream("CSUM", new byte[] { 9, 9, 9, 9, 9 })),
                Mtf.Block("ESET", new byte[28], new string[0], new byte[0], 0));
            string Target = NewFolder();
            Reader.ReadFileDBLK(Target, new TapesSection.OnSave(m_Saved.Add));
            Assert.Equal(Content, System.IO.File.ReadAllBytes(Path.Combine(Target, "data.bin")));
            // ESET comes next only if the reader passed the file's remaining streams and its SPAD.
            Assert.Equal(DataSetBlockType.MTF_ESET, Reader.PeekNextBlockType());
            Assert.Single(m_Saved);
        }
    }
}
