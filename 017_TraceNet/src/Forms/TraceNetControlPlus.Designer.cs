namespace Trace_Net.Forms
{
    partial class TraceNetControlPlus
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceNetControlPlus));
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedBottom, new System.Guid("d5047bae-26e6-4f53-bf32-8df30068d123"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("d5f468c5-3b7f-4423-bffe-23d32caefa07"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("d5047bae-26e6-4f53-bf32-8df30068d123"), -1);
            this.resultsSelector1 = new Jalvinor.Windows.Controls.ResultsSelector();
            this.ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._TraceNetControlPlusUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._TraceNetControlPlusUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._TraceNetControlPlusUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._TraceNetControlPlusUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._TraceNetControlPlusAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.traceNetControl1 = new TraceNetControl();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.SuspendLayout();
            // 
            // resultsSelector1
            // 
            resources.ApplyResources(this.resultsSelector1, "resultsSelector1");
            this.resultsSelector1.Name = "resultsSelector1";
            this.resultsSelector1.OpenType = Jalvinor.CF.Settings.ResultsItemType.Folder;
            this.resultsSelector1.LoadDetailsRequest += new Jalvinor.Windows.Controls.LoadDetailsRequestHandler(this.resultsSelector1_LoadDetailsRequest);
            this.resultsSelector1.ItemSelected += new Jalvinor.Windows.Controls.ItemSelectedHandler(this.resultsSelector1_ItemSelected);
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.DefaultPaneSettings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane1.Control = this.resultsSelector1;
            dockableControlPane1.Key = "ResultsSelector";
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(0, 0, 871, 142);
            dockableControlPane1.Size = new System.Drawing.Size(100, 100);
            resources.ApplyResources(dockableControlPane1, "dockableControlPane1");
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
            dockAreaPane1.Size = new System.Drawing.Size(871, 135);
            this.ultraDockManager1.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1});
            this.ultraDockManager1.HostControl = this;
            this.ultraDockManager1.ShowCloseButton = false;
            this.ultraDockManager1.PropertyChanged += new Infragistics.Win.PropertyChangedEventHandler(this.ultraDockManager1_PropertyChanged);
            // 
            // _TraceNetControlPlusUnpinnedTabAreaLeft
            // 
            resources.ApplyResources(this._TraceNetControlPlusUnpinnedTabAreaLeft, "_TraceNetControlPlusUnpinnedTabAreaLeft");
            this._TraceNetControlPlusUnpinnedTabAreaLeft.Name = "_TraceNetControlPlusUnpinnedTabAreaLeft";
            this._TraceNetControlPlusUnpinnedTabAreaLeft.Owner = this.ultraDockManager1;
            // 
            // _TraceNetControlPlusUnpinnedTabAreaRight
            // 
            resources.ApplyResources(this._TraceNetControlPlusUnpinnedTabAreaRight, "_TraceNetControlPlusUnpinnedTabAreaRight");
            this._TraceNetControlPlusUnpinnedTabAreaRight.Name = "_TraceNetControlPlusUnpinnedTabAreaRight";
            this._TraceNetControlPlusUnpinnedTabAreaRight.Owner = this.ultraDockManager1;
            // 
            // _TraceNetControlPlusUnpinnedTabAreaTop
            // 
            resources.ApplyResources(this._TraceNetControlPlusUnpinnedTabAreaTop, "_TraceNetControlPlusUnpinnedTabAreaTop");
            this._TraceNetControlPlusUnpinnedTabAreaTop.Name = "_TraceNetControlPlusUnpinnedTabAreaTop";
            this._TraceNetControlPlusUnpinnedTabAreaTop.Owner = this.ultraDockManager1;
            // 
            // _TraceNetControlPlusUnpinnedTabAreaBottom
            // 
            resources.ApplyResources(this._TraceNetControlPlusUnpinnedTabAreaBottom, "_TraceNetControlPlusUnpinnedTabAreaBottom");
            this._TraceNetControlPlusUnpinnedTabAreaBottom.Name = "_TraceNetControlPlusUnpinnedTabAreaBottom";
            this._TraceNetControlPlusUnpinnedTabAreaBottom.Owner = this.ultraDockManager1;
            // 
            // _TraceNetControlPlusAutoHideControl
            // 
            resources.ApplyResources(this._TraceNetControlPlusAutoHideControl, "_TraceNetControlPlusAutoHideControl");
            this._TraceNetControlPlusAutoHideControl.Name = "_TraceNetControlPlusAutoHideControl";
            this._TraceNetControlPlusAutoHideControl.Owner = this.ultraDockManager1;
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
            // traceNetControl1
            // 
            this.traceNetControl1.DataChanged = false;
            resources.ApplyResources(this.traceNetControl1, "traceNetControl1");
            this.traceNetControl1.EventMenu = null;
            this.traceNetControl1.LossMenu = null;
            this.traceNetControl1.MRUMenu = null;
            this.traceNetControl1.Name = "traceNetControl1";
            this.traceNetControl1.TraceLoaded = false;
            this.traceNetControl1.UpdateResultsTree += new System.EventHandler(this.traceNetControl1_UpdateResultsTree);
            // 
            // TraceNetControlPlus
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._TraceNetControlPlusAutoHideControl);
            this.Controls.Add(this.traceNetControl1);
            this.Controls.Add(this.windowDockingArea1);
            this.Controls.Add(this._TraceNetControlPlusUnpinnedTabAreaTop);
            this.Controls.Add(this._TraceNetControlPlusUnpinnedTabAreaBottom);
            this.Controls.Add(this._TraceNetControlPlusUnpinnedTabAreaLeft);
            this.Controls.Add(this._TraceNetControlPlusUnpinnedTabAreaRight);
            this.Name = "TraceNetControlPlus";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Jalvinor.Windows.Controls.ResultsSelector resultsSelector1;
        private TraceNetControl traceNetControl1;
        private Infragistics.Win.UltraWinDock.UltraDockManager ultraDockManager1;
        private Infragistics.Win.UltraWinDock.AutoHideControl _TraceNetControlPlusAutoHideControl;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _TraceNetControlPlusUnpinnedTabAreaTop;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _TraceNetControlPlusUnpinnedTabAreaBottom;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _TraceNetControlPlusUnpinnedTabAreaLeft;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _TraceNetControlPlusUnpinnedTabAreaRight;
    }
}
