/*
 * Wraps a single BASE_TYPE value so that generic code can treat ints, floats, strings and other
 * types the same way. Equality, hashing, formatting, constants and numeric or string conversion
 * are all handed to a helper type that implements IGenericValues<BASE_TYPE>. One helper instance
 * exists per closed generic type, and every instance and static method shares it. Values enter and
 * leave through implicit conversions, so FindMin, FindMax, FindMinMax and FindExtreme can scan
 * plain BASE_TYPE arrays, wrapping each entry before comparing it with the running extreme.
 */
using System;

namespace Jalvinor.CF {
    public partial struct GenericValue<BASE_TYPE, GENERIC_HELPER> where GENERIC_HELPER : IGenericValues<BASE_TYPE>, new()
    {
        /// <summary>
        /// The only state, so a default-constructed struct holds default(BASE_TYPE), for example 0
        /// for int or null for string.
        /// </summary>
        private BASE_TYPE value;
        /// <summary>
        /// The constructor is private, so callers get instances through the implicit conversion
        /// from BASE_TYPE or through the explicit numeric and string conversions below.
        /// </summary>
        GenericValue(BASE_TYPE value)
        {
            this.value = value;
        }
        public static implicit operator GenericValue<BASE_TYPE, GENERIC_HELPER>(BASE_TYPE a)
        {
            return new GenericValue<BASE_TYPE, GENERIC_HELPER>(a);
        }
        public static implicit operator BASE_TYPE(GenericValue<BASE_TYPE, GENERIC_HELPER> a)
        {
            return a.value;
        }

        /// <summary>
        /// This static field is initialised once for each combination of type arguments, which is
        /// why GENERIC_HELPER carries the new() constraint.
        /// </summary>
        private static GENERIC_HELPER genValue = new GENERIC_HELPER();
        public static BASE_TYPE Zero
        {
            get { return genValue.Zero; }
        }
        public static BASE_TYPE One
        {
            get { return genValue.One; }
        }
        /// <summary>
        /// Only a raw BASE_TYPE argument can compare equal; any other object, including null,
        /// returns false without reaching the helper.
        /// </summary>
        public override bool Equals(object a) {
            return a is BASE_TYPE && genValue.Equals(value, (BASE_TYPE)a);
        }
        public override int GetHashCode() {
            return genValue.GetHashCode(value);
        }
        /// <summary>
        /// Formatting is left entirely to the helper, which may ignore strFormat.
        /// </summary>
        public string ToString(string strFormat) {
            return genValue.ToString(value, strFormat);
        }
        /// <summary>
        /// Each explicit conversion asks the helper's ConvertFrom to produce a BASE_TYPE and then
        /// wraps it through the implicit conversion, so any truncation, wrapping or parse exception
        /// comes from the helper.
        /// </summary>
        public static explicit operator GenericValue<BASE_TYPE, GENERIC_HELPER>(uint a)
        {
            return (GenericValue<BASE_TYPE, GENERIC_HELPER>)genValue.ConvertFrom(a);
        }
        public static explicit operator GenericValue<BASE_TYPE, GENERIC_HELPER>(int a)
        {
            return (GenericValue<BASE_TYPE, GENERIC_HELPER>)genValue.ConvertFrom(a);
        }
        public static explicit operator GenericValue<BASE_TYPE, GENERIC_HELPER>(ulong a)
        {
            return (GenericValue<BASE_TYPE, GENERIC_HELPER>)genValue.ConvertFrom(a);
        }
        public static explicit operator GenericValue<BASE_TYPE, GENERIC_HELPER>(long a)
        {
            return (GenericValue<BASE_TYPE, GENERIC_HELPER>)genValue.ConvertFrom(a);
        }
        public static explicit operator GenericValue<BASE_TYPE, GENERIC_HELPER>(float a)
        {
            return (GenericValue<BASE_TYPE, GENERIC_HELPER>)genValue.ConvertFrom(a);
        }
        public static explicit operator GenericValue<BASE_TYPE, GENERIC_HELPER>(double a)
        {
            return (GenericValue<BASE_TYPE, GENERIC_HELPER>)genValue.ConvertFrom(a);
        }
        public static explicit operator GenericValue<BASE_TYPE, GENERIC_HELPER>(string a)
        {
            return (GenericValue<BASE_TYPE, GENERIC_HELPER>)genValue.ConvertFrom(a);
        }

        /// <summary>
        /// endIdx is exclusive; the scan and its tie rule are those of FindExtreme.
        /// </summary>
        public static BASE_TYPE FindMin(BASE_TYPE[] values, BASE_TYPE initMinVal, int startIdx, int endIdx, out int minIdx)
        {
            return FindExtreme(values, initMinVal, startIdx, endIdx, out minIdx, true);
        }
        public static BASE_TYPE FindMax(BASE_TYPE[] values, BASE_TYPE initMaxVal, int startIdx, int endIdx)
        {
            // Receives the index that FindMax computes and then discards it, so only the value is
            // returned.
            int defMaxDx = 0;
            return FindMax(values, initMaxVal, startIdx, endIdx, out defMaxDx);
        }
        public static BASE_TYPE FindMax(BASE_TYPE[] values, BASE_TYPE initMaxVal, int startIdx, int endIdx, out int maxIdx)
        {
            return FindExtreme(values, initMaxVal, startIdx, endIdx, out maxIdx, false);
        }
        /// <summary>
        /// Each entry in [startIdx, endIdx) is tested against both running extremes independently,
        /// so one entry may update both. With values {2,5,2}, initial min 9 and initial max 0, the
        /// minimum ends as 2 at index 2 and the maximum as 5 at index 1. The return value is the
        /// maximum, which also comes out through maxVal.
        /// </summary>
        public static BASE_TYPE FindMinMax(BASE_TYPE[] values, BASE_TYPE initMinVal, BASE_TYPE initMaxVal, int startIdx, int endIdx, out BASE_TYPE minVal, out BASE_TYPE maxVal, out int minIdx, out int maxIdx)
        {
            GenericValue<BASE_TYPE, GENERIC_HELPER> genMinVal = (GenericValue<BASE_TYPE, GENERIC_HELPER>)initMinVal;
            GenericValue<BASE_TYPE, GENERIC_HELPER> genMaxVal = (GenericValue<BASE_TYPE, GENERIC_HELPER>)initMaxVal;
            // Outputs start at the initial values and at startIdx, so an empty range (endIdx <=
            // startIdx) returns them unchanged.
            minVal = initMinVal;
            maxVal = initMaxVal;
            minIdx = startIdx;
            maxIdx = startIdx;
            for (int idx = startIdx; idx < endIdx; idx++)
            {
                if ((GenericValue<BASE_TYPE, GENERIC_HELPER>)values[idx] <= genMinVal)
                {
                    genMinVal = values[idx];
                    minIdx = idx;
                }
                if ((GenericValue<BASE_TYPE, GENERIC_HELPER>)values[idx] >= genMaxVal)
                {
                    genMaxVal = values[idx];
                    maxIdx = idx;
                }
            }
            minVal = (BASE_TYPE)genMinVal;
            maxVal = (BASE_TYPE)genMaxVal;
            return maxVal;
        }
        /// <summary>
        /// The running extreme starts at initExtremeVal and the index at startIdx. If no entry
        /// reaches the initial value, both are returned as they started, and the index need not
        /// point at that value. Example with findMin: values {3,1,1,5}, init 10, range 0 to 4.
        /// Index 0 gives 3, index 1 gives 1, index 2 ties at 1, and 5 is rejected, so the result is
        /// 1 at index 2.
        /// </summary>
        public static BASE_TYPE FindExtreme(BASE_TYPE[] values, BASE_TYPE initExtremeVal, int startIdx, int endIdx, out int extremeIdx, bool findMin)
        {
            GenericValue<BASE_TYPE, GENERIC_HELPER> genExtremeVal = (GenericValue<BASE_TYPE, GENERIC_HELPER>)initExtremeVal;
            extremeIdx = startIdx;
            if (findMin)
            {
                // The test includes equality, so among equal extremes the index of the last one
                // wins, in both branches.
                for (int idx = startIdx; idx < endIdx; idx++)
                {
                    if ((GenericValue<BASE_TYPE, GENERIC_HELPER>)values[idx] <= genExtremeVal)
                    {
                        genExtremeVal = values[idx];
                        extremeIdx = idx;
                    }
                }
            }
            else
            {
                for (int idx = startIdx; idx < endIdx; idx++)
                {
                    if ((GenericValue<BASE_TYPE, GENERIC_HELPER>)values[idx] >= genExtremeVal)
                    {
                        genExtremeVal = values[idx];
                        extremeIdx = idx;
                    }
                }
            }
            return (BASE_TYPE)genExtremeVal;
        }

    }
}
