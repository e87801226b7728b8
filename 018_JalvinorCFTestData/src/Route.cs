/*
 * Models a route between two end locations and owns the list of cables tested on it, with one
 * cable marked active. Its key and text form join the ends with an underscore, which the string
 * constructor splits apart again. End changes through the properties are refused while the base
 * reports the route read-only.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.TestData
{
    public class Route : TestDataBase
    {
        private String msEnd1;
        private String msEnd2;
        private CableList mCables;        // cables.Key -> CableList

        public Route() : this("Loc1", "Loc2")
        {
        }

        public Route(String end1, String end2)
        {
            this.msEnd1 = end1;
            this.msEnd2 = end2;
            this.mCables = new CableList();
        }

        /// <summary>
        /// Parses "End1_End2"; any other number of underscore-separated parts keeps the defaults,
        /// e.g. "A_B_C" gives Loc1_Loc2.
        /// </summary>
        public Route(String route)
        {
            this.msEnd1 = "Loc1";
            this.msEnd2 = "Loc2";
            this.mCables = new CableList();
            String[] locations = route.Split('_');
            if (locations.Length == 2)
            {
                msEnd1 = locations[0];
                msEnd2 = locations[1];
            }
        }

        /// <summary>
        /// The given list itself becomes the route's cables, so later changes to it show through
        /// this route.
        /// </summary>
        public Route(String sEnd1, String sEnd2, CableList cables)
        {
            this.mCables = cables;
            msEnd1 = sEnd1;
            msEnd2 = sEnd2;
        }
        public String End1
        {
            get { return msEnd1; }
            set
            {
                if (this.IsReadOnly) throw new System.NotSupportedException("End locations cannot be changed while a member of a Route list");
                msEnd1 = value;
            }
        }
        public String End2
        {
            get { return msEnd2; }
            set
            {
                if (this.IsReadOnly) throw new System.NotSupportedException("End locations cannot be changed while a member of a Route list");
                msEnd2 = value;
            }
        }
        public CableList Cables
        {
            get { return mCables; }
        }
        
        
        /// <summary>
        /// Setting a cable that is not yet in the list adds it first, then makes it active by its
        /// key.
        /// </summary>
        public Cable ActiveCable
        {
            get { if (mCables == null) return null; return mCables.ActiveItem; }
            set 
            {
                if (!mCables.Contains(value))
                    mCables.Add(value); 
                mCables.ActiveItemKey = value.Key; 
            }
        }

        /// <summary>
        /// The cables are rebuilt by CableList.CopyTo, which empties dest's list first.
        /// </summary>
        public void CopyTo(Route dest)
        {
            dest.msEnd1 = msEnd1;
            dest.msEnd2 = msEnd2;
            mCables.CopyTo(dest.mCables);
        }

        public override string ToString()
        {
            return msEnd1 + "_" + msEnd2;
        }

        /// <summary>
        /// Same as ToString, so changing an end changes the key.
        /// </summary>
        protected override String MakeKey()
        {
            return this.ToString();
        }
        public override string Key
        {
            get { return this.MakeKey(); }
        }
        /// <summary>
        /// Sets both ends without the IsReadOnly check that End1 and End2 apply.
        /// </summary>
        public void SetNewEndLocations(String sEnd1, String sEnd2)
        {
            msEnd1 = sEnd1;
            msEnd2 = sEnd2;
        }
    }
}
