/*
 * Exceptions of the file-format layer: no provider for a file type, a file that is not in a known
 * format, and (namespace Jalvinor.CF.IO.OTDR) warnings found while reading a trace file.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.IO
{
	/// <summary>
	/// No registered FormatProvider handles the requested type key
	/// </summary>
	public class NoValidProviderFoundException : Exception
	{
		public NoValidProviderFoundException()
			: base("No valid format provider was found for this file type.")
		{
		}
	}

	/// <summary>
	/// The file is not in a recognized format
	/// </summary>
	public class UnrecognizedFormatException : Exception
	{
		public UnrecognizedFormatException()
			: base("Unrecognized file format.")
		{
		}

		public UnrecognizedFormatException(string message)
			: base(message)
		{
		}
	}
}

namespace Jalvinor.CF.IO.OTDR
{
	/// <summary>
	/// A file was read, but with warnings (each one in InnerWarnings)
	/// </summary>
	public class FileWarningsException : Exception
	{
		private List<Exception> mInnerWarnings = new List<Exception>();

		public FileWarningsException(string message)
			: base(message)
		{
		}

		public FileWarningsException(IEnumerable<Exception> warnings)
			: this(JoinMessages(warnings), warnings)
		{
		}

		public FileWarningsException(string message, IEnumerable<Exception> warnings)
			: base(message)
		{
			if (warnings != null)
				mInnerWarnings.AddRange(warnings);
		}

		/// <summary>The individual warnings</summary>
		public List<Exception> InnerWarnings
		{
			get { return mInnerWarnings; }
		}

		private static string JoinMessages(IEnumerable<Exception> warnings)
		{
			List<string> messages = new List<string>();
			if (warnings != null)
				foreach (Exception e in warnings)
					messages.Add(e.Message);
			return string.Join(Environment.NewLine, messages.ToArray());
		}
	}

	/// <summary>
	/// A file has bytes after its last expected field
	/// </summary>
	public class ExtraBytesException : Exception
	{
		public ExtraBytesException(string message)
			: base(message)
		{
		}
	}
}
