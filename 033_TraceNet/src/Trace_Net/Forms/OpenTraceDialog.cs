/*
 * Shows the file-open dialog for trace files with a live preview panel beneath it, and remembers
 * the last folder used. ShowDialog builds the preview pane and its panel, picks a starting folder
 * from settings, and hooks SelectionChanged before showing the dialog. As the user browses,
 * ofd_SelectionChanged loads the highlighted file into the preview pane. On confirmation the
 * chosen path is kept for FilePath and its folder is written back to settings for the next call.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.IO;

using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Forms;
using Jalvinor.CF;

using Trace_Net;
using Trace_Net.Properties;

using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinGrid;
#endregion

namespace Trace_Net.Forms
{
    public class OpenTraceDialog
    {
        #region Fields

        /// <summary>
        /// Preview pane, created anew on each ShowDialog call; the selection handler uses it, so it
        /// must exist before the dialog is shown.
        /// </summary>
        CMiniInfoPane mInfoPane;
        /// <summary>
        /// Stays null until a ShowDialog call ends with OK.
        /// </summary>
        string sPath;
        Panel p;

        #endregion

        #region Methods

        public DialogResult ShowDialog(string sTitle, IntPtr parent)
        {
            mInfoPane = new CMiniInfoPane();
            mInfoPane.Dock = DockStyle.Fill;
            p = new Panel();
            p.BorderStyle = BorderStyle.Fixed3D;
            p.Controls.Add(mInfoPane);

            // Falls back in steps: an empty setting becomes the sample data path, a folder that no
            // longer exists becomes the Personal folder, and any exception also ends at the
            // Personal folder.
            try
            {
                if (Settings.Default.OpenFilePath == string.Empty)
                    Settings.Default.OpenFilePath = General.SampleDataPath;
                if (!System.IO.Directory.Exists(Settings.Default.OpenFilePath))
                    Settings.Default.OpenFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            catch { Settings.Default.OpenFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal); }

            //Create the file dialog box & show it
            OpenFileDialogBase ofd = new OpenFileDialogBase(parent, sTitle
                , Settings.Default.OpenFilePath, "sor", "" //default extension
                , Resources.Open_FileFilterAll + "\0*.sor;*.s13;*.s15;*.m85;*.m13\0"
                    + Resources.Open_FileFilterSOR + "\0*.sor\0"
                    + Resources.Open_FileFilterM600 + "\0*.m85;*.m13;*.s13;*.s15\0\0"
                , p);

            // Wired before Show so that every selection made while the dialog is open refreshes
            // the preview.
            ofd.SelectionChanged += new OpenFileDialogBase.SelectionChangedHandler(ofd_SelectionChanged);

            if (ofd.Show())
            {
                sPath = ofd.SelectedPath;
                // Only the folder is stored, so the next dialog opens in the same place.
                Settings.Default.OpenFilePath = Path.GetDirectoryName(ofd.SelectedPath);
                return DialogResult.OK;
            }
            return DialogResult.Cancel;
        }

        public string FilePath
        {
            get { return sPath; }
        }
        #endregion

        #region Events

        void ofd_SelectionChanged(string path)
        {
            // Folders and files without an extension return early, leaving the previous preview as
            // it was.
            if (!File.Exists(path)) return;
            if (!Path.HasExtension(path)) return;
            p.Visible = true;
            // Cleared first so the pane never shows more than the one trace being browsed.
            mInfoPane.Traces.Clear();
            try
            {
                CTrace t;
                // For any other format nothing is added, and the pane is refreshed empty.
                switch (OTDRUtil.GetOTDRFileFormat(path))
                {
                    case OTDRFileFormat.SOR:
                    case OTDRFileFormat.M600:
                        t = General.OpenFile(path, true);
                        mInfoPane.Traces.ActiveTraceIndex = mInfoPane.Traces.Add(t);
                        break;
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Log(e);
                // A file that fails to load is logged and shows an error text in the pane instead
                // of a trace.
                mInfoPane.Text = Resources.Error_Trace_FormatIssue;
            }
            // Runs on success, on an unhandled format and after an error alike.
            mInfoPane.UpdateData(); 
        }

        #endregion
    }
}
