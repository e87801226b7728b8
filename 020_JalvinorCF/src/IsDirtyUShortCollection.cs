/*
 * Keeps a list of ushort values whose indexer sets IsDirty only when a write differs from the
 * stored value; equal writes leave the flag alone, and nothing here clears it.
 */
using System;

namespace Jalvinor.CF
{
	/// <summary>
	/// IsDirtyCollections are Collections that overload there indexers to 
	/// keep track of whether any of it's data have changed
	/// </summary>
	public class IsDirtyUshortCollection : IsDirtyCollectionBase
	{
		#region Public methods

		public IsDirtyUshortCollection()
			: base()
		{
		}
		#endregion
		#region Public Properties
		/// <summary>
		/// Get/Set the value in the list at the specified index
		/// </summary>
		public ushort this[int index]
		{
			get
			{
				// The cast unboxes, so every element must be stored as a ushort; any other boxed
				// numeric type throws InvalidCastException here.
				return(ushort)this.List[index];
			}
			set
			{
				// Reading the old value first means the index must already exist, so this setter
				// cannot append.
				if (value != (ushort)this.List[index])
				{
					IsDirty = true;
				}
				this.List[index] = value;
			}
		}
		#endregion
		/// <summary>
		/// Add the specified value to this collection
		/// </summary>
		public int Add(ushort val)
		{
			return base.Add(val);
		}
		/// <summary>
		/// Insert the specified value into this collection
		/// </summary>
		public void Insert(int index, ushort val)
		{
			base.Insert(index, val);
		}
		/// <summary>
		/// Returns the type of the elements contained in this collection
		/// </summary>
		public override Type GetElementType()
		{
			return typeof(ushort);
		}
	}
}
