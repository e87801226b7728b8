/*
 * Stores CFSettingSection objects in order, with read-only index access, lookup by name, and add,
 * insert and remove through typed methods.
 */
using System;
using System.Collections;

namespace Jalvinor.CF
{
	/// <summary>
	/// A list of generic setting sections
	/// </summary>
	public class CFSettingSectionCollection : System.Collections.CollectionBase
	{
		public CFSettingSectionCollection()
			: base()
		{
		}

		public CFSettingSection this[int index]
		{
			get
			{
				return (CFSettingSection)List[index];
			}
		}

		public CFSettingSection FindSection(string SectionName)
		{
			foreach(CFSettingSection s in List)
			{
				// Exact, case-sensitive match; the first matching section wins and null means none
				// matched.
				if (s.SectionName == SectionName)
					return s;
			}
			return null;
		}

		public int Add(CFSettingSection oSection)
		{
			// Returns the position the section was stored at.
			return List.Add(oSection);
		}
		public void Insert(int index, CFSettingSection oSection)
		{
			List.Insert(index, oSection);
		}
		public void Remove(CFSettingSection oSection)
		{
			List.Remove(oSection);
		}
		public bool Contains(CFSettingSection section)
		{
			return List.Contains(section);
		}
	}
}
