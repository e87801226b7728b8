/*
 * Holds an ordered list of measured traces, one of which is marked active by index.
 * Collection-wide settings are read from the first trace and written to every trace. Changing
 * ActiveTraceIndex checks the new index and raises ActiveTraceChanged with the previous and new
 * active trace, unless a suspension counter holds notifications back. Toggling moves the active
 * index among traces that hold data points, and the clearing methods wipe events or data so the
 * traces can be analyzed again. The lookup helpers find traces by fiber type and wavelength, and
 * the first match wins.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

using Jalvinor.CF.TestData;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// A list of CTrace objects.
    /// </summary>
    public class CTraces : IsDirtyObjectCollectionBase
    {
        #region Constructors

        public CTraces()
        {
            // -1 means no trace is active, and ActiveTrace and the neighbor properties return null
            // for it.
            ActiveTraceIndex = -1;
        }
        #endregion

        /// <summary>
        /// Used as a system-wide FP.
        /// </summary>
        public int FPGroupIdx
        {
            // Read from the first trace, or 0 when there are none; setting the value writes it to
            // every trace so they stay in step. The ET, PT and pass-filter properties below follow
            // the same pattern.
            get { return (List.Count > 0) ? ((CTrace)List[0]).FPGroupIdx : 0; }
            set
            {
                foreach (CTrace oTrace in List)
                    oTrace.FPGroupIdx = value;
            }
        }

        /// <summary>
        /// Used as a system-wide ET.
        /// </summary>
        public int ETGroupIdx
        {
            get { return (List.Count > 0) ? ((CTrace)List[0]).ETGroupIdx : 0; }
            set
            {
                foreach (CTrace oTrace in List)
                    oTrace.ETGroupIdx = value;
            }
        }

        /// <summary>
        /// Used as a system-wide PT.
        /// </summary>
        public int PTGroupIdx
        {
            get { return (List.Count > 0) ? ((CTrace)List[0]).PTGroupIdx : 0; }
            set
            {
                foreach (CTrace oTrace in List)
                    oTrace.PTGroupIdx = value;
            }
        }

        /// <summary>
        /// Used as a system-wide PLF.
        /// </summary>
        public int PassLinkFilterIndex
        {
            get { return (List.Count > 0) ? ((CTrace)List[0]).PassLinkFilterIndex : 0; }
            set
            {
                foreach (CTrace oTrace in List)
                    oTrace.PassLinkFilterIndex = value;
            }
        }

        /// <summary>
        /// Used as a system-wide PEF.
        /// </summary>
        public int PassEventFilterIndex
        {
            get { return (List.Count > 0) ? ((CTrace)List[0]).PassEventFilterIndex : 0; }
            set
            {
                foreach (CTrace oTrace in List)
                    oTrace.PassEventFilterIndex = value;
            }
        }

        public bool Testing
        {
            get
            {
                // True when any trace is testing; setting the flag writes it to every trace.
                foreach (CTrace oTrace in List)
                    if (oTrace.Testing)
                        return true;
                return false;
            }
            set
            {
                foreach(CTrace oTrace in List)
                    oTrace.Testing = value;
            }
        }

        /// <summary>
        /// Held only here and not passed to the traces.
        /// </summary>
        private bool mStopTestReq = false;
        public bool StopTestReq
        {
            get { return mStopTestReq; }
            set { mStopTestReq = value; }
        }

        public bool Analyzing
        {
            get
            {
                // True when any trace is analyzing, in the same way as Testing.
                foreach (CTrace oTrace in List)
                    if (oTrace.Analyzing)
                        return true;
                return false;
            }
            set
            {
                foreach (CTrace oTrace in List)
                    oTrace.Analyzing = value;
            }
        }

        bool mReanalyzing = false;
        public bool Reanalyzing
        {
            get
            {
                return mReanalyzing;
            }
            set
            {
                mReanalyzing = value;
            }
        }

        /// <summary>
        /// Backing field for ActiveTraceIndex; the setter is the only place that raises
        /// ActiveTraceChanged.
        /// </summary>
        int mnActiveTraceIndex;

        #region public properties

        public int ActiveTraceIndex
        {
            get
            {
                return mnActiveTraceIndex;
            }
            set
            {
                // Setting the same index does nothing and raises no event.
                if (value == mnActiveTraceIndex)
                    return;
                // The previous trace is captured before the field changes, so listeners receive
                // both the old and the new trace.
                CTrace oPrevTrace = null;
                if (ActiveTraceIndex >= 0 && ActiveTraceIndex < Count)
                    oPrevTrace = this[ActiveTraceIndex];
                // With no traces only -1 is accepted, and an index at or beyond Count throws.
                // Negative values are not checked, and any of them leaves ActiveTrace null.
                if (List.Count < 1 && value != -1)
                    throw new ArgumentException("Cannot set ActiveTraceIndex. There are no Traces.");
                if (value >= List.Count)
                    throw new ArgumentException("ActiveTraceIndex must be less than the Trace Count (" + List.Count + ").");
                    
                mnActiveTraceIndex = value;

                // Notification goes through OnActiveTraceChanged, which drops it while a
                // suspension is pending.
                OnActiveTraceChanged(this, new ObjectChangedEventArgs(oPrevTrace, ActiveTrace));
            }
        }

        /// <summary>
        /// Hides the base indexer so that it returns CTrace; the cast throws if a stored element is
        /// not a CTrace.
        /// </summary>
        new public CTrace this[int index]
        {
            get
            {
                return (CTrace)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        /// <summary>
        /// Returns the <code>CTrace</code> object in the list specified
        /// by <code>CTraces.ActiveTraceIndex</code>.
        /// </summary>
        /// <returns>
        /// Returns a <code>CTrace</code> on success or <code>null</code> on failure.
        /// </returns>
        public CTrace ActiveTrace
        {
            get
            {
                if (ActiveTraceIndex >= 0 && ActiveTraceIndex < Count)
                    return this[ActiveTraceIndex];
                return null;
            }
        }

        public CTrace PreviousTrace
        {
            get
            {
                // There is no wrap-around: the first trace has no previous trace and the last has
                // no next one.
                if (ActiveTraceIndex >= 1 && ActiveTraceIndex < Count)
                    return this[ActiveTraceIndex - 1];
                return null;
            }
        }

        public CTrace NextTrace
        {
            get
            {
                if (ActiveTraceIndex >= 0 && ActiveTraceIndex < Count - 1)
                    return this[ActiveTraceIndex + 1];
                return null;
            }
        }

        public bool IsLastTrace
        {
            get
            {
                // With no traces the index is -1 and Count - 1 is also -1, so this reports true.
                if (ActiveTraceIndex == Count - 1)
                    return true;
                return false;
            }
        }

        public bool IsTRType
        {
            // Unlike its neighbors, this reads the first trace without checking Count, so at least
            // one trace must exist.
            get { return ((CTrace)List[0]).IsTRType; }
        }

        public bool IsMultimode
        {
            // An empty list reads as single-mode, so this is false when there are no traces.
            get { return (FiberType == FiberTypes.Multimode); }
        }

        /// <summary>
        /// Gets if the traces were acquired in Live Mode.
        /// </summary>
        public bool IsLiveMode
        {
            // Judged from the first trace only.
            get { return (List.Count > 0) && (((CTrace)List[0]).TestMode == TestModes.Live); }
        }

        /// <summary>
        /// Set by callers and not derived from the traces themselves.
        /// </summary>
        private bool mMultiWaveTest = false;
        /// <summary>
        /// Test is multi-wave (both lasers)
        /// </summary>
        public bool IsMultiWaveTest
        {
            get
            {
                return mMultiWaveTest;
            }
            set
            {
                mMultiWaveTest = value;
            }
        }

        public FiberTypes FiberType
        {
            get
            {
                return (List.Count > 0) ? ((CTrace)List[0]).FiberType : FiberTypes.Singlemode;
            }
        }
        #endregion

        /// <summary>
        /// Events are cleared AFTER the Test
        ///  so that the user can see the events even AFTER return from
        ///  a test.
        /// Regular Events are cleared BEFORE the test.
        /// </summary>
        public void ClearEventValues()
        {
            // Both the event list and the per-trace event values are cleared for every trace.
            foreach (CTrace oTrace in this)
            {
                oTrace.Events.Clear();
                oTrace.ClearEventValues();
            }
        }

        /// <summary>
        /// Enables switching from Test/Active trace to the next trace.
        /// </summary>
        /// <returns><code>true</code> if the user can toggle the traces.</returns>
        public bool CanToggleTrace()
        {
            // Toggling needs at least two traces, plus some trace other than the active one that
            // holds data points.
            if (Count <= 1)
                return false;
            for (int i = 0; i < Count; i++)
            {
                if (this[i].DataPointCount > 0 &&
                    i != ActiveTraceIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This function toggles trace display, returning index of new selected trace.
        /// It toggles among traces that contain data, skipping those with no data
        /// (APB traces until they are used, typically).
        /// </summary>
        /// <returns>
        /// The newly selected Active Trace index.
        /// </returns>
        public int ToggleTrace()
        {
            if (!CanToggleTrace())
            {
                return mnActiveTraceIndex;
            }
            // With the last trace active, or with none active, toggling wraps to index 0.
            if (NextTrace == null)
            {
                ActiveTraceIndex = 0;
                return mnActiveTraceIndex;
            }
            // The following trace has data, so the index simply advances by one.
            if (NextTrace.DataPointCount > 0)
            {
                ActiveTraceIndex += 1;
                return mnActiveTraceIndex;
            }
            int iStart = ActiveTraceIndex + 2;//next index after next trace (we know there isn't an event there or we would have toggled)
            // Past the end the search restarts at 0. It does not wrap a second time, so if no
            // later trace has data the index is left unchanged.
            if (iStart >= Count)
            {
                iStart = 0;
            }
            for (int i = iStart; i < Count; i++)
            {
                if (this[i].DataPointCount > 0)
                {
                    ActiveTraceIndex = i;
                    break;
                }
            }
            return mnActiveTraceIndex;
        }

        public bool ResetTraceEvents(int curIdx, int nextIdx, bool compare)
        {
            // Returns false and clears nothing when there are fewer than two traces, when either
            // index is out of range, or when compare is set and both traces have the same fiber
            // type. Example: with trace 0 single-mode and trace 1 multimode, ResetTraceEvents(0,
            // 1, true) clears the events of trace 1 and returns true.
            if (Count <= 1
                || nextIdx < 0 || nextIdx >= Count
                || curIdx < 0 || curIdx >= Count
                || 
                (compare && this[curIdx].FiberType == this[nextIdx].FiberType))
            {
                return false;
            }
            this[nextIdx].Events.Clear();
            this[nextIdx].ClearEventValues();
            return true;
        }

        #region public methods

        /// <summary>
        /// Typed wrappers that keep the public add, insert and remove calls limited to CTrace
        /// objects.
        /// </summary>
        public int Add(CTrace oTrace)
        {
            return base.Add(oTrace);
        }

        public void Insert(int index, CTrace oTrace)
        {
            base.Insert(index, oTrace);
        }

        public void Remove(CTrace oTrace)
        {
            base.Remove(oTrace);
        }

        public bool Contains(CTrace oTrace)
        {
            return List.Contains(oTrace);
        }
        #endregion

        #region Base class overrides

        public override Type GetElementType()	//Do not throw exception from this function
        {
            return typeof(CTrace);
        }

        /// <summary>
        /// Keeps the active index consistent with the contents: an empty list forces -1, and a
        /// non-empty list with nothing active selects the first trace. Either change goes through
        /// the ActiveTraceIndex setter and so may raise ActiveTraceChanged.
        /// </summary>
        protected void OnValidate(CTrace oTrace)
        {
            if (List.Count == 0)
            {
                ActiveTraceIndex = -1;
            }
            else if (ActiveTraceIndex == -1)
            {
                ActiveTraceIndex = 0;
            }
        }
        #endregion

        /// <summary>
        /// Clears all data stored in the Traces and all event values so that they
        /// may be reanalyzed!
        /// </summary>
        public void ClearDataPoints()
        {
            // Every trace is given the same empty array after the events are cleared, which leaves
            // it with no data points.
            UInt16[] type0Result = new UInt16[0];
            ClearEventValues();
            foreach (CTrace oTrace in this)
            {
                oTrace.SetDataPointArray(type0Result);
            }
        }

        /// <summary>
        /// Nesting counter for suspended ActiveTraceChanged notifications. Events are raised only
        /// while the counter is 0 or less, so Suspend and Resume calls must be paired. Index
        /// changes made while notifications are suspended are not replayed on resume.
        /// </summary>
        int mnPendingUpdates = 0;
        public void SuspendActiveTraceChanged()
        {
            mnPendingUpdates++;
        }
        public void ResumeActiveTraceChanged()
        {
            mnPendingUpdates--;
        }

        /// <summary>
        /// Get a list of the actual wavelength values of the traces in this CTraces object that contains a trace.
        /// </summary>
        public List<int> GetWavelengths(FiberTypes fiberType)
        {
            // Collects the distinct wavelengths of traces with the given fiber type, in list
            // order. Example: traces SM 1310, MM 850, SM 1550 and SM 1310 give [1310, 1550] for
            // single-mode.
            List<int> wavelengths = new List<int>(Count);
            List<CTrace> badTraces = new List<CTrace>();
            for (int i = 0; i < this.Count; i++)
            {
                CTrace curTrace = this[i];
                if (curTrace.FiberType != fiberType)
                {
                    badTraces.Add(curTrace);
                    continue;
                }
                int wavelength = (this[i]).Wavelength;

                if (!wavelengths.Contains(wavelength))
                {
                    wavelengths.Add(this[i].Wavelength);
                }
            }
            return wavelengths;
        }
        /// <summary>
        /// IMPORTANT: This function may cause you headaches if there are more than one traces for the
        /// same wavelength.
        /// </summary>
        public int GetTraceIndex(FiberTypes fiberType, int wavelength)
        {
            // Linear scan in which the first trace matching both fiber type and wavelength wins;
            // -1 means none matched.
            for (int i = 0; i < this.Count; i++)
            {
                CTrace curTrace = this[i];
                if (curTrace.Wavelength == wavelength && curTrace.FiberType == fiberType)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// IMPORTANT: This function may cause you headaches if there are more than one traces for the
        /// same wavelength.
        /// </summary>
        public CTrace GetTrace(FiberTypes fiberType, int wavelength)
        {
            // Follows the same first-match rule as GetTraceIndex, and returns null when nothing
            // matches.
            for (int i = 0; i < this.Count; i++)
            {
                CTrace curTrace = this[i];
                if (curTrace.Wavelength == wavelength && curTrace.FiberType == fiberType)
                    return curTrace;
            }
            return null;
        }
        /// <summary>
        /// Get a list of the traces in this CTraces object sorted by wavelength.
        /// </summary>
        public SortedList<int, CTrace> GetWavelengthSortedTraces()
        {
            // Keys are wavelengths only, so fiber type is ignored: the first trace seen for a
            // wavelength is kept and later ones are skipped. Traces with a wavelength of 0 or less
            // are left out. Example: SM 1550, MM 1550 and SM 1310 give 1310 mapped to the SM trace
            // and 1550 mapped to the first SM trace.
            SortedList<int, CTrace> sortedTraces = new SortedList<int, CTrace>(Count);
            for (int i = 0; i < this.Count; i++)
            {
                int wavelength = (this[i]).Wavelength;

                if (!sortedTraces.ContainsKey(wavelength) && wavelength > 0)
                {
                    sortedTraces.Add(this[i].Wavelength, this[i]);
                }
            }

            return sortedTraces;
        }


        public KeyValuePair<FiberTypes, int> GetLaserInfoKey(CTrace trace)
        {
            // Pairs fiber type with wavelength to identify a laser.
            return new KeyValuePair<FiberTypes, int>(trace.FiberType, trace.Wavelength);
        }

        public bool ContainsKey(KeyValuePair<FiberTypes, int> laserInfoKey)
        {
            // Checks every trace in turn and returns true on the first one with the same fiber
            // type and wavelength.
            for (int i = 0; i < this.Count; i++)
            {
                KeyValuePair<FiberTypes, int> info = GetLaserInfoKey(this[i]);
                if (info.Key == laserInfoKey.Key && info.Value == laserInfoKey.Value)
                    return true;
            }
            return false;
        }


        public event ObjectChangedEventHandler ActiveTraceChanged;
        protected void OnActiveTraceChanged(Object sender, ObjectChangedEventArgs e)
        {
            // Listeners are called only when some are attached and no suspension is pending.
            if (ActiveTraceChanged != null && mnPendingUpdates <= 0)
            {
                ActiveTraceChanged(sender, e);
            }
        }
    }
}
