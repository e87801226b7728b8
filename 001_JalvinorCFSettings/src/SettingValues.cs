/*
 * Provides integer and float value settings with preset formats, plus static helpers for fiber
 * numbers and pulse-width text. The two value classes only fill in constructor defaults and pass
 * everything on to SettingValuesBase. The helpers fix the fiber number range at 1 to 999, build a
 * fiber setting, check a stored fiber number against that range and format pulse widths in
 * nanoseconds or microseconds.
 */
using System.Text;
using System.Windows.Forms;

namespace Jalvinor.CF.Settings
{
    public class SVBInt : SettingValuesBase<int, int, GenericInt>
    {
        /// <summary>
        /// Defaults to the ##0 format with dB units.
        /// </summary>
        public SVBInt(int curVal, int minVal, int maxVal, string label)
            : this(curVal, minVal, maxVal, "##0", "dB", label)
        {
        }
        /// <summary>
        /// curVal is passed as both the default and the current value, with a step of 1 and no
        /// decimals.
        /// </summary>
        public SVBInt(int curVal, int minVal, int maxVal, string strFormat, string unitsDisplay, string label)
            : base(0, curVal, curVal, minVal, maxVal, 1, 0, strFormat, unitsDisplay, label,"","")
        {
        }

    }

    public class SVBFloat : SettingValuesBase<float, float, GenericFloat>
    {
        /// <summary>
        /// Defaults the step to 0.1.
        /// </summary>
        public SVBFloat(float defVal, float curVal, float minVal, float maxVal, string label)
            : this(defVal, curVal, minVal, maxVal,0.1f, label)
        {
        }
        /// <summary>
        /// Defaults to one decimal place, the ##.0 format and dB units.
        /// </summary>
        public SVBFloat(float defVal, float curVal, float minVal, float maxVal,float adjAmt, string label)
            : this(defVal, curVal, minVal, maxVal,adjAmt,1, "##.0","dB", label)
        {
        }
        public SVBFloat(float defVal, float curVal, float minVal, float maxVal,float adjAmt, int decPlaces, string strFormat, string unitsDisplay, string label)
            : base(0, defVal, curVal, minVal, maxVal, adjAmt, decPlaces, strFormat, unitsDisplay, label,"","")
        {
        }

    }

    public static class Helper
    {
        public const int FiberNumberMinVal = 1;
        public const int FiberNumberMaxVal = 999;
        public const int FiberNumberDefVal = 1;



        /// <summary>
        /// Helper method to create a setting to save the FiberNumber.  Some of the cable testers are not
        /// equiped with the proper ability to save this. So the module itself, must save this value
        /// so it is available in next test, or the next time the unit is turned on. Unfortunately each
        /// Fiber Meter actually implements this differently, so it must be dtected and taken into account
        /// on initialization.
        /// </summary>
        public static SettingValuesBase<int, int, GenericInt> CreateSettingFiberNumber(int fiberNumber)
        {
            // fiberNumber is passed twice, followed by 1 and FiberNumberMaxVal, which is the same
            // range VerifyFiberNumber checks, then the #,000 format with no units.
            string strFiber = Localizer.GetString("Fiber");
            SettingValuesBase<int, int, GenericInt> sett = new SettingValuesBase<int, int, GenericInt>(fiberNumber,
                fiberNumber, 1, Helper.FiberNumberMaxVal, 1, 0, "#,000", string.Empty, strFiber);
            return sett;
        }

        /// <summary>
        /// Values under 1000 are shown in nanoseconds. Larger values are divided by 1000 with
        /// integer division and the remainder is dropped, so 500 gives 500 ns and 2500 gives 2 us.
        /// </summary>
        public static string ToStringPulseWidth(int pulseWidth)
        {
            if (pulseWidth < 1000)
            {
                return Localizer.FormatString("{0:###} {1}", pulseWidth, Localizer.GetString("ns"));
            }
            else
            {
                return Localizer.FormatString("{0:###} {1}", pulseWidth / 1000, Localizer.GetString("us"));
            }
        }

        /// <summary>
        /// The ref value becomes the input when it lies between 1 and 999 and is FiberNumberDefVal
        /// otherwise, so callers can use it directly. For example, 1000 returns false with 1.
        /// </summary>
        public static bool VerifyFiberNumber(int fiberNumberToVerify, ref int defaultFibernumber)
        {
            defaultFibernumber = fiberNumberToVerify;
            if (fiberNumberToVerify < FiberNumberMinVal || fiberNumberToVerify > FiberNumberMaxVal)
            {
                defaultFibernumber = Helper.FiberNumberDefVal;
                return false;
            }
            else
                return true;
        }
    }
}
