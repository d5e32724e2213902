/*
 * Checks the window's list sorters, its file search, the list of BKF files found, and the error
 * log. Row builds list items with SortableSubItem cells, and Sorted runs a comparer over them and
 * returns the row names in order. The search test reuses ScanTests.ScanInWindow to get a scanned
 * window, and the found-files test writes the master file named by the BKFMASTERFILE setting
 * before the library search runs.
 */
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace PrinoVex.Product.BKFRepair.Tests
{
    /// <summary>
    /// The sorters, search, the BKF files found, and the log
    /// </summary>
    public class WindowTests
    {
        /// <summary>
        /// A row as the window makes it: the first text is the name, the others are cells
        /// </summary>
        private static ListViewItem Row(params string[] Texts)
        {
            // Texts must hold at least one entry; the first becomes the item text, shown in column
            // 0.
            ListViewItem Item = new ListViewItem(Texts[0]);
            for (int i = 1; i < Texts.Length; i++)
                Item.SubItems.Add(new SortableSubItem(Item, Texts[i]));
            return Item;
        }

        private static string[] Sorted(IComparer Comparer, params ListViewItem[] Rows)
        {
            // Sorts a copy in an ArrayList, so the Rows array keeps its order for the next call.
            ArrayList List = new ArrayList(Rows);
            List.Sort(Comparer);
            string[] Names = new string[List.Count];
            for (int i = 0; i < Names.Length; i++)
                Names[i] = ((ListViewItem)List[i]).Text;
            return Names;
        }

        [Fact]
        public void Sorter_OrdersSizesAsNumbersAndDates_AndReversesWhenDescending()
        {
            ListViewItem[] Rows = {
                Row("a", "File", "M", "120 KB", new DateTime(2006, 5, 17).ToString()),
                Row("b", "Folder", "M", "19 KB", new DateTime(2001, 1, 2).ToString()),
                Row("c", "File", "M", "5 KB", new DateTime(2010, 12, 1).ToString()) };
            Sorter Sorter = new Sorter();
            // Column 3 holds sizes, compared as numbers 5 < 19 < 120, where text order would put
            // 120 KB first.
            Sorter.Column = 3;
            Assert.Equal(new string[] { "c", "b", "a" }, Sorted(Sorter, Rows));
            Sorter.Column = 4;
            // Column 4 holds dates, so 2001, 2006 and 2010 come out as b, a, c.
            Assert.Equal(new string[] { "b", "a", "c" }, Sorted(Sorter, Rows));
            Sorter.Ascending = false;
            Assert.Equal(new string[] { "c", "a", "b" }, Sorted(Sorter, Rows));
            Sorter.Column = 1;
            // With Ascending still false, column 1 puts Folder before File, and the two File rows
            // come out a before c.
            Assert.Equal(new string[] { "b", "a", "c" }, Sorted(Sorter, Rows));
        }

        [Fact]
        public void SearchSorter_OrdersFoldersSizesAndBothDates()
        {
            ListViewItem[] Rows = {
                Row("a", "Set 2\\Docs", "120 KB", new DateTime(2006, 5, 17).ToString(), new DateTime(2003, 1, 1).ToString()),
                Row("b", "Set 1\\Docs", "19 KB", new DateTime(2001, 1, 2).ToString(), new DateTime(2009, 1, 1).ToString()) };
            SearchSorter Sorter = new SearchSorter();
            Sorter.Column = 1;
            // Column 1 is the folder path, so Set 1 sorts before Set 2; in column 4, a's 2003 date
            // sorts before b's 2009.
            Assert.Equal(new string[] { "b", "a" }, Sorted(Sorter, Rows));
            Sorter.Column = 2;
            Assert.Equal(new string[] { "b", "a" }, Sorted(Sorter, Rows));
            Sorter.Column = 4;
            Assert.Equal(new string[] { "a", "b" }, Sorted(Sorter, Rows));
            Sorter.Column = 3;
            Sorter.Ascending = false;
            // Descending on column 3 puts a's 2006 before b's 2001.
            Assert.Equal(new string[] { "a", "b" }, Sorted(Sorter, Rows));
        }

        [Fact]
        public void Search_ListsTheFilesWhoseNameHoldsTheText_WithTheirFolders()
        {
            BKFRepair Window = ScanTests.ScanInWindow("default.bkf");
            // REP in capitals still finds report.doc in both sets, giving two rows, set 1's first;
            // set 2's 800-byte copy shows as 1 KB.
            Window.SearchFiles("REP");
            Assert.Equal(2, Window.m_SearchList.Items.Count);
            Assert.Equal("report.doc", Window.m_SearchList.Items[0].Text);
            Assert.Equal("Weekly backup\\Set: 1 - Set 1\\C: \\Docs\\Sub", Window.m_SearchList.Items[0].SubItems[1].Text);
            Assert.Equal("1 KB", Window.m_SearchList.Items[1].SubItems[2].Text);
        }

        [Fact]
        public void FindBKFFiles_KeepsAnExistingMasterFile_AndListsItsEntries()
        {
            string Master = ConfigurationManager.AppSettings["BKFMASTERFILE"];
            string Text = "<MSBACKUP><FILE>/backups/one.bkf</FILE><FILE>/backups/two.bkf</FILE></MSBACKUP>";
            // The master file is written first, and the search must leave an existing one
            // unchanged.
            File.WriteAllText(Master, Text);
            Library.SearchFileSystemForBKF();
            Assert.Equal(Text, File.ReadAllText(Master));
            BKFRepair Window = new BKFRepair();
            // Entries are listed in the master file's order, so two.bkf is the second row.
            Window.ShowBKFFiles();
            Assert.Equal(2, Window.m_FoundList.Items.Count);
            Assert.Equal("/backups/two.bkf", Window.m_FoundList.Items[1].Text);
        }

        [Fact]
        public void WriteLog_AppendsToTheLogBesideTheProgram()
        {
            BKFFile File = new BKFFile("default.bkf");
            // The Guid makes the message unique, so text left in the log by an earlier run cannot
            // satisfy the check.
            string Message = "scan failed " + Guid.NewGuid();
            File.WriteLog(Message);
            // The log is looked for beside the assembly that holds BKFFile; EndsWith confirms the
            // message was appended last, followed by a newline.
            string Log = Path.Combine(Path.GetDirectoryName(typeof(BKFFile).Assembly.Location), "ErrorWarnings.log");
            Assert.EndsWith(Message + Environment.NewLine, System.IO.File.ReadAllText(Log));
        }
    }
}
