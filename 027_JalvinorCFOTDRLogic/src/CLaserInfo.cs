/*
 * Describes one laser as a fiber type plus nominal wavelength, together with the optical
 * constants, per-range settings and graph color used when testing at that wavelength. Its identity
 * is a text key of the form type_wavelength, which MakeKey builds and ParseKey reads back, so both
 * constructors end in ParseKey. Init fills in a default backscatter coefficient and index of
 * refraction by writing the fields directly. The IOR and BC setters reject out-of-range values,
 * and the type and wavelength setters ignore changes once the base marks the object read-only.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.OTDR.Logic
{
    public class CLaserInfo : TestDataBase
	{
		#region Attributes

		/// <summary>
		/// Stored and returned as given; nothing in this class reads it.
		/// </summary>
		private ushort mHardwareLaserKey;
		
        /// <summary>
		/// The fiber type of the laser settings (SM or MM).
		/// </summary>
		private FiberTypes meFiberType;
		/// <summary>
		/// The nominal wavelength of the laser.
		/// </summary>
		private int mnNominalWavelength;
		/// <summary>
		/// The actual wavelength of the laser.
		/// </summary>
		private float mfActualWavelength;
		/// <summary>
		/// The backscatter coefficient for the laser.
		/// </summary>
		private float mfBackscatterCoef;
		/// <summary>
		/// Index of refraction
		/// </summary>
		private double mdIOR;

		//precision init'd ranged settings
		public int mInitialRange;
		public float mInitialBC;
		public float mInitialGIR;
		public SettingValuesBase<float, int, GenericFloat> mRangedBC;
		public SettingValuesBase<float, int, GenericFloat> mRangedGIR;
		public uint mAcquisitionOffset;
		/// <summary>
		/// Per-range settings keyed by the range as text. CLaserInfoList.GetNumberDataPoints reads
		/// mnNumDataPoints from here.
		/// </summary>
		public CRanges mRanges = new CRanges();
		/// <summary>
		/// Default graph color until another is assigned. CLaserInfoList.GetGraphColors reports it
		/// per wavelength.
		/// </summary>
		public System.Drawing.Color mGraphColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(Int32.Parse("66FF00", System.Globalization.NumberStyles.HexNumber)));

		#endregion

		#region Construction
		/// <summary>
		/// Create a laser info from a laser key.
		/// </summary>
		/// <param name="laserKey"></param>
		public CLaserInfo(KeyValuePair<FiberTypes, int> laserKey)
			: this(MakeKey(laserKey.Key, laserKey.Value))
		{
		}
        /// <summary>
		/// Create a laser info from a parseable key
		/// </summary>
		/// <param name="laserKey"></param>
		public CLaserInfo(string laserKey)
		{
			// The result of ParseKey is ignored, so an unparseable key leaves the type or
			// wavelength at its default instead of failing construction.
			this.ParseKey(laserKey);
		}

		#endregion

        #region Properties
		public ushort HardwareLaserKey
		{
			get { return mHardwareLaserKey; }
			set { mHardwareLaserKey = value; }
		}

		/// <summary>
		/// Retrieve a KeyValuePair for a fiber type and wavelength
		/// </summary>
		public KeyValuePair<FiberTypes, int> KVPKey
		{
			// Built fresh on each read from the current type and wavelength;
			// CLaserInfoList.GetLaserInfo compares against it.
			get { return new KeyValuePair<FiberTypes, int>(meFiberType, mnNominalWavelength); }
		}

		/// <summary>
		/// The type of fiber of this laser info (SM or MM).
		/// </summary>
		public FiberTypes FiberType
		{
			get { return meFiberType; }
			set 
			{ 
				// Read only so don't allow a change
				if( (meFiberType != value) && (IsReadOnly == true) )
					return;

				meFiberType = value; 
			}
		}

		/// <summary>
		/// The nomial wavelength to be used.  This is what is displayed to the user and 
		/// is actually the center of the wavelength.  The laser settings contain the min and 
		/// max wavelengths for this wavelength.
		/// </summary>
		public int NominalWavelength
		{
			get { return mnNominalWavelength; }
			set 
			{
				// Read only so don't allow a change
				if ((mnNominalWavelength != value) && (IsReadOnly == true))
					return;

				mnNominalWavelength = value; 
			}
		}

		/// <summary>
		/// The actual wavelength used when the trace was created.  When performing tests,
		/// this value is normally not used as most testing is not absolute.  It is maintained here
		/// to maintain as much backward compatibility with settings as possible and store
		/// relative wavelength information.
		/// </summary>
		public float ActualWavelength
		{
			get { return mfActualWavelength; }
			set { mfActualWavelength = value; }
		}

		/// <summary>
		/// Index of Refraction
		/// </summary>
		public double IOR
		{
			get { return mdIOR; }
			set { 
				// The bounds are inclusive: 1.4 and 1.7 are accepted, while 1.39 throws
				// ArgumentException and the stored value stays as it was.
				if ( value < 1.4 | value > 1.7 )
				{
					string sMessage = string.Format("CLaserInfo.IOR: {0} is outside range of {1} to {2}", value, 1.4, 1.7);
					throw new System.ArgumentException(sMessage);
				}
				
				mdIOR = value; 	
			}
		}
		/// <summary>
		/// Backscatter coeficient
		/// </summary>
		public float BC
		{
			get { return mfBackscatterCoef; }
			set 
			{
				// Accepts 0 through 99 inclusive; anything else throws and leaves the stored
				// coefficient unchanged.
				if ( value < 0 | value > 99 )
				{
					string sMessage = string.Format("CLaserInfo.BC: {0} is outside range of {1} to {2}", value, 0, 99);
					throw new System.ArgumentException(sMessage);
				}
				
				mfBackscatterCoef = value; 
			}
		}

        #endregion

        #region helpers (core)

		/// <summary>
		/// Parse the laser key into fiber type and nominal wavelength.
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private bool ParseKey(string key)
		{
			// Example: "MM_1300" splits into "MM" and "1300", giving MultiMode at 1300 for both
			// nominal and actual wavelength. Any parts after the second are ignored.
			string[] keyList = key.Split('_');

			// I should have two entries, otherwise it's a bad key
			if (keyList.Length <= 1)
				return false;

			// A non-numeric wavelength is swallowed here, so the type is still parsed and true can
			// be returned while the wavelength keeps its prior value.
			try
			{
				// The second entry needs to be an integer
				int iWavelength = Int32.Parse(keyList[1]);
				mnNominalWavelength = iWavelength;
				mfActualWavelength = iWavelength;
			}
			catch
			{
			}

			// The first entry needs to be SM or MM
			if (keyList[0] == "MM")
				meFiberType = FiberTypes.Multimode;
			else if (keyList[0] == "SM")
				meFiberType = FiberTypes.Singlemode;
			else
				return false;

			return true;
 		}

		/// <summary>
		/// Initialize this class to the appropriate values based on the fiber type, wavelength
		/// and Backscatter Coefficient.
		/// </summary>
		/// <param name="fiberType"></param>
		/// <param name="nominalWavelength"></param>
		public void Init(FiberTypes fiberType, int NominalWavelength)
		{
			this.mnNominalWavelength = NominalWavelength;
			this.mfActualWavelength = NominalWavelength;
			meFiberType = fiberType;

			// Example: 1550 sets the coefficient to 83, and a wavelength not listed leaves the
			// coefficient unchanged. The fields are written directly, so neither the read-only
			// guard nor the BC range check applies.
			switch (mnNominalWavelength)
			{
				case 850:
					this.mfBackscatterCoef = 68;
					break;
				case 1300:
					this.mfBackscatterCoef = 76;
					break;
				case 1310:
					this.mfBackscatterCoef = 80;
					break;
				case 1490:
					this.mfBackscatterCoef = 82;
					break;
				case 1550:
					this.mfBackscatterCoef = 83;
					break;
				case 1625:
					this.mfBackscatterCoef = 85;
					break;
				default:
					break;
			}
			mdIOR = 1.498962290;
		}

		protected override string MakeKey()
		{
			return MakeKey(meFiberType, mnNominalWavelength);
		}

		public override string Key
		{
			// Recomputed on every read, so changing the fiber type or wavelength changes the key
			// as well.
			get { return this.MakeKey(); }
		}

		/// <summary>
		/// Make a laser key string based on the fiber type and wavelength
		/// </summary>
		/// <param name="fiberType"></param>
		/// <param name="nominalWavelength"></param>
		/// <returns></returns>
		public static string MakeKey(FiberTypes fiberType, int nominalWavlength)
		{
			if (fiberType == FiberTypes.None)
				return string.Empty;

			// Any type other than None and MultiMode is written as "SM"; for example, SingleMode
			// at 1310 gives "SM_1310".
			string sType = (fiberType == FiberTypes.Multimode) ? "MM" : "SM";

			return string.Format("{0}_{1}", sType, nominalWavlength);
		}
		#endregion
	}
}
