using System;
using Jalvinor.CF.Instrument.Logic;
using System.Xml.Serialization;

namespace Jalvinor.CF.OPM.Logic
{
    public class CPowerReading : IComparable
    {
        #region member variables
        private string msValue;
        private string msUnits;
        private string msMeasurementType;
        private string msWLUnits;
        private string msDirection;
        private string msTestLocation;
        private DateTime mtTimeStamp;
        private double mdRef;
        private int mnFiberNumber;
        private int mnWavelength;
        #endregion

        /// <summary>
        /// Create an instance of CPowerReading
        /// </summary>
        public CPowerReading()
        {
            mdRef = OPMBase.InvalidReading;
            msValue = string.Empty;
            msUnits = string.Empty;
            msMeasurementType = string.Empty;
            msWLUnits = string.Empty;
            msDirection = string.Empty;
            msTestLocation = string.Empty;
            mtTimeStamp = DateTime.Now;
        }



        #region properties

        /// <summary>
        /// Corresponding when serialized to record number in test mode.
        /// </summary>
        public int FiberNumber
        {
            get { return mnFiberNumber; }
            set { mnFiberNumber = value; }
        }

        /// <summary>
        /// Serialized as reference.
        /// </summary>
        [XmlAttribute("reference")]
        public double Reference
        {
            get { return mdRef; }
            set
            {
                mdRef = value;
            }
        }

        /// <summary>
        /// Serialized as WL.
        /// </summary>
        [XmlAttribute("WL")]
        public int Wavelength
        {
            get { return mnWavelength; }
            set
            {
                mnWavelength = value;
            }
        }

        /// <summary>
        /// Serialized by the same name.
        /// </summary>
        [XmlAttribute("Value")]
        public string Value
        {
            get { return msValue; }
            set
            {
                msValue = value;
            }
        }

        /// <summary>
        /// Serialized as Units.
        /// </summary>
        [XmlAttribute("Units")]
        public string Units
        {
            get
            {
                return msUnits;
            }
            set
            {
                msUnits = value;
            }
        }

        /// <summary>
        /// Serialized by the same name.
        /// </summary>
        [XmlAttribute("MeasurementType")]
        public string MeasurementType
        {
            get { return msMeasurementType; }
            set { msMeasurementType = value; }
        }

        /// <summary>
        /// Serialized as WLUnits.
        /// </summary>
        [XmlAttribute("WLUnits")]
        public string WLUnits
        {
            get { return msWLUnits; }
            set { msWLUnits = value; }
        }

        /// <summary>
        /// Serialized by the same name.
        /// </summary>
        [XmlAttribute("Direction")]
        public string Direction
        {
            get { return msDirection; }
            set { msDirection = value; }
        }

        /// <summary>
        /// Serialized by the same name.
        /// </summary>
        [XmlAttribute("TestLocation")]
        public string TestLocation
        {
            get { return msTestLocation; }
            set { msTestLocation = value; }
        }

        /// <summary>
        /// Not serialized, requested by GUI.
        /// </summary>
        public DateTime TimeStamp
        {
            get { return mtTimeStamp; }
            set { mtTimeStamp = value; }

        }
        #endregion

        #region IComparable Members

        /// <summary>
        /// Sorts according to ascending wavelength
        /// </summary>
        /// <param name="obj">CPowerReading to compare to </param>
        public int CompareTo(object obj)
        {
            CPowerReading cpr = obj as CPowerReading;
            if (cpr != null)
            {
                if (cpr.Wavelength == this.Wavelength)
                    return 0;
                if (cpr.Wavelength > this.Wavelength)
                    return -1;
                return 1;
            }

            throw new NotSupportedException();
        }

        #endregion
    }
}
