/*
 * Holds the tolerances used to decide whether two trace events match: two location thresholds kept
 * as IORDistance objects and integer loss, level and reflectance thresholds. EventDiff.Pass checks
 * only the fine location threshold and the three integer thresholds. A difference fails only when
 * its absolute value is greater than the threshold. For example, with LossThreshold 50, losses of
 * 100 and 160 differ by 60 and fail, while a difference of exactly 50 passes. The two location
 * thresholds are kept in the same distance units by the PropertyChanged handlers below, which also
 * raise DistanceUnitsChanged.
 */
using System;

namespace Jalvinor.CF.OTDR.Logic
{
    public class EventCompareThresholds
    {
        private IORDistance mCoarseLocationThreshold;
        private IORDistance mFineLocationThreshold;
        private int mnLossThreshold;
        private int mnLevelThreshold;
        private int mnReflectanceThreshold;

        public event EventHandler DistanceUnitsChanged;

        public EventCompareThresholds()
        {
            // Default thresholds are 100 for coarse and 10 for fine location, and 50 for each of
            // loss, level and reflectance.
            mCoarseLocationThreshold = new IORDistance(100);
            mFineLocationThreshold = new IORDistance(10);
            mnLossThreshold = 50;
            mnLevelThreshold = 50;
            mnReflectanceThreshold = 50;
            // Subscribing to both distances means a units change made directly on either one is
            // copied to the other.
            mCoarseLocationThreshold.PropertyChanged += new PropertyChangedEventHandler(mCoarseLocationThreshold_PropertyChanged);
            mFineLocationThreshold.PropertyChanged += new PropertyChangedEventHandler(mFineLocationThreshold_PropertyChanged);
        }

        public DistanceUnitTypes DistanceUnits
        {
            // Reads only the coarse threshold, relying on the handlers to keep the fine one in the
            // same units.
            get { return mCoarseLocationThreshold.DistanceUnits; }
            set
            {
                // Each assignment may also trigger the matching PropertyChanged handler, which
                // syncs the other distance and raises DistanceUnitsChanged.
                mCoarseLocationThreshold.DistanceUnits = value;
                mFineLocationThreshold.DistanceUnits = value;
            }
        }


        public IORDistance CoarseLocationThreshold
        {
            get { return mCoarseLocationThreshold; }
        }

        public IORDistance FineLocationThreshold
        {
            get { return mFineLocationThreshold; }
        }

        /// <summary>
        /// Gets/sets the loss threshold for comparison
        /// </summary>
        public int LossThreshold
        {
            get { return mnLossThreshold; }
            set { mnLossThreshold = value; }
        }

        /// <summary>
        /// Gets/sets the level threshold for comparison
        /// </summary>
        public int LevelThreshold
        {
            get { return mnLevelThreshold; }
            set { mnLevelThreshold = value; }
        }
        /// <summary>
        /// Gets/sets the reflectance threshold for comparison
        /// </summary>
        public int ReflectanceThreshold
        {
            get { return mnReflectanceThreshold; }
            set { mnReflectanceThreshold = value; }
        }
        #region Event Handlers
        private void mFineLocationThreshold_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.propertyName == "DistanceUnits")
            {
                Distance oDist = (Distance)sender;
                mCoarseLocationThreshold.DistanceUnits = oDist.DistanceUnits;
                // The event is null when nothing has subscribed, so it is checked before raising.
                if (DistanceUnitsChanged != null)
                {
                    DistanceUnitsChanged(this, new EventArgs());
                }

            }
        }

        private void mCoarseLocationThreshold_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.propertyName == "DistanceUnits")
            {
                IORDistance oDist = (IORDistance)sender;
                mFineLocationThreshold.DistanceUnits = oDist.DistanceUnits;
                if (DistanceUnitsChanged != null)
                {
                    DistanceUnitsChanged(this, new EventArgs());
                }

            }
        }

        #endregion

    }
}
