/*
 * Keeps a list of ints whose indexer sets IsDirty when a write changes a stored value; writing an
 * equal value leaves the flag alone, and nothing here clears it.
 */
using System;

namespace Jalvinor.CF
{
	/// <summary>
	/// IsDirtyCollections are Collections that overload there indexers to 
	/// keep track of whether any of it's data have changed
	/// </summary>
	public class IsDirtyIntCollection : IsDirtyCollectionBase
	{
		#region Public methods

		public IsDirtyIntCollection()
			: base()
		{
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Get/Set the value in the list at the specified index
		/// </summary>
		public int this[int index]
		{
			get
			{
				return (int)this.List[index];
			}
			set
			{
				// The old element is read before the store, so the index must already exist; this
				// setter cannot append.
				if (value != (int)this.List[index])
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
		public int Add(int val)
		{
			return base.Add(val);
		}
		/// <summary>
		/// Insert the specified value into this collection
		/// </summary>
		public void Insert(int index, ushort val)
		{
			// Widened to int because the indexer unboxes each element with an int cast, which
			// throws on a boxed ushort.
			base.Insert(index, (int)val);
		}
		/// <summary>
		/// Insert the specified value into this collection
		/// </summary>
		public void Insert(int index, int val)
		{
			base.Insert(index, val);
		}
		/// <summary>
		/// Returns the type of the elements contained in this collection
		/// </summary>
		public override Type GetElementType()
		{
			return typeof(int);
		}
	}
}
