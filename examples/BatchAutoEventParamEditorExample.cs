/*
 * Example host for the batch auto-event parameter editor (003), whose batch editor host is not part
 * of this code base. It does the host's part only: it fills the editor from the traces given (each
 * wavelength's backscatter coefficient and group index, and the event thresholds and test cables of
 * the first trace) and, when the form closes, prints the values read back from the editor.
 *   Examples BatchAutoEventParamEditor <trace> [<trace> ...]
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Jalvinor.CF;
using Jalvinor.CF.IO;
using Jalvinor.CF.IO.OTDR.M600;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.Windows.BatchEditor.AutoEvents;
using Jalvinor.Windows.BatchEditor.AutoEvents.Editor;

namespace Jalvinor.Examples
{
    static class BatchAutoEventParamEditorExample
    {
        public static int Run(string[] args)
        {
            ProviderController<FormatProvider<CTrace>, CTrace> providers = new ProviderController<FormatProvider<CTrace>, CTrace>();
            providers.FormatProviders.Add(new SORFormatProvider());
            providers.FormatProviders.Add(new M600FormatProvider());
            List<CTrace> traces = new List<CTrace>();
            List<AutoEventWaveParams> waves = new List<AutoEventWaveParams>();
            for (int i = 1; i < args.Length; i++)
            {
                CTrace trace;
                using (Stream s = File.OpenRead(args[i]))
                    trace = providers.GetProvider(Path.GetExtension(args[i])).Load(s, true);
                traces.Add(trace);
                // One column per wavelength; the first trace of a wavelength gives its values.
                if (!waves.Exists(w => w.Wavelength == trace.Wavelength))
                    waves.Add(new AutoEventWaveParams { Wavelength = trace.Wavelength, BackscatterCoef = trace.BackscatterCoef, GroupIndex = trace.IOR });
            }
            CTrace first = traces[0];
            AutoEventParams general = new AutoEventParams
            {
                EndThreshold = first.EndThreshold, LossThreshold = first.LossThreshold, ReflThresh = first.ReflThreshold,
                LaunchCableLen = first.UserOffset.GetInUnits(DistanceUnitTypes.Meters), LaunchCableType = first.LaunchCableType,
                ReceiveCableLen = first.ReceiveCableLength.GetInUnits(DistanceUnitTypes.Meters), ReceiveCableType = first.ReceiveCableType,
            };

            BatchAutoEventParamEditor editor = new BatchAutoEventParamEditor();
            Form form = new Form();
            form.Text = "Batch auto-event parameters (" + traces.Count + " traces)";
            form.Size = new Size(640, 420);
            editor.Dock = DockStyle.Fill;
            form.Controls.Add(editor);
            editor.SetWavelengths(waves.ToArray(), general);
            form.FormClosing += delegate
            {
                foreach (KeyValuePair<int, AutoEventWaveParams> wave in editor.GetWaveParameterValues())
                    Console.WriteLine("{0} nm: backscatter {1} dB, group index {2}", wave.Key, wave.Value.BackscatterCoef, wave.Value.GroupIndex);
                AutoEventParams edited = editor.GetGeneralParamValues();
                Console.WriteLine("end {0} dB, loss {1} dB, reflectance {2} dB", edited.EndThreshold, edited.LossThreshold, edited.ReflThresh);
                Console.WriteLine("launch {0} {1} m, receive {2} {3} m", edited.LaunchCableType, edited.LaunchCableLen, edited.ReceiveCableType, edited.ReceiveCableLen);
            };
            Application.Run(form);
            return 0;
        }
    }
}
