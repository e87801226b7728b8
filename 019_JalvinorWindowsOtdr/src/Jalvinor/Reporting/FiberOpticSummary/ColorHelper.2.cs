/*
 * Sets each drawn trace's colour from a wavelength lookup, using the primary table for traces in
 * Primary mode and the baseline table for every other mode.
 */
using System.Collections.Generic;
using System.Drawing;
using Jalvinor.CF;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.Otdr;

namespace Jalvinor.Reporting.FiberOpticSummary
{
    public abstract class ColorHelper
    {
        /// <summary>
        /// Static wavelength-to-colour tables shared by all callers; they start empty here.
        /// </summary>
        public static readonly Dictionary<short, Color> primaryWavelengthColors = new Dictionary<short, Color>();
        public static readonly Dictionary<short, Color> baselineWavelengthColors = new Dictionary<short, Color>();

        public static void ColorTraces(CDrawnTrace[] traces)
        {
            foreach (CDrawnTrace trace in traces)
            {
                Color oColor = Color.Black;
                Dictionary<short, Color> dictToUse = null;
                switch (trace.TraceMode)
                {
                    case TraceModes.Primary:
                        dictToUse = primaryWavelengthColors;
                        break;
                    default:
                        dictToUse = baselineWavelengthColors;
                        break;
                }

                // A wavelength missing from the chosen table leaves the trace's existing colour
                // unchanged.
                if (dictToUse != null && dictToUse.TryGetValue(trace.Wavelength, out oColor))
                {
                    trace.TraceColor = oColor;
                }
            }
        }
    }
}
