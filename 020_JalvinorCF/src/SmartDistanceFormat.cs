/*
 * Formats a Distance for display with a given number of significant digits: the value in the
 * distance's current units and the units abbreviation.
 */
using System;

namespace Jalvinor.CF
{
	/// <summary>
	/// Distance value and unit text for display
	/// </summary>
	public class SmartDistanceFormat
	{
		private string msValue;
		private string msAbbreviation;

		/// <summary>Formats d in its current units with nDigits significant digits</summary>
		public SmartDistanceFormat(Distance d, int nDigits)
		{
			float fValue = d.InCurrentUnits;
			int nDecimals = 0;
			if (fValue != 0 && nDigits > 0)
			{
				int nIntDigits = (int)Math.Floor(Math.Log10(Math.Abs(fValue))) + 1;
				nDecimals = Math.Max(0, Math.Min(nDigits - nIntDigits, 15));
			}
			msValue = fValue.ToString("F" + nDecimals);
			msAbbreviation = d.DistanceUnitsAbbrev;
		}

		/// <summary>The formatted number</summary>
		public string Value
		{
			get { return msValue; }
		}

		/// <summary>Units abbreviation (ft, m, km, ...)</summary>
		public string Abbreviation
		{
			get { return msAbbreviation; }
		}
	}
}
