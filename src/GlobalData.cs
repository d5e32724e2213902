using System;

namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Global Static variable to with in Library
    /// </summary>
    public static class GlobalData
    {
        #region Static Variables
        /// <summary>
        /// BufferSize to Read data from File
        /// </summary>
        public const int BufferSize = 4096;
        /// <summary>
        /// To intimate the state od the Reading streams : Is the file being Read is a corrupted file
        /// </summary>
        public static bool Corrupted; // flag to say condition of BKF File 
        /// <summary>
        /// Boolean variable which can be used togive stop signal for ongoing process
        /// </summary>
        public static bool StopProcessing; // Boolean Variable that is used to STop the Parsing of the Corrupted BKF file
        #endregion
    }
}
