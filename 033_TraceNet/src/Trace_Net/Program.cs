/*
 * Start of the trace viewer: applies the saved culture and trace colours, then runs the main
 * window, opening the trace named on the command line if there is one.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Jalvinor.Reporting.FiberOpticSummary;
using Trace_Net.Forms;
using Trace_Net.Properties;

namespace Trace_Net
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            if (Settings.Default.UpgradeSettings)
            {
                Settings.Default.Upgrade();
                Settings.Default.UpgradeSettings = false;
                Settings.Default.Save();
            }
            // Mono writes System.Drawing.Color and string settings back as empty text, so a colour or
            // text that reads back empty takes its default again.
            foreach (SettingsProperty property in Settings.Default.Properties)
            {
                if (property.PropertyType == typeof(Color) && ((Color)Settings.Default[property.Name]).IsEmpty)
                    Settings.Default[property.Name] = TypeDescriptor.GetConverter(typeof(Color)).ConvertFromInvariantString((string)property.DefaultValue);
                else if (property.PropertyType == typeof(string) && (string)Settings.Default[property.Name] == "" && !string.IsNullOrEmpty((string)property.DefaultValue))
                    Settings.Default[property.Name] = property.DefaultValue;
            }
            if (!string.IsNullOrEmpty(Settings.Default.CurrentCulture))
            {
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(Settings.Default.CurrentCulture);
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            InitializeColors();
            Application.Run(args.Length > 0 ? new MainForm(args[0]) : new MainForm());
        }

        /// <summary>
        /// Copies the trace colours chosen in the options dialog into the colour tables the graph
        /// and reports use, per wavelength, for primary traces and baselines.
        /// </summary>
        public static void InitializeColors()
        {
            SetColor(850, Settings.Default.Color850, Settings.Default.ColorBaseline850);
            SetColor(1300, Settings.Default.Color1300, Settings.Default.ColorBaseline1300);
            SetColor(1310, Settings.Default.Color1310, Settings.Default.ColorBaseline1310);
            SetColor(1550, Settings.Default.Color1550, Settings.Default.ColorBaseline1550);
        }

        private static void SetColor(short nWavelength, Color clrTrace, Color clrBaseline)
        {
            ColorHelper.primaryWavelengthColors[nWavelength] = clrTrace;
            ColorHelper.baselineWavelengthColors[nWavelength] = clrBaseline;
        }

        /// <summary>
        /// Starts a new copy of the viewer and closes this one (used after a language change).
        /// </summary>
        public static void Restart()
        {
            if (Type.GetType("Mono.Runtime") != null)
            {
                Process.Start("mono", "\"" + Application.ExecutablePath + "\"");
                Application.Exit();
            }
            else
            {
                Application.Restart();
            }
        }
    }
}
