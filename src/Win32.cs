/*
 * Declares the shell32 SHGetFileInfo call and the flags used to fetch a file's icon.
 */
using System;
using System.Runtime.InteropServices;


namespace PrinoVex.Product.BKFRepair
{
    class Win32
    {
        public const uint SHGFI_ICON = 0x000000100;     // get icon
        /// <summary>
        /// This flag is zero, so SHGFI_ICON gives the large icon unless SHGFI_SMALLICON is OR-ed
        /// in.
        /// </summary>
        public const uint SHGFI_LARGEICON = 0x000000000;     // get large icon
        public const uint SHGFI_SMALLICON = 0x000000001;     // get small icon


        [DllImport("shell32.dll")]
        public static extern IntPtr SHGetFileInfo
            (
            string pszPath,
            uint dwFileAttributes,
            ref SHFILEINFO psfi,
            uint cbSizeFileInfo,
            uint uFlags
            );
    }
}
