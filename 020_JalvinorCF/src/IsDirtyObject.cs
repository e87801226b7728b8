/*
 * Base of the data objects that track unsaved changes. Setting IsDirty to true raises Dirty and,
 * unless change events are suspended, Changed; a change made while suspended raises one Changed
 * when the events are resumed.
 */
using System;

namespace Jalvinor.CF
{
	/// <summary>
	/// Object that keeps track of whether its data has changed
	/// </summary>
	public class IsDirtyObject
	{
		private DirtyState mState;

		/// <summary>Raised when IsDirty is set true or its value changes</summary>
		public event EventHandler Dirty;
		/// <summary>Raised when the data changes (held back while suspended)</summary>
		public event EventHandler Changed;
		/// <summary>Raised with the name of a changed property</summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>Get/Set whether the data has changed</summary>
		public virtual bool IsDirty
		{
			get { return mState.IsDirty; }
			set
			{
				if (mState.Set(value))
					OnDirty(this, EventArgs.Empty);
				if (value)
					OnChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>Returns newValue; sets IsDirty when it differs from oldValue</summary>
		protected T CheckForDirt<T>(T oldValue, T newValue)
		{
			if (!Equals(oldValue, newValue))
				IsDirty = true;
			return newValue;
		}

		protected virtual void OnDirty(object sender, EventArgs e)
		{
			if (Dirty != null)
				Dirty(sender, e);
		}

		protected virtual void OnChanged(object sender, EventArgs e)
		{
			if (mState.Pass() && Changed != null)
				Changed(sender, e);
		}

		protected void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(sender, e);
		}

		/// <summary>Holds back Changed events until ResumeChangeEvent</summary>
		public virtual void SuspendChangedEvent()
		{
			mState.Suspend();
		}

		/// <summary>Lets Changed events through again; raises one if a change was held back</summary>
		public virtual void ResumeChangeEvent()
		{
			if (mState.Resume())
				OnChanged(this, EventArgs.Empty);
		}
	}
}
