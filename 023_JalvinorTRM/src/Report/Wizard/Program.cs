/*
 * Starts the wizard on its welcome page unless another process named TRMReport is already running.
 * Unhandled exceptions on the UI thread go to the default exception log instead of the standard
 * error dialog.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;
using Jalvinor.Windows.Forms.Wizard;

namespace Jalvinor.TRM.Report.Wizard
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Process[] processes = Process.GetProcessesByName("TRMReport");
            
            // If this program runs as TRMReport, the list includes itself, so startup stops only
            // when the count is above one.
            if (processes.Length > 1) return;

            // Attached before the wizard opens, so exceptions raised while it runs are logged.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);

            TRMWizardForm.ShowWizard("WelcomePage",true);
        }

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Jalvinor.CF.IO.ExceptionLogger.AddToDefLog(e.Exception);
        }
    }
}
