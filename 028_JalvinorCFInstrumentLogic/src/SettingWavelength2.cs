/*
 * Offers a fixed set of wavelengths as an indexed setting, optionally with one extra combined
 * entry that lists them all. While the combined entry is shown, Count is one larger, and the last
 * index formats as every wavelength joined by slashes. The DisplayMulti setter keeps the shown
 * flag and the selected index consistent. A static counter gives each instance a serial id in
 * creation order.
 */
using System.Collections.Generic;
using System.Text;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.Instrument.Logic {
    public class SettingWavelength2 : IndexedSettingBase {
        private static readonly int DEFAULT_INDEX = 0;
        private int[] mValues;
        private bool mDisplayMulti;
        private int id;
        /// <summary>
        /// Shared by all instances and incremented by the private constructor, so the first
        /// instance created gets id 1.
        /// </summary>
        private static int count;

        private SettingWavelength2() : base() {
            count++;
            id = count;
            mDisplayMulti = false;
        }

        public SettingWavelength2( int[] wavelengths )
            : this() {
            // Keeps the caller's array itself, not a copy, so later changes to that array change
            // the offered values.
            mValues = wavelengths;
        }

        public SettingWavelength2( List<ushort> WavelengthList )
            : this() {
            // Copies the list, widening each ushort to int, so later changes to the list have no
            // effect here.
            mValues = new int[WavelengthList.Count];
            for ( int i = 0; i < WavelengthList.Count; i++ ) {
                mValues[i] = WavelengthList[i];
            }
        }

        public SettingWavelength2( List<ushort> WavelengthList, bool DisplayMulti )
            : this( WavelengthList ) {
            this.DisplayMulti = DisplayMulti;
        }


        public bool DisplayMulti {
            set {
                // Turning the combined entry off while it is selected would leave the index past
                // the end, so the index falls back to the first wavelength. For example, with two
                // wavelengths Count is 3, and index 2 resets to 0.
                if ( mDisplayMulti && !value && SelectedIndex == Count - 1 ) {
                    mnIndex = DEFAULT_INDEX;
                }
                mDisplayMulti = value;
            }
        }

        public bool IsMulti {
            get {
                return mDisplayMulti && SelectedIndex == Count - 1;
            }
            set {
                if ( value ) {
                    mDisplayMulti = true;
                    mnIndex = Count - 1;
                }
                else {
                    if ( mDisplayMulti && mnIndex == Count - 1 ) {
                        mnIndex--;
                    }
                }
            }
        }

        #region SettingBase Members

        public override int Count {
            get {
                if ( mDisplayMulti ) {
                    return mValues.Length + 1;
                }
                return mValues.Length;
            }
        }

        public override string Label {
            get {
                return GetLabel();
            }
        }

        public int RawValue {
            get {
                // The combined entry has no wavelength of its own, so it reads as the first one.
                if ( IsMulti ) {
                    return mValues[DEFAULT_INDEX];
                }
                return mValues[SelectedIndex];
            }
            set {
                // Selects the first position that holds the given wavelength. A value not in the
                // array leaves the selection unchanged.
                for ( int i = 0; i < mValues.Length; i++ ) {
                    if ( mValues[i] == value ) {
                        SelectedIndex = i;
                        break;
                    }
                }

            }
        }

        #endregion

        protected override string GetValue( int index ) {
            // The index equal to the number of wavelengths is the combined entry, so 1310 and 1550
            // give "1310/1550".
            if ( index == mValues.Length ) {
                string value = string.Empty;
                for ( int i = 0; i < mValues.Length; i++ ) {
                    value += mValues[i].ToString();
                    if ( i + 1 < mValues.Length ) {
                        value += "/";
                    }
                }
                return value;
            }
            return mValues[index].ToString();
        }

        public static string GetLabel() {
            return Localizer.GetString( "Wavelength" );
        }
        /// <summary>
        /// ToString(1550, true) gives "1550 nm", and useUnits false gives "1550".
        /// </summary>
        public static string ToString( int wave, bool useUnits ) {
            string result = wave.ToString();
            if ( useUnits ) {
                result += " nm";
            }
            return result;
        }

        public static string ToString( int wave ) {
            return ToString( wave, true );
        }
    }
}
