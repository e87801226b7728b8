/*
 * Lists files on a handheld device reached over a RAPI desktop sync link. It walks BasePath
 * recursively and adds each non-empty file's FileInformation to the inherited Files collection,
 * keyed by its running count.
 */
using System;
using System.Collections;
using OpenNETCF.Desktop.Communication;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;
using Jalvinor.CF.OTDR.Logic;
using Jalvinor.CF.IO;

namespace Jalvinor.Devices.Connection
{
	public class ActiveSyncConnection : BaseConnection
	{
		#region Properties
		#region Protected

		String msBasePath = @"\File Storage\Internal";

		#endregion Protected

		#region Public
		public string BasePath
		{
			get { return msBasePath; }
			set { msBasePath = value; }
		}

		#endregion Public
		#endregion Properties


		#region Contructor

		public ActiveSyncConnection()
		{}

		#endregion Contructor

		#region Methods
		#region Public

		public override void GetFiles()
		{
			using (RAPI rapi = new RAPI())
			{
				// Connection and search errors are logged, not rethrown, and Disconnect still runs
				// afterwards.
				try
				{
					rapi.Connect(true);
					string path = BasePath;
					if (!path.EndsWith("\\"))
						path += "\\";
					SearchPath(rapi, path);
				}
				catch (Exception ex)
				{
					ExceptionLogger.AddToDefLog(ex);
				}
				rapi.Disconnect();
			}
		}

		private void SearchPath(RAPI rapi, string searchPath)
		{
			//get all subdirectories
			ArrayList subpaths = rapi.GetSubDirectories(searchPath + "*");
			// Subfolders are searched before the current folder's own files, so deeper files
			// receive lower keys.
			foreach (FileInformation info in subpaths)
			{
				SearchPath(rapi, searchPath + info.FileName + "\\");
			}
			ArrayList files = rapi.GetFiles(searchPath + "*.*");
			foreach (FileInformation info in files)
			{
				if (info.FileSize > 0)
					Files.Add(Files.Count, info);
			}
		}

		#endregion Public
		#endregion Methods
	}
}
