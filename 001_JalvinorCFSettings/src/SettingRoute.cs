/*
 * Represents a route as the two end names joined by an underscore, and can also scroll through
 * stored routes in its list. While mUseExisting is false, the value is built from the two linked
 * end settings. With AllowScroll on, Inc and Dec move through the list, set mUseExisting and split
 * the chosen route back into the ends. Any change reported by an end clears mUseExisting again, so
 * the route follows whichever side changed last. Change events on all three settings are muted
 * while the ends are rewritten, and a single event is raised afterwards.
 */
using System;
using System.Collections.Generic;



namespace Jalvinor.CF.Settings
{
    public class SettingRoute : StringSettingBase
    {
        private const char ROUTE_SEPARATOR = '_';
        private const string ROUTE_STRING_FORMATER = "{0}_{1}";
        private delegate bool IncrementOrDecrement();

        SettingLocationEndOne mLinkedEnd1;
        SettingLocationEndTwo mLinkedEnd2;
        /// <summary>
        /// True while Value comes from the stored list rather than from the two ends.
        /// </summary>
        bool mUseExisting;
        bool mAllowScroll;

        /// <summary>
        /// The chained constructor runs first. Both flags then start false, so scrolling stays off
        /// until AllowScroll is set.
        /// </summary>
        public SettingRoute()
            : this(new SettingLocationEndOne(), new SettingLocationEndTwo())
        {
            mUseExisting = false;
            mAllowScroll = false;
        }

        public SettingRoute(SettingLocationEndOne end1, SettingLocationEndTwo end2)
            : base(StringTypes.String)
        {
            Label = Localizer.GetString("strRoute");
            SetEnds(end1, end2);
        }
        public void SetEnds(SettingLocationEndOne end1, SettingLocationEndTwo end2)
        {
            EndOne = end1;
            EndTwo = end2;
        }

        public override bool Inc()
        {
            if (!mAllowScroll)
                return false;
            return IncOrDec(base.Inc);
        }

        public override bool Dec()
        {
            if (!mAllowScroll)
                return false;
            return IncOrDec(base.Dec);
        }

        /// <summary>
        /// After the base adds the items, copies the resulting Value into the two ends. Events are
        /// muted so that writing the ends does not reach LinkedEnd_SettingChanged or other
        /// listeners. Example: a Value of A_B sets end one to A and end two to B.
        /// </summary>
        public override void AddNonStaticItems(string currentPath, string[] nonStaticItems, bool bConvert)
        {
            base.AddNonStaticItems(currentPath, nonStaticItems, bConvert);
            SettingChangedEventEnabled = 
                mLinkedEnd1.SettingChangedEventEnabled =
                mLinkedEnd2.SettingChangedEventEnabled = false;
            string[] endValues = Value.Split(ROUTE_SEPARATOR);
            mLinkedEnd1.RawValue = endValues[0];
            mLinkedEnd2.RawValue = endValues[1];
            SettingChangedEventEnabled =
                mLinkedEnd1.SettingChangedEventEnabled =
                mLinkedEnd2.SettingChangedEventEnabled = true;
        }


        /// <summary>
        /// Runs the base Inc or Dec and syncs the ends only when that call succeeds and the list
        /// has entries. Events are turned off before RawValue is written, so the ends do not report
        /// a change that would reset mUseExisting. One SettingChanged is raised after the events
        /// are turned back on.
        /// </summary>
        private bool IncOrDec(IncrementOrDecrement BaseMethod)
        {
            if (BaseMethod.Invoke() && List.Count != 0)
            {
                mUseExisting = true;
                SettingChangedEventEnabled =
                    mLinkedEnd1.SettingChangedEventEnabled =
                    mLinkedEnd2.SettingChangedEventEnabled = false;
                string[] endValues = Value.Split(ROUTE_SEPARATOR);
                mLinkedEnd1.RawValue = endValues[0];
                mLinkedEnd2.RawValue = endValues[1];
                SettingChangedEventEnabled =
                    mLinkedEnd1.SettingChangedEventEnabled =
                    mLinkedEnd2.SettingChangedEventEnabled = true;
                OnSettingChanged(this, EventArgs.Empty);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Unhooks the old end before hooking the new one. A replaced end therefore no longer
        /// drives this route, and setting the same object again leaves a single handler.
        /// </summary>
        void SetEndValue<T>(ref T Member, T Value) where T : StringSettingBase
        {
            if (Member != null)
                Member.SettingChanged -= LinkedEnd_SettingChanged;
            Member = Value;
            Member.SettingChanged += LinkedEnd_SettingChanged;
        }

        public bool ExistingInUse
        {
            get { return mUseExisting; }
            set { mUseExisting = value; }
        }
        public SettingLocationEndOne EndOne
        {
            get { return mLinkedEnd1; }
            set { SetEndValue(ref mLinkedEnd1, value); }
        }
        public SettingLocationEndTwo EndTwo
        {
            get { return mLinkedEnd2; }
            set { SetEndValue(ref mLinkedEnd2, value); }
        }
        public bool AllowScroll
        {
            get { return mAllowScroll; }
            set { mAllowScroll = value; }
        }

        /// <summary>
        /// In composed mode the value is end one, an underscore, then end two, so ends A and B give
        /// A_B. In list mode an index past the end is clamped to the last entry and stored back
        /// into mnIndex, and a negative index gives an empty string.
        /// </summary>
        public override string Value
        {
            get
            {
                if (List.Count == 0 || !mUseExisting)
                    return string.Format(ROUTE_STRING_FORMATER, mLinkedEnd1.Value, mLinkedEnd2.Value);
                if (mnIndex < 0 || Count == 0)
                    return string.Empty;
                if (mnIndex >= Count)
                    mnIndex = Count - 1;
                return GetValue(mnIndex);
            }
        }
        /// <summary>
        /// An edit to either end leaves list mode and forwards the event as if the route itself had
        /// changed.
        /// </summary>
        void LinkedEnd_SettingChanged(object sender, EventArgs e)
        {
            mUseExisting = false;
            OnSettingChanged(this, e);
        }
    }
}
