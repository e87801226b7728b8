/*
 * Shows an open-file dialog for trace files and returns the chosen path, with a preview pane that
 * loads whichever trace is selected. ShowDialog builds the pane and its panel, picks a start
 * folder from settings and wires SelectionChanged to ofd_SelectionChanged. On OK it stores the
 * path for FilePath and saves that folder back to settings. The pane and panel are fields because
 * the selection handler updates them while the dialog is open, so ShowDialog must create them
 * before any selection event arrives.
 */
using System;
using System.IO;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.TRM.TraceView.Properties;

using System.Windows.Forms;

namespace Trace_Net.Forms
{
    /// <summary>
    /// abstraction of all the Open Trace dialogs
    /// </summary>
    public class OpenTraceDialog
    {
        /// <summary>
        /// the "Info Pane" control shown in the open file dialog
        /// </summary>
        private CMiniInfoPane mInfoPane;
        /// <summary>
        /// the file path of the open file
        /// </summary>
        private string sPath;
        /// <summary>
        /// the container panel for the "Info Pane"
        /// </summary>
        private Panel p;
        /// <summary>
        /// Method to open dialog and open file.
        /// </summary>
        /// <returns>Result button value of OK, Cancel, etc.</returns>
        public DialogResult ShowDialog(string sTitle, IntPtr parent)
        {
            //
            // create and setup the "Info Pane" and panel to contain it
            //
            mInfoPane = new CMiniInfoPane();
            // Filling the panel makes the pane resize with it inside the dialog.
            mInfoPane.Dock = DockStyle.Fill;

            p = new Panel();
            p.BorderStyle = BorderStyle.Fixed3D;
            p.Controls.Add(mInfoPane);

            //
            // Check for existence of the open path
            //
            try
            {
                // An empty setting means no folder has been saved yet, so the sample data folder
                // is tried first. A folder that does not exist, or any exception while checking,
                // falls back to the personal documents folder.
                if (Settings.Default.OpenFilePath == String.Empty)
                    Settings.Default.OpenFilePath = General.SampleDataPath;
                if (!Directory.Exists(Settings.Default.OpenFilePath))
                    Settings.Default.OpenFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            catch
            {
                Settings.Default.OpenFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }

            // The filter is a null-separated list of description and pattern pairs ending in a
            // double null: all trace types, then SOR only, then the M600 formats.
            OpenFileDialogBase ofd = new OpenFileDialogBase(parent, sTitle,
                                                            Settings.Default.OpenFilePath, "sor", String.Empty,
                                                                           Resources.Open_FileFilterAll +
                                                                           "\0*.sor;*.s13;*.s15;*.m85;*.m13"
                                                            + "\0" + Resources.Open_FileFilterSOR + "\0*.sor"
                                                            + "\0" + Resources.Open_FileFilterM600 +
                                                            "\0*.m85;*.m13;*.s13;*.s15\0\0", p);
            //
            //  set the handler to update the preview when the selection changes
            //
            ofd.SelectionChanged += new OpenFileDialogBase.SelectionChangedHandler(ofd_SelectionChanged);
            // Only a confirmed choice updates sPath and the saved folder. On cancel both keep
            // their earlier values.
            if (ofd.Show())
            {
                sPath = ofd.SelectedPath;
                Settings.Default.OpenFilePath = Path.GetDirectoryName(ofd.SelectedPath);
                return DialogResult.OK;
            }
            return DialogResult.Cancel;
        }

        /// <summary>
        /// Gets the path to the file to open.
        /// </summary>
        public string FilePath
        {
            // Null until ShowDialog has returned OK at least once, and after a later cancel it
            // still holds the earlier choice.
            get { return sPath; }
        }
        /// <summary>
        /// event handler to load the "Info Pane" with information about the open  file
        /// </summary>
        /// <param name="path">the file path of the open file</param>
        private void ofd_SelectionChanged(string path)
        {
            // Selections that are not existing files with an extension, such as folders, leave the
            // pane showing its previous content.
            if (!File.Exists(path))
                return;
            if (!Path.HasExtension(path))
                return;
            string sExt = Path.GetExtension(path).ToLower();
            p.Visible = true;
            mInfoPane.Traces.Clear();
            try
            {
                // Only M600 and SOR files are loaded. Any other format leaves the pane empty after
                // the Clear above.
                if (OTDRUtil.GetOTDRFileFormat(path) == OTDRFileFormat.M600 || OTDRUtil.GetOTDRFileFormat(path) == OTDRFileFormat.SOR)
                {
                    mInfoPane.Traces.ActiveTraceIndex = mInfoPane.Traces.Add(General.OpenFile(path, true));
                }
            }
            catch (Exception exc)
            {
                // A file that fails to load is logged, and the pane shows a format error text
                // instead of a trace.
                ExceptionHandler.Log(exc);
                mInfoPane.Text = Resources.Error_Trace_FormatIssue;
            }
            // This runs after both success and failure, so the pane shows either the cleared list
            // or the newly added trace.
            mInfoPane.UpdateData();
        }
    }
}
