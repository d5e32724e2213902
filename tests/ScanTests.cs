/*
 * Exercises the BKF scanner through its quick, deep and range scans and through the main window,
 * checking the tree of sets, volumes, folders and files that each one builds. Most tests get a
 * fresh BKFFile from Open, which clears the global stop flag first. They then pass it to Scan,
 * which wires every event handler and, when the read returns null, falls back to the last node a
 * count event reported. The handlers write into the m_LastNode and m_Analysed fields, so Scan
 * resets m_LastNode before each read.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PrinoVex.Product.BKFRepair.Tests
{
    /// <summary>
    /// The scans, on make-bkf.py's default file and its --damage file
    /// </summary>
    public class ScanTests
    {
        /// <summary>
        /// Set by the set and file count handlers to the most recent node they report; Scan climbs
        /// from it to the root when a read returns null.
        /// </summary>
        private TapesSection m_LastNode;
        /// <summary>
        /// Set by the analysing handler; the deep scan test checks it to confirm the scan reached
        /// its analysis step.
        /// </summary>
        private bool m_Analysed;

        /// <summary>
        /// Opens the file in the main window, which scans it, and waits for the tree
        /// </summary>
        internal static BKFRepair ScanInWindow(string FileName)
        {
            BKFRepair Window = new BKFRepair();
            // Reading Handle makes WinForms create the native window before StartScan runs.
            IntPtr Handle = Window.Handle;
            Window.StartScan(FileName);
            // Pumps messages every 10 ms until the tree gets its first node, giving up after 3000
            // rounds, about 30 seconds; the window is returned either way, so a scan that never
            // fills the tree shows up as a failed index in the caller.
            for (int i = 0; i < 3000 && Window.m_TreeView.Nodes.Count == 0; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return Window;
        }

        /// <summary>
        /// Scans as the window does: every handler set, and a null result replaced by the root of
        /// the nodes the count events reported
        /// </summary>
        private TapesSection Scan(BKFFile File, int Mode)
        {
            m_LastNode = null;
            // The count handlers ignore the count and keep only the node, which is all the null
            // fallback needs.
            File.SetCountChange = delegate (int Count, TapesSection Node) { m_LastNode = Node; };
            File.FileCountChange = delegate (int Count, TapesSection Node) { m_LastNode = Node; };
            File.AnalysingSet = delegate (bool Mode2) { m_Analysed = true; };
            // The progress and refresh handlers do nothing, but they mean the scan finds
            // subscribers; the RefreshUI test below leaves that event unset to cover the other
            // case.
            File.OnProgressChange += delegate (int Progress, UInt64 Done, UInt64 Size) { };
            File.RefreshUI += delegate (long Size) { };
            // Mode 0 runs the quick scan, 1 the deep scan, and any other value the range scan from
            // ScanRangeFrom to ScanRangeTo.
            TreeNode Root = Mode == 0 ? File.ReadBKFFile() : Mode == 1 ? File.ReadBKFFileDeepScan() : File.ReadPartialBKFFile(File.ScanRangeFrom, File.ScanRangeTo);
            if (Root == null && m_LastNode != null)
                for (Root = m_LastNode; Root.Parent != null; Root = Root.Parent) ;
            // Null only when the read returned null and no count event fired, which is what the
            // range test with From above To expects.
            return (TapesSection)Root;
        }

        private static BKFFile Open(string Name)
        {
            // Clears the shared stop flag that the Stop test sets, so a flag left over from one
            // test does not end the next scan.
            GlobalData.StopProcessing = false;
            return new BKFFile(Name);
        }

        private static string[] Texts(TreeNode Node)
        {
            // Only direct children are listed, in tree order.
            string[] Texts = new string[Node.Nodes.Count];
            for (int i = 0; i < Texts.Length; i++)
                Texts[i] = Node.Nodes[i].Text;
            return Texts;
        }

        [Fact]
        public void QuickScan_InTheWindow_ShowsSetsVolumesFoldersAndFiles()
        {
            TreeNode Root = ScanInWindow("default.bkf").m_TreeView.Nodes[0];
            Assert.Equal("Weekly backup", Root.Text);
            Assert.Equal(new string[] { "Set: 1 - Set 1", "Set: 2 - Set 2" }, Texts(Root));
            // Nodes[1] is set 2, and its first child is the C: volume, whose children are folders
            // named by relative path.
            TreeNode Volume = Root.Nodes[1].Nodes[0];
            Assert.Equal("C: ", Volume.Text);
            Assert.Equal(new string[] { "\\", "Docs\\Sub" }, Texts(Volume));
            Assert.Equal(new string[] { "hello.txt", "report.doc" }, Texts(Volume.Nodes[1]));
            TapesSection File = (TapesSection)Volume.Nodes[1].Nodes[1];
            Assert.Equal(new object[] { DataSetType.File, 800UL, new DateTime(2006, 5, 17, 14, 30, 12), "Weekly backup" }, new object[] { File.Type, File.Size, File.CreationDate, File.MediaName });
        }

        [Fact]
        public void QuickScan_CountsAndReadsTheMediaLine()
        {
            BKFFile File = Open("default.bkf");
            Scan(File, 0);
            Assert.Equal(new object[] { 2, 2, 4, 4 }, new object[] { File.setCount, File.VolumeCount, File.FolderCount, File.FileCount });
            Assert.Equal(new object[] { "Weekly backup", new DateTime(2006, 5, 17, 14, 30, 12), "tester" }, new object[] { File.DisplayMediaName, File.MediaCreatedOn, File.MediaCreatedBy });
        }

        [Fact]
        public void DeepScan_AnalysesTheSetsThenReadsBoth()
        {
            TapesSection Root = Scan(Open("default.bkf"), 1);
            Assert.True(m_Analysed);
            Assert.Equal(new string[] { "Set: 1 - Set 1", "Set: 2 - Set 2" }, Texts(Root));
            Assert.Equal(new string[] { "hello.txt", "report.doc" }, Texts(Root.Nodes[1].Nodes[0].Nodes[1]));
        }

        [Fact]
        public void DeepScan_WithNoRefreshUIHandler_EndsOnAFileOver300MB()
        {
            // Writes the default file's bytes to a file of its own, whose name Mtf.Write returns,
            // so it can be grown without altering default.bkf.
            string Name = Mtf.Write(System.IO.File.ReadAllBytes("default.bkf"));
            try
            {
                using (FileStream Grow = new FileStream(Name, FileMode.Open))
                    Grow.SetLength(300L << 20);
                GlobalData.StopProcessing = false;
                BKFFile File = new BKFFile(Name);
                // Only a progress handler is set; RefreshUI has none, which is the case under
                // test.
                File.OnProgressChange += delegate (int Progress, UInt64 Done, UInt64 Size) { };
                TapesSection Root = null;
                // The scan runs on a background thread so that a hang fails Join after two minutes
                // instead of blocking the run, and the thread does not keep the process alive.
                Thread Scan = new Thread(delegate () { Root = File.ReadBKFFileDeepScan(); });
                Scan.IsBackground = true;
                Scan.Start();
                Assert.True(Scan.Join(120000));
                Assert.Equal(new string[] { "Set: 1 - Set 1", "Set: 2 - Set 2" }, Texts(Root));
                File.Close();
            }
            finally
            {
                System.IO.File.Delete(Name);
            }
        }

        [Fact]
        public void DeepScan_StopLoadingEndsEverySet_AndANewScanClearsIt()
        {
            BKFFile File = Open("default.bkf");
            // Asking for a stop at the first folder leaves set 1 with only its root folder and
            // keeps set 2 from being read.
            File.FolderCountChange = delegate (int Count, TapesSection Node) { File.StopLoading = true; };
            TapesSection Root = Scan(File, 1);
            Assert.Equal(new string[] { "Set: 1 - Set 1" }, Texts(Root));
            Assert.Equal(new string[] { "\\" }, Texts(Root.Nodes[0].Nodes[0]));

            File.FolderCountChange = null;
            // A second deep scan on the same BKFFile must read both sets again, so StopLoading
            // cannot carry over from the previous scan.
            Root = Scan(File, 1);
            Assert.Equal(new string[] { "Set: 1 - Set 1", "Set: 2 - Set 2" }, Texts(Root));
            Assert.Equal(new string[] { "hello.txt", "report.doc" }, Texts(Root.Nodes[1].Nodes[0].Nodes[1]));
        }

        [Fact]
        public void DeepScan_OverADamagedVolume_RecoversItsFolders()
        {
            TapesSection Root = Scan(Open("damage.bkf"), 1);
            // In the damaged file, set 1's volume gets a recovered name while its folders are
            // still found; set 2 keeps its C: volume.
            Assert.Equal(new string[] { "Recovered Volume 0 " }, Texts(Root.Nodes[0]));
            Assert.Equal(new string[] { "\\", "Docs\\Sub" }, Texts(Root.Nodes[0].Nodes[0]));
            Assert.Equal(new string[] { "C: " }, Texts(Root.Nodes[1]));
        }

        [Fact]
        public void RangeScan_ReadsOnlyTheRange_AndNothingWhenFromIsNotBelowTo()
        {
            BKFFile File = Open("default.bkf");
            File.ScanRangeFrom = 50;
            File.ScanRangeTo = 100;
            // Within this range only set 2 is found, and the root is named Recovered Folder
            // instead of the media name.
            TapesSection Root = Scan(File, 2);
            Assert.Equal("Recovered Folder", Root.Text);
            Assert.Equal(new string[] { "Set: 2 - Set 2" }, Texts(Root));

            File = Open("default.bkf");
            // From 60 above To 20 yields no nodes and no count events, so Scan returns null.
            File.ScanRangeFrom = 60;
            File.ScanRangeTo = 20;
            Assert.Null(Scan(File, 2));
        }

        [Fact]
        public void PartialScanValue_StopsAQuickScanAtThePercent_AndADeepScanAfterThatManySets()
        {
            BKFFile File = Open("default.bkf");
            // PartialScanValue is read two ways: 50 stops the quick scan partway, after set 1,
            // while 1 lets the deep scan read exactly one whole set.
            File.PartialScanValue = 50;
            Assert.Equal(new string[] { "Set: 1 - Set 1" }, Texts(Scan(File, 0)));

            File = Open("default.bkf");
            File.PartialScanValue = 1;
            TapesSection Root = Scan(File, 1);
            Assert.Equal(new string[] { "Set: 1 - Set 1" }, Texts(Root));
            Assert.Equal(new string[] { "hello.txt", "report.doc" }, Texts(Root.Nodes[0].Nodes[0].Nodes[1]));
        }

        [Fact]
        public void Stop_EndsTheScanWithTheTreeReadSoFar()
        {
            BKFFile File = Open("default.bkf");
            // With the flag set before the read, the quick scan returns only the root, already
            // titled with the media name.
            GlobalData.StopProcessing = true;
            TapesSection Root = Scan(File, 0);
            // The flag is cleared before any assert, so a failing assert cannot leave it set for
            // other tests.
            GlobalData.StopProcessing = false;
            Assert.Equal("Weekly backup", Root.Text);
            Assert.Empty(Root.Nodes);

            File = Open("default.bkf");
            // CancelRead at the first folder ends the quick scan with set 1 holding just its root
            // folder.
            File.FolderCountChange = delegate (int Count, TapesSection Node) { File.CancelRead(); };
            Root = Scan(File, 0);
            Assert.Equal(new string[] { "Set: 1 - Set 1" }, Texts(Root));
            Assert.Equal(new string[] { "\\" }, Texts(Root.Nodes[0].Nodes[0]));
        }

        [Fact]
        public void QuickScan_OverBlocksThatFailToRead_GoesOnAtTheNextBlock()
        {
            // the name's size is over 50000: the read throws
            byte[] Bad = Mtf.File("bad.txt", new byte[] { 1 });
            BitConverter.GetBytes((ushort)60000).CopyTo(Bad, 84);
            TapesSection Root = Scan(Open(Mtf.Write(Mtf.Set(1, "Set 1"), Mtf.Volume("C:"), Mtf.Folder("Docs\0"), Bad, Mtf.File("good.txt", new byte[] { 2 }))), 0);
            // good.txt sits alone in Docs: the throwing block was dropped and the scan went on.
            Assert.Equal(new string[] { "good.txt" }, Texts(Root.Nodes[0].Nodes[0].Nodes[0]));

            // a size over 3 TiB: the first DIRB does not parse as a start, the set after it does
            byte[] BadFolder = Mtf.Folder("Old\0");
            // 5UL << 40 is 5 × 2^40 bytes, 5 TiB, written at offset 12 of the folder block.
            BitConverter.GetBytes(5UL << 40).CopyTo(BadFolder, 12);
            Root = Scan(Open(Mtf.Write(BadFolder, Mtf.Set(1, "Set 1"), Mtf.Volume("C:"), Mtf.Folder("Docs\0"), Mtf.File("a.txt", new byte[] { 1 }))), 0);
            // The leading folder block gives no node, and the set after it is read as normal.
            Assert.Equal(new string[] { "Set: 1 - Set 1" }, Texts(Root));
            Assert.Equal(new string[] { "a.txt" }, Texts(Root.Nodes[0].Nodes[0].Nodes[0]));
        }

        [Fact]
        public void Close_WithNoStreamOpen_AsTheFinalizerCallsIt_DoesNothing()
        {
            // A BKFFile built without a name has no stream; the test passes if Close returns
            // without throwing.
            new BKFFile().Close();
        }
    }
}
