/*
 * Entry point. It stores the log path in Message, refuses to start a second copy detected by
 * process name, and otherwise runs the BKFRepair form. When the form closes, it kills its own
 * process.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace PrinoVex.Product.BKFRepair
{
    static class Start
    {
        [STAThread]
        static void Main()
        {
            try
            {
                Message.LOG_FILE_NAME = Path.GetDirectoryName(Application.ExecutablePath) + "\\ErrorWarning.log";
                String currentProcessName = Process.GetCurrentProcess().ProcessName;
                // The list includes this process, so more than one entry means another copy with
                // the same name is running.
                Process[] theProcesses = Process.GetProcessesByName(currentProcessName);
                if (theProcesses.Length > 1)
                {
                    Gadgets.Util.ShowAlert(Message.CAPTION, "Another instance of application is already running.");
                }
                else
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new BKFRepair());
                }
                // Kill ends the process at once, whatever threads are still running.
                Process myProcess = Process.GetCurrentProcess();
                myProcess.Kill();

            }
            catch (Exception e) { Gadgets.Util.ShowAlert(Message.CAPTION, e.Message); }
        }

        /// <summary>
        /// Returns true without any check.
        /// </summary>
        static bool IsLicensee()
        {
            bool result = true;
            return result;
        }
    }
}
