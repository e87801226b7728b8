using System;
using Jalvinor.CF;

namespace Jalvinor.CF.OTDR.Logic
{
	public class CPWSections : IsDirtyObjectCollectionBase
	{
		
		public CPWSections()
		{}

		public CPWSection this[int index] //add operator
		{
			get
			{
				return (CPWSection) this.List[index];
			}
			set
			{
				this.List[index] = (object) value;
			}
		}

		public int IndexOf (CPWSection section) //add operator
		{
			return this.List.IndexOf(section);
		}

		//Because we're not doing any setof checks, this is pretty simple.
		//If we wanted to be sure that no section is the same as one other
		//section (i.e., would cause a true duplicate), we'd check for 
		//that here before adding and return -1 if it's a duplicate.
		//Otherwise, just add and return the index of the newly added item.
		public int Add (CPWSection oPWSection)
		{
			return base.Add(oPWSection);
		}
		//Pretty obvious, just calls the base function.
		public void Insert (int index, CPWSection oPWSection)
		{
			base.Insert(index, oPWSection);
		}

		public void Remove(CPWSection oPWSection)
		{
			base.Remove(oPWSection);
		}

		public override Type GetElementType()
		{
			return typeof (CPWSection);
		}

	
		public bool Contains(CPWSection section)
		{
			return (List.Contains(section));
		}

		/// <summary>
		/// Copy the contents of this object to the specified object.  
		/// </summary>
		/// <param name="newPwSections">The PWSections object to copy to</param>
		public void CopyTo(CPWSections newPwSections)
		{
			newPwSections.Clear();
			for (int i=0; i<Count; i++)
			{
				CPWSection section = new CPWSection();
				this[i].CopyTo(section);
				newPwSections.Add(section);
			}
		}
		
	} ///** end of CPWSections


	/// <summary>
	/// Defines an individual section of a TR (Transfer Reflectance) cable. 
	/// </summary>
	public class CPWSection : IsDirtyObject
	{
		private short msnPulseWidth;
		private int mnDataPointSpacing;
		private int mnDataPointCount;

		public CPWSection()
		{}

		/// <summary>
		/// PulseWidth for the given TR (Transfer Reflectance) cable section 
		/// </summary>
		public short PulseWidth
		{
			get
			{ return msnPulseWidth; }

			set
			{
				if (value != msnPulseWidth)
				{
					msnPulseWidth = value;
					IsDirty = true;
				}
			}
		}
		
		/// <summary>
		/// Data point spacing for the given TR (Transfer Reflectance) cable section 
		/// </summary>
		public int DataPointSpacing
		{
			get
			{ return mnDataPointSpacing; }

			set
			{
				if (value != mnDataPointSpacing)
				{
					mnDataPointSpacing = value;
					IsDirty = true;
				}
			}
		}
		
		/// <summary>
		/// Data point count for the given TR (Transfer Reflectance) cable section 
		/// </summary>
		public int DataPointCount
		{
			get
			{ return mnDataPointCount; }

			set
			{
				if (value != mnDataPointCount)
				{
					mnDataPointCount = value;
					IsDirty = true;
				}
			}
		}
		
		// copies the contents of this PWSection object to the specified one
		public void CopyTo(CPWSection newPwSection)
		{
			newPwSection.DataPointCount = this.DataPointCount;
			newPwSection.DataPointSpacing = this.DataPointSpacing;
			newPwSection.PulseWidth = this.PulseWidth;
		}
	
	} ///** end of PWSection

}
