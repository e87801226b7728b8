using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Jalvinor.CF.IO.OPM.Fbx;
using Jalvinor.CF.TestData;
using Jalvinor.Tests.P008;
using Jalvinor.TRM.AppSettings;
using Jalvinor.TRM.DataDownload.Wizard;
using Jalvinor.Windows.Forms.Wizard;
using Xunit;

namespace Jalvinor.Tests.P029
{
    /// <summary>The download wizard run page by page against a stand-in instrument, as a user would.</summary>
    public class DownloadWizardTests
    {
        static void Pump(Func<bool> until, int timeoutMs, string what)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!until())
            {
                if (DateTime.Now > end) throw new TimeoutException("wizard: " + what);
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        static string Active(WizardForm w) { return w.ActivePage == null ? "" : w.ActivePage.Name; }

        static DataDownloadWizardForm Start(string folder, string instrument, string port)
        {
            SettingsBase.SetItem("DownloadPath", folder);
            SettingsBase.SetItem("LastInstrument", instrument);
            DataDownloadWizardForm wizard = new DataDownloadWizardForm();
            wizard.Show();
            Pump(() => Active(wizard) == "WelcomePage", 5000, "welcome page");
            wizard.NextPage();
            Pump(() => Active(wizard) == "SelectPortPage", 5000, "port page");
            ((SelectPortPage)wizard.FindPage("SelectPortPage")).PortName = port;
            wizard.NextPage();
            return wizard;
        }

        [Fact]
        public void T400SelectedFileLandsInDownloadFolder()
        {
            string dir = StandInDevice.TempDir();
            string data = Path.Combine(dir, "t400.txt");
            File.WriteAllLines(data, new[] {
                "ID " + "T410 Tester     1234CP567".PadRight(38) + "2.10.0" + "xx",
                "FILE 01,RISER1", "JOB ONE", T400Tests.Record(1, 2) });
            string folder = Path.Combine(dir, "downloads");
            using (StandInDevice dev = new StandInDevice("t400", data))
            using (DataDownloadWizardForm wizard = Start(folder, "T400", dev.Pty))
            {
                Pump(() => Active(wizard) == "SelectDownloadFiles", 20000, "file list");
                wizard.NextPage();
                Pump(() => Active(wizard) == "JobInfoPage", 20000, "download");
                wizard.NextPage();
                Pump(() => Active(wizard) == "CompletePage", 5000, "complete page");
                wizard.Close();
            }
            string[] saved = Directory.GetFiles(folder, "*.atd", SearchOption.AllDirectories);
            Assert.Single(saved);
            using (Stream s = File.OpenRead(saved[0]))
                Assert.Equal(2, new FbxJobFormatProvider().Load(s, true).ActiveCable.Fibers.Count);
        }
    }
}
