using System;
using System.Windows.Forms;

namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// A node of the tree that a scan builds: the media, a set, a volume, a folder or a file
    /// </summary>
    public class TapesSection : TreeNode
    {
        #region Variables
        /// <summary>
        /// Told of each file that a recovery writes
        /// </summary>
        /// <param name="FileName">path of the file written</param>
        public delegate void OnSave(string FileName);

        public DataSetType Type;
        /// <summary>
        /// Position of the node's block in the BKF file
        /// </summary>
        public long Position;
        /// <summary>
        /// Size of a file in bytes
        /// </summary>
        public ulong Size;
        public string MediaName;
        public DateTime LastModificationDate;
        public DateTime CreationDate;
        public DateTime BackupDate;
        public DateTime LastAccessDate;
        public EFileAttributes FileAttributes;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a node
        /// </summary>
        /// <param name="Text">shown text</param>
        /// <param name="Type">kind of node</param>
        /// <param name="Position">position of its block in the BKF file</param>
        public TapesSection(string Text, DataSetType Type, long Position) : base(Text)
        {
            this.Type = Type;
            this.Position = Position;
        }
        #endregion

        #region Methods
        public TapesSection AddSet(string Text, long Position)
        {
            return AddNode(new TapesSection(Text, DataSetType.Set, Position));
        }

        public TapesSection AddVolume(string Text, long Position)
        {
            return AddNode(new TapesSection(Text, DataSetType.Volume, Position));
        }

        /// <summary>
        /// Adds a folder; its MTF path shows each NUL separator as '\', and the volume root (an
        /// empty path) as '\'
        /// </summary>
        public TapesSection AddFolder(string Text, long Position)
        {
            return AddNode(new TapesSection(Text.Length == 0 ? "\\" : Text.Replace('\0', '\\'), DataSetType.Folder, Position));
        }

        public TapesSection AddFile(string Text, long Position, ulong Size, DateTime LastModificationDate)
        {
            TapesSection File = AddNode(new TapesSection(Text, DataSetType.File, Position));
            File.Size = Size;
            File.LastModificationDate = LastModificationDate;
            return File;
        }

        private TapesSection AddNode(TapesSection Node)
        {
            Nodes.Add(Node);
            return Node;
        }
        #endregion
    }
}
