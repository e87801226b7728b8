/*
 * Writes the same header values (cable, sites, operators, company, comment, OTDR location) into
 * a batch of trace files. Only the fields whose box is ticked are changed; each file is opened,
 * updated and saved in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Jalvinor.CF.OTDR.Logic;
using Trace_Net.Properties;

namespace Trace_Net.Forms
{
    /// <summary>
    /// Lets the user build a list of trace files and, on OK, writes the ticked header fields into
    /// each of them. Row i of the field editor is kept in three parallel arrays (chkFields,
    /// txtFields, mSetters), and typing into a row ticks that row. btnOK_Click opens each listed
    /// file with General.OpenFile, runs the setters of the ticked rows, and saves the file back to
    /// the same path with General.SaveFile. Files that throw are logged and collected. If any file
    /// fails, the dialog stays open and lists the failed names; otherwise it closes with OK.
    /// </summary>
    public class BatchEditDialog : BaseForm
    {
        /// <summary>
        /// Writes one header field of a trace; mSetters holds one of these per editor row.
        /// </summary>
        private delegate void HeaderSetter(CTrace t, string s);

        private readonly ListBox listFiles = new ListBox();
        /// <summary>
        /// chkFields, txtFields and mSetters share indexes with asNames in the constructor, so
        /// adding, removing or reordering a field means changing all four in step.
        /// </summary>
        private readonly CheckBox[] chkFields;
        private readonly TextBox[] txtFields;
        private readonly HeaderSetter[] mSetters;

        public BatchEditDialog()
        {
            Text = "Batch Edit";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            listFiles.SetBounds(10, 10, 400, 120);
            listFiles.SelectionMode = SelectionMode.MultiExtended;
            listFiles.HorizontalScrollbar = true;
            Controls.Add(listFiles);
            Button btnAdd = new Button();
            btnAdd.Text = "Add...";
            btnAdd.SetBounds(420, 10, 80, 28);
            btnAdd.Click += new EventHandler(btnAdd_Click);
            Controls.Add(btnAdd);
            Button btnRemove = new Button();
            btnRemove.Text = "Remove";
            btnRemove.SetBounds(420, 44, 80, 28);
            btnRemove.Click += new EventHandler(btnRemove_Click);
            Controls.Add(btnRemove);

            string[] asNames = new string[] { "Cable ID", "Test Site", "Far Site", "Tested By", "Operator 2", "Company", "Comment" };
            // The order must match asNames: index 0 "Cable ID" writes CableID, and so on through
            // index 6 "Comment", which writes Comment.
            mSetters = new HeaderSetter[] {
                (t, s) => t.CableID = s, (t, s) => t.NearSite = s, (t, s) => t.FarSite = s, (t, s) => t.Operator = s,
                (t, s) => t.Operator2 = s, (t, s) => t.CompanyName = s, (t, s) => t.Comment = s };
            chkFields = new CheckBox[asNames.Length];
            txtFields = new TextBox[asNames.Length];
            int y = 140;
            for (int i = 0; i < asNames.Length; i++)
            {
                chkFields[i] = new CheckBox();
                chkFields[i].Text = asNames[i];
                chkFields[i].SetBounds(10, y, 140, 22);
                Controls.Add(chkFields[i]);
                txtFields[i] = new TextBox();
                txtFields[i].SetBounds(160, y, 340, 22);
                // A per-iteration copy is needed because the for-loop variable is shared by all
                // iterations; a handler capturing i would see 7 after the loop and index past the
                // end of chkFields.
                int nIndex = i;
                // Any edit ticks the row, and btnOK reads only the tick. Clearing a box also fires
                // TextChanged, so an emptied field is written as an empty string unless the user
                // unticks it.
                txtFields[i].TextChanged += delegate { chkFields[nIndex].Checked = true; };
                Controls.Add(txtFields[i]);
                y += 28;
            }

            Label lblNote = new Label();
            lblNote.Text = Resources.Warning_BatchEdit_General;
            lblNote.SetBounds(10, y + 4, 490, 30);
            Controls.Add(lblNote);
            y += 40;
            Button btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.SetBounds(330, y, 80, 28);
            btnOK.Click += new EventHandler(btnOK_Click);
            Controls.Add(btnOK);
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(420, y, 80, 28);
            Controls.Add(btnCancel);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(510, y + 40);
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Multiselect = true;
                dlg.Filter = "OTDR Files|*.sor;*.m13;*.m85;*.s13;*.s15";
                // The saved open path is used only if it still exists; otherwise the dialog picks
                // its own start folder.
                if (Directory.Exists(Settings.Default.OpenFilePath))
                    dlg.InitialDirectory = Settings.Default.OpenFilePath;
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    foreach (string sFile in dlg.FileNames)
                    {
                        // Duplicates are detected by exact string equality of the full path.
                        if (!listFiles.Items.Contains(sFile))
                            listFiles.Items.Add(sFile);
                    }
                }
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // The selection is copied first because removing items changes SelectedItems while it
            // would still be enumerated.
            List<object> lstSelected = new List<object>();
            foreach (object o in listFiles.SelectedItems)
                lstSelected.Add(o);
            foreach (object o in lstSelected)
                listFiles.Items.Remove(o);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<string> lstFailed = new List<string>();
            // Each file is handled on its own, so an exception in one file does not stop the
            // others. Files that were already saved keep their changes.
            foreach (string sFile in listFiles.Items)
            {
                try
                {
                    CTrace trace = General.OpenFile(sFile, true);
                    for (int i = 0; i < mSetters.Length; i++)
                    {
                        if (chkFields[i].Checked)
                            mSetters[i](trace, txtFields[i].Text);
                    }
                    General.SaveFile(trace, sFile, true);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Log(ex);
                    lstFailed.Add(Path.GetFileName(sFile));
                }
            }
            // On any failure the dialog does not close. Pressing OK again reprocesses every listed
            // file, including those that already succeeded.
            if (lstFailed.Count > 0)
            {
                MessageBox.Show(Resources.Error_BatchEdit + Environment.NewLine + string.Join(Environment.NewLine, lstFailed.ToArray()),
                    Resources.Error_Generic, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Setting DialogResult on a modal form closes it, and ShowDialog returns OK.
            DialogResult = DialogResult.OK;
        }
    }
}
