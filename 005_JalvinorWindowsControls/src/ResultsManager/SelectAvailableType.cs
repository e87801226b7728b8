/*
 * Shows a modal list that lets the user pick one open type from the SelectTypeItem entries it is
 * given, and sizes itself to fit them. ShowTypes is the entry point: it shows the form and returns
 * the picked entry's open type, or None when the dialog ends any other way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Jalvinor.Windows.Controls.ResultsManager
{
    /// <summary>
    /// Modal popup used for selecting only a particular type of default open
    /// </summary>
    public class SelectAvailableType : Form
    {
        #region Private Vars
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Button btnCancel;
        #endregion

        #region Constructor/Destructor
        public SelectAvailableType(List<SelectTypeItem> VisibleItems)
        {
            InitializeComponent();
            int i;
            // Entries keep the caller's order.
            for (i = 0; i < VisibleItems.Count; i++)
            {
                this.listBox1.Items.Add(VisibleItems[i]);
            }
            // Grows or shrinks the form by exactly the list's height change; for example, a list
            // going from 100 to 160 pixels makes the form 60 taller.
            int old = this.listBox1.Height;
            int newHeight = this.listBox1.PreferredHeight;
            this.listBox1.Height = newHeight;
            this.Height += (newHeight - old);

        }
        #endregion

        #region Properties
        /// <summary>
        /// Casts the selected entry, so it must be read only while an item is selected.
        /// </summary>
        public DDOpenType SelctedType
        {
            get { return ((SelectTypeItem)this.listBox1.SelectedItem).OpenType; }
        }
        #endregion

        #region Form & Control Event Handlers
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // OK is enabled only while an entry is selected.
            this.btnOK.Enabled = this.listBox1.SelectedIndices.Count > 0;
        }

        private void listBox1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.listBox1.SelectedIndices.Count > 0)
            {
                // Setting DialogResult on a modal form closes it, so double-clicking an entry acts
                // like OK.
                this.DialogResult = DialogResult.OK;
            }
        }
        #endregion

        #region Methods
        internal static DDOpenType ShowTypes(List<SelectTypeItem> VisibleItems)
        {
            SelectAvailableType prompt = new SelectAvailableType(VisibleItems);
            // Cancel, the close box and Escape all give a result other than OK, and each maps to
            // None.
            if (prompt.ShowDialog() == DialogResult.OK)
            {
                DDOpenType selected = prompt.SelctedType;
                prompt.Dispose();
                return selected;
            }
            else
            {
                prompt.Dispose();
                return DDOpenType.None;
            }
        }
        /// <summary>
        /// Dispose of all resources held by this object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectAvailableType));
            this.btnOK = new System.Windows.Forms.Button();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.Name = "listBox1";
            this.listBox1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listBox1_MouseDoubleClick);
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // SelectAvailableType
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.btnCancel);
            this.Name = "SelectAvailableType";
            this.ResumeLayout(false);

        }
    }
}
