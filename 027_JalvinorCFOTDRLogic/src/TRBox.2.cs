/*
 * Describes a TR box by its type, its fiber count and four lengths held as Distance objects, with
 * defaults set in the constructor. The lengths are exposed as live instances, so callers change
 * them in place. DistanceUnits applies one unit to all four lengths. CopyTo fills another box in
 * place.
 */
using System;

namespace Jalvinor.CF.OTDR.Logic
{
	public class TRBox
	{
		TRTypes meTRType;
		int mnFiberCount;
		Distance mLeadInLength;
		Distance mIDLeadInLength;
		Distance mFirstFiberLength;
		Distance mFiberInterval;
		bool mInitialized;

		/// <summary>
		/// Defaults are Type3, 24 fibers, and lengths of 150, 100, 50 and 20 in OneFiftyInch units.
		/// Initialized starts false.
		/// </summary>
		public TRBox ()
		{
			meTRType = TRTypes.Type3;
			mnFiberCount = 24;
			mLeadInLength = new Distance(DistanceUnitTypes.OneFiftyInch, 150.0F);
			mIDLeadInLength = new Distance(DistanceUnitTypes.OneFiftyInch, 100.0F);
			mFirstFiberLength = new Distance(DistanceUnitTypes.OneFiftyInch, 50.0F);
			mFiberInterval = new Distance(DistanceUnitTypes.OneFiftyInch, 20.0F);

		}

		public DistanceUnitTypes DistanceUnits
		{
			get
			{
				// Reads only the lead-in length's units and relies on the setter to keep all four
				// alike.
				return mLeadInLength.DistanceUnits;
			}

			set
			{
				mLeadInLength.DistanceUnits = value;
				mIDLeadInLength.DistanceUnits = value;
				mFirstFiberLength.DistanceUnits = value;
				mFiberInterval.DistanceUnits = value;
			}
		}


		public TRTypes Type
		{
			get
			{ return meTRType; }
			set
			{ 
				meTRType = value;
			}
		}

		public int FiberCount
		{
			get
			{ return mnFiberCount; }

			set
			{
				mnFiberCount = value;
			}
		}

		public Distance LeadInLength
		{
			get {return mLeadInLength;}
		}

		public Distance IDLeadInLength
		{
			get {return mIDLeadInLength;}
		}

		public Distance FirstFiberLength
		{
			get {return mFirstFiberLength;}
		}

		public Distance FiberInterval
		{
			get {return mFiberInterval;}
		}

		public bool Initialized
		{
			get {return mInitialized;}
			set {mInitialized = value;}
		}

		/// <summary>
		/// Copies into the target's existing Distance instances and leaves its Initialized flag
		/// unchanged.
		/// </summary>
		public void CopyTo (TRBox newBox)
		{
			newBox.meTRType = meTRType;
			newBox.mnFiberCount = mnFiberCount;
			FiberInterval.CopyTo(newBox.FiberInterval);
			FirstFiberLength.CopyTo(newBox.FirstFiberLength);
			LeadInLength.CopyTo(newBox.LeadInLength);
			IDLeadInLength.CopyTo(newBox.IDLeadInLength);
		}
	} ///** end of TRBox
}
