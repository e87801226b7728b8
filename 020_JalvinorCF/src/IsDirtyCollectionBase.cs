/*
 * Collection of plain values that keeps a dirty flag. Adding, inserting, removing or clearing
 * sets it; derived indexers set it when a stored value changes. Setting it true raises Dirty and
 * Changed; clearing it raises Dirty.
 */
using System;
using System.Collections;

namespace Jalvinor.CF
{
	/// <summary>
	/// Collection that keeps track of whether its data has changed
	/// </summary>
	public abstract class IsDirtyCollectionBase : CollectionBase
	{
		private DirtyState mState;

		public event EventHandler Dirty;
		public event EventHandler Changed;

		protected IsDirtyCollectionBase()
			: base()
		{
		}

		/// <summary>Get/Set whether the data has changed</summary>
		public bool IsDirty
		{
			get { return mState.IsDirty; }
			set
			{
				if (mState.Set(value) && Dirty != null)
					Dirty(this, EventArgs.Empty);
				if (value && Changed != null)
					Changed(this, EventArgs.Empty);
			}
		}

		/// <summary>Type of the values held</summary>
		public abstract Type GetElementType();

		protected int Add(object value)
		{
			return List.Add(value);
		}

		protected void Insert(int index, object value)
		{
			List.Insert(index, value);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			IsDirty = true;
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			IsDirty = true;
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			IsDirty = true;
		}
	}
}
