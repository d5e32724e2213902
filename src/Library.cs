using System;
using System.Text;
using System.IO;
using System.Configuration;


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
                    foreach (string tempFileName in DriveList)
                    {
                        try
                        {
                            // Only subdirectories are searched, so .bkf files lying directly in a
                            // drive root are not listed.
                            string[] DirList = Directory.GetDirectories(tempFileName);

                            foreach (string strData in DirList)
                            {
                                // Reset first so a failed search adds nothing for this directory
                                // while the others still get scanned.
                                MSBackupFileList = new string[0];
                                try
                                {
                                    // One unreadable folder anywhere below aborts the search for
                                    // this whole top-level directory.
                                    MSBackupFileList = Directory.GetFiles(strData, "*.bkf", SearchOption.AllDirectories);
                                }
                                catch (Exception e1) 
                                {

                                
                                }

                                if (MSBackupFileList.Length > 0)
                                {
                                    foreach (string fileName in MSBackupFileList)
                                    {
                                        // File names are written without escaping, so a name
                                        // holding '<' or '&' breaks the XML.
                                        sb.AppendFormat("<FILE>{0}</FILE>", fileName);
                                    }
                                }
                            }
                        }
                        catch (Exception e) 
                        {

                        }
                    }
                    sb.Append("</MSBACKUP>");
                    sb.ToString();

                    // A failure before Close leaves the file handle open until finalization.
                    StreamWriter sw = new StreamWriter(filename);
                    sw.WriteLine(sb.ToString());
                    sw.Close();

                }
            }
            catch (Exception e) 
            {

            
            }
        }   
    }
}
