/*
 * Example host for the instrument download wizard (029), whose tabbed host program is not part of
 * this code base. It does the host's part only: it shows DataDownloadWizardForm and, on DataReady,
 * either lists the saved results and their folder ("tabResultsExplorer") or hands the saved files
 * to the report wizard ("tabReportWizard"), which opens on its report definition page.
 *   Examples DataDownloadWizard <download folder> [<report template> ...]
 * Serial instruments: type the stand-in's pty path on the port page (see stubs/Devices).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.TestData;
using Jalvinor.Devices.Connection;
using Jalvinor.TRM.AppSettings;
using Jalvinor.TRM.DataDownload.Wizard;
using Jalvinor.TRM.DataSelection;
using Jalvinor.TRM.Report.Wizard;

namespace Jalvinor.Examples
{
    static class DataDownloadWizardExample
    {
        public static int Run(string[] args)
        {
            string folder = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(folder);
            SettingsBase.SetItem("DownloadPath", folder);
            List<string> templates = new List<string>();
            for (int i = 2; i < args.Length; i++)
                templates.Add(Path.GetFullPath(args[i]));

            DataDownloadWizardForm wizard = new DataDownloadWizardForm();
            wizard.DataReady += delegate (object sender, DeviceModel model, string sPage, object data)
            {
                List<string> files = SavedFiles(data);
                if (sPage == "tabReportWizard")
                {
                    List<FileItem> items = new List<FileItem>();
                    foreach (string file in files)
                        items.Add(new FileItem(TreeItem.GetTypeFromFile(file), file));
                    // The wizard gives the files to its data selection page and starts on a later
                    // page. Without templates given: the first template of each report section
                    // beside the program, the ones the report definition page offers first.
                    if (templates.Count == 0)
                        foreach (string sub in new string[] { TRMRegistry.Cover_SubDirectory, TRMRegistry.Summary_SubDirectory, TRMRegistry.Route_SubDirectory, TRMRegistry.Cable_SubDirectory, TRMRegistry.Detail_SubDirectory })
                            if (Directory.Exists(Path.Combine(TRMRegistry.TemplatePath, sub)))
                                templates.AddRange(Directory.GetFiles(Path.Combine(TRMRegistry.TemplatePath, sub), "*.xml").Take(1));
                    TRMWizardForm.ShowWizard("ReportDefinitionPage", templates, items);
                }
                else
                {
                    MessageBox.Show(model + " results saved in " + folder + ":\n" + string.Join("\n", files.ToArray()), "Results");
                }
            };
            Application.Run(wizard);
            return 0;
        }

        /// <summary>The files the wizard saved: jobs keyed by number or a list of traces.</summary>
        static List<string> SavedFiles(object data)
        {
            List<string> files = new List<string>();
            if (data is Dictionary<int, object>)
            {
                foreach (object job in ((Dictionary<int, object>)data).Values)
                    if (job is JobClass && File.Exists(((JobClass)job).Filename)) files.Add(((JobClass)job).Filename);
            }
            else if (data is List<CTrace>)
            {
                foreach (CTrace trace in (List<CTrace>)data)
                    if (File.Exists(trace.Filename)) files.Add(trace.Filename);
            }
            return files;
        }
    }
}
