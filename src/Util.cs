using System.Windows.Forms;

namespace PrinoVex.Product.BKFRepair.Gadgets
{
    /// <summary>
    /// Small helpers of the user interface
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Shows an alert with the given caption and text
        /// </summary>
        public static void ShowAlert(string Caption, string Text)
        {
            MessageBox.Show(Text, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
