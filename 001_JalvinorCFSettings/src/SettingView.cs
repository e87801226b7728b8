/*
 * Tracks which screen is shown, chosen from a list of Views supplied at construction. The
 * selection lives in the base class's SelectedIndex. RawValue, and its alias CurView, reads it;
 * when set to a listed view it records the outgoing view in PrevView. NextView computes the
 * neighbouring screen in one of three fixed rings without changing the selection, and the Is and
 * Was properties compare the current or previous view.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.Settings
{
    #region SettingView Declaration
    public class SettingView : IndexedSettingBase, ISettingView<Views>
	{
        #region Construction

        public SettingView()
            : base()
        {
        }

        /// <summary>
        /// Starts on the last listed view; a single view turns wrapping off, and an empty array
        /// leaves SelectedIndex at -1.
        /// </summary>
        public SettingView(Views[] availableViews)
            : this()
        {
            mValues = new List<Views>(availableViews);

            if (mValues.Count == 1)
            {
                WrapMode = WrapModes.NoWrap;
            }
            SelectedIndex = availableViews.Length - 1;
        }
        #endregion // Construction

        #region Properties

        public override int Count
        {
            get { return mValues.Count; }
        }

        public override string Label
        {
            get
            {
                return Localizer.GetString("View");
            }
        }


        public Views RawValue
        {
            get
            {
                // Requires a valid SelectedIndex; the list indexer throws otherwise.
                return mValues[SelectedIndex];
            }
            set
            {
                // Setting the current view again is a no-op, so PrevView keeps the older view; a
                // view not in the list also changes nothing.
                if (SelectedIndex != -1 && mValues[SelectedIndex] == value)
                    return;

                for (int view = 0; view < Count; view++)
                {
                    if (mValues[view] == value)
                    {
                        // Example: list [Trace, Table] with Trace selected, set Table: PrevView
                        // becomes Trace and index 1 is selected.
                        mPrevView = SelectedIndex == -1 ? Views.NotSet : mValues[SelectedIndex];
                        SelectedIndex = view;
                        break;
                    }
                }

                if (mValues.Count == 1)
                {
                    WrapMode = WrapModes.NoWrap;
                }
            }
        }

        public Views CurView
        {
            get { return RawValue; }
            set { RawValue = value; }
        }

        /// <summary>
        /// Starts as NotSet; changed only by the RawValue setter or the PrevView setter.
        /// </summary>
        Views mPrevView;
        public Views PrevView
        {
            get { return mPrevView; }
            set { mPrevView = value; }
        }

        /// <summary>
        /// Each Is property compares the current selection and needs a valid SelectedIndex.
        /// </summary>
        public bool IsTraceView
        {
            get { return mValues[SelectedIndex] == Views.Trace; }
        }
        public bool IsLSAView
        {
            get { return mValues[SelectedIndex] == Views.LSA; }
        }
        public bool IsTableView
        {
            get { return mValues[SelectedIndex] == Views.Table; }
        }
        public bool IsSummaryView
        {
            get { return mValues[SelectedIndex] == Views.Summary; }
        }
        public bool IsInfoView
        {
            get { return mValues[SelectedIndex] == Views.Info; }
        }
        public bool IsFileInfo
        {
            get { return mValues[SelectedIndex] == Views.FileSettings; }
        }
        public bool IsTestSettings
        {
            get { return mValues[SelectedIndex] == Views.TestSettings; }
        }
        public bool IsZoomView
        {
            get { return mValues[SelectedIndex] == Views.ZoomAdjust; }
        }
        public bool IsHomeView
        {
            get { return mValues[SelectedIndex] == Views.Home; }
        }

        /// <summary>
        /// The Was properties read PrevView only, so they describe the last view left through
        /// RawValue.
        /// </summary>
        public bool WasTraceView
        {
            get { return mPrevView == Views.Trace; }
        }

        public bool WasTableView
        {
            get { return mPrevView == Views.Table; }
        }

        public bool WasSummaryView
        {
            get { return mPrevView == Views.Summary; }
        }

        public bool WasInfoView
        {
            get { return mPrevView == Views.Info; }
        }

        public bool WasZoomView
        {
            get { return mPrevView == Views.ZoomAdjust; }
        }

        /// <summary>
        /// Field initializers run before the base constructor, so the list exists even if base code
        /// reads Count.
        /// </summary>
        List<Views> mValues = new List<Views>();

        /// <summary>
        /// Returns the live list, not a copy: adding or removing views changes Count and what
        /// SelectedIndex points at.
        /// </summary>
        public List<Views> CurrentViews
        {
            get { return mValues; }
        }

        #endregion // Properties

        /// <summary>
        /// Only the four trace-screen views have display text; every other view shows "???".
        /// </summary>
        protected override string GetValue(int index)
        {
            string value;
            switch (mValues[index])
            {
                case Views.Info:
                    value = Localizer.GetString("strValue_TraceInfo");
                    break;
                case Views.Table:
                    value = Localizer.GetString("strValue_EventTable");
                    break;
                case Views.Trace:
                    value = Localizer.GetString("strValue_Trace");
                    break;
                case Views.Summary:
                    value = Localizer.GetString("strValue_Summary");
                    break;
                default:
                    value = "???";
                    break;
            }
            return value;
        }

        /// <summary>
        /// Returns the neighbour without selecting it and without checking that it is in
        /// CurrentViews. Rings to the right: Trace, Table, Summary, Info; OPMDisplay, OPMInfoPanel,
        /// OPMReportViewer; ImageViewer, VideoInfoPanel, VideoDisplay. Left runs each ring
        /// backwards, ZoomAdjust leads to Trace in both directions, and any other view returns
        /// itself.
        /// </summary>
        public Views NextView(bool toRight)
        {
            if (IsTraceView)
            {
                return toRight ? Views.Table : Views.Info;
            }
            else if (IsTableView)
            {
                return toRight ? Views.Summary : Views.Trace;
            }
            else if (IsSummaryView)
            {
                return toRight ? Views.Info : Views.Table;
            }
            else if (IsInfoView)
            {
                return toRight ? Views.Trace : Views.Summary;
            }
            else if (mValues[SelectedIndex] == Views.OPMDisplay)
            {
                return toRight ? Views.OPMInfoPanel : Views.OPMReportViewer;
            }
            else if (mValues[SelectedIndex] == Views.OPMInfoPanel)
            {
                return toRight ? Views.OPMReportViewer : Views.OPMDisplay;
            }
            else if (mValues[SelectedIndex] == Views.OPMReportViewer)
            {
                return toRight ? Views.OPMDisplay : Views.OPMInfoPanel;
            }
            else if (mValues[SelectedIndex] == Views.ImageViewer)
            {
                return toRight ? Views.VideoInfoPanel : Views.VideoDisplay;
            }
            else if (mValues[SelectedIndex] == Views.VideoDisplay)
            {
                return toRight ? Views.ImageViewer : Views.VideoInfoPanel;
            }
            else if (mValues[SelectedIndex] == Views.VideoInfoPanel)
            {
                return toRight ? Views.VideoDisplay : Views.ImageViewer;
            }
            else if (IsZoomView)
            {
                return Views.Trace;
            }
            return mValues[SelectedIndex];
        }

        /// <summary>
        /// An out-of-range index falls back to the current selection, or to index 0 if that is also
        /// invalid; with three views and index 1 selected, ByIdx(5) returns the view at 1. An empty
        /// list gives NotSet.
        /// </summary>
        public Views ByIdx(int idx)
        {
            int count = mValues.Count;
            if (0 == count)
                return Views.NotSet;

            if (idx < 0 || idx >= count)
            {
                int Idx = SelectedIndex;
                idx = (Idx >= 0 && Idx < mValues.Count) ? Idx : 0;
            }

            return mValues[idx];
        }
    }
    #endregion // SettingView Declaration
}
