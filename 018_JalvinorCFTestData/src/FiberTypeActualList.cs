/*
 * Keeps a list of fiber type descriptions and builds deep copies of it, so each copied entry's GIR
 * values can change without touching the source list.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.TestData
{
	/// <summary>
	/// A list of fiber types available with their GIR data
	/// </summary>
	public class FiberTypeActualList : GenericList<FiberTypeActualInfo>
	{
		#region Construction
		public FiberTypeActualList()
		{
		}

		public FiberTypeActualList(FiberTypeActualList list)
			: base(list)
		{
			// CopyTo clears this list first, so whatever base(list) added is replaced by new
			// copies of each item.
			list.CopyTo(this);
		}

		#endregion // Construction

		#region Methods

		[Obsolete("Use the copy constructor instead")]
		public void CopyTo(FiberTypeActualList dest)
		{
			dest.Clear();

			int nCount = this.Count;
			for (int i = 0; i < nCount; i++)
			{
				FiberTypeActualInfo fta = new FiberTypeActualInfo(this[i]);
				dest.Add(fta);
			}
		}
		#endregion // Methods
	}
}
