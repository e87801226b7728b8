/*
 * Lists test cords and copies them one by one through the Cord copy constructor.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.TestData
{
	[Serializable]
    public class CordList : GenericList<Cord>
    {
		public CordList()
		{
		}

        public CordList(CordList list)
            : base(list)
        {
            list.CopyTo(this);
        }

        public void CopyTo(CordList dest)
        {
            // The copy constructor clears and refills itself this way after the base constructor
            // runs, so only the new copies remain.
            dest.Clear();
            foreach (string sKey in this.Keys)
            {
                dest.Add(new Cord(this[sKey]));
            }            
        }
    }
}
