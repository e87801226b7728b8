namespace Jalvinor.TRM.OPMEdit
{
    partial class OPMEditorPlus
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OPMEditorPlus));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedBottom, new System.Guid("3407dfed-636a-458e-bd2e-d703a7b97c30"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("27ebd050-8d76-450a-9507-38c1284c1c53"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("3407dfed-636a-458e-bd2e-d703a7b97c30"), -1);
            this.resultsSelector1 = new Jalvinor.Windows.Controls.ResultsSelector();
            this.ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._OPMEditorPlusUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._OPMEditorPlusUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._OPMEditorPlusUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._OPMEditorPlusUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._OPMEditorPlusAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.opmEditor1 = new OPMEditor();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.SuspendLayout();
            // 
            // resultsSelector1
            // 
            resources.ApplyResources(this.resultsSelector1, "resultsSelector1");
            this.resultsSelector1.Name = "resultsSelector1";
            this.resultsSelector1.OpenType = Jalvinor.CF.Settings.ResultsItemType.OPM;
            this.resultsSelector1.LoadDetailsRequest += new Jalvinor.Windows.Controls.LoadDetailsRequestHandler(this.resultsSelector1_LoadDetailsRequest);
            this.resultsSelector1.ItemSelected += new Jalvinor.Windows.Controls.ItemSelectedHandler(this.resultsSelector1_ItemSelected);
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.DefaultPaneSettings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane1.Control = this.resultsSelector1;
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(0, 0, 928, 141);
            dockableControlPane1.Size = new System.Drawing.Size(100, 100);
            resources.ApplyResources(dockableControlPane1, "dockableControlPane1");
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
            dockAreaPane1.Size = new System.Drawing.Size(928, 138);
            this.ultraDockManager1.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1});
            this.ultraDockManager1.HostControl = this;
            this.ultraDockManager1.ShowCloseButton = false;
            this.ultraDockManager1.PropertyChanged += new Infragistics.Win.PropertyChangedEventHandler(this.ultraDockManager1_PropertyChanged);
            // 
            // _OPMEditorPlusUnpinnedTabAreaLeft
            // 
            resources.ApplyResources(this._OPMEditorPlusUnpinnedTabAreaLeft, "_OPMEditorPlusUnpinnedTabAreaLeft");
            this._OPMEditorPlusUnpinnedTabAreaLeft.Name = "_OPMEditorPlusUnpinnedTabAreaLeft";
            this._OPMEditorPlusUnpinnedTabAreaLeft.Owner = this.ultraDockManager1;
            // 
            // _OPMEditorPlusUnpinnedTabAreaRight
            // 
            resources.ApplyResources(this._OPMEditorPlusUnpinnedTabAreaRight, "_OPMEditorPlusUnpinnedTabAreaRight");
            this._OPMEditorPlusUnpinnedTabAreaRight.Name = "_OPMEditorPlusUnpinnedTabAreaRight";
            this._OPMEditorPlusUnpinnedTabAreaRight.Owner = this.ultraDockManager1;
            // 
            // _OPMEditorPlusUnpinnedTabAreaTop
            // 
            resources.ApplyResources(this._OPMEditorPlusUnpinnedTabAreaTop, "_OPMEditorPlusUnpinnedTabAreaTop");
            this._OPMEditorPlusUnpinnedTabAreaTop.Name = "_OPMEditorPlusUnpinnedTabAreaTop";
            this._OPMEditorPlusUnpinnedTabAreaTop.Owner = this.ultraDockManager1;
            // 
            // _OPMEditorPlusUnpinnedTabAreaBottom
            // 
            resources.ApplyResources(this._OPMEditorPlusUnpinnedTabAreaBottom, "_OPMEditorPlusUnpinnedTabAreaBottom");
            this._OPMEditorPlusUnpinnedTabAreaBottom.Name = "_OPMEditorPlusUnpinnedTabAreaBottom";
            this._OPMEditorPlusUnpinnedTabAreaBottom.Owner = this.ultraDockManager1;
            // 
            // _OPMEditorPlusAutoHideControl
            // 
            resources.ApplyResources(this._OPMEditorPlusAutoHideControl, "_OPMEditorPlusAutoHideControl");
            this._OPMEditorPlusAutoHideControl.Name = "_OPMEditorPlusAutoHideControl";
            this._OPMEditorPlusAutoHideControl.Owner = this.ultraDockManager1;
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
            // opmEditor1
            // 
            resources.ApplyResources(this.opmEditor1, "opmEditor1");
            this.opmEditor1.Name = "opmEditor1";
            // 
            // OPMEditorPlus
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.opmEditor1);
            this.Controls.Add(this._OPMEditorPlusAutoHideControl);
            this.Controls.Add(this.windowDockingArea1);
            this.Controls.Add(this._OPMEditorPlusUnpinnedTabAreaTop);
            this.Controls.Add(this._OPMEditorPlusUnpinnedTabAreaBottom);
            this.Controls.Add(this._OPMEditorPlusUnpinnedTabAreaLeft);
            this.Controls.Add(this._OPMEditorPlusUnpinnedTabAreaRight);
            this.Name = "OPMEditorPlus";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Jalvinor.Windows.Controls.ResultsSelector resultsSelector1;
        private Infragistics.Win.UltraWinDock.UltraDockManager ultraDockManager1;
        private Infragistics.Win.UltraWinDock.AutoHideControl _OPMEditorPlusAutoHideControl;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _OPMEditorPlusUnpinnedTabAreaTop;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _OPMEditorPlusUnpinnedTabAreaBottom;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _OPMEditorPlusUnpinnedTabAreaLeft;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _OPMEditorPlusUnpinnedTabAreaRight;
        private OPMEditor opmEditor1;
    }
}
