using System;
using System.Text;
using Jalvinor.CF;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.Settings
{
	/// <summary>
	/// Helper routines that should be used where nessesary instead of it being in the specific form which is not robust
	/// </summary>
	public static class Helper
	{
		public const int FiberNumberMinVal = 1;
		public const int FiberNumberMaxVal = 999;
		public const int FiberNumberDefVal = 1;

		/// <summary>
		/// Creates the setting for the fiber number using minimum and maximum valid constants and the strings Fiber and Fiber... for the setting fiber number
		/// </summary>
		/// <param name="fiberNumber">You may need to set the fiber number after creating this object by sending it as the return value of this method</param>
		public static SettingValuesBase<int, int, GenericInt> CreateSettingFiberNumber( int fiberNumber )
		{
			string sFiber = Localizer.GetString( "Fiber" );
			//Uses the Generic Int Type Helper that combines Settings and Limiters together
			SettingValuesBase<int, int, GenericInt> retSetting = new SettingValuesBase<int, int, GenericInt>( fiberNumber, fiberNumber, FiberNumberMinVal, FiberNumberMaxVal, FiberNumberMinVal,0,"#,000","", sFiber, sFiber + "..." );

			return retSetting;
		}

		/// <summary>
		/// Shows the Pulse Width in ns or us depending on the its size and selects the correct units
		/// </summary>
		public static string ToStringPulseWidth( int pulseWidth )
		{
			if( pulseWidth < 1000 )
				return pulseWidth.ToString( "###" ) + " " + Localizer.GetString( "ns" );
			else
				return ( pulseWidth / 1000).ToString( "###" ) + " " + Localizer.GetString( "us" );
		}
		/// <summary>
		/// Returns the number of waves set in the wavelength(s) and returns the first and second in cWave and nWave. If a dual wavelngth is selected
		/// </summary>
		/// <returns>Count </returns>
		public static int FindCurWave( ref Wavelengths cWave, out Wavelengths nWave)
		{
			int nCnt = 1;
			nWave = cWave;
            if (cWave == Wavelengths.MDual )
			{
                cWave = Wavelengths.M850;
                nWave = Wavelengths.M1300;

				nCnt = 2;
			}
            else if (cWave == Wavelengths.SDual )
			{
				cWave = Wavelengths.S1310;
				nWave = Wavelengths.S1550;

				nCnt = 2;
			}

			return nCnt;
		}
	}
}
