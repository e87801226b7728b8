/*
 * Log of exceptions in a text file. An instance keeps at most a given number of entries: Open
 * reads the entries already in the file, Add appends one (dropping the oldest beyond the limit)
 * and Close writes them back. The static AddToDefLog calls add to the default log
 * (DefaultLogFile) and never throw, since they are called from catch blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Jalvinor.CF.IO
{
	/// <summary>
	/// Exception log file
	/// </summary>
	public class ExceptionLogger
	{
		/// <summary>Line that starts every entry in the file</summary>
		public const string EntryMarker = "=====";

		/// <summary>Number of entries the default log keeps</summary>
		public const int DefaultMaxEntries = 500;

		private static readonly object mDefLock = new object();
		private static string msDefaultLogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExceptionLog.txt");

		private string msFilename;
		private int mnMaxEntries;
		private List<string> mEntries;

		public ExceptionLogger(string sFilename, int nMaxEntries)
		{
			msFilename = sFilename;
			mnMaxEntries = nMaxEntries;
		}

		/// <summary>File that AddToDefLog writes to</summary>
		public static string DefaultLogFile
		{
			get { return msDefaultLogFile; }
			set { msDefaultLogFile = value; }
		}

		/// <summary>Entries currently held (after Open)</summary>
		public int Count
		{
			get { return (mEntries == null) ? 0 : mEntries.Count; }
		}

		/// <summary>Reads the entries already in the file</summary>
		public void Open()
		{
			mEntries = new List<string>();
			if (!File.Exists(msFilename))
				return;
			StringBuilder sb = null;
			foreach (string line in File.ReadAllLines(msFilename))
			{
				if (line.StartsWith(EntryMarker))
				{
					if (sb != null)
						mEntries.Add(sb.ToString());
					sb = new StringBuilder();
				}
				if (sb != null)
					sb.AppendLine(line);
			}
			if (sb != null)
				mEntries.Add(sb.ToString());
		}

		/// <summary>Adds an entry with the exception's type, message and stack trace</summary>
		public void Add(Exception e)
		{
			Add(e, null, true);
		}

		/// <summary>Adds an entry with the context text and the exception (with its inner exceptions)</summary>
		public void Add(Exception e, string context, bool bIncludeStackTrace)
		{
			if (mEntries == null)
				Open();
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(EntryMarker + " " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + EntryMarker);
			if (!string.IsNullOrEmpty(context))
				sb.AppendLine(context);
			for (Exception ex = e; ex != null; ex = ex.InnerException)
			{
				sb.AppendLine(ex.GetType().FullName + ": " + ex.Message);
				if (bIncludeStackTrace && ex.StackTrace != null)
					sb.AppendLine(ex.StackTrace);
			}
			mEntries.Add(sb.ToString());
			while (mnMaxEntries > 0 && mEntries.Count > mnMaxEntries)
				mEntries.RemoveAt(0);
		}

		/// <summary>Writes the entries to the file</summary>
		public void Close()
		{
			if (mEntries == null)
				return;
			string sDir = Path.GetDirectoryName(Path.GetFullPath(msFilename));
			if (!string.IsNullOrEmpty(sDir) && !Directory.Exists(sDir))
				Directory.CreateDirectory(sDir);
			using (StreamWriter sw = new StreamWriter(msFilename, false))
			{
				foreach (string entry in mEntries)
					sw.Write(entry);
			}
			mEntries = null;
		}

		/// <summary>Adds the exception to the default log</summary>
		public static void AddToDefLog(Exception e)
		{
			AddToDefLog(e, null, true);
		}

		/// <summary>Adds the exception with a context text to the default log</summary>
		public static void AddToDefLog(Exception e, string context, bool bIncludeStackTrace)
		{
			lock (mDefLock)
			{
				try
				{
					ExceptionLogger log = new ExceptionLogger(DefaultLogFile, DefaultMaxEntries);
					log.Open();
					log.Add(e, context, bIncludeStackTrace);
					log.Close();
				}
				catch (Exception exc)
				{
					System.Diagnostics.Debug.WriteLine("ExceptionLogger: " + exc.Message);
				}
			}
		}
	}
}
