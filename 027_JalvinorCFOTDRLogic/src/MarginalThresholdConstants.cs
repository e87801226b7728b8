/*
 * Groups the allowed minimum, maximum and default values for marginal thresholds: event
 * thresholds, single-mode and multi-mode reflectance, and link loss and ORL.
 * PassThresholdConstants holds the matching ranges for pass thresholds.
 */
namespace Jalvinor.CF.OTDR.Logic
{
    public class MarginalThresholdConstants
    {
        #region EventThreshold Constants

        public const float DEFAULT_REFL_EVENT = 0;
        public const float MIN_REFL_EVENT = 0;
        public const float MAX_REFL_EVENT = 1;

        public const float DEFAULT_NONREFL_EVENT = 0;
        public const float MIN_NONREFL_EVENT = 0;
        public const float MAX_NONREFL_EVENT = 1;

        #endregion
        #region EventThreshold Reflectance Constants

        // 
        // Single Mode Threshold Reflectance Class Bounds
        //
        public const float DEFAULT_SM_REFLECTANCE = -5;
        /// <summary>
        /// The default of -5 lies midway in the range from -10 to 0, and the multi-mode reflectance
        /// values below use the same numbers.
        /// </summary>
        public const float MIN_SM_REFLECTANCE = -10;
        public const float MAX_SM_REFLECTANCE = 0;

        // 
        // Muti Mode Threshold Reflectance Class Bounds
        // 
        public const float DEFAULT_MM_REFLECTANCE = -5;
        public const float MIN_MM_REFLECTANCE = -10;
        public const float MAX_MM_REFLECTANCE = 0;

        #endregion

        #region EventThreshold Link Threshold Constants

        //
        // Link Loss Threshold Constants 
        // 
        public const float MIN_LINK_LOSS = 0;
        /// <summary>
        /// For both link loss and link ORL the default equals the minimum of 0, so each starts at
        /// the bottom of its range.
        /// </summary>
        public const float MAX_LINK_LOSS = 5;
        public const float DEFAULT_LINK_LOSS = 0;

        //
        // Link ORL Threshold Constants 
        // 
        public const float MIN_LINK_ORL = 0;
        public const float MAX_LINK_ORL = 10;
        public const float DEFAULT_LINK_ORL = 0;

        #endregion
    }
}
