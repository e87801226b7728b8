/*
 * Holds the limits used to decide whether two matched events agree: a coarse and a fine location
 * distance, and integer loss, level and reflectance limits. The two location distances are kept in
 * one display unit: a unit change on either is copied to the other and announced through
 * DistanceUnitsChanged, which EventDiff listens to.
 */
using System;

namespace Jalvinor.CF.OTDR.Logic
{
	public class EventCompareThresholds
	{
		OTDRDistance mCoarseLocationThreshold;
		OTDRDistance mFineLocationThreshold;
		int mnLossThreshold;
		int mnLevelThreshold;
		int mnReflectanceThreshold;

        public event EventHandler DistanceUnitsChanged;

		public EventCompareThresholds()
		{
			// Defaults are 100 for the coarse location limit and 10 for the fine one, in whatever
			// unit OTDRDistance's integer constructor takes, and 50 for loss, level and
			// reflectance.
			mCoarseLocationThreshold = new OTDRDistance(100);
			mFineLocationThreshold = new OTDRDistance(10);
			mnLossThreshold = 50;
			mnLevelThreshold = 50;
			mnReflectanceThreshold = 50;
			mCoarseLocationThreshold.PropertyChanged += new PropertyChangedEventHandler(mCoarseLocationThreshold_PropertyChanged);
			mFineLocationThreshold.PropertyChanged += new PropertyChangedEventHandler(mFineLocationThreshold_PropertyChanged);
		}

		public DistanceUnitTypes DistanceUnits
		{
			// Reports the coarse distance's units, which the handlers keep equal to the fine
			// distance's.
			get { return mCoarseLocationThreshold.DistanceUnits; }
			set
			{
				mCoarseLocationThreshold.DistanceUnits = value;
				mFineLocationThreshold.DistanceUnits = value;
			}
		}

		public OTDRDistance CoarseLocationThreshold
		{
			get { return mCoarseLocationThreshold; }
		}

		public OTDRDistance FineLocationThreshold
		{
			get { return mFineLocationThreshold; }
		}

		public int LossThreshold
		{
			get { return mnLossThreshold; }
			set { mnLossThreshold = value; }
		}

		public int LevelThreshold
		{
			get { return mnLevelThreshold; }
			set { mnLevelThreshold = value; }
		}

		public int ReflectanceThreshold
		{
			get { return mnReflectanceThreshold; }
			set { mnReflectanceThreshold = value; }
		}

		private void mFineLocationThreshold_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.propertyName == "DistanceUnits")
			{
				Distance oDist = (Distance)sender;
				// The unit is copied to the other distance before the event is raised, so
				// listeners reading DistanceUnits see both distances in agreement.
				mCoarseLocationThreshold.DistanceUnits = oDist.DistanceUnits;
                if (DistanceUnitsChanged != null)
                    DistanceUnitsChanged(this, new EventArgs());
			}
		}

		private void mCoarseLocationThreshold_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.propertyName == "DistanceUnits")
			{
				OTDRDistance oDist = (OTDRDistance)sender;
				mFineLocationThreshold.DistanceUnits = oDist.DistanceUnits;
                if (DistanceUnitsChanged != null)
                    DistanceUnitsChanged(this, new EventArgs());
            }
		}


	}
}
