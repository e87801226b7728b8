/*
 * A keyed list of cables that can test for a cable ID and copy each cable into another list,
 * keeping the active item.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.TestData
{
    public class CableList : GenericList<Cable>
    {
        public CableList()
        {
        }

        public bool ContainsCableID(string cableID)
        {
            return mItems.ContainsKey(cableID);
        }

        /// <summary>
        /// Dest is emptied first and gets a new Cable per entry; the active key is set last, so it
        /// names an item already added.
        /// </summary>
        public void CopyTo(CableList dest)
        {
            dest.Clear();
            Cable src;
            Cable dst;
            foreach (String key in this.Keys)
            {
                src = this[key];
                dst = new Cable();
                src.CopyTo(dst);
                dest.Add(dst);
            }
            dest.ActiveItemKey = this.ActiveItemKey;
        }
    }


}
