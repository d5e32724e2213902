using System.Collections;
using PrinoVex.Product.BKFRepair;

namespace PrinoVex.Rapid_Scan
{
    /// <summary>
    /// What the deep scan's set search works on: the file's size, its reader, and the list the
    /// positions of the sets found go into
    /// </summary>
    public class SetAnalysis
    {
        public ulong TotalSize;
        public NTBackupStream mStream;
        public ArrayList SSETList;

        public SetAnalysis(ulong TotalSize, NTBackupStream mStream, ArrayList SSETList)
        {
            this.TotalSize = TotalSize;
            this.mStream = mStream;
            this.SSETList = SSETList;
        }
    }
}
