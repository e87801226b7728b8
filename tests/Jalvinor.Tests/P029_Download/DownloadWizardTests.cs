/*
 * Drives the data-download wizard page by page for several instrument types, each served by a
 * StandInDevice from a data file in a temporary folder, then checks what was saved in the download
 * folder. Each test first writes the settings the wizard reads (download path, last instrument
 * and, except for the OPM5D, last port), then shows the form and presses Next. Pump keeps the
 * Windows Forms message loop running until the expected page is active. Exceptions on the UI
 * thread are kept in mUiError and attached to any time-out, and a timer closes stray message boxes
 * so that a dialog fails the test instead of blocking it.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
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
        /// <summary>
        /// Holds the last exception raised through Application.ThreadException by the handler
        /// hooked in Start. It is read only when Pump gives up, where it becomes the inner
        /// exception of the TimeoutException.
        /// </summary>
        static Exception mUiError;
        /// <summary>
        /// Polls until() on the UI thread, calling Application.DoEvents between 20 ms sleeps so the
        /// wizard's event handlers and BeginInvoke callbacks get to run. Past the deadline it
        /// throws, naming what was awaited and the active page with its text.
        /// </summary>
        static void Pump(Func<bool> until, int timeoutMs, string what)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!until())
            {
                if (DateTime.Now > end)
                {
                    // Any open WizardForm with an active page gives its page name and visible
                    // text, so a time-out message shows where the wizard stopped.
                    string state = "";
                    foreach (Form f in Application.OpenForms)
                        if (f is WizardForm && ((WizardForm)f).ActivePage != null)
                            state = ((WizardForm)f).ActivePage.Name + ": " + Texts(((WizardForm)f).ActivePage);
                    throw new TimeoutException("wizard: " + what + " (at " + state + ")", mUiError);
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>Next, closing any message box the page raises (its text fails the test).</summary>
        static void NextCheckingNoDialog(WizardForm wizard)
        {
            string dialog = null;
            // The timer first fires after 3 s and then every 3 s, on a thread-pool thread, while
            // NextPage runs. It records any open form other than the wizard and closes it through
            // BeginInvoke, so Close runs on that form's own thread. If a page shows a modal box,
            // this is what lets NextPage return; disposing the timer stops it.
            using (new System.Threading.Timer(delegate
            {
                foreach (Form f in Application.OpenForms)
                    if (f != wizard) { dialog = f.Text; f.BeginInvoke(new MethodInvoker(f.Close)); }
            }, null, 3000, 3000))
                wizard.NextPage();
            // Only the title of the last closed form is kept; any non-null value means some page
            // raised a dialog.
            Assert.Null(dialog);
        }

        static string Texts(Control c)
        {
            // Takes text only from text boxes and labels, each followed by " | ", then walks the
            // child controls depth first. The tests search this string for error messages.
            string t = c is TextBoxBase || c is Label ? c.Text + " | " : "";
            foreach (Control k in c.Controls) t += Texts(k);
            return t;
        }

        /// <summary>
        /// Returns an empty string while no page is active, so Pump conditions can compare names
        /// without a null check.
        /// </summary>
        static string Active(WizardForm w) { return w.ActivePage == null ? "" : w.ActivePage.Name; }

        /// <summary>
        /// Stores DownloadPath, LastInstrument and LastPort before the form is built. It then goes
        /// from the welcome page to the port page, checks that the port page picked up the saved
        /// port, and presses Next past it. The caller continues from whatever page follows.
        /// </summary>
        static DataDownloadWizardForm Start(string folder, string instrument, string port)
        {
            SettingsBase.SetItem("DownloadPath", folder);
            SettingsBase.SetItem("LastInstrument", instrument);
            SettingsBase.SetItem("LastPort", port);
            // Every call adds one more handler; all of them write the same static field.
            Application.ThreadException += delegate (object s, ThreadExceptionEventArgs e) { mUiError = e.Exception; };
            DataDownloadWizardForm wizard = new DataDownloadWizardForm();
            wizard.Show();
            Pump(() => Active(wizard) == "WelcomePage", 5000, "welcome page");
            NextCheckingNoDialog(wizard);
            Pump(() => Active(wizard) == "SelectPortPage", 5000, "port page");
            Assert.Equal(port, ((SelectPortPage)wizard.FindPage("SelectPortPage")).PortName);
            NextCheckingNoDialog(wizard);
            return wizard;
        }

        /// <summary>An OPM5D has no port page: Next on the welcome page goes to its setup page.</summary>
        static DataDownloadWizardForm StartOpm5d(StandInDevice dev, string folder)
        {
            // Nothing is stored as LastPort here; the device's Pty path goes into the FTD2XX_PTY
            // environment variable instead.
            Environment.SetEnvironmentVariable("FTD2XX_PTY", dev.Pty);
            SettingsBase.SetItem("DownloadPath", folder);
            SettingsBase.SetItem("LastInstrument", "OPM5D");
            DataDownloadWizardForm wizard = new DataDownloadWizardForm();
            wizard.Show();
            Pump(() => Active(wizard) == "WelcomePage", 5000, "welcome page");
            NextCheckingNoDialog(wizard);
            return wizard;
        }

        /// <summary>Arriving at the file list the page ticks every file, which must enable Next; Next goes on.</summary>
        static void NextFromFileList(WizardForm wizard)
        {
            Pump(() => Active(wizard) == "SelectDownloadFiles", 20000, "file list");
            // Controls.Find searches the whole form for the button by name; [0] would throw if no
            // nextButton existed.
            Assert.True(wizard.Controls.Find("nextButton", true)[0].Enabled);
            NextCheckingNoDialog(wizard);
        }

        /// <summary>Waits for the download, then Next on the job page saves the files and the complete page closes the wizard.</summary>
        static void SaveAndClose(WizardForm wizard, int downloadMs)
        {
            // downloadMs bounds the wait from the current page to JobInfoPage, which covers the
            // transfer itself; the tests pass 20 s or 30 s.
            Pump(() => Active(wizard) == "JobInfoPage", downloadMs, "download");
            NextCheckingNoDialog(wizard);
            Pump(() => Active(wizard) == "CompletePage", 5000, "complete page");
            wizard.Close();
        }

        [Fact]
        public void T400SelectedFileLandsInDownloadFolder()
        {
            string dir = StandInDevice.TempDir();
            string data = Path.Combine(dir, "t400.txt");
            File.WriteAllLines(data, new[] {
                T400Tests.IdLine,
                "FILE 01,RISER1", "JOB ONE", T400Tests.Record(1, 2) });
            string folder = Path.Combine(dir, "downloads");
            // Random().Next(99) gives 0 to 98, so the path is /dev/ttyUSB900 to /dev/ttyUSB998.
            // The other tests use the 800 and 700 ranges, which keeps their device paths apart.
            using (StandInDevice dev = new StandInDevice("t400", data, "/dev/ttyUSB" + (900 + new Random().Next(99))))
            using (DataDownloadWizardForm wizard = Start(folder, "T400", dev.Pty))
            {
                NextFromFileList(wizard);
                SaveAndClose(wizard, 20000);
            }
            // Subfolders are searched too, so the count does not depend on which folder under
            // DownloadPath the wizard saved into.
            string[] saved = Directory.GetFiles(folder, "*.atd", SearchOption.AllDirectories);
            Assert.Single(saved);
            Assert.Equal(2, DeviceDownloadTests.Reopen(saved[0]).ActiveCable.Fibers.Count);
        }
    
        [Fact]
        public void Ofl200TracesLandAsSorInDownloadFolder()
        {
            // The device is given the whole folder prepared by DeviceDownloadTests.Ofl200Folder
            // rather than a single data file.
            string dir = DeviceDownloadTests.Ofl200Folder();
            string folder = Path.Combine(dir, "downloads");
            using (StandInDevice dev = new StandInDevice("ofl200", dir, "/dev/ttyUSB" + (800 + new Random().Next(99))))
            using (DataDownloadWizardForm wizard = Start(folder, "OFL200", dev.Pty))
            {
                NextFromFileList(wizard);
                SaveAndClose(wizard, 20000);
            }
            string[] saved = Directory.GetFiles(folder, "*.sor", SearchOption.AllDirectories);
            Assert.Equal(2, saved.Length);
            // Load with true accepts a file that raises reader warnings; only a non-empty point
            // array is asserted.
            using (Stream s = File.OpenRead(saved[0]))
                Assert.True(new Jalvinor.CF.IO.OTDR.SOR.SORFormatProvider().Load(s, true).DataPointCount > 0);
        }

        /// <summary>Instruments without a file list: their setup page leads straight to the download.</summary>
        [Theory]
        [InlineData("OLTS5", "olts5", 2)]
        [InlineData("T500B", "t500b", 1)]
        public void PushedReportLandsInDownloadFolder(string instrument, string device, int fibers)
        {
            string dir = StandInDevice.TempDir();
            string data = Path.Combine(dir, device + ".txt");
            // OLTS5 data comes from the device class's own CreateTestFile. The T500B data is a
            // written power-meter report with one reading line, matching the single fibre expected
            // for it.
            if (device == "olts5")
                File.WriteAllLines(data, new Jalvinor.Devices.Connection.OLTS5Device().CreateTestFile());
            else
                File.WriteAllLines(data, new[] { "JALVINOR TURBOTEST 500B", "FILENAME: RUN1", "TEST TYPE: OPTICAL POWER METER", "CABLE ID: C1",
                    "1     1310  -20.50            -10.00     01 JAN 20 10:00", "END REPORT" });
            string folder = Path.Combine(dir, "downloads");
            using (StandInDevice dev = new StandInDevice(device, data, "/dev/ttyUSB" + (700 + new Random().Next(99))))
            using (DataDownloadWizardForm wizard = Start(folder, instrument, dev.Pty))
            {
                // These instruments have no file list, so right after Start the test waits for
                // JobInfoPage and allows 30 s for the transfer.
                SaveAndClose(wizard, 30000);
            }
            string[] saved = Directory.GetFiles(folder, "*.atd", SearchOption.AllDirectories);
            Assert.NotEmpty(saved);
            Assert.Equal(fibers, DeviceDownloadTests.Reopen(saved[0]).ActiveCable.Fibers.Count);
        }

        [Fact]
        public void Opm5dWithV9FirmwareSwitchesDriverAndSaves()
        {
            string dir = StandInDevice.TempDir();
            string data = Path.Combine(dir, "opm5d2.txt");
            // The IDN line reports firmware Ver 9.2, and the report has a header row and one
            // reading row after the File line.
            File.WriteAllLines(data, new[] { "IDN OPM5D,Ver 9.2,SN777X", "CALDATE 2020-01-15", "REPORT",
                "File,1,0,1", "Fiber Number,Wavelength,Power,Reference,Mode,Units,Loss", "1,1310,-20.5,-10.0,0,0,10.5" });
            string folder = Path.Combine(dir, "downloads");
            using (StandInDevice dev = new StandInDevice("opm5d", data))
            {
                using (DataDownloadWizardForm wizard = StartOpm5d(dev, folder))
                {
                    Pump(() => Active(wizard) == "JobInfoPage", 30000, "download");
                    // Checked only after the download has reached JobInfoPage: the welcome page's
                    // CurrentConnection must by then be an OPM5D2Device.
                    Assert.IsType<Jalvinor.Devices.Connection.OPM5D2Device>(((WelcomePage)wizard.FindPage("WelcomePage")).CurrentConnection);
                    NextCheckingNoDialog(wizard);
                    Pump(() => Active(wizard) == "CompletePage", 5000, "complete page");
                    wizard.Close();
                }
            }
            Assert.NotEmpty(Directory.GetFiles(folder, "*.atd", SearchOption.AllDirectories));
        }

        /// <summary>A meter whose report the driver cannot read: the download page says so, stops its indicator, leaves only Cancel.</summary>
        [Fact]
        public void Opm5dWithoutReportShowsTheDownloadError()
        {
            string dir = StandInDevice.TempDir();
            string data = Path.Combine(dir, "opm5d.txt");
            // Unlike the Ver 9.2 file, nothing follows REPORT here: no File line and no rows.
            File.WriteAllLines(data, new[] { "IDN OPM5D,Ver 8.1,SN777X", "REPORT" });
            using (StandInDevice dev = new StandInDevice("opm5d", data))
            {
                using (DataDownloadWizardForm wizard = StartOpm5d(dev, Path.Combine(dir, "downloads")))
                {
                    // The test waits on page text rather than a page name, because the error
                    // appears on the page where the download runs.
                    Pump(() => Texts(wizard.ActivePage).Contains("An error occurred while downloading"), 20000, "download error");
                    Assert.False(wizard.ActivePage.Controls.Find("progressIndicator", true)[0].Visible);
                    // "Only Cancel" is checked through nextButton being disabled; no other button
                    // is examined.
                    Assert.False(wizard.Controls.Find("nextButton", true)[0].Enabled);
                    wizard.Close();
                }
            }
        }

        [Fact]
        public void SilentOpm5dGivesThePagesErrorWithoutHanging()
        {
            string dir = StandInDevice.TempDir();
            // A "silent" device that is given only the bare temporary folder.
            using (StandInDevice dev = new StandInDevice("silent", dir))
            {
                using (DataDownloadWizardForm wizard = StartOpm5d(dev, Path.Combine(dir, "downloads")))
                {
                    // Checked at once, with no Pump: the OPM5D setup page must already be active
                    // when Next on the welcome page returns.
                    Assert.Equal("SetupOPM5DPage", Active(wizard));
                    // The UI keeps running (Pump) while the page reports the silent device.
                    Pump(() => Texts(wizard.ActivePage).Contains("Timed out"), 15000, "error text");
                    // The page must report the time-out and stay put instead of moving on to
                    // InstrumentDownloadPage.
                    Assert.False(wizard.ActivePage.Name == "InstrumentDownloadPage");
                    wizard.Close();
                }
            }
        }
    }
}
