/*
 * Argument exception for a threshold value outside its allowed range. It records which bound was
 * crossed, which threshold type it applies to, the bound itself and the rejected value, with T
 * giving the type of the last two.
 */
using System;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// InvalidThresholdException
    /// </summary>
    public class InvalidThresholdsException<T> : ArgumentException
    {
        private OutOfBoundsType mOutOfBoundsType;
        private ThresholdTypes mThreshType;
        private T mThresholdBound;
        private T mAttemptedValue;

        /// <summary>
        /// Calls the parameterless base constructor, so Message and ParamName keep their
        /// ArgumentException defaults and the details are available only through the properties.
        /// </summary>
        public InvalidThresholdsException(OutOfBoundsType outOfBoundsType, ThresholdTypes threshType, T thresholdBound, T attemptedValue) : base()
        {
            mOutOfBoundsType = outOfBoundsType;
            mThreshType = threshType;
            mAttemptedValue = attemptedValue;
            mThresholdBound = thresholdBound;
        }

        public OutOfBoundsType BoundryType
        {
            get { return mOutOfBoundsType; }
        }

        public ThresholdTypes ThreshType
        {
            get { return mThreshType; }
        }

        public T ThresholdBound
        {
            get { return mThresholdBound; }
        }

        public T AttemptedValue
        {
            get { return mAttemptedValue; }
        }
    }
}
