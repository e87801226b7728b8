/*
 * Previews and then performs a batch rename of trace files on disk. When the form is first shown,
 * PreviewRename groups the traces with CreateGroups and adds one grid row per trace: a status
 * icon, the current name, the proposed name and a conflict flag. Clicking OK runs RenameAll. It
 * first deletes every original file through DeleteAll, then walks the same groups and saves each
 * trace under the path from InternalRename. Both loops share mbCanceled, set from the status-bar
 * cancel button, and mbIgnoreFurtherErrors. Every trace that saves successfully is collected in
 * mOutput and exposed as RenamedTraces.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.IO.OTDR;

using Jalvinor.CF.TestData;

using Jalvinor.TRM.TraceView.Dialogs;


namespace Trace_Net.Forms
{
    /// <summary>
    /// Will provide ability to:
    /// Confirm file renaming, so the user sees a preview of their new names;
    /// Set the Fiber No value in each Trace before effecting the new name pattern;
    /// Cancel the rename operation before it begins.
    /// </summary>
    public partial class BatchRenameDialog : BaseForm
    {
        #region GMI Template
        private const string cFormat = "{0}";

        /// <summary>
        /// Array reference passed to the constructor; preview, deletion and renaming all regroup it
        /// with CreateGroups rather than keeping the groups.
        /// </summary>
        Jalvinor.CF.OTDR.Logic.CTrace[] mFiles;
        /// <summary>
        /// Traces whose new file was saved, in save order; after a cancel or a No answer it holds
        /// only the part that finished.
        /// </summary>
        List<Jalvinor.CF.OTDR.Logic.CTrace> mOutput = new List<CTrace>();

        /// <summary>
        /// Set only by the status-bar cancel confirmation and never reset, so the loops stop at
        /// their next check.
        /// </summary>
        bool mbCanceled;
        /// <summary>
        /// Set by PreviewRenameGroup; with mbShowOKPanel it decides which legend panel
        /// PreviewRename hides.
        /// </summary>
        bool mbShowConflictPanel;
        bool mbShowOKPanel;

        /// <summary>
        /// Reset to false at the start of DeleteAll and RenameAll, set from the BatchWarning
        /// checkbox in DeleteAll, and passed by ref to General.SaveFile.
        /// </summary>
        bool mbIgnoreFurtherErrors;
        #endregion

        #region Construction

        public BatchRenameDialog(Jalvinor.CF.OTDR.Logic.CTrace[] files)
        {
            InitializeComponent();
            mFiles = files;
        }

        #endregion//Construction

        #region Public Members
        /// <summary>
        /// Gets whether or not the user wants to ignore further errors.
        /// </summary>
        public bool IgnoreFurtherErrors { get { return mbIgnoreFurtherErrors; } }

        /// <summary>
        /// Gets the file renaming results, in-case of cancelation.
        /// </summary>
        public Jalvinor.CF.OTDR.Logic.CTrace[] RenamedTraces { get { return mOutput.ToArray(); } }

        #endregion//Public Members

        #region Private Members


        private void FillList()
        {
            // Called once from OnShown; the grid is filled only by the preview.
            PreviewRename();
        }

        private void DeleteAll()
        {
            // The bar is reset here, but only Rename advances it, one step per saved trace.
            statusBar.Panels["pbProgress"].ProgressBarInfo.Maximum = mFiles.Length;
            statusBar.Panels["pbProgress"].ProgressBarInfo.Value = 0;

            var tGroups = CreateGroups(mFiles);

            mbIgnoreFurtherErrors = false;

            // A failing delete escapes DeleteGroup, so the rest of that group is skipped while
            // files already deleted stay deleted.
            foreach (var grp in tGroups)
            {
                try
                {
                    DeleteGroup(grp);

                    if (mbCanceled)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Log(ex);

                    // Once the user ticks ignore, later failures are only logged.
                    if (!mbIgnoreFurtherErrors)
                    {
                        BatchWarning oResultDialog = new BatchWarning(
                            Jalvinor.TRM.TraceView.Properties.Resources.Error_ProcessingGroup,
                            Jalvinor.TRM.TraceView.Properties.Resources.Error_Generic,
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        oResultDialog.ShowIgnore = true;
                        DialogResult eResult = oResultDialog.ShowDialog();
                        // No stops deleting the remaining groups, but RenameAll still goes on to
                        // the save pass afterwards.
                        if (eResult == DialogResult.No)
                        {
                            oResultDialog.Dispose();
                            break;
                        }

                        // ShowIgnore is read after the dialog closes, as the user's choice.
                        mbIgnoreFurtherErrors = oResultDialog.ShowIgnore;
                        oResultDialog.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the files of one group.
        /// </summary>
        private void DeleteGroup(List<Jalvinor.CF.OTDR.Logic.CTrace> grp)
        {
            foreach (var item in grp)
            {
                DeleteFile(item);
            }
        }

        /// <summary>
        /// Deletes one file on disk.
        /// </summary>
        /// <param name="oTrace"></param>
        private void DeleteFile(Jalvinor.CF.OTDR.Logic.CTrace oTrace)
        {
            string sMessage;
            try
            {
                sMessage = string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_ProcessingFile,
                    oTrace.ToString());

                statusBar.Panels["lblStatus"].Text = sMessage;

                // Removes the path currently held in Filename; File.Delete does not throw when the
                // file is already gone.
                File.Delete(oTrace.Filename);
            }
            catch 
            { 
                throw; 
            }
        }

        private void RenameAll()
        {
            // With no traces, nothing changes and the cancel panel stays hidden.
            if (mFiles.Length == 0)
                return;

            statusBar.Panels["pbProgress"].ProgressBarInfo.Maximum = mFiles.Length;
            statusBar.Panels["pbProgress"].ProgressBarInfo.Value = 0;

            // Hidden again only when the loop runs to the end; a cancel or a No answer leaves it
            // visible.
            statusBar.Panels["btnCancel"].Visible = true;

            // Every original is removed before any new file is written, which is why the preview
            // does not flag a new name that matches a file in the batch.
            DeleteAll();

            // Regrouping gives the same keys as before, since no Filename has changed yet.
            var tGroups = CreateGroups(mFiles);

            mbIgnoreFurtherErrors = false;

            foreach (var grp in tGroups)
            {
                try
                {
                    RenameGroup(grp);

                    if (mbCanceled)
                    {
                        RestoreUnsaved();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Unlike DeleteAll, this asks on every failure; Yes moves on to the next
                    // group.
                    DialogResult eResult = MessageBox.Show(Jalvinor.TRM.TraceView.Properties.Resources.Error_ProcessingGroup,
    Jalvinor.TRM.TraceView.Properties.Resources.Error_Generic,
   MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                    ExceptionHandler.Log(ex);

                    if (eResult == DialogResult.No)
                    {
                        RestoreUnsaved();
                        return;
                    }
                }
            }

            statusBar.Panels["btnCancel"].Visible = false;
        }

        /// <summary>
        /// Writes back every trace that was not saved and whose file is missing, under its current Filename.
        /// </summary>
        private void RestoreUnsaved()
        {
            foreach (var oTrace in mFiles)
            {
                try
                {
                    if (!mOutput.Contains(oTrace) && !File.Exists(oTrace.Filename))
                        General.SaveFile(oTrace, oTrace.Filename, ref mbIgnoreFurtherErrors);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Log(ex);
                }
            }
        }

        private void PreviewRename()
        {
            var tGroups = CreateGroups(mFiles);


            // All current paths in the batch, used so a new name that equals one of them counts as
            // free, because that file is deleted first.
            List<string> sNames = new List<string>();
            foreach (List<CTrace> grps in tGroups)
            {
                foreach (CTrace sTrace in grps)
                {
                    sNames.Add(sTrace.Filename);
                }
            }

            object[][] objList;

            foreach (var grp in tGroups)
            {
                objList = PreviewRenameGroup(grp, sNames);

                foreach (object[] obj in objList)
                {
                    sourceFileList.Rows.Add(obj);
                }
            }

            //(3/5/2014) Turn off Panels based on events during pre-checks
            if (!mbShowConflictPanel && mbShowOKPanel) //Hide Conflict Panel
            {
                // Only OK rows: the conflict legend is hidden, the grid grows by its height and
                // the legend label moves down. When both kinds of row exist, or neither, both
                // panels stay.
                pnlConflict.Visible = false;
                this.ugRename.Height += pnlConflict.Height;//Adjust Grid heights to make up for removed pannel
                this.lblLegend.Top += pnlConflict.Height;
            }
            else if (mbShowConflictPanel && !mbShowOKPanel) //Hide OK Panel
            {
                // Only conflicts: the OK legend is hidden, the conflict panel takes its place, and
                // the grid grows by pnlConflict's height.
                pnlOK.Visible = false;
                this.ugRename.Height += pnlConflict.Height; //Adjust Grid heights to make up for removed pannel
                this.lblLegend.Top += pnlConflict.Height;
                this.pnlConflict.Top = this.pnlOK.Top;
            }
        }

        private object[][] PreviewRenameGroup(List<Jalvinor.CF.OTDR.Logic.CTrace> grp, List<string> sNames)
        {
            List<object[]> oOut = new List<object[]>();

            foreach (Jalvinor.CF.OTDR.Logic.CTrace oTrace in grp)
            {
                List<object> oStatus = new List<object>();
                bool bConflict;

                // Uses the trace's own fiber number, so the FiberNumber that InternalRename
                // assigns is unchanged.
                string sNew = InternalRename(oTrace, oTrace.FiberNumber);

                // Conflict rule. A new path that is not exactly (case-sensitive) one of the
                // batch's paths conflicts if a file already exists there, or if another trace has
                // the same base name. Example: x_1.sor becomes y_1.sor; an outside y_1.sor
                // conflicts, but y_1.sor in the batch does not.
                if (!sNames.Contains(sNew) && (File.Exists(sNew) || ContainsTrace(oTrace, mFiles, sNew)))
                {
                    oStatus.Add(Jalvinor.TRM.TraceView.Properties.Resources.Exclam_Mark);
                    bConflict = true;
                    mbShowConflictPanel = true;
                }
                else
                {
                    oStatus.Add(Jalvinor.TRM.TraceView.Properties.Resources.Check);
                    bConflict = false;
                    mbShowOKPanel = true;
                }

                // Values follow the data source columns Status, BeforeRename, AfterRename,
                // ConflictExists; only the file name of the new path is shown.
                oStatus.Add(oTrace.ToString());
                oStatus.Add(Path.GetFileName(sNew));
                oStatus.Add(bConflict);

                oOut.Add(oStatus.ToArray());
            }

            return oOut.ToArray();
        }

        private bool ContainsTrace(CTrace oCurrentTrace, CTrace[] mFiles, string sNewName)
        {
            foreach (CTrace oTrace in mFiles)
            {
                // Reference inequality skips the trace itself; directories and extensions are
                // ignored, so traces in other folders or with other extensions can match.
                if (oCurrentTrace != oTrace && Path.GetFileNameWithoutExtension(oTrace.Filename) == Path.GetFileNameWithoutExtension(sNewName))
                    return true;
            }
            return false;
        }

        private void RenameGroup(List<Jalvinor.CF.OTDR.Logic.CTrace> grp)
        {
            foreach (var item in grp)
            {
                // Cancel is checked after each trace, so the trace in progress always finishes.
                Rename(item);

                if (mbCanceled)
                    return;
            }
        }

        /// <summary>
        /// Method to generate one possible new file name by modifying part or all of the old name.
        /// </summary>
        /// <param name="oTrace"></param>
        /// <param name="nNum"></param>
        /// <returns></returns>
        internal static string InternalRename(Jalvinor.CF.OTDR.Logic.CTrace oTrace, uint nNum)
        {
            string sCurrFile = Path.GetFullPath(oTrace.Filename);
            string[] sNameParts = oTrace.ToString().Split('_');
            try
            {
                string sDirectoryPath = Path.GetDirectoryName(oTrace.Filename) + "\\"; ;
                // Mutates the trace before generating the name; callers passing another number
                // change the trace itself.
                oTrace.FiberNumber = nNum;

                return sDirectoryPath + General.GenFilename(oTrace, nNum);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Joins every underscore-separated part except the last, without separators. Example:
        /// "A_B_003.sor" gives parts A, B, 003.sor and key "AB", the same key as "AB_004.sor".
        /// </summary>
        private static string CreateGroupKey(Jalvinor.CF.OTDR.Logic.CTrace oTrace)
        {
            StringBuilder sbKey = new StringBuilder();

            string[] strFileParts = Path.GetFileName(oTrace.Filename).Split('_');
            for (int i = 0; i < strFileParts.Length - 1; i++)
            {
                sbKey.Append(strFileParts[i]);
                if (i == strFileParts.Length - 1)
                {
                    sbKey.Append("_");
                }
            }

            return sbKey.ToString();
        }

        private static List<Jalvinor.CF.OTDR.Logic.CTrace>[] CreateGroups(Jalvinor.CF.OTDR.Logic.CTrace[] Traces)
        {
            var tGroups = new Dictionary<string, List<Jalvinor.CF.OTDR.Logic.CTrace>>();

            foreach (var oTrace in Traces)
            {
                string key = CreateGroupKey(oTrace);

                // Each key maps to a list that keeps the input order of its traces.
                if (!tGroups.ContainsKey(key))
                    tGroups.Add(key, new List<Jalvinor.CF.OTDR.Logic.CTrace>());

                List<Jalvinor.CF.OTDR.Logic.CTrace> grp;
                if (tGroups.TryGetValue(key, out grp))
                    grp.Add(oTrace);

            }

            // Copies the dictionary's lists into a plain array for the callers.
            TypeConverter.StandardValuesCollection grps = new TypeConverter.StandardValuesCollection(tGroups.Values);
            List<Jalvinor.CF.OTDR.Logic.CTrace>[] output = new List<CTrace>[tGroups.Values.Count];
            grps.CopyTo(output, 0);
            return output;
        }

        /// <summary>
        /// Method to Rename one trace to the current Datalogger standards.
        /// </summary>
        /// <param name="oTrace"></param>
        private void Rename(Jalvinor.CF.OTDR.Logic.CTrace oTrace)
        {
            // Kept only for the status message.
            string old_name = oTrace.Filename;
            try
            {
                // Filename is replaced before saving; if SaveFile throws, the trace keeps the new
                // name but is not added to mOutput.
                oTrace.Filename = InternalRename(oTrace, oTrace.FiberNumber);
            }
            catch (Exception e)
            {
                throw e;
            }

            string sMessage = Path.GetFileName(old_name) + " -> " + Path.GetFileName(oTrace.Filename);
            statusBar.Panels["lblStatus"].Text = string.Format(Jalvinor.TRM.TraceView.Properties.Resources.Message_ProcessingFile, sMessage);

            try
            {
                // By ref, so SaveFile can read and change the shared ignore flag.
                General.SaveFile(oTrace, oTrace.Filename, ref mbIgnoreFurtherErrors);
            }
            catch (Exception e)
            {
                throw e;
            }

            mOutput.Add(oTrace);
            statusBar.Panels["pbProgress"].ProgressBarInfo.Value += 1;

            // Runs on the UI thread, so pumping messages here lets the status bar repaint and
            // handle a cancel click during the loop.
            Application.DoEvents();
        }


        #endregion//Private Members

        #region Overrides

        protected override void OnShown(EventArgs e)
        {
            // The preview is built once, when the form is first displayed, before the base handler
            // runs.
            this.FillList();
            
            base.OnShown(e);
        }

        #endregion//Overrides

        #region GUI
        private void btnOK_Click(object sender, EventArgs e)
        {
            // btnOK has DialogResult OK, so a modal dialog closes as OK once this handler returns,
            // whether or not the run was cancelled or failed.
            btnOK.Enabled = false;
            btnCancel.Enabled = false;
            RenameAll();
            btnOK.Enabled = true;
            btnCancel.Enabled = true;
        }
        private void statusBar_ButtonClick(object sender, Infragistics.Win.UltraWinStatusBar.PanelEventArgs e)
        {
            // Only the btnCancel panel reacts; a confirmed Yes just sets the flag for the loops to
            // notice.
            if (e.Panel.Key == "btnCancel")
                if (MessageBox.Show(Jalvinor.TRM.TraceView.Properties.Resources.Warn_BatchEdi_Renamet_Cancel,
            Jalvinor.TRM.TraceView.Properties.Resources.Error_Generic,
            MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    mbCanceled = true;
        }

        #endregion//GUI

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
