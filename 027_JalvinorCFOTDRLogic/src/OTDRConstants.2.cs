namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// Constants bespoke to the OTDR module
    /// </summary>
    public class OTDRConstants
    {
        /// <summary>
        /// Default index of refraction
        /// </summary>
        public const float DEFAULT_IOR_ACTUAL = 1.4989623f;

        /// <summary>
        /// Default SCCOR
        /// </summary>
        public const float DEFAULT_SCCOR = 25;

        /// <summary>
        /// Sets the SCCOR factor, updating SCCOR and the adjusted index of refraction
        /// </summary>
        public static float SCCORFactor
        {
            set
            {
                mfSCCOR = 25 / value;
                mfAdjIOR = mfSCCOR * DEFAULT_IOR_ACTUAL;
            }
        }

        private static float mfAdjIOR = DEFAULT_IOR_ACTUAL;

        private static float mfSCCOR = 1;

        /// <summary>
        /// Returns the adjusted index of refraction
        /// </summary>
        public static float AdjIOR
        {
            get { return mfAdjIOR; }
        }

        /// <summary>
        /// A property reflecting the private mfsccor float.
        /// </summary>
        public static float SCCOR
        {
            get { return mfSCCOR; }
        }

        /// <summary>
        /// Returns the current (adjusted) index of refraction
        /// </summary>
        public static float DEFAULT_IOR
        {
            get { return mfAdjIOR; }
        }

        public const int MaxRangedB = 55000;
        public const float MAX_REFL_THRESH = -15;
        public const float MIN_REFL_THRESH = -100;
        public const float MAX_END_THRESH = 25;
        public const float MIN_END_THRESH = 1;
        public const float MIN_LOSS_THRESH = .009f;
        public const float MAX_LOSS_THRESH = 2;

    }
}
