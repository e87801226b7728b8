/*
 * Base of the classes that load and save one kind of object (traces, jobs, rules) in a file
 * format. ValidTypeKeys names the file extensions the format handles; ProviderController picks a
 * provider by them.
 */
using System;
using System.IO;

namespace Jalvinor.CF.IO
{
	/// <summary>
	/// Reads and writes objects of type T in one file format
	/// </summary>
	public abstract class FormatProvider<T>
	{
		protected FormatProvider()
		{
		}

		/// <summary>Reads a new object from the stream</summary>
		public abstract T Load(Stream inputStream, bool ignoreWarnings);

		/// <summary>Reads the stream into an existing object; the default has no way to fill one</summary>
		public virtual void Load(Stream inputStream, T target, bool ignoreWarnings)
		{
			throw new NotSupportedException(GetType().Name + " cannot load into an existing object.");
		}

		/// <summary>Writes the object to the stream</summary>
		public abstract void Save(T obj, Stream outputStream, bool ignoreWarnings);

		/// <summary>Prepares the object for Save; nothing by default</summary>
		public virtual void PrePopulateSave(T obj, bool ignoreWarnings)
		{
		}

		/// <summary>File extensions (type keys) this provider handles</summary>
		public abstract string[] ValidTypeKeys();
	}
}
