/*
 * Collection of IsDirtyObjects. It is dirty when it was itself changed (add, insert, remove,
 * clear) or when any item is dirty; clearing the flag clears every item. Item Dirty and Changed
 * events are passed on; derived collections raise PropertyChanged themselves.
 */
using System;
using System.Collections;

namespace Jalvinor.CF
{
	/// <summary>
	/// Collection that keeps track of whether it or any of its items has changed
	/// </summary>
	public class IsDirtyObjectCollectionBase : CollectionBase
	{
		private DirtyState mState;

		public event EventHandler Dirty;
		public event EventHandler Changed;
		public event PropertyChangedEventHandler PropertyChanged;

		public IsDirtyObjectCollectionBase()
			: base()
		{
		}

		/// <summary>Get: this collection or any item is dirty. Set false: clears the items too</summary>
		public virtual bool IsDirty
		{
			get
			{
				if (mState.IsDirty)
					return true;
				foreach (object o in List)
				{
					IsDirtyObject item = o as IsDirtyObject;
					if (item != null && item.IsDirty)
						return true;
				}
				return false;
			}
			set
			{
				if (!value)
				{
					foreach (object o in List)
					{
						IsDirtyObject item = o as IsDirtyObject;
						if (item != null)
							item.IsDirty = false;
					}
				}
				if (mState.Set(value))
					OnDirty(this, EventArgs.Empty);
				if (value)
					OnChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>Type of the items held</summary>
		public virtual Type GetElementType()
		{
			return typeof(IsDirtyObject);
		}

		public int Add(IsDirtyObject value)
		{
			return List.Add(value);
		}

		public void Insert(int index, object value)
		{
			List.Insert(index, value);
		}

		public void Remove(object value)
		{
			List.Remove(value);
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

		public virtual void SuspendChangedEvent()
		{
			mState.Suspend();
		}

		public virtual void ResumeChangeEvent()
		{
			if (mState.Resume())
				OnChanged(this, EventArgs.Empty);
		}

		private void Hook(object value)
		{
			IsDirtyObject o = value as IsDirtyObject;
			if (o != null)
			{
				o.Dirty += new EventHandler(Item_Dirty);
				o.Changed += new EventHandler(Item_Changed);
			}
		}

		private void Unhook(object value)
		{
			IsDirtyObject o = value as IsDirtyObject;
			if (o != null)
			{
				o.Dirty -= new EventHandler(Item_Dirty);
				o.Changed -= new EventHandler(Item_Changed);
			}
		}

		private void Item_Dirty(object sender, EventArgs e)
		{
			OnDirty(sender, e);
		}

		private void Item_Changed(object sender, EventArgs e)
		{
			OnChanged(sender, e);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			Hook(value);
			IsDirty = true;
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			Unhook(value);
			IsDirty = true;
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			Unhook(oldValue);
			Hook(newValue);
			IsDirty = true;
		}

		protected override void OnClear()
		{
			foreach (object o in List)
				Unhook(o);
			base.OnClear();
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			IsDirty = true;
		}
	}
}
