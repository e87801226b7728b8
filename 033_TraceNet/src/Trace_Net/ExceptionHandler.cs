/*
 * Appends exceptions to a log file next to the executable, letting one caller at a time through a
 * shared lock.
 */
using System;
using System.Windows.Forms;
using Jalvinor.CF.IO;
using Jalvinor.CF;
using System.IO;

namespace Trace_Net
{
    abstract class ExceptionHandler
    {
        static object objLock = new object();
        static ExceptionLogger excLogger = null;

        public static void Log(Exception e)
        {
            lock (objLock)
            {
                try
                {
                    if (excLogger == null)
                    {
                        // The logger is created on the first call and reused afterwards.
                        excLogger = new ExceptionLogger(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), Properties.Settings.Default.ExceptionLoggerFile), 500);
                    }
                    // The file is opened and closed around each entry, so it stays closed between
                    // calls.
                    excLogger.Open();
                    excLogger.Add(e);
                }
                catch
                {
                    // Any failure, including building the logger, is shown to the user rather than
                    // rethrown.
                    MessageBox.Show(Properties.Resources.Error_LogFile);
                }
                finally
                {
                    // Null only when construction failed; otherwise the file is closed even if
                    // Open or Add threw.
                    if (excLogger != null)
                        excLogger.Close();
                }
            }
        }
    }
}
