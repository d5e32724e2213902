namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Texts the program shows and where its messages are written
    /// </summary>
    public static class Message
    {
        /// <summary>
        /// Caption of the program's alerts
        /// </summary>
        public const string CAPTION = "BKF Repair";
        /// <summary>
        /// Log file beside the program, set at start
        /// </summary>
        public static string LOG_FILE_NAME;
    }
}
