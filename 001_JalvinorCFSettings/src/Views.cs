namespace Jalvinor.CF.Settings
   {
	public enum Views {NotSet,
		//** Trace Events --> Home (default)
		//** Trace Events --> Table (reflectogram)
		//** Trace Events --> Info (event info for LSA use)
		//** Trace Events --> Summary (location summary for multi-trace)
		Home, Trace, Table, Info, Summary, ZoomAdjust, LSA,
		FullScreen,

		//** OPM results --> OPMDisplay (result values)
		//** OPM results --> OPMReportViewer (graphs)
		//** OPM results --> OPMInfoPanel (info for OPM results)
		OPMDisplay, OPMReportViewer, OPMInfoPanel,

		//** Video results --> VideoDisplay (video display)
		//** Images results --> ImageViewer (bitmap display)
		VideoDisplay, ImageViewer, VideoInfoPanel,

		//** Settings Views

		TestSettings, EventSettings, FileSettings, GeneralSettings, DSPSettings
		};
	}
