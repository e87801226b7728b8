using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Jalvinor.CF.IO.OTDR.SOR;
using Jalvinor.Tests.P027;
using Trace_Net.Forms;
using Xunit;

namespace Jalvinor.Tests.P033
{
	/// <summary>"Transfer to M200": the dialog's own drop handlers copy traces to and from the device folder.</summary>
	public class M200TransferTests
	{
		/// <summary>
		/// Private and public instance members together, since the handlers and fields used here
		/// are not public.
		/// </summary>
		const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

		static object Field(object o, string name)
		{
			return o.GetType().GetField(name, Any).GetValue(o);
		}

		/// <summary>
		/// Wraps the path as text data in a Copy drag event and invokes the named handler with a
		/// null sender.
		/// </summary>
		static void Drop(M200TransferDialog dialog, string handler, string path)
		{
			DragEventArgs e = new DragEventArgs(new DataObject(DataFormats.Text, path), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
			typeof(M200TransferDialog).GetMethod(handler, Any).Invoke(dialog, new object[] { null, e });
		}

		[Fact]
		public void DroppedTracesCopyToAndFromTheDeviceFolder()
		{
			// A GUID-named folder keeps separate runs from seeing each other's files.
			string dir = Path.Combine(Path.GetTempPath(), "P033_M200_" + Guid.NewGuid().ToString("N"));
			string device = Path.Combine(dir, "device"), internalDir = Path.Combine(device, "File Storage", "Internal");
			string desktop = Path.Combine(dir, "desktop");
			Directory.CreateDirectory(internalDir);
			Directory.CreateDirectory(desktop);
			Directory.CreateDirectory(Path.Combine(internalDir, "Site1"));
			foreach (string file in new[] { Path.Combine(desktop, "pc.sor"), Path.Combine(internalDir, "tester.sor") })
				using (FileStream fs = File.Create(file))
					new SORFormatProvider().Save(TraceMaker.WithEvents(), fs, true);

			// The device folder the dialog starts from, as it saves it.
			ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(M200TransferDialog).Assembly.GetType("Trace_Net.Properties.Settings").GetProperty("Default").GetValue(null);
			settings["LastM200Directory"] = @"\File Storage\Internal\";
			string oldRoot = Environment.GetEnvironmentVariable("RAPI_DEVICE_ROOT");
			// Set before the dialog is constructed; the finally block puts the old value back even
			// when an assertion fails.
			Environment.SetEnvironmentVariable("RAPI_DEVICE_ROOT", device);
			try
			{
				using (M200TransferDialog dialog = new M200TransferDialog())
				{
					// The desktop "drive" the user picked (a Linux path has no backslashes to split).
					typeof(M200TransferDialog).GetField("msDesktopCurrentDrive", Any).SetValue(dialog, desktop + Path.DirectorySeparatorChar);
					Drop(dialog, "listViewM200_DragDrop", Path.Combine(desktop, "pc.sor"));
					// The drop onto the desktop list names the backslash device path, not a local
					// file path.
					Drop(dialog, "listViewDesktop_DragDrop", @"\File Storage\Internal\tester.sor");

					Assert.Equal(File.ReadAllBytes(Path.Combine(desktop, "pc.sor")), File.ReadAllBytes(Path.Combine(internalDir, "pc.sor")));
					Assert.Equal(File.ReadAllBytes(Path.Combine(internalDir, "tester.sor")), File.ReadAllBytes(Path.Combine(desktop, "tester.sor")));
					ListView m200 = (ListView)Field(dialog, "listViewM200");
					Assert.NotNull(m200.Items["pc.sor"]);
					// The new device item is keyed by its file name and tagged with its full
					// device path.
					Assert.Equal(@"\File Storage\Internal\pc.sor", m200.Items["pc.sor"].Tag);

					// Renaming the folder item by its label renames that folder.
					typeof(M200TransferDialog).GetMethod("listViewM200_AfterLabelEdit", Any).Invoke(dialog, new object[] { null, new LabelEditEventArgs(m200.Items["Site1"].Index, "Site2") });
					Assert.True(Directory.Exists(Path.Combine(internalDir, "Site2")));
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("RAPI_DEVICE_ROOT", oldRoot);
			}
		}
	}
}
