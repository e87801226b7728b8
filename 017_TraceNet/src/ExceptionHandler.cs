/*
 * Appends exceptions to a log file next to the executable, one call at a time under a static lock.
 * The logger is created on first use and reused. Each call opens and closes it, and any failure
 * shows a message box instead of throwing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Jalvinor.CF.IO;
using Jalvinor.TRM.TraceView.Properties;

namespace Trace_Net
{
    internal abstract class ExceptionHandler
    {
        private static object objLock = new object();
        private static ExceptionLogger excLogger = null;

        public static void Log(Exception e)
        {
            lock (objLock)
            {
                try
                {
                    if (excLogger == null)
                        excLogger = new ExceptionLogger(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), Settings.Default.ExceptionLoggerFile), 500);

                    excLogger.Open();

                    excLogger.Add(e);
                }
                catch
                {
                    MessageBox.Show(Resources.Error_LogFile);
                }
                finally
                {
                    if (excLogger != null)
                        excLogger.Close();
                }
            }
        }// End of Log()
    }
}
