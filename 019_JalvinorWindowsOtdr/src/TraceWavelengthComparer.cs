/*
 * Orders traces by ascending wavelength; the CDrawnTrace overload casts both arguments to CTrace
 * and defers to the CTrace comparison, so both overloads rank traces the same way.
 */
namespace Jalvinor.Windows.Otdr
{
    /// <summary>
    /// Compares traces by their wavelength.
    /// </summary>
	public class TraceWavelengthComparer : System.Collections.Generic.IComparer<CDrawnTrace>, System.Collections.Generic.IComparer<Jalvinor.CF.OTDR.Logic.CTrace>
	{
		#region IComparer<CTrace> Members

		public int Compare(CDrawnTrace x, CDrawnTrace y) {return this.Compare((Jalvinor.CF.OTDR.Logic.CTrace)x, (Jalvinor.CF.OTDR.Logic.CTrace)y) ;}
		public int Compare(Jalvinor.CF.OTDR.Logic.CTrace x, Jalvinor.CF.OTDR.Logic.CTrace y)
		{
			// Equal wavelengths return 0, so the order of traces sharing a wavelength is left to
			// the sort.
			if (x.Wavelength > y.Wavelength)
				return 1;
			else if (x.Wavelength < y.Wavelength)
				return -1;
			else
				return 0;
		}

		#endregion
	}
}
