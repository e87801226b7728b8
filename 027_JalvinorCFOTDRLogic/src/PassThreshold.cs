/*
 * Supplies the minimum, maximum and default for each pass limit and each marginal allowance,
 * covering event loss, single-mode and multimode reflectance, link loss and link ORL. Each default
 * lies within its own minimum and maximum. Both classes hold only constants read through the type
 * name, so instances carry no state.
 */
namespace Jalvinor.CF.OTDR.Logic
{
	public class PassThresholdConstants
	{
		public PassThresholdConstants()
		{ 
		}

		public const float MAX_REFL_EVENT_LOSS = 3F;
		public const float MIN_REFL_EVENT_LOSS = 0.05F;
        public const float DEFAULT_REFL_EVENT_LOSS = 0.75F;
        public const float MAX_NONREFL_EVENT_LOSS = 3F;
        public const float MIN_NONREFL_EVENT_LOSS = 0.05F;
        public const float DEFAULT_NONREFL_EVENT_LOSS = 0.3F;
        public const float MIN_SM_REFLECTANCE = -65F;
        public const float MAX_SM_REFLECTANCE = -20F;
        public const float DEFAULT_SM_REFLECTANCE = -35F;
        public const float MIN_MM_REFLECTANCE = -45F;
        public const float MAX_MM_REFLECTANCE = -15F;
        public const float DEFAULT_MM_REFLECTANCE = -22F;
        public const float MIN_LINK_LOSS = 0F;
        public const float MAX_LINK_LOSS = 35F;
        public const float DEFAULT_LINK_LOSS = 0F;
        /// <summary>
        /// Link ORL limits are positive, unlike the reflectance limits above, and the default of 25
        /// sits near the low end of 20..65.
        /// </summary>
        public const float MIN_LINK_ORL = 20F;
        public const float MAX_LINK_ORL = 65F;
        public const float DEFAULT_LINK_ORL = 25F;
	}
	
    public class MarginalThresholdConstants
    {
        public const float DEFAULT_REFL_EVENT = 0F;
        public const float MIN_REFL_EVENT = 0F;
        public const float MAX_REFL_EVENT = 1F;
        public const float DEFAULT_NONREFL_EVENT = 0F;
        public const float MIN_NONREFL_EVENT = 0F;
        public const float MAX_NONREFL_EVENT = 1F;
        /// <summary>
        /// The marginal reflectance defaults of -5 sit midway in -10..0, while every other marginal
        /// default equals its minimum of 0.
        /// </summary>
        public const float DEFAULT_SM_REFLECTANCE = -5F;
        public const float MIN_SM_REFLECTANCE = -10F;
        public const float MAX_SM_REFLECTANCE = 0F;
        public const float DEFAULT_MM_REFLECTANCE = -5F;
        public const float MIN_MM_REFLECTANCE = -10F;
        public const float MAX_MM_REFLECTANCE = 0F;
        public const float MIN_LINK_LOSS = 0F;
        public const float MAX_LINK_LOSS = 5F;
        public const float DEFAULT_LINK_LOSS = 0F;
        public const float MIN_LINK_ORL = 0F;
        public const float MAX_LINK_ORL = 10F;
        public const float DEFAULT_LINK_ORL = 0F;
    }
}
