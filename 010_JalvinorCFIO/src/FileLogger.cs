/*
 * Text log file written line by line, each line indented by a number of tabs. The constructor
 * creates the file's folder, deletes an old file when asked and opens the file; Close and Open
 * may be used to release and reopen it (reopening appends).
 */
using System;
using System.IO;

namespace Jalvinor.CF.IO
{
	/// <summary>
	/// Simple indented text log
	/// </summary>
	public class FileLogger
	{
		private string msFilename;
		private StreamWriter mWriter;
		private readonly object mLock = new object();

		/// <summary>
		/// Opens the log at sFilename, first deleting an existing file when bDeleteExisting is set
		/// </summary>
		public FileLogger(string sFilename, bool bDeleteExisting)
		{
			msFilename = sFilename;
			string sDir = Path.GetDirectoryName(Path.GetFullPath(sFilename));
			if (!string.IsNullOrEmpty(sDir) && !Directory.Exists(sDir))
				Directory.CreateDirectory(sDir);
			if (bDeleteExisting && File.Exists(sFilename))
				File.Delete(sFilename);
			Open();
		}

		/// <summary>Path of the log file</summary>
		public string Filename
		{
			get { return msFilename; }
		}

		/// <summary>Opens the file for appending (no effect when already open)</summary>
		public void Open()
		{
			lock (mLock)
			{
				if (mWriter == null)
				{
					mWriter = new StreamWriter(msFilename, true);
					mWriter.AutoFlush = true;
				}
			}
		}

		/// <summary>Closes the file; a later write reopens it</summary>
		public void Close()
		{
			lock (mLock)
			{
				if (mWriter != null)
				{
					mWriter.Close();
					mWriter = null;
				}
			}
		}

		/// <summary>Writes an empty line</summary>
		public void WriteLine()
		{
			WriteLine(string.Empty, 0);
		}

		/// <summary>Writes msg on its own line, indented by nTabLevel tabs</summary>
		public void WriteLine(string msg, int nTabLevel)
		{
			Write(msg + Environment.NewLine, nTabLevel);
		}

		/// <summary>Writes msg, indented by nTabLevel tabs, without ending the line</summary>
		public void Write(string msg, int nTabLevel)
		{
			lock (mLock)
			{
				Open();
				if (nTabLevel > 0)
					mWriter.Write(new string('\t', nTabLevel));
				mWriter.Write(msg);
			}
		}
	}
}
