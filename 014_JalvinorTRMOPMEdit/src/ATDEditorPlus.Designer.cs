namespace Jalvinor.TRM.OPMEdit
{
    partial class ATDEditorPlus
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Jalvinor.Windows.Controls.ResultsSelector resultsSelector1;
        private Jalvinor.TRM.OPMEdit.ATDEditor atdEditor1;
        private Infragistics.Win.UltraWinDock.UltraDockManager ultraDockManager1;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _ATDEditorPlusUnpinnedTabAreaLeft;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _ATDEditorPlusUnpinnedTabAreaRight;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _ATDEditorPlusUnpinnedTabAreaTop;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _ATDEditorPlusUnpinnedTabAreaBottom;
        private Infragistics.Win.UltraWinDock.AutoHideControl _ATDEditorPlusAutoHideControl;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATDEditorPlus));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedBottom, new System.Guid("0cf1c289-db83-47a9-b2a1-fff9ec9ae6b1"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("513439f2-9187-421d-bc87-c166bdd3cf3e"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("0cf1c289-db83-47a9-b2a1-fff9ec9ae6b1"), -1);
            this.resultsSelector1 = new Jalvinor.Windows.Controls.ResultsSelector();
            this.atdEditor1 = new Jalvinor.TRM.OPMEdit.ATDEditor();
            this.ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._ATDEditorPlusUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._ATDEditorPlusUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._ATDEditorPlusUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._ATDEditorPlusUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._ATDEditorPlusAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.SuspendLayout();
            // 
            // resultsSelector1
            // 
            resources.ApplyResources(this.resultsSelector1, "resultsSelector1");
            this.resultsSelector1.Name = "resultsSelector1";
            this.resultsSelector1.OpenType = Jalvinor.CF.Settings.ResultsItemType.None;
            this.resultsSelector1.LoadDetailsRequest += new Jalvinor.Windows.Controls.LoadDetailsRequestHandler(this.resultsSelector1_LoadDetailsRequest);
            this.resultsSelector1.ItemSelected += new Jalvinor.Windows.Controls.ItemSelectedHandler(this.resultsSelector1_ItemSelected);
            // 
            // atdEditor1
            // 
            resources.ApplyResources(this.atdEditor1, "atdEditor1");
            this.atdEditor1.MRUMenu = null;
            this.atdEditor1.Name = "atdEditor1";
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.DefaultPaneSettings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
            // 
            // dockableControlPane1
            // 
            dockableControlPane1.Control = this.resultsSelector1;
            dockableControlPane1.Key = "ResultsSelector";
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(0, 0, 928, 142);
            dockableControlPane1.Size = new System.Drawing.Size(100, 100);
            resources.ApplyResources(dockableControlPane1, "dockableControlPane1");
            this.ultraDockManager1.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1});
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
            dockAreaPane1.Size = new System.Drawing.Size(928, 136);
            this.ultraDockManager1.HostControl = this;
            this.ultraDockManager1.PropertyChanged += new Infragistics.Win.PropertyChangedEventHandler(this.ultraDockManager1_PropertyChanged);
            this.ultraDockManager1.ShowCloseButton = false;
            // 
            // _ATDEditorPlusUnpinnedTabAreaLeft
            // 
            resources.ApplyResources(this._ATDEditorPlusUnpinnedTabAreaLeft, "_ATDEditorPlusUnpinnedTabAreaLeft");
            this._ATDEditorPlusUnpinnedTabAreaLeft.Name = "_ATDEditorPlusUnpinnedTabAreaLeft";
            this._ATDEditorPlusUnpinnedTabAreaLeft.Owner = this.ultraDockManager1;
            // 
            // _ATDEditorPlusUnpinnedTabAreaRight
            // 
            resources.ApplyResources(this._ATDEditorPlusUnpinnedTabAreaRight, "_ATDEditorPlusUnpinnedTabAreaRight");
            this._ATDEditorPlusUnpinnedTabAreaRight.Name = "_ATDEditorPlusUnpinnedTabAreaRight";
            this._ATDEditorPlusUnpinnedTabAreaRight.Owner = this.ultraDockManager1;
            // 
            // _ATDEditorPlusUnpinnedTabAreaTop
            // 
            resources.ApplyResources(this._ATDEditorPlusUnpinnedTabAreaTop, "_ATDEditorPlusUnpinnedTabAreaTop");
            this._ATDEditorPlusUnpinnedTabAreaTop.Name = "_ATDEditorPlusUnpinnedTabAreaTop";
            this._ATDEditorPlusUnpinnedTabAreaTop.Owner = this.ultraDockManager1;
            // 
            // _ATDEditorPlusUnpinnedTabAreaBottom
            // 
            resources.ApplyResources(this._ATDEditorPlusUnpinnedTabAreaBottom, "_ATDEditorPlusUnpinnedTabAreaBottom");
            this._ATDEditorPlusUnpinnedTabAreaBottom.Name = "_ATDEditorPlusUnpinnedTabAreaBottom";
            this._ATDEditorPlusUnpinnedTabAreaBottom.Owner = this.ultraDockManager1;
            // 
            // _ATDEditorPlusAutoHideControl
            // 
            resources.ApplyResources(this._ATDEditorPlusAutoHideControl, "_ATDEditorPlusAutoHideControl");
            this._ATDEditorPlusAutoHideControl.Name = "_ATDEditorPlusAutoHideControl";
            this._ATDEditorPlusAutoHideControl.Owner = this.ultraDockManager1;
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Controls.Add(this.dockableWindow1);
            resources.ApplyResources(this.windowDockingArea1, "windowDockingArea1");
            this.windowDockingArea1.Name = "windowDockingArea1";
            this.windowDockingArea1.Owner = this.ultraDockManager1;
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Controls.Add(this.resultsSelector1);
            resources.ApplyResources(this.dockableWindow1, "dockableWindow1");
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.Owner = this.ultraDockManager1;
            // 
            // ATDEditorPlus
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._ATDEditorPlusAutoHideControl);
            this.Controls.Add(this.atdEditor1);
            this.Controls.Add(this.windowDockingArea1);
            this.Controls.Add(this._ATDEditorPlusUnpinnedTabAreaTop);
            this.Controls.Add(this._ATDEditorPlusUnpinnedTabAreaBottom);
            this.Controls.Add(this._ATDEditorPlusUnpinnedTabAreaLeft);
            this.Controls.Add(this._ATDEditorPlusUnpinnedTabAreaRight);
            this.Name = "ATDEditorPlus";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
