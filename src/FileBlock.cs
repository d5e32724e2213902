using System;
using System.IO;

namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// A file (FILE) block; its content is its STAN stream
    /// </summary>
    public class FileBlock : TapeBlockData
    {
        public EFileAttributes FileAttributes;
        public DateTime LastModificationDate;
        public DateTime CreationDate;
        public DateTime BackupDate;
        public DateTime LastAccessDate;
        public string FileName;

        /// <summary>
        /// Reads the block header, the file's attributes, dates and name, and its streams
        /// </summary>
        /// <param name="Reader"></param>
        public FileBlock(NTBackupStream Reader)
        {
            ReadData(Reader);
            ReadFileData(Reader);
            ReadStreams(Reader);
        }
        /// <summary>
        /// Checks that a file block parses: the header through ReadData1 and the file's fields;
        /// the streams are not read
        /// </summary>
        /// <param name="Reader"></param>
        /// <param name="p_Version">only selects this overload</param>
        public FileBlock(NTBackupStream Reader, int p_Version)
        {
            ReadData1(Reader);
            ReadFileData(Reader);
        }
        /// <summary>
        /// Reads the block and writes the file's content to TargetPath\FileName; FileSave is then
        /// told of the file written
        /// </summary>
        /// <param name="Reader"></param>
        /// <param name="TargetPath">folder to write the file in</param>
        /// <param name="FileSave"></param>
        public FileBlock(NTBackupStream Reader, string TargetPath, TapesSection.OnSave FileSave)
        {
            ReadData(Reader);
            ReadFileData(Reader);
            ReadFileStream(Reader, TargetPath, FileName, FileSave);
            string SavedFile = Path.Combine(TargetPath, FileName);
            if (FileSave != null && File.Exists(SavedFile))
                FileSave(SavedFile);
        }

        private void ReadFileData(NTBackupStream Reader)
        {
            FileAttributes = (EFileAttributes)Reader.ReadUInt32();
            LastModificationDate = Reader.ReadDate();
            CreationDate = Reader.ReadDate();
            BackupDate = Reader.ReadDate();
            LastAccessDate = Reader.ReadDate();
            // directory id and file id
            Reader.ReadBytes(8);
            FileName = Reader.ReadString(StartPosition, StringType);
        }
    }
}
