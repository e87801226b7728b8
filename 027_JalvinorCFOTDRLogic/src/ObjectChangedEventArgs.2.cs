/*
 * Carries the key, type, kind of change and a value for a changed object to
 * ObjectChangedEventHandler subscribers. Everything is set once in the constructor and exposed
 * through read-only properties.
 */
using System;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.OTDR.Logic
{
	public class ObjectChangedEventArgs : System.EventArgs
	{
		/// <summary>
		/// Event args used when a specific object changes.  It normally is not detailed
		/// enough to know what changed on the module so only a full refresh of the object would occur.
		/// </summary>
		public ObjectChangedEventArgs(string key, Type objectType, ChangeTypes changeType, object value)
		{
			mKey = key;
			mType = objectType;
			mChangeType = changeType;
			mValue = value;
		}

		/// <summary>
		/// Protected rather than private, so a derived args class can set these after construction.
		/// </summary>
		protected string mKey;
		protected Type mType;
		protected ChangeTypes mChangeType;
		protected object mValue;

		public string Key
		{
			get { return mKey; }
		}

		public Type Type
		{
			get { return mType; }
		}

		public ChangeTypes ChangeType
		{
			get { return mChangeType; }
		}

		public object Value
		{
			get { return mValue; }
		}
	}
}
