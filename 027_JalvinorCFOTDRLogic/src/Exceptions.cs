/*
 * Defines the exceptions raised for distance units that are unknown or unsupported, and for a
 * threshold set outside its bounds. The threshold exception is generic over the threshold's value
 * type. It carries the threshold type, which bound was crossed, the bound itself and the rejected
 * value, for callers to inspect.
 */
using System;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
	/// Exception when the units of a distance aren't known.
	/// </summary>
	public class UnknownDistanceUnitsException : System.Exception
	{
		/// <summary>
		/// Construct the exception.
		/// </summary>
		public UnknownDistanceUnitsException()
			: base()
		{
		}
	}

	/// <summary>
	/// Exception when units that are known aren't supported.
	/// </summary>
	public class UnsupportedDistanceUnitsException : System.Exception
	{
		/// <summary>
		/// Construct the exception.
		/// </summary>
		public UnsupportedDistanceUnitsException()
			: base()
		{
		}
	}
	/// <summary>
	/// Exception when a threshold value is outside its bounds.
	/// </summary>
	public class InvalidThresholdsException<T> : System.ArgumentException
	{
		#region Attributes
		private OutOfBoundsType mOutOfBoundsType;
		private ThresholdTypes mThreshType;
		private T mThresholdBound;
		private T mAttemptedValue;

		#endregion

		#region Constructs
		/// <summary>
		/// No message is passed to the base ArgumentException, so callers read the properties
		/// rather than Message for details.
		/// </summary>
		public InvalidThresholdsException(OutOfBoundsType outOfBoundsType,
			ThresholdTypes threshType, T thresholdBound, T attemptedValue)
		{
			mOutOfBoundsType = outOfBoundsType;
			mThreshType = threshType;
			mAttemptedValue = attemptedValue;
			mThresholdBound = thresholdBound;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets the boundry type of the exception
		/// </summary>

		public OutOfBoundsType BoundryType
		{
			get { return mOutOfBoundsType;}
		}

		/// <summary>
		/// Gets the threshold type that was attempted to be set.
		/// </summary>

		public ThresholdTypes ThreshType
		{
			get { return mThreshType; }
		}

		/// <summary>
		/// Gets the threshold boundy violated
		/// </summary>
		public T ThresholdBound
		{
			get { return mThresholdBound; }
		}

		/// <summary>
		/// Gets the value that was attempted to be set.
		/// </summary>

		public T AttemptedValue
		{
			get { return mAttemptedValue; }
		}

		#endregion
	}

	/// <summary>
	/// Stored in BoundryType to say whether the minimum or the maximum bound was crossed.
	/// </summary>
	public enum OutOfBoundsType
	{
		LessThanMin,
		GreaterThanMax
	}
}
