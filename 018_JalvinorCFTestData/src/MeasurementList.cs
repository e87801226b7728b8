/*
 * Holds measurements; the copy constructor makes a deep copy by calling GetCopy on each entry and
 * skips any copy that isn't a MeasurementBase.
 */
using System;

namespace Jalvinor.CF.TestData
{
    [Serializable]
    public class MeasurementList : GenericList<MeasurementBase>
    {
        public MeasurementList()
        {
        }

        public MeasurementList(MeasurementList list)
        {
            foreach (MeasurementBase mb in list)
            {
                MeasurementBase mb2 = mb.GetCopy() as MeasurementBase;
                if (mb2 != null)
                    this.Add(mb2);
            }
        }

        [Obsolete("Use the copy constructor instead")]
        public virtual void CopyTo(MeasurementList dest)
        {
            // Clears the destination first, then fills it the same way as the copy constructor.
            dest.Clear();
            foreach (MeasurementBase mb in this)
            {
                MeasurementBase mb2 = mb.GetCopy() as MeasurementBase;
                if (mb2 != null)
                    dest.Add(mb2);
            }
        }
    }
}
