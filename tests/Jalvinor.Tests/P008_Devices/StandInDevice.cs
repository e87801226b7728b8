// Test helper: starts stubs/Devices/standin_devices.py on a pseudo-terminal for one test.
// Serial tests need stubs/Devices/bin/libptyshim.so preloaded into the test process
// (LD_PRELOAD, see stubs/Devices/build.sh); OPM5D needs libftd2xx.so beside the driver assembly.
using System;
using System.Diagnostics;
using System.IO;

namespace Jalvinor.Tests.P008
{
    public sealed class StandInDevice : IDisposable
    {
        private readonly Process mProcess;
        public string Pty { get; private set; }

        public static string DevicesDir
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (dir != null && !File.Exists(Path.Combine(dir, "stubs", "Devices", "standin_devices.py")))
                    dir = Path.GetDirectoryName(dir);
                if (dir == null) throw new InvalidOperationException("stubs/Devices not found above the test folder");
                return Path.Combine(dir, "stubs", "Devices");
            }
        }

        /// <summary>Builds the native stand-ins if missing and copies libftd2xx.so beside the test assembly.</summary>
        public static void EnsureNative()
        {
            string bin = Path.Combine(DevicesDir, "bin");
            if (!File.Exists(Path.Combine(bin, "libftd2xx.so")) || !File.Exists(Path.Combine(bin, "libptyshim.so")))
                Run("sh", Path.Combine(DevicesDir, "build.sh"));
            // Mono looks for the dllmap target beside the (possibly shadow-copied) driver assembly.
            string target = Path.Combine(Path.GetDirectoryName(typeof(Jalvinor.Devices.Connection.USBConnection).Assembly.Location), "libftd2xx.so");
            if (!File.Exists(target))
                File.Copy(Path.Combine(bin, "libftd2xx.so"), target);
        }

        /// <summary>Serial ports on a pty need the modem-line shim in this process.</summary>
        public static void RequireShim()
        {
            if (!File.ReadAllText("/proc/self/maps").Contains("libptyshim.so"))
                throw new InvalidOperationException("Run the tests with LD_PRELOAD=" + Path.Combine(DevicesDir, "bin", "libptyshim.so") +
                    " (built by stubs/Devices/build.sh): Mono's SerialPort cannot open a pty without it.");
        }

        private readonly string mLink;

        /// <summary>link: also name the pty by this path (the wizard's port list shows /dev/ttyUSB* only; needs write access to /dev).
        /// script: a Python file run in place of standin_devices.py with the same arguments.</summary>
        public StandInDevice(string device, string data, string link = null, string script = null)
        {
            mLink = link;
            EnsureNative();
            if (device != "opm5d" && device != "silent") RequireShim();
            ProcessStartInfo psi = new ProcessStartInfo("python3", "\"" + (script ?? Path.Combine(DevicesDir, "standin_devices.py")) + "\" " + device + " \"" + data + "\"" + (link == null ? "" : " --link " + link));
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.EnvironmentVariables.Remove("LD_PRELOAD");
            mProcess = Process.Start(psi);
            string line = mProcess.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("PTY "))
                throw new InvalidOperationException("stand-in device did not start: " + line);
            Pty = link ?? line.Substring(4);
        }

        private static void Run(string file, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(file, args) { UseShellExecute = false };
            using (Process p = Process.Start(psi)) { p.WaitForExit(); }
        }

        public static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "jalvinor-dev-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public void Dispose()
        {
            try { if (!mProcess.HasExited) mProcess.Kill(); mProcess.WaitForExit(2000); } catch { }
            if (mLink != null) try { File.Delete(mLink); } catch { }
            mProcess.Dispose();
        }
    }
}
