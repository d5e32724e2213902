/*
 * Builds its controls in code, then drives a BKFFile through a scan, a search, file recovery and a
 * search of this computer for BKF files. StartScan resets the view, wires the BKFFile callbacks
 * and runs Scan on a background thread. The callbacks run on that thread: they store counts and
 * the last reported node in fields and update labels through Invoke. Scan keeps its result or
 * exception in fields and posts ScanEnded to the window thread. Tree selection fills the file
 * list, Search walks the shown tree, and SaveFiles moves the BKF stream to each file node's block
 * and reads it into a target folder.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// The main window: opens a BKF file, scans it off the window's thread, shows its tree and
    /// lists, searches it, recovers files from it, and finds BKF files on this computer.
    /// </summary>
    public class BKFRepair : Form
    {
        #region Variables
        /// <summary>
        /// Replaced by every StartScan; ScanEnded, ReportFailure and SaveFiles work on the one
        /// opened last.
        /// </summary>
        private BKFFile m_BKFFile;
        private string m_FileName;
        /// <summary>
        /// Scan mode copied from m_ScanModes at scan start, so the scan thread never reads the
        /// control: 1 is deep, 2 is range, any other index is quick.
        /// </summary>
        private int m_ScanMode;
        /// <summary>
        /// Last node passed to a count callback; when the scan returns no tree, ScanEnded climbs
        /// from it to the root to show what was read.
        /// </summary>
        private TapesSection m_LastNode;
        /// <summary>
        /// The scan thread writes these two before it posts ScanEnded, which reads them on the
        /// window thread.
        /// </summary>
        private TapesSection m_ScanResult;
        private Exception m_ScanFailure;
        /// <summary>
        /// Counts shown by ShowCounts, written by the callbacks on the scan thread.
        /// </summary>
        private int m_Sets, m_Volumes, m_Folders, m_Files;
        /// <summary>
        /// Raised by FileSaved; SaveFiles compares it before and after each block read to tell
        /// whether that file was written.
        /// </summary>
        private int m_SavedCount;
        /// <summary>
        /// The sorters keep their column and direction between header clicks.
        /// </summary>
        private Sorter m_Sorter = new Sorter();
        private SearchSorter m_SearchSorter = new SearchSorter();

        private Button m_Open, m_Scan, m_Stop, m_Save, m_Search, m_FindBKF;
        private ComboBox m_ScanModes;
        private NumericUpDown m_RangeFrom, m_RangeTo, m_PartialValue;
        private TextBox m_SearchText;
        internal TreeView m_TreeView;
        private TabControl m_Tabs;
        private ListView m_FileList;
        internal ListView m_SearchList, m_FoundList;
        private ImageList m_Icons;
        private ToolStripStatusLabel m_CountLabel, m_StatusLabel;
        private Label m_MediaLabel;
        private ToolStripProgressBar m_Progress;
        #endregion

        #region Constructors
        public BKFRepair()
        {
            InitializeComponent();
        }
        #endregion

        #region Layout
        /// <summary>
        /// AddList creates m_Tabs on its first call and adds one page per list in call order, so
        /// Files is tab 0, Search results tab 1 and BKF files found tab 2; the SelectedIndex values
        /// set elsewhere depend on that order.
        /// </summary>
        private void InitializeComponent()
        {
            Text = Message.CAPTION;
            Size = new Size(1000, 640);

            FlowLayoutPanel Tools = new FlowLayoutPanel();
            Tools.Dock = DockStyle.Top;
            Tools.AutoSize = true;
            m_Open = AddButton(Tools, "Open...", new EventHandler(Open_Click));
            m_ScanModes = new ComboBox();
            m_ScanModes.DropDownStyle = ComboBoxStyle.DropDownList;
            m_ScanModes.Items.AddRange(new object[] { "Quick scan", "Deep scan", "Range scan" });
            m_ScanModes.SelectedIndex = 0;
            Tools.Controls.Add(m_ScanModes);
            m_RangeFrom = AddNumber(Tools, "From %", 100, 0);
            m_RangeTo = AddNumber(Tools, "To %", 100, 100);
            m_PartialValue = AddNumber(Tools, "Partial scan value", 100000, 0);
            m_Scan = AddButton(Tools, "Scan", new EventHandler(Scan_Click));
            m_Stop = AddButton(Tools, "Stop", new EventHandler(Stop_Click));
            m_Save = AddButton(Tools, "Save...", new EventHandler(Save_Click));
            m_SearchText = new TextBox();
            m_SearchText.Width = 120;
            Tools.Controls.Add(m_SearchText);
            m_Search = AddButton(Tools, "Search", new EventHandler(Search_Click));
            m_FindBKF = AddButton(Tools, "Find BKF files", new EventHandler(FindBKF_Click));

            m_TreeView = new TreeView();
            m_TreeView.Dock = DockStyle.Fill;
            m_TreeView.HideSelection = false;
            m_TreeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);

            m_FileList = AddList("Files", new string[] { "Name", "Type", "Media", "Size", "Modified", "Created", "Accessed", "Backed up", "Attributes" });
            m_FileList.ColumnClick += new ColumnClickEventHandler(FileList_ColumnClick);
            m_SearchList = AddList("Search results", new string[] { "Name", "Folder", "Size", "Created", "Modified" });
            m_SearchList.Columns[1].Width = 300;
            m_SearchList.ColumnClick += new ColumnClickEventHandler(SearchList_ColumnClick);
            m_FoundList = AddList("BKF files found", new string[] { "File" });
            m_FoundList.Columns[0].Width = 600;
            m_Icons = new ImageList();
            m_FoundList.SmallImageList = m_Icons;
            m_FoundList.ItemActivate += new EventHandler(FoundList_ItemActivate);

            SplitContainer Split = new SplitContainer();
            Split.Size = ClientSize;
            Split.Dock = DockStyle.Fill;
            Split.FixedPanel = FixedPanel.Panel1;
            Split.SplitterDistance = 300;
            Split.Panel1.Controls.Add(m_TreeView);
            Split.Panel2.Controls.Add(m_Tabs);

            StatusStrip Status = new StatusStrip();
            m_CountLabel = new ToolStripStatusLabel();
            m_Progress = new ToolStripProgressBar();
            m_StatusLabel = new ToolStripStatusLabel();
            Status.Items.AddRange(new ToolStripItem[] { m_CountLabel, m_Progress, m_StatusLabel });
            m_MediaLabel = new Label();
            m_MediaLabel.Dock = DockStyle.Bottom;

            Controls.Add(Split);
            Controls.Add(Tools);
            Controls.Add(m_MediaLabel);
            Controls.Add(Status);
            ShowCounts();
            SetRunning(false);
        }

        private Button AddButton(Control Parent, string Text, EventHandler Click)
        {
            Button NewButton = new Button();
            NewButton.Text = Text;
            NewButton.AutoSize = true;
            NewButton.Click += Click;
            Parent.Controls.Add(NewButton);
            return NewButton;
        }

        /// <summary>
        /// Adds a caption label and then the number box; the box keeps its default minimum of 0, so
        /// the percent fields range from 0 to 100.
        /// </summary>
        private NumericUpDown AddNumber(Control Parent, string Text, int Maximum, int Value)
        {
            Label Caption = new Label();
            Caption.Text = Text;
            Caption.AutoSize = true;
            Caption.Anchor = AnchorStyles.Left;
            Parent.Controls.Add(Caption);
            NumericUpDown Number = new NumericUpDown();
            Number.Maximum = Maximum;
            Number.Value = Value;
            Number.Width = 60;
            Parent.Controls.Add(Number);
            return Number;
        }

        /// <summary>
        /// Creates the shared tab control on the first call only, then puts the new list alone on a
        /// new page with every column 110 pixels wide.
        /// </summary>
        private ListView AddList(string Text, string[] Columns)
        {
            if (m_Tabs == null)
            {
                m_Tabs = new TabControl();
                m_Tabs.Dock = DockStyle.Fill;
            }
            ListView List = new ListView();
            List.Dock = DockStyle.Fill;
            List.View = View.Details;
            List.FullRowSelect = true;
            foreach (string Column in Columns)
                List.Columns.Add(Column, 110);
            TabPage Page = new TabPage(Text);
            Page.Controls.Add(List);
            m_Tabs.TabPages.Add(Page);
            return List;
        }

        /// <summary>
        /// While a scan runs, Stop is the only one of these buttons that is enabled; m_FindBKF is
        /// enabled and disabled separately, by the file system search.
        /// </summary>
        private void SetRunning(bool Running)
        {
            m_Open.Enabled = m_Scan.Enabled = m_Save.Enabled = m_Search.Enabled = !Running;
            m_Stop.Enabled = Running;
        }
        #endregion

        #region Scan
        private void Open_Click(object sender, EventArgs e)
        {
            OpenFileDialog Dialog = new OpenFileDialog();
            Dialog.Filter = "Backup files (*.bkf)|*.bkf|All files (*.*)|*.*";
            if (Dialog.ShowDialog(this) == DialogResult.OK)
                StartScan(Dialog.FileName);
        }

        /// <summary>
        /// Rescans the last opened file, using the mode, range and partial value shown now.
        /// </summary>
        private void Scan_Click(object sender, EventArgs e)
        {
            if (m_FileName != null)
                StartScan(m_FileName);
        }

        /// <summary>
        /// Opens the file with a new BKFFile and scans it off the window's thread in the chosen
        /// mode; ScanEnded shows the result
        /// </summary>
        internal void StartScan(string FileName)
        {
            // A missing file leaves the earlier file, tree and BKFFile in place.
            if (!File.Exists(FileName))
            {
                Gadgets.Util.ShowAlert(Message.CAPTION, FileName + " does not exist.");
                return;
            }
            m_FileName = FileName;
            // Clears a stop flag that an earlier Stop left set.
            GlobalData.StopProcessing = false;
            // Each scan gets its own BKFFile, with its own callbacks and flags.
            m_BKFFile = new BKFFile(FileName);
            m_BKFFile.SetCountChange = new BKFFile.OnSetCountChange(BKFFile_SetCountChange);
            m_BKFFile.VolumeCountChange = new BKFFile.OnVolumeCountChange(BKFFile_VolumeCountChange);
            m_BKFFile.FolderCountChange = new BKFFile.OnFolderCountChange(BKFFile_FolderCountChange);
            m_BKFFile.FileCountChange = new BKFFile.OnFileCountChange(BKFFile_FileCountChange);
            m_BKFFile.AnalysingSet = new BKFFile.OnAnalysisingSet(BKFFile_AnalysingSet);
            m_BKFFile.OnProgressChange += new BKFFile.ProgressChange(BKFFile_ProgressChange);
            m_BKFFile.RefreshUI += new BKFFile.OnRefreshUI(BKFFile_RefreshUI);
            // A partial value of 0 leaves the BKFFile's own PartialScanValue unchanged.
            if (m_PartialValue.Value > 0)
                m_BKFFile.PartialScanValue = (int)m_PartialValue.Value;
            // The range is copied in every mode, but only range scan (mode 2) passes it to a read.
            m_BKFFile.ScanRangeFrom = (int)m_RangeFrom.Value;
            m_BKFFile.ScanRangeTo = (int)m_RangeTo.Value;
            m_ScanMode = m_ScanModes.SelectedIndex;

            // Clears the previous result, so ScanEnded can only show nodes from this scan.
            m_LastNode = null;
            m_Sets = m_Volumes = m_Folders = m_Files = 0;
            m_TreeView.Nodes.Clear();
            m_FileList.Items.Clear();
            m_SearchList.Items.Clear();
            m_MediaLabel.Text = "";
            m_Progress.Value = 0;
            m_StatusLabel.Text = "Scanning " + FileName;
            ShowCounts();
            SetRunning(true);
            // A background thread does not keep the process alive once the window closes.
            Thread ScanThread = new Thread(new ThreadStart(Scan));
            ScanThread.IsBackground = true;
            ScanThread.Start();
        }

        /// <summary>
        /// Runs on the scan thread. An exception is kept in m_ScanFailure instead of being thrown,
        /// so every scan ends by posting ScanEnded.
        /// </summary>
        private void Scan()
        {
            m_ScanResult = null;
            m_ScanFailure = null;
            try
            {
                if (m_ScanMode == 1)
                    m_ScanResult = m_BKFFile.ReadBKFFileDeepScan();
                else if (m_ScanMode == 2)
                    m_ScanResult = m_BKFFile.ReadPartialBKFFile(m_BKFFile.ScanRangeFrom, m_BKFFile.ScanRangeTo);
                else
                    m_ScanResult = m_BKFFile.ReadBKFFile();
            }
            catch (Exception e)
            {
                m_ScanFailure = e;
            }
            // BeginInvoke only queues ScanEnded, so the scan thread can finish without waiting for
            // the window.
            BeginInvoke(new MethodInvoker(ScanEnded));
        }

        /// <summary>
        /// Shows the tree the scan returned, or the root of the nodes it reported
        /// </summary>
        private void ScanEnded()
        {
            // Prefers the returned tree. For example, after a Stop that returned nothing but
            // reported a file node, the loop climbs file, folder, volume, set to the top node and
            // shows that partial tree.
            TreeNode Root = m_ScanResult;
            if (Root == null && m_LastNode != null)
            {
                Root = m_LastNode;
                while (Root.Parent != null)
                    Root = Root.Parent;
            }
            SetRunning(false);
            if (Root != null)
            {
                m_TreeView.Nodes.Add(Root);
                Root.Expand();
                m_TreeView.SelectedNode = Root;
                // StopProcessing is still true here only if Stop was pressed during this scan.
                m_StatusLabel.Text = (GlobalData.StopProcessing ? "Stopped: the tree read so far is shown" : "Scan ended") + ": " + m_FileName;
                if (m_BKFFile.DisplayMediaName != null)
                    m_MediaLabel.Text = "Media: " + m_BKFFile.DisplayMediaName + ", created on " + m_BKFFile.MediaCreatedOn.ToString("yyyy-MM-dd HH:mm:ss") + " by " + m_BKFFile.MediaCreatedBy;
            }
            else if (m_ScanMode == 2 && m_ScanFailure == null)
            {
                // A range scan that threw nothing but found no block is only reported in the
                // status bar, not as a failure.
                m_StatusLabel.Text = "No block was found from " + m_BKFFile.ScanRangeFrom + " % to " + m_BKFFile.ScanRangeTo + " % of " + m_FileName;
            }
            else
            {
                // Reached when there is no tree at all, whether the scan threw or simply found
                // nothing; the exception text, if any, goes to the log only.
                ReportFailure(m_FileName + " is not a backup (.bkf) file.", m_ScanFailure == null ? "nothing was found" : m_ScanFailure.ToString());
            }
        }

        /// <summary>
        /// Sets both stop flags and cancels the read in progress; the scan thread then posts
        /// ScanEnded, which shows whatever tree had been reported.
        /// </summary>
        private void Stop_Click(object sender, EventArgs e)
        {
            GlobalData.StopProcessing = true;
            m_BKFFile.StopLoading = true;
            m_BKFFile.CancelRead();
        }

        /// <summary>
        /// Writes the failure and its detail to the log, and tells the user
        /// </summary>
        private void ReportFailure(string Text, string Detail)
        {
            // The detail goes only to the log; the user sees Text alone.
            m_BKFFile.WriteLog(DateTime.Now + " " + Text + " " + Detail);
            m_StatusLabel.Text = Text;
            Gadgets.Util.ShowAlert(Message.CAPTION, Text);
        }
        #endregion

        #region Scan Events
        /// <summary>
        /// Each count callback runs on the scan thread, stores its count and hands the node to
        /// Reported.
        /// </summary>
        private void BKFFile_SetCountChange(int setCount, TapesSection node)
        {
            // The set count is passed before it goes up
            m_Sets = setCount + 1;
            Reported(node);
        }

        private void BKFFile_VolumeCountChange(int volumeCount, TapesSection node)
        {
            m_Volumes = volumeCount;
            Reported(node);
        }

        private void BKFFile_FolderCountChange(int folderCount, TapesSection node)
        {
            m_Folders = folderCount;
            Reported(node);
        }

        private void BKFFile_FileCountChange(int fileCount, TapesSection node)
        {
            m_Files = fileCount;
            Reported(node);
        }

        private void Reported(TapesSection node)
        {
            m_LastNode = node;
            // Invoke waits until the window thread has shown the counts, so the scan pauses on
            // every reported node.
            Invoke(new MethodInvoker(ShowCounts));
        }

        private void ShowCounts()
        {
            m_CountLabel.Text = "Sets: " + m_Sets + "  Volumes: " + m_Volumes + "  Folders: " + m_Folders + "  Files: " + m_Files;
        }

        private void BKFFile_ProgressChange(int Progress, UInt64 TotalDone, UInt64 TotalSize)
        {
            // Progress goes straight into the bar, whose default range is 0 to 100.
            Invoke(new MethodInvoker(delegate { m_Progress.Value = Progress; }));
        }

        private void BKFFile_AnalysingSet(bool mode)
        {
            // True means the sets are being analysed, false that they are being read.
            Invoke(new MethodInvoker(delegate { m_StatusLabel.Text = mode ? "Analysing the sets of " + m_FileName : "Reading the sets of " + m_FileName; }));
        }

        private void BKFFile_RefreshUI(long size)
        {
            Invoke(new MethodInvoker(delegate { m_StatusLabel.Text = "Analysing the sets of " + m_FileName + " (" + size + " bytes)"; }));
        }
        #endregion

        #region Lists
        /// <summary>
        /// Lists only the direct children of the selected node; only File rows get the created,
        /// accessed, backed up and attributes columns, and other rows leave them empty.
        /// </summary>
        private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            m_Tabs.SelectedIndex = 0;
            m_FileList.Items.Clear();
            foreach (TapesSection Node in e.Node.Nodes)
            {
                ListViewItem Item = NewItem(Node, Node.Text, Node.Type.ToString(), Node.MediaName, SizeText(Node), Node.LastModificationDate.ToString());
                if (Node.Type == DataSetType.File)
                    AddSubItems(Item, Node.CreationDate.ToString(), Node.LastAccessDate.ToString(), Node.BackupDate.ToString(), Node.FileAttributes.ToString());
                m_FileList.Items.Add(Item);
            }
        }

        private static ListViewItem NewItem(TapesSection Node, string Name, params string[] Texts)
        {
            ListViewItem Item = new ListViewItem(Name);
            // The tag keeps the node so that SaveFiles can reach it from a selected row.
            Item.Tag = Node;
            AddSubItems(Item, Texts);
            return Item;
        }

        private static void AddSubItems(ListViewItem Item, params string[] Texts)
        {
            foreach (string Text in Texts)
                Item.SubItems.Add(new SortableSubItem(Item, Text));
        }

        /// <summary>
        /// The size as "N KB", N rounded up, as the sorters read it
        /// </summary>
        private static string SizeText(TapesSection Node)
        {
            // Rounds up to whole kilobytes: 0 bytes gives "0 KB", 1 gives "1 KB", 1024 gives "1
            // KB" and 1025 gives "2 KB".
            return ((Node.Size + 1023) / 1024) + " KB";
        }

        private void FileList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // A click on the sorted column flips the direction, and a click on another column
            // starts ascending. For example, clicking Size twice sorts it ascending and then
            // descending.
            m_Sorter.Ascending = m_Sorter.Column != e.Column || !m_Sorter.Ascending;
            m_Sorter.Column = e.Column;
            m_FileList.ListViewItemSorter = m_Sorter;
            m_FileList.Sort();
        }

        private void SearchList_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            m_SearchSorter.Ascending = m_SearchSorter.Column != e.Column || !m_SearchSorter.Ascending;
            m_SearchSorter.Column = e.Column;
            m_SearchList.ListViewItemSorter = m_SearchSorter;
            m_SearchList.Sort();
        }
        #endregion

        #region Search
        private void Search_Click(object sender, EventArgs e)
        {
            SearchFiles(m_SearchText.Text);
        }

        /// <summary>
        /// Lists every file of the tree whose name holds Text, in any case
        /// </summary>
        internal void SearchFiles(string Text)
        {
            m_Tabs.SelectedIndex = 1;
            m_SearchList.Items.Clear();
            foreach (TreeNode Root in m_TreeView.Nodes)
                Search(Root, Text);
            m_StatusLabel.Text = m_SearchList.Items.Count + " file(s) found for \"" + Text + "\"";
        }

        /// <summary>
        /// Depth first: a matching file is listed with its parent's FullPath as its folder, and
        /// every child is searched in turn, including file nodes.
        /// </summary>
        private void Search(TreeNode Node, string Text)
        {
            foreach (TapesSection Child in Node.Nodes)
            {
                if (Child.Type == DataSetType.File && Child.Text.IndexOf(Text, StringComparison.OrdinalIgnoreCase) >= 0)
                    m_SearchList.Items.Add(NewItem(Child, Child.Text, Node.FullPath, SizeText(Child), Child.CreationDate.ToString(), Child.LastModificationDate.ToString()));
                Search(Child, Text);
            }
        }
        #endregion

        #region Recover
        private void Save_Click(object sender, EventArgs e)
        {
            // Needs a selected tree node or a selected list row; otherwise no folder dialog is
            // shown.
            if (m_TreeView.SelectedNode == null && m_FileList.SelectedItems.Count == 0)
                return;
            FolderBrowserDialog Dialog = new FolderBrowserDialog();
            if (Dialog.ShowDialog(this) == DialogResult.OK)
                SaveFiles(Dialog.SelectedPath);
        }

        /// <summary>
        /// Writes the selected files of the list, or with none selected every file below the
        /// selected tree node, each below Target in its folder's path
        /// </summary>
        private void SaveFiles(string Target)
        {
            List<TapesSection> Files = new List<TapesSection>();
            // Selected list rows take precedence over the tree selection; with none selected,
            // everything below the selected tree node is saved.
            if (m_FileList.SelectedItems.Count > 0)
                foreach (ListViewItem Item in m_FileList.SelectedItems)
                    CollectFiles((TapesSection)Item.Tag, Files);
            else
                CollectFiles((TapesSection)m_TreeView.SelectedNode, Files);

            m_SavedCount = 0;
            string Failure = null;
            foreach (TapesSection Node in Files)
            {
                // Files whose parent is the root folder "\" go straight into Target; any other
                // file goes into its parent's text below Target.
                string Folder = Node.Parent.Text == "\\" ? Target : Path.Combine(Target, Node.Parent.Text);
                try
                {
                    Directory.CreateDirectory(Folder);
                    // Remembered so the check below can tell whether this one read wrote a file.
                    int Saved = m_SavedCount;
                    // Moves the shared stream to this file's block before ReadFileDBLK reads it.
                    m_BKFFile.Stream.BaseStream.Position = Node.Position;
                    m_BKFFile.Stream.ReadFileDBLK(Folder, new TapesSection.OnSave(FileSaved));
                    // No FileSaved call means no file was written, so this is counted as a failure
                    // like any exception.
                    if (m_SavedCount == Saved)
                        throw new IOException(Node.Text + " was not written");
                }
                catch (Exception e)
                {
                    // Failure starts as null; += concatenates onto null as an empty string, so the
                    // first failure starts the text.
                    Failure += "Recovering " + Node.Text + " to " + Folder + " failed: " + e.Message + Environment.NewLine;
                }
            }
            if (Failure != null)
                ReportFailure((Files.Count - m_SavedCount) + " of " + Files.Count + " file(s) could not be recovered to " + Target + ".", Failure);
            else
                m_StatusLabel.Text = m_SavedCount + " file(s) recovered to " + Target;
        }

        /// <summary>
        /// Adds the node itself if it is a file, then every file below it, in tree order; a
        /// selected file row therefore adds just that file.
        /// </summary>
        private static void CollectFiles(TapesSection Node, List<TapesSection> Files)
        {
            if (Node.Type == DataSetType.File)
                Files.Add(Node);
            foreach (TapesSection Child in Node.Nodes)
                CollectFiles(Child, Files);
        }

        /// <summary>
        /// Runs on the window thread, since SaveFiles runs there, so it can set the label directly.
        /// </summary>
        private void FileSaved(string FileName)
        {
            m_SavedCount++;
            m_StatusLabel.Text = "Recovered " + FileName;
        }
        #endregion

        #region Find BKF Files
        private void FindBKF_Click(object sender, EventArgs e)
        {
            // Stays disabled until ShowBKFFiles runs after the search.
            m_FindBKF.Enabled = false;
            m_StatusLabel.Text = "Searching this computer for BKF files";
            Thread SearchThread = new Thread(new ThreadStart(SearchFileSystem));
            SearchThread.IsBackground = true;
            SearchThread.Start();
        }

        private void SearchFileSystem()
        {
            // Runs on its own background thread; ShowBKFFiles is posted only after the search
            // returns.
            Library.SearchFileSystemForBKF();
            BeginInvoke(new MethodInvoker(ShowBKFFiles));
        }

        /// <summary>
        /// Lists the FILE entries of the master file, each with its small shell icon
        /// </summary>
        internal void ShowBKFFiles()
        {
            m_FindBKF.Enabled = true;
            m_FoundList.Items.Clear();
            m_Icons.Images.Clear();
            m_Tabs.SelectedIndex = 2;
            // Without a master file, the list stays empty and only the status bar says so.
            if (!Library.IsFileExists())
            {
                m_StatusLabel.Text = "No list of BKF files was written";
                return;
            }
            try
            {
                XmlDocument Master = new XmlDocument();
                // The master file's path comes from the BKFMASTERFILE application setting.
                Master.Load(ConfigurationManager.AppSettings["BKFMASTERFILE"]);
                foreach (XmlNode Entry in Master.SelectNodes("/MSBACKUP/FILE"))
                {
                    SHFILEINFO Info = new SHFILEINFO();
                    // Asks the shell for the small icon of each listed path; when no icon handle
                    // comes back, the row is added with image index -1 and shows no icon.
                    Win32.SHGetFileInfo(Entry.InnerText, 0, ref Info, (uint)Marshal.SizeOf(Info), Win32.SHGFI_ICON | Win32.SHGFI_SMALLICON);
                    int Image = -1;
                    if (Info.hIcon != IntPtr.Zero)
                    {
                        m_Icons.Images.Add(Icon.FromHandle(Info.hIcon));
                        Image = m_Icons.Images.Count - 1;
                    }
                    m_FoundList.Items.Add(Entry.InnerText, Image);
                }
                m_StatusLabel.Text = m_FoundList.Items.Count + " BKF file(s) found";
            }
            catch (XmlException e)
            {
                m_StatusLabel.Text = "The list of BKF files could not be read: " + e.Message;
            }
        }

        /// <summary>
        /// Activating a row scans the first selected file, with the mode and range currently
        /// chosen.
        /// </summary>
        private void FoundList_ItemActivate(object sender, EventArgs e)
        {
            if (m_FoundList.SelectedItems.Count > 0)
                StartScan(m_FoundList.SelectedItems[0].Text);
        }
        #endregion
    }
}
