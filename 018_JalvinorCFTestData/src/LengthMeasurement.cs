/*
 * Holds one length reading as an ATDistance together with the rating a rule gives it;
 * Rule.CheckLengthThresh writes ThresholdDiff and ThresholdState here. Validity comes from the
 * distance itself, and copies get their own ATDistance.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.TestData
{
	/// <summary>
	/// Length measurement model.
	/// </summary>
	public class LengthMeasurement : MeasurementBase
	{
		#region Fields

		private ATDistance mLength;
		private ATDistance mOriginalLength;
		private double mdThresholdDiff;
		private ThresholdStates mThresholdState;

		#endregion // Fields

		#region Construction

		/// <summary>
		/// Starts with the invalid wavelength and reading markers inherited from the base class.
		/// </summary>
		public LengthMeasurement()
			: this(INVALID_WAVELENGTH, INVALID_READING)
		{
		}

		/// <summary>
		/// A bare number is taken as US kilometers and narrowed to float.
		/// </summary>
		public LengthMeasurement(int wavelength, double length)
			: this(wavelength, DistanceUnitTypes.Kilometers, (float)length)
		{
		}

		public LengthMeasurement(int wavelength, DistanceUnitTypes units, double length)
			: this(wavelength, new ATDistance(units, (float)length))
		{
		}

		public LengthMeasurement(ATDistance distance)
			: this(INVALID_WAVELENGTH, distance)
		{
		}

		/// <summary>
		/// Keeps the given distance object itself rather than a copy, so later changes to that
		/// object show through Length.
		/// </summary>
		public LengthMeasurement(int wavelength, ATDistance distance)
		{
			this.Wavelength = wavelength;
			mLength = distance;
		}
		/// <summary>
		/// Copies the distance into a new ATDistance and carries over the threshold result.
		/// </summary>
		public LengthMeasurement(LengthMeasurement meas)
			: base(meas)
		{
			mLength = new ATDistance(meas.mLength);
			mOriginalLength = meas.mOriginalLength != null ? new ATDistance(meas.mOriginalLength) : null;
			mdThresholdDiff = meas.mdThresholdDiff;
			mThresholdState = meas.mThresholdState;
		}
		#endregion // Construction

		#region Properties

		/// <summary>
		/// Read-only; only the constructors and CopyTo set the distance.
		/// </summary>
		public ATDistance Length { get { return mLength; } }
		public ATDistance OriginalLength { get { return mOriginalLength; } set { mOriginalLength = value; } }
		public ThresholdStates ThresholdState { get { return mThresholdState; } set { mThresholdState = value; } }
		public double ThresholdDiff { get { return mdThresholdDiff; } set { mdThresholdDiff = value; } }
		#endregion // Properties

		#region Methods

		/// <summary>
		/// Return a copy of this object.  Motivated mostly just to match the power measurement side and its copy
		/// method.  It may offer some benefits in the future.
		/// </summary>
		/// <returns></returns>
		public override TestDataBase GetCopy()
		{
			return new LengthMeasurement(this);
		}

		[Obsolete("Use the copy constructor instead")]
		public override void CopyTo(TestDataBase dest)
		{
			base.CopyTo(dest);
			LengthMeasurement meas = dest as LengthMeasurement;
			if (meas != null)
			{
				meas.mLength = new ATDistance(mLength);
				meas.mOriginalLength = mOriginalLength != null ? new ATDistance(mOriginalLength) : null;
				meas.mThresholdState = this.mThresholdState;
				meas.mdThresholdDiff = this.mdThresholdDiff;
			}
		}

		#endregion // Methods

		#region MeasurementBase Overrides

		public override string Key { get { return MakeKey(); } }

		/// <summary>
		/// Motivated to override this property because length measurement will
		/// have an invalid length unless we determine there is no measurement
		/// at all OR it is an offline measurement (missing).
		/// </summary>
		public override bool IsValid
		{
			get
			{
				// Valid exactly when the stored distance reports valid; Rule scales limits and
				// checks length only for valid measurements.
				return this.mLength.IsValid;
			}
		}
		#endregion // MeasurementBase Overrides
	}
}
