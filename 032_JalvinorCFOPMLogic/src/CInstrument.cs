/*
 * Holds the manufacturer, model, software versions and serial number of an instrument as strings
 * that XmlSerializer writes and reads as attributes of one element. Each setter stores the value
 * and then calls OnDataChanged, which raises DataChanged to any subscriber. AppVersion and
 * CodeVersion skip both steps when the new value equals the stored one, while the other three
 * raise the event on every assignment.
 */
using System;
using Jalvinor.CF.Instrument.Logic;
using System.Xml.Serialization;

namespace Jalvinor.CF.OPM.Logic
{
    public class CInstrument
    {
        #region Member variables
        private string msManufacturer;
        private string msModel;
        private string msAppVersion;
        private string msCodeVersion;
        private string msSerialNumber;
        #endregion

        #region Constructor
        /// <summary>
        /// Every field starts as an empty string, so the getters return non-null text until a
        /// caller assigns null.
        /// </summary>
        public CInstrument()
        {
            msManufacturer = string.Empty;
            msModel = string.Empty;
            msAppVersion = string.Empty;
            msCodeVersion = string.Empty;
            msSerialNumber = string.Empty;
        }
        #endregion

        #region properties
        [XmlAttribute("Manufacturer")]
        public string Manufacturer
        {
            get { return msManufacturer; }
            set 
            { 
                // The event is raised even when the same value is assigned again, unlike
                // AppVersion and CodeVersion, which compare first.
                msManufacturer = value;
                OnDataChanged();
            }
        }

        [XmlAttribute("Model")]
        public string Model
        {
            get { return msModel; }
            set 
            { 
                msModel = value;
                OnDataChanged();
            }
        }

        [XmlAttribute("AppVersion")]
        public string AppVersion
        {
            get { return msAppVersion; }
            set
            {
                if(msAppVersion != value)
                {
                    msAppVersion = value;
                    OnDataChanged();
                }
            }
        }

        [XmlAttribute("CodeVersion")]
        public string CodeVersion
        {
            get { return msCodeVersion; }
            set
            {
                if (msCodeVersion != value)
                {
                    msCodeVersion = value;
                    OnDataChanged();
                }
            }
        }

        [XmlAttribute("SerialNumber")]
        public string SerialNumber
        {
            get { return msSerialNumber; }
            set 
            { 
                msSerialNumber = value;
                OnDataChanged();
            }
        }

        #endregion

        #region events

        public event EventHandler DataChanged;
        /// <summary>
        /// This method is public, so callers can raise DataChanged without changing a field. The
        /// null check lets it run when there are no subscribers, and each call sends a new
        /// EventArgs instance.
        /// </summary>
        public void OnDataChanged()
        {
            if (DataChanged != null)
                DataChanged(this, new EventArgs());
        }

        #endregion
    }
}
