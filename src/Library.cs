using System;
using System.Text;
using System.IO;
using System.Configuration;
using System.Collections.Generic;
using System.Security;


namespace PrinoVex.Product.BKFRepair
{
    public class Library
    {
        /// <summary>
        /// This method determines whether the master BKF file exists or not.
        /// </summary>
        /// <returns>true if the file exists, otherwise false.</returns>
        public static bool IsFileExists()
        {
            // A missing BKFMASTERFILE setting gives null, and File.Exists then returns false.
            string fileName = ConfigurationManager.AppSettings["BKFMASTERFILE"];
            
            if (!File.Exists(fileName))
                return false;
            else
                return true;
        }

        /// <summary>
        /// This method searches all logical drives for BKF files and writes their list into the master BKF file.
        /// </summary>
        public static void SearchFileSystemForBKF()
        {
            // Every failure, including writing the file, is swallowed, so the caller cannot tell a
            // failed scan from an empty one.
            try
            {
                string filename = ConfigurationManager.AppSettings["BKFMASTERFILE"];

                // The scan runs only once; an existing master file is never rebuilt, even if its
                // list is stale.
                if (!File.Exists(filename))
                {
                    StringBuilder sb = new StringBuilder();
                    string[] DriveList = Environment.GetLogicalDrives();
                    string[] MSBackupFileList;

                    sb.Append("<MSBACKUP>");
                    foreach (string DriveName in DriveList)
                    {
                        try
                        {
                            // The files lying directly in the drive root, then those of each
                            // subdirectory.
                            foreach (string fileName in Directory.GetFiles(DriveName, "*.bkf"))
                                sb.AppendFormat("<FILE>{0}</FILE>", SecurityElement.Escape(fileName));
                            string[] DirList = Directory.GetDirectories(DriveName);

                            foreach (string FolderName in DirList)
                            {
                                // Reset first so a failed search adds nothing for this directory
                                // while the others still get scanned.
                                MSBackupFileList = new string[0];
                                try
                                {
                                    // An unreadable folder below is passed over; the others are
                                    // still searched.
                                    MSBackupFileList = GetBKFFiles(FolderName);
                                }
                                catch (Exception e1) 
                                {

                                
                                }

                                if (MSBackupFileList.Length > 0)
                                {
                                    foreach (string fileName in MSBackupFileList)
                                    {
                                        // A name holding '<' or '&' is escaped, so the XML stays whole.
                                        sb.AppendFormat("<FILE>{0}</FILE>", SecurityElement.Escape(fileName));
                                    }
                                }
                            }
                        }
                        catch (Exception e) 
                        {

                        }
                    }
                    sb.Append("</MSBACKUP>");

                    // The file is closed even when the write fails.
                    using (StreamWriter sw = new StreamWriter(filename))
                        sw.WriteLine(sb.ToString());

                }
            }
            catch (Exception e) 
            {

            
            }
        }   

        /// <summary>
        /// Lists the BKF files of a folder and of every folder below it that can be read; a folder
        /// that can't be read is passed over.
        /// </summary>
        /// <param name="Folder">the folder to search</param>
        /// <returns>the full names of the BKF files found</returns>
        private static string[] GetBKFFiles(string Folder)
        {
            List<string> Files = new List<string>();
            try
            {
                Files.AddRange(Directory.GetFiles(Folder, "*.bkf"));
                foreach (string SubFolder in Directory.GetDirectories(Folder))
                    Files.AddRange(GetBKFFiles(SubFolder));
            }
            catch (Exception)
            {
            }
            return Files.ToArray();
        }
    }
}
