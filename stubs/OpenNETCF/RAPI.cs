/*
 * STAND-IN for OpenNETCF.Desktop.Communication (RAPI over ActiveSync), which only runs on Windows.
 * The "device" is a local folder: the environment variable RAPI_DEVICE_ROOT, else ~/RAPI Device.
 * A device path such as \File Storage\Internal\a.sor maps to <root>/File Storage/Internal/a.sor.
 * The device counts as present while that folder exists. Only the members the project calls.
 * RAPIConnected/RAPIDisconnected tell of the device link, not of each Connect/Disconnect: the
 * caller connects around every operation and keeps its device controls enabled between them.
 */
using System;
using System.Collections;
using System.IO;

namespace OpenNETCF.Desktop.Communication
{
	public delegate void ActiveHandler();
	public delegate void RAPIConnectedHandler();

	/// <summary>Name and size of one file or folder on the device.</summary>
	public class FileInformation
	{
		public string FileName;
		public long FileSize;
	}

	public class RAPIException : Exception
	{
		public RAPIException(Exception inner) : base(inner == null ? "RAPI error" : inner.Message, inner) { }
		public RAPIException(string message) : base(message) { }
	}

	/// <summary>Sync-session notifications. The stand-in never starts a session on its own.</summary>
	public class ActiveSync
	{
		public event ActiveHandler Active;
	}

	public class RAPI : IDisposable
	{
		private readonly ActiveSync mActiveSync = new ActiveSync();
		private bool mConnected;
		private bool mLinked;

		public event RAPIConnectedHandler RAPIConnected;
		public event RAPIConnectedHandler RAPIDisconnected;

		public static string DeviceRoot
		{
			get
			{
				string root = Environment.GetEnvironmentVariable("RAPI_DEVICE_ROOT");
				if (string.IsNullOrEmpty(root))
					root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "RAPI Device");
				return root;
			}
		}

		public ActiveSync ActiveSync { get { return mActiveSync; } }
		public bool DevicePresent
		{
			get
			{
				bool present = Directory.Exists(DeviceRoot);
				if (!present && mLinked)
				{
					mLinked = false;
					if (RAPIDisconnected != null) RAPIDisconnected();
				}
				return present;
			}
		}

		public void Connect(bool waitForConnect) { Connect(waitForConnect, -1); }
		public void Connect(bool waitForConnect, int timeoutMs)
		{
			if (!DevicePresent)
				throw new RAPIException("No device connected");
			mConnected = true;
			if (mLinked) return;
			mLinked = true;
			if (RAPIConnected != null) RAPIConnected();
		}

		public void Disconnect()
		{
			mConnected = false;
		}

		/// <summary>Maps a device path (backslashes, rooted at \) to the local folder.</summary>
		public static string ToLocal(string devicePath)
		{
			string rel = devicePath.Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
			return Path.Combine(DeviceRoot, rel);
		}

		private void CheckConnected()
		{
			if (!mConnected)
				throw new RAPIException("Not connected");
		}

		public void CopyFileToDevice(string localFile, string remoteFile) { CopyFileToDevice(localFile, remoteFile, true); }
		public void CopyFileToDevice(string localFile, string remoteFile, bool overwrite)
		{
			CheckConnected();
			string target = ToLocal(remoteFile);
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(localFile, target, overwrite);
		}

		public void CopyFileFromDevice(string localFile, string remoteFile, bool overwrite)
		{
			CheckConnected();
			File.Copy(ToLocal(remoteFile), localFile, overwrite);
		}

		public bool DeviceFileExists(string remoteFile)
		{
			CheckConnected();
			return File.Exists(ToLocal(remoteFile));
		}

		public void MoveDeviceFile(string existingFile, string newFile)
		{
			CheckConnected();
			// The device moves a folder as well as a file.
			if (Directory.Exists(ToLocal(existingFile)))
				Directory.Move(ToLocal(existingFile), ToLocal(newFile));
			else
				File.Move(ToLocal(existingFile), ToLocal(newFile));
		}

		/// <summary>Folders matching a device search pattern such as \Dir\*.*</summary>
		public ArrayList GetSubDirectories(string searchPattern)
		{
			return List(searchPattern, true);
		}

		/// <summary>Files matching a device search pattern such as \Dir\*.sor</summary>
		public ArrayList GetFiles(string searchPattern)
		{
			return List(searchPattern, false);
		}

		private ArrayList List(string searchPattern, bool folders)
		{
			CheckConnected();
			ArrayList list = new ArrayList();
			int cut = searchPattern.LastIndexOf('\\');
			string dir = ToLocal(cut < 0 ? "" : searchPattern.Substring(0, cut));
			string pattern = cut < 0 ? searchPattern : searchPattern.Substring(cut + 1);
			if (pattern == "*.*" || pattern.Length == 0) pattern = "*";
			if (!Directory.Exists(dir))
				return list;
			if (folders)
			{
				foreach (string d in Directory.GetDirectories(dir, pattern))
					list.Add(new FileInformation { FileName = Path.GetFileName(d) });
			}
			else
			{
				foreach (string f in Directory.GetFiles(dir, pattern))
					list.Add(new FileInformation { FileName = Path.GetFileName(f), FileSize = new FileInfo(f).Length });
			}
			return list;
		}

		public void Dispose()
		{
			Disconnect();
		}
	}
}
