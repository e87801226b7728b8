/*
 * Holds fixed limits for event thresholds plus two pieces of process-wide state: the adjusted
 * refraction index derived from a scale factor, and an optional maximum range in dB. Being static,
 * each setting changes what every later reader sees.
 */
namespace Jalvinor.CF.OTDR.Logic
{
	public class OTDRConstants
	{
		public const float DEFAULT_IOR_ACTUAL = 1.4989623F;
		public const float DEFAULT_SCCOR = 25F;  // Constant multiplied to IOR to indicate Backscatter Coefficient
		static private float mfAdjIOR = DEFAULT_IOR_ACTUAL;

		/// <remarks>Expecting the value to be assigned via script and it need to used throught out the test so making this work; This field holds max range in dB which will be used in BuidlCoarse function to scan through/filter reflection land Noise event.
		/// In all other cases this field will use defautlt vlaue 55 dB.</remarks>
		private static int mnMaxRangedB = int.MinValue;

		public const int DefaultMaxRangedB = 55000;

		static private float mfSCCOR = 1.0F;
		
		static public float DEFAULT_IOR
		{
			get { return mfAdjIOR; }
		}
		static public float SCCOR
		{
			get { return mfSCCOR; }
		}
		static public float SCCORFactor
		{
			set
			{
                // A factor of 25 gives SCCOR 1 and leaves AdjIOR at DEFAULT_IOR_ACTUAL; a factor
                // of 50 halves both. A zero factor makes both infinite.
                mfSCCOR = DEFAULT_SCCOR / value;
                mfAdjIOR = mfSCCOR * DEFAULT_IOR_ACTUAL;
			}
		}

		public const float MAX_REFL_THRESH = -15.0F;
		public const float MIN_REFL_THRESH = -65.535F;
		public const float MAX_END_THRESH = 25F;
		public const float MIN_END_THRESH = 1F;
		public const float MIN_LOSS_THRESH = 0.009F;
		public const float MAX_LOSS_THRESH = 2.0F;

		static public float AdjIOR
		{
			get { return mfAdjIOR; }
		}

		public static int MaxRangedB
		{
			get
			{
				// int.MinValue marks a value never set, so assigning it restores the 55000
				// default.
				if (mnMaxRangedB != int.MinValue)
				{
					return mnMaxRangedB;
				}
				else
				{
					return DefaultMaxRangedB;
				}
			}
			set
			{
				mnMaxRangedB = value;
			}
		}
	}
}
