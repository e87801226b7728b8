/*
 * Holds one fiber record: a fiber number serialized as the Number attribute and a list of power
 * readings serialized as PowerData elements. Reading PowerDataList stamps the record's number onto
 * every reading. LinkedMeasurements builds a new list on each access that groups the readings by
 * wavelength into CLinkedMeasurements pairs. CompareTo orders records by ascending fiber number.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.Instrument.Logic;
using System.Xml.Serialization;

namespace Jalvinor.CF.OPM.Logic
{
    public class CRecord : IComparable
    {
        private List<CPowerReading> mPowerData;
        /// <summary>
        /// Starts at 1 when no number is assigned or deserialized.
        /// </summary>
        private int mnFiberNumber = 1;

        public CRecord()
        {
            mPowerData = new List<CPowerReading>();
        }

        [XmlAttribute("Number")]
        public int FiberNumber
        {
            get { return mnFiberNumber; }
            set
            {
                mnFiberNumber = value;
            }
        }

        [XmlElement("PowerData")]
        public List<CPowerReading> PowerDataList
        {
            get 
            {
                // Overwrites each reading's FiberNumber on every read, so the readings carry this
                // record's number whenever they are serialized or handed out through this
                // property.
                for (int i = 0; i < mPowerData.Count; i++)
                {
                    mPowerData[i].FiberNumber = mnFiberNumber;
                }
                return mPowerData; 
            }
            set
            {
                mPowerData = value;
            }
        }

        public List<CLinkedMeasurements> LinkedMeasurements
        {
            get
            {
                return GetLinkedMeasurement();
            }
        }

        /// <summary>
        /// Works on mPowerData directly, so each reading keeps whatever FiberNumber it currently
        /// holds. For example, readings at 1310 A to Z, 1550 A to Z and 1310 Z to A give two items:
        /// 1310 with both sides and 1550 with one. A third reading at one wavelength, or two at one
        /// wavelength in the same direction, makes CLinkedMeasurements.Add throw out of this
        /// getter.
        /// </summary>
        private List<CLinkedMeasurements> GetLinkedMeasurement()
        {
            List<CLinkedMeasurements> list = new List<CLinkedMeasurements>();
            for (int i = 0; i < mPowerData.Count; i++)
            {
                this.AddLinkedItem(list, mPowerData[i]);
            }
            return list;
        }

        private void AddLinkedItem(List<CLinkedMeasurements> list, CPowerReading reading)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Wavelength.CompareTo(reading.Wavelength) == 0)
                {
                    list[i].Add(reading);
                    return;
                }
            }
            CLinkedMeasurements item = new CLinkedMeasurements();
            item.Add(reading);
            list.Add(item);
        }



        #region IComparable Members

        /// <summary>
        /// Sorts according to Fiber Number ascending 
        /// </summary>
        /// <param name="obj">CRecord to compare FiberNo to</param>
        public int CompareTo(object obj)
        {
            // Any argument that is not a CRecord, including null, causes a NotSupportedException.
            CRecord rd = obj as CRecord;
            if (rd != null)
            {
                if (rd.FiberNumber == this.FiberNumber) {return 0;}
                if (rd.FiberNumber > this.FiberNumber) {return -1;}
                return 1;
            }

            throw new NotSupportedException();
        }

        #endregion
    }
}
