/*
 * Assigns each trace a report colour keyed by wavelength, held in two static dictionaries shared
 * across all calls, so a wavelength keeps its colours in every later report. A first pass applies
 * stored colours; traces with unknown wavelengths are then given a palette slot or a random
 * colour. Primary and baseline colours for a wavelength are added together, so both modes of one
 * wavelength take the same slot.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.OTDR.Logic;
using System.Drawing;
using Jalvinor.Windows.Otdr;

namespace Jalvinor.Reporting.FiberOpticSummary
{
    public abstract class ColorHelper
    {
        public static readonly Dictionary<short, Color> primaryWavelengthColors = new Dictionary<short, Color>();
        public static readonly Dictionary<short, Color> baselineWavelengthColors = new Dictionary<short, Color>();
        static List<Color> lColors = new List<Color>() { Color.Teal, Color.Maroon, Color.SteelBlue };
        static List<Color> lBaseColors = new List<Color>() {  Color.Aqua, Color.Sienna, Color.PaleVioletRed };
        /// <summary>
        /// Seeded from the clock, so random fallback colours differ between runs.
        /// </summary>
        static Random rnd = new Random((int)DateTime.Now.Ticks);
        public static void ColorTraces(CDrawnTrace[] traces)
        {
            ColorTraces((System.Collections.IEnumerable)traces);
        }
        public static void ColorTraces(CTraces traces)
        {
            ColorTraces((System.Collections.IEnumerable)traces);
        }
        static void ColorTraces(System.Collections.IEnumerable traces)
        {
            List<CDrawnTrace> traceList = new List<CDrawnTrace>();
            foreach (CDrawnTrace trace in traces)
            {
                Color color = Color.Black;
                Dictionary<short, Color> colors = null;
                if (trace.TraceMode == TraceModes.Primary)
                {
                    colors = primaryWavelengthColors;
                }
                else
                {
                    colors = baselineWavelengthColors;
                }
                if(colors != null && colors.TryGetValue(trace.Wavelength, out color))
                {
                    trace.TraceColor = color;
                }
                else
                {
                    traceList.Add(trace);
                }
                
            }
            // The palette index starts at the first palette colour no known wavelength has yet, so
            // colours set up front (other than palette colours) leave the palette free.
            int traceCount = 0;
            while (traceCount < lColors.Count && primaryWavelengthColors.ContainsValue(lColors[traceCount]))
                traceCount++;
            foreach (CDrawnTrace trace in traceList)
            {
                //Try to use a color from our pre-defined trace colors
                Color color = Color.FromArgb(rnd.Next(0, 128), rnd.Next(0, 128), rnd.Next(0, 128));
                // Past the three palette slots, primaries get dark random colours (0 to 127 per
                // channel) and baselines mid-range ones (64 to 191).
                Color baseColor = Color.FromArgb(rnd.Next(64, 192), rnd.Next(64, 192), rnd.Next(64, 192));
                if (traceCount < lColors.Count)
                {
                    color = lColors[traceCount];
                    baseColor = lBaseColors[traceCount];
                }
                //Increment our trace count for each new wavelength
                if (!primaryWavelengthColors.ContainsKey(trace.Wavelength))
                    traceCount++;
                // A wavelength already added earlier in this pass reuses its stored colour, so two
                // new traces of one wavelength match.
                if (!primaryWavelengthColors.ContainsKey(trace.Wavelength))
                    primaryWavelengthColors.Add(trace.Wavelength, color);
                else
                    color = primaryWavelengthColors[trace.Wavelength];
                if (!baselineWavelengthColors.ContainsKey(trace.Wavelength))
                    baselineWavelengthColors.Add(trace.Wavelength, baseColor);
                else
                    baseColor = baselineWavelengthColors[trace.Wavelength];
                if (trace.TraceMode == TraceModes.Primary)
                {
                    trace.TraceColor = color;
                }
                else
                {
                    trace.TraceColor = baseColor;
                }
            }
        }
    }
}
