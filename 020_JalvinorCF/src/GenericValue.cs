/*
 * Wraps a value of any BASE_TYPE in GenericValue so that generic code can do arithmetic,
 * comparison, formatting and conversion through a helper type that implements IGenericValues for
 * that base type. Each closed GenericValue type builds one helper instance in its static
 * constructor, and every operation forwards to that helper, so the helper holds no per-value
 * state. Values enter and leave the wrapper through implicit conversions, while numbers and
 * strings of other types go through the helper's ConvertFrom. FindExtreme and FindMinMax scan a
 * half-open index range of an array, wrapping each element and comparing it against a running
 * extreme. The helper structs supply the behavior for ushort, uint, int, float, string, Enum and
 * Distance.
 */
using System;
using System.Globalization;

namespace Jalvinor.CF
{
    /// <summary>
    /// Contract a helper type implements to give GenericValue its arithmetic, ordering, hashing,
    /// formatting and conversions for one base type; the implementers here are structs with no
    /// fields, so any instance behaves the same as any other.
    /// </summary>
    public interface IGenericValues<BASE_TYPE>
    {
        /// <summary>
        /// The value that GenericValue.Zero forwards to; the numeric helpers return the additive
        /// identity, for example 0 for the integer helpers.
        /// </summary>
        BASE_TYPE Zero
        { get; }

        BASE_TYPE One
        { get; }

        /// <summary>
        /// The four arithmetic members take both operands as BASE_TYPE and return a new BASE_TYPE;
        /// overflow and division-by-zero behavior are left to each implementation.
        /// </summary>
        BASE_TYPE Add(BASE_TYPE a, BASE_TYPE b);

        BASE_TYPE Subtract(BASE_TYPE a, BASE_TYPE b);

        BASE_TYPE Multiply(BASE_TYPE a, BASE_TYPE b);

        BASE_TYPE Divide(BASE_TYPE a, BASE_TYPE b);

        /// <summary>
        /// Returns a negative number, zero or a positive number as a orders before, equal to or
        /// after b, following the CompareTo pattern that the helpers delegate to.
        /// </summary>
        int Compare(BASE_TYPE a, BASE_TYPE b);

        bool Equals(BASE_TYPE a, BASE_TYPE b);

        int GetHashCode(BASE_TYPE a);

        /// <summary>
        /// The two-argument form lets each helper pick its own culture; GenericValue itself always
        /// calls the three-argument form.
        /// </summary>
        string ToString(BASE_TYPE a, string strFormat);

        string ToString(BASE_TYPE a, string strFormat, IFormatProvider format);

        /// <summary>
        /// Conversions used by GenericValue's explicit operators; the numeric helpers narrow by
        /// casting, so out-of-range input is truncated rather than rejected, while the string
        /// overload parses.
        /// </summary>
        BASE_TYPE ConvertFrom(uint a);

        BASE_TYPE ConvertFrom(int a);

        BASE_TYPE ConvertFrom(ulong a);

        BASE_TYPE ConvertFrom(long a);

        BASE_TYPE ConvertFrom(float a);

        BASE_TYPE ConvertFrom(double a);

        BASE_TYPE ConvertFrom(string a);
    }

    public partial struct GenericValue<BASE_TYPE, GENERIC_HELPER>
        where GENERIC_HELPER : IGenericValues<BASE_TYPE>, new()
    {
        /// <summary>
        /// The wrapped value; it is set only through the private constructor, so a GenericValue
        /// never changes after creation, and default(GenericValue) wraps default(BASE_TYPE).
        /// </summary>
        private BASE_TYPE value;

        /// <summary>
        /// One helper per closed generic type, shared by every value of that type and set once in
        /// the static constructor before any member runs.
        /// </summary>
        private static GENERIC_HELPER genValue;

        /// <summary>
        /// default(GENERIC_HELPER) is non-null only when the helper is a value type, and then the
        /// default instance is used as is; for a reference-type helper the new() constraint
        /// supplies an instance. With the struct helpers below, such as GenericInt, the first
        /// branch is taken and no constructor call is needed.
        /// </summary>
        static GenericValue()
        {
            if (default(GENERIC_HELPER) != null)
            {
                genValue = default(GENERIC_HELPER);
            }
            else
                genValue = new GENERIC_HELPER();
        }

        /// <summary>
        /// Private, so the implicit conversion below is the only way to wrap a BASE_TYPE.
        /// </summary>
        private GenericValue(BASE_TYPE value)
        {
            this.value = value;
        }

        #region Type Conversions

        /// <summary>
        /// Lets a BASE_TYPE be used wherever a GenericValue is expected, for example
        /// GenericValue&lt;int, GenericInt&gt; g = 5; the casts in the Find methods rely on this
        /// operator.
        /// </summary>
        public static implicit operator GenericValue<BASE_TYPE, GENERIC_HELPER>(BASE_TYPE a)
        {
            return new GenericValue<BASE_TYPE, GENERIC_HELPER>(a);
        }

        /// <summary>
        /// Unwraps without any helper call, so the round trip from BASE_TYPE to GenericValue and
        /// back returns the same value.
        /// </summary>
        public static implicit operator BASE_TYPE(GenericValue<BASE_TYPE, GENERIC_HELPER> a)
        {
            return a.value;
        }

        #endregion Type Conversions

        #region Useful Properties

        /// <summary>
        /// Fetched from the helper on each call rather than cached, so a helper that builds a new
        /// object, as GenericDistance does, returns a fresh one each time.
        /// </summary>
        public static BASE_TYPE Zero
        {
            get
            {
                return genValue.Zero;
            }
        }

        public static BASE_TYPE One
        {
            get
            {
                return genValue.One;
            }
        }

        #endregion Useful Properties

        #region System.Object Methods

        /// <summary>
        /// True only when a is a BASE_TYPE, for example a boxed int for GenericInt, or a boxed
        /// GenericValue of the same type, and the helper reports the two values equal; a null a
        /// fails the type test and gives false.
        /// </summary>
        public override bool Equals(object a)
        {
            return (a is BASE_TYPE && genValue.Equals(this.value, (BASE_TYPE)a))
                || (a is GenericValue<BASE_TYPE, GENERIC_HELPER> && genValue.Equals(this.value, ((GenericValue<BASE_TYPE, GENERIC_HELPER>)a).value));
        }

        /// <summary>
        /// Delegates to the helper so that hashing agrees with the helper's Equals on the wrapped
        /// value.
        /// </summary>
        public override int GetHashCode()
        {
            return genValue.GetHashCode(value);
        }

        /// <summary>
        /// Formats with CurrentUICulture rather than CurrentCulture, so the UI language decides the
        /// decimal and group separators.
        /// </summary>
        public string ToString(string strFormat)
        {
            return ToString(strFormat, CultureInfo.CurrentUICulture);
        }

        /// <summary>
        /// Passes format and provider straight to the helper; helpers that ignore one or both, such
        /// as GenericString and GenericEnum, give the same text whatever is passed.
        /// </summary>
        public string ToString(string strFormat, System.IFormatProvider format)
        {
            return genValue.ToString(value, strFormat, format);
        }

        #endregion System.Object Methods

        #region Conversion From Specific Types

        /// <summary>
        /// Each explicit conversion asks the helper to convert and then wraps the BASE_TYPE result
        /// with the implicit operator. For GenericValue&lt;ushort, GenericUShort&gt;, converting
        /// 70000u yields 4464, because the helper's cast keeps only the low 16 bits (70000 −
        /// 65536).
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

        /// <summary>
        /// The helper does the parsing; the numeric helpers use the invariant culture, so with
        /// GenericFloat "1.5" reads the same on every machine, and text that does not parse throws
        /// from Convert.
        /// </summary>
        public static explicit operator GenericValue<BASE_TYPE, GENERIC_HELPER>(string a)
        {
            return (GenericValue<BASE_TYPE, GENERIC_HELPER>)genValue.ConvertFrom(a);
        }

        #endregion Conversion From Specific Types

        #region static public Min/Max functions

        /// <summary>
        /// Scans values[startIdx] up to but excluding values[endIdx] through FindExtreme;
        /// initMinVal is the starting candidate, so pass a value at least as large as any element,
        /// or the first element itself.
        /// </summary>
        static public BASE_TYPE FindMin(BASE_TYPE[] values, BASE_TYPE initMinVal, int startIdx, int endIdx, ref int minIdx)
        {
            return FindExtreme(values, initMinVal, startIdx, endIdx, out minIdx, true);
        }

        /// <summary>
        /// Overload that discards the index of the maximum and returns only its value.
        /// </summary>
        static public BASE_TYPE FindMax(BASE_TYPE[] values, BASE_TYPE initMaxVal, int startIdx, int endIdx)
        {
            int maxIdx = 0;
            return FindExtreme(values, initMaxVal, startIdx, endIdx, out maxIdx, false);
        }

        static public BASE_TYPE FindMax(BASE_TYPE[] values, BASE_TYPE initMaxVal, int startIdx, int endIdx, out int maxIdx)
        {
            return FindExtreme(values, initMaxVal, startIdx, endIdx, out maxIdx, false);
        }

        /// <summary>
        /// Finds both extremes in one pass. minVal and maxVal are preset to the initial values so
        /// they are assigned even when startIdx &gt;= endIdx, and in that case both indices stay at
        /// startIdx. Returns the maximum, the same value as maxVal.
        /// </summary>
        static public BASE_TYPE FindMinMax(BASE_TYPE[] values, BASE_TYPE initMinVal, BASE_TYPE initMaxVal, int startIdx, int endIdx, out BASE_TYPE minVal, out BASE_TYPE maxVal, out int minIdx, out int maxIdx)
        {
            GenericValue<BASE_TYPE, GENERIC_HELPER> min = (GenericValue<BASE_TYPE, GENERIC_HELPER>)initMinVal;
            GenericValue<BASE_TYPE, GENERIC_HELPER> max = (GenericValue<BASE_TYPE, GENERIC_HELPER>)initMaxVal;
            minVal = initMinVal;
            maxVal = initMaxVal;
            minIdx = startIdx;
            maxIdx = startIdx;
            // Both tests run for every element, so one element can update both. Because the tests
            // use <= and >=, ties move the index to the later position: ints {5, 2, 7, 2} over
            // 0..4, with initial min and max of 5, give min 2 at index 3 and max 7 at index 2.
            for (int ii = startIdx; ii < endIdx; ii++)
            {
                if ((GenericValue<BASE_TYPE, GENERIC_HELPER>)values[ii] <= min)
                {
                    min = (GenericValue<BASE_TYPE, GENERIC_HELPER>)values[ii];
                    minIdx = ii;
                }
                if ((GenericValue<BASE_TYPE, GENERIC_HELPER>)values[ii] >= max)
                {
                    max = (GenericValue<BASE_TYPE, GENERIC_HELPER>)values[ii];
                    maxIdx = ii;
                }
            }
            minVal = (BASE_TYPE)min;
            maxVal = (BASE_TYPE)max;
            return maxVal;
        }

        /// <summary>
        /// Shared by FindMin and FindMax; findMin selects the &lt;= test, otherwise &gt;=.
        /// extremeIdx starts at startIdx and changes only when an element meets the test against
        /// the running extreme, so when no element reaches the initial value, that value is
        /// returned with index startIdx. endIdx is exclusive and must not exceed values.Length, or
        /// the indexer throws IndexOutOfRangeException.
        /// </summary>
        static public BASE_TYPE FindExtreme(BASE_TYPE[] values, BASE_TYPE initExtremeVal, int startIdx, int endIdx, out int extremeIdx, bool findMin)
        {
            GenericValue<BASE_TYPE, GENERIC_HELPER> extreme = (GenericValue<BASE_TYPE, GENERIC_HELPER>)initExtremeVal;
            extremeIdx = startIdx;
            if (findMin)
            {
                for (int ii = startIdx; ii < endIdx; ii++)
                {
                    if ((GenericValue<BASE_TYPE, GENERIC_HELPER>)values[ii] <= extreme)
                    {
                        extreme = (GenericValue<BASE_TYPE, GENERIC_HELPER>)values[ii];
                        extremeIdx = ii;
                    }
                }
            }
            else
            {
                for (int ii = startIdx; ii < endIdx; ii++)
                {
                    if ((GenericValue<BASE_TYPE, GENERIC_HELPER>)values[ii] >= extreme)
                    {
                        extreme = (GenericValue<BASE_TYPE, GENERIC_HELPER>)values[ii];
                        extremeIdx = ii;
                    }
                }
            }
            return (BASE_TYPE)extreme;
        }

        #endregion static public Min/Max functions
    }

    /// <summary>
    /// Helper for ushort. C# promotes ushort operands to int, so each arithmetic result is cast
    /// back and wraps modulo 65536 in an unchecked context.
    /// </summary>
    public struct GenericUShort : IGenericValues<UInt16>
    {
        #region IGenericValues<UInt16> Members

        /// <summary>
        /// Returns the additive identity of this type.
        /// Also the identity for the add operation and the default value for any UShort.
        /// </summary>
        public UInt16 Zero
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns the multiplicative identity of this type.
        /// Also the identity for the multiplication operation.
        /// </summary>
        public UInt16 One
        {
            get { return 1; }
        }

        /// <summary>
        /// Adds one UShort to another.
        /// </summary>
        /// <param name="a">The first addend.</param>
        /// <param name="b">The second addend.</param>
        /// <returns>The sum of a and b.</returns>
        public UInt16 Add(UInt16 a, UInt16 b)
        {
            // For example, 65535 + 1 is 65536 as an int, and the cast gives 0.
            return (UInt16)(a + b);
        }

        /// <summary>
        /// Subtracts one UShort from another.
        /// </summary>
        /// <param name="a">The UShort to be subtracted from.</param>
        /// <param name="b">The UShort to subtract.</param>
        /// <returns>a minus b</returns>
        public UInt16 Subtract(UInt16 a, UInt16 b)
        {
            // 0 − 1 is −1 as an int and becomes 65535 after the cast.
            return (UInt16)(a - b);
        }

        /// <summary>
        /// Multiplies one UShort by another.
        /// </summary>
        /// <param name="a">The first multiplicand.</param>
        /// <param name="b">The second multiplicand.</param>
        /// <returns>The product of a and b.</returns>
        public UInt16 Multiply(UInt16 a, UInt16 b)
        {
            // 300 * 300 is 90000 as an int, which the cast turns into 24464.
            return (UInt16)(a * b);
        }

        /// <summary>
        /// Divides one UShort by another.
        /// </summary>
        /// <param name="a">The UShort to be divided.</param>
        /// <param name="b">The divisor.</param>
        /// <returns>The quotient of a and b.</returns>
        public UInt16 Divide(UInt16 a, UInt16 b)
        {
            // Integer division truncates, so 7 / 2 is 3; a zero b throws DivideByZeroException.
            return (UInt16)(a / b);
        }

        /// <summary>
        /// Callers should test only the sign of the result, not its size.
        /// </summary>
        public int Compare(UInt16 a, UInt16 b)
        {
            return a.CompareTo(b);
        }

        public bool Equals(UInt16 a, UInt16 b)
        {
            return (a == b);
        }

        public int GetHashCode(UInt16 a)
        {
            return a.GetHashCode();
        }

        /// <summary>
        /// Uses the current culture, while GenericValue.ToString(string) passes CurrentUICulture to
        /// the three-argument form.
        /// </summary>
        public string ToString(UInt16 a, string strFormat)
        {
            return a.ToString(strFormat);
        }

        public string ToString(UInt16 a, string strFormat, IFormatProvider format)
        {
            return a.ToString(strFormat, format);
        }

        /// <summary>
        /// Narrowing casts keep only the low 16 bits, so 70000 becomes 4464, and the int −1 passed
        /// to the next overload becomes 65535.
        /// </summary>
        public UInt16 ConvertFrom(UInt32 a)
        {
            return (UInt16)a;
        }

        public UInt16 ConvertFrom(Int32 a)
        {
            return (UInt16)a;
        }

        public UInt16 ConvertFrom(UInt64 a)
        {
            return (UInt16)a;
        }

        public UInt16 ConvertFrom(Int64 a)
        {
            return (UInt16)a;
        }

        /// <summary>
        /// Casting a float drops the fraction, so 3.9f becomes 3.
        /// </summary>
        public UInt16 ConvertFrom(Single a)
        {
            return (UInt16)a;
        }

        public UInt16 ConvertFrom(Double a)
        {
            return (UInt16)a;
        }

        /// <summary>
        /// Convert.ToUInt16 parses with the invariant culture: null gives 0, "70000" throws
        /// OverflowException and non-digit text throws FormatException.
        /// </summary>
        public UInt16 ConvertFrom(String a)
        {
            return Convert.ToUInt16(a, CultureInfo.InvariantCulture);
        }

        #endregion
    }

    /// <summary>
    /// GV (GenericValues) implementation for UInt32.
    /// </summary>
    public struct GenericUInt : IGenericValues<UInt32>
    {
        #region IGenericValues<UInt32> Members

        /// <summary>
        /// Returns the additive identity of this type.
        /// Also the identity for the add operation and the default value for any UInt32.
        /// </summary>
        public UInt32 Zero
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns the multiplicative identity of this type.
        /// Also the identity for the multiplication operation.
        /// </summary>
        public UInt32 One
        {
            get { return 1; }
        }

        /// <summary>
        /// Adds one UInt32 to another.
        /// </summary>
        /// <param name="a">The first addend.</param>
        /// <param name="b">The second addend.</param>
        /// <returns>The sum of a and b.</returns>
        public UInt32 Add(UInt32 a, UInt32 b)
        {
            // uint arithmetic wraps modulo 2^32 in an unchecked context, so 4294967295 + 1 gives
            // 0.
            return a + b;
        }

        /// <summary>
        /// Subtracts one UInt32 from another.
        /// </summary>
        /// <param name="a">The UInt32 to be subtracted from.</param>
        /// <param name="b">The UInt32 to subtract.</param>
        /// <returns>a minus b</returns>
        public UInt32 Subtract(UInt32 a, UInt32 b)
        {
            // Subtracting a larger value wraps instead of going negative: 1 − 2 gives 4294967295.
            return a - b;
        }

        /// <summary>
        /// Multiplies one UInt32 by another.
        /// </summary>
        /// <param name="a">The first multiplicand.</param>
        /// <param name="b">The second multiplicand.</param>
        /// <returns>The product of a and b.</returns>
        public UInt32 Multiply(UInt32 a, UInt32 b)
        {
            return a * b;
        }

        /// <summary>
        /// Divides one UInt32 by another.
        /// </summary>
        /// <param name="a">The UInt32 to be divided.</param>
        /// <param name="b">The divisor.</param>
        /// <returns>The quotient of a and b.</returns>
        public UInt32 Divide(UInt32 a, UInt32 b)
        {
            // Truncating division; a zero divisor throws DivideByZeroException.
            return a / b;
        }

        public Int32 Compare(UInt32 a, UInt32 b)
        {
            return a.CompareTo(b);
        }

        public bool Equals(UInt32 a, UInt32 b)
        {
            return (a == b);
        }

        public Int32 GetHashCode(UInt32 a)
        {
            return a.GetHashCode();
        }

        public String ToString(UInt32 a, String strFormat)
        {
            return a.ToString(strFormat);
        }

        public String ToString(UInt32 a, String strFormat, IFormatProvider format)
        {
            return a.ToString(strFormat, format);
        }

        /// <summary>
        /// Identity conversion; the cast changes nothing.
        /// </summary>
        public UInt32 ConvertFrom(UInt32 a)
        {
            return (UInt32)a;
        }

        /// <summary>
        /// Keeps the bit pattern, so −1 becomes 4294967295.
        /// </summary>
        public UInt32 ConvertFrom(Int32 a)
        {
            return (UInt32)a;
        }

        /// <summary>
        /// Keeps the low 32 bits of the ulong, so 4294967296 becomes 0.
        /// </summary>
        public UInt32 ConvertFrom(UInt64 a)
        {
            return (UInt32)a;
        }

        public UInt32 ConvertFrom(Int64 a)
        {
            return (UInt32)a;
        }

        /// <summary>
        /// Drops the fractional part, so 2.5f becomes 2.
        /// </summary>
        public UInt32 ConvertFrom(Single a)
        {
            return (UInt32)a;
        }

        public UInt32 ConvertFrom(Double a)
        {
            return (UInt32)a;
        }

        /// <summary>
        /// Invariant-culture parse; negative text, or text larger than uint.MaxValue, throws
        /// OverflowException.
        /// </summary>
        public UInt32 ConvertFrom(String a)
        {
            return Convert.ToUInt32(a, CultureInfo.InvariantCulture);
        }

        #endregion
    }

    /// <summary>
    /// GV (GenericValues) implementation for Int32.
    /// </summary>
    public struct GenericInt : IGenericValues<Int32>
    {
        #region IGenericValues<Int32> Members

        /// <summary>
        /// Returns the additive identity of this type.
        /// Also the identity for the add operation and the default value for any Int32.
        /// </summary>
        public Int32 Zero
        {
            get { return 0; }
        }

        /// <summary>
        /// Returns the multiplicative identity of this type.
        /// Also the identity for the multiplication operation.
        /// </summary>
        public Int32 One
        {
            get { return 1; }
        }

        /// <summary>
        /// Adds one Int32 to another.
        /// </summary>
        /// <param name="a">The first addend.</param>
        /// <param name="b">The second addend.</param>
        /// <returns>The sum of a and b.</returns>
        public Int32 Add(Int32 a, Int32 b)
        {
            // Wraps on overflow in an unchecked context, so 2147483647 + 1 gives −2147483648.
            return a + b;
        }

        /// <summary>
        /// Subtracts one Int32 from another.
        /// </summary>
        /// <param name="a">The Int32 to be subtracted from.</param>
        /// <param name="b">The Int32 to subtract.</param>
        /// <returns>a minus b</returns>
        public Int32 Subtract(Int32 a, Int32 b)
        {
            return a - b;
        }

        /// <summary>
        /// Multiplies one Int32 by another.
        /// </summary>
        /// <param name="a">The first multiplicand.</param>
        /// <param name="b">The second multiplicand.</param>
        /// <returns>The product of a and b.</returns>
        public Int32 Multiply(Int32 a, Int32 b)
        {
            return a * b;
        }

        /// <summary>
        /// Divides one Int32 by another.
        /// </summary>
        /// <param name="a">The Int32 to be divided.</param>
        /// <param name="b">The divisor.</param>
        /// <returns>The quotient of a and b.</returns>
        public Int32 Divide(Int32 a, Int32 b)
        {
            // Truncates toward zero, so −7 / 2 is −3; a zero b throws DivideByZeroException.
            return a / b;
        }

        public Int32 Compare(Int32 a, Int32 b)
        {
            return a.CompareTo(b);
        }

        public bool Equals(Int32 a, Int32 b)
        {
            return (a == b);
        }

        public Int32 GetHashCode(Int32 a)
        {
            return a.GetHashCode();
        }

        public String ToString(Int32 a, String strFormat)
        {
            return a.ToString(strFormat);
        }

        public String ToString(Int32 a, String strFormat, IFormatProvider format)
        {
            return a.ToString(strFormat, format);
        }

        /// <summary>
        /// Values above int.MaxValue wrap to negatives, so 3000000000 becomes −1294967296.
        /// </summary>
        public Int32 ConvertFrom(UInt32 a)
        {
            return (Int32)a;
        }

        public Int32 ConvertFrom(Int32 a)
        {
            return a;
        }

        /// <summary>
        /// Only the low 32 bits survive, so 4294967297 becomes 1; the long overload below narrows
        /// the same way.
        /// </summary>
        public Int32 ConvertFrom(UInt64 a)
        {
            return (Int32)a;
        }

        public Int32 ConvertFrom(Int64 a)
        {
            return (Int32)a;
        }

        /// <summary>
        /// Truncates toward zero: −2.7f becomes −2.
        /// </summary>
        public Int32 ConvertFrom(Single a)
        {
            return (Int32)a;
        }

        public Int32 ConvertFrom(Double a)
        {
            return (Int32)a;
        }

        /// <summary>
        /// Parses with the invariant culture; null gives 0, and decimal text such as "1.5" throws
        /// FormatException.
        /// </summary>
        public Int32 ConvertFrom(String a)
        {
            return Convert.ToInt32(a, CultureInfo.InvariantCulture);
        }

        #endregion
    }

    /// <summary>
    /// GV (GenericValues) implementation for Single.
    /// </summary>
    public struct GenericFloat : IGenericValues<Single>
    {
        #region IGenericValues<Single> Members

        /// <summary>
        /// Returns the additive identity of this type.
        /// Also the identity for the add operation and the default value for any Single.
        /// </summary>
        public Single Zero
        {
            get { return 0f; }
        }

        /// <summary>
        /// Returns the multiplicative identity of this type.
        /// Also the identity for the multiplication operation.
        /// </summary>
        public Single One
        {
            get { return 1f; }
        }

        /// <summary>
        /// Adds one Single to another.
        /// </summary>
        /// <param name="a">The first addend.</param>
        /// <param name="b">The second addend.</param>
        /// <returns>The sum of a and b.</returns>
        public Single Add(Single a, Single b)
        {
            // Single-precision arithmetic: results round to the nearest float, and overflow gives
            // infinity rather than wrapping.
            return a + b;
        }

        /// <summary>
        /// Subtracts one Single from another.
        /// </summary>
        /// <param name="a">The Single to be subtracted from.</param>
        /// <param name="b">The Single to subtract.</param>
        /// <returns>a minus b</returns>
        public Single Subtract(Single a, Single b)
        {
            return a - b;
        }

        /// <summary>
        /// Multiplies one Single by another.
        /// </summary>
        /// <param name="a">The first multiplicand.</param>
        /// <param name="b">The second multiplicand.</param>
        /// <returns>The product of a and b.</returns>
        public Single Multiply(Single a, Single b)
        {
            return a * b;
        }

        /// <summary>
        /// Divides one Single by another.
        /// </summary>
        /// <param name="a">The Single to be divided.</param>
        /// <param name="b">The divisor.</param>
        /// <returns>The quotient of a and b.</returns>
        public Single Divide(Single a, Single b)
        {
            // Dividing by zero does not throw: 1f / 0f is positive infinity and 0f / 0f is NaN.
            return a / b;
        }

        /// <summary>
        /// float.CompareTo orders NaN below every other value and equal to itself, which differs
        /// from Equals below.
        /// </summary>
        public Int32 Compare(Single a, Single b)
        {
            return a.CompareTo(b);
        }

        /// <summary>
        /// Uses ==, so NaN never equals NaN, even though Compare reports 0 for that pair.
        /// </summary>
        public bool Equals(Single a, Single b)
        {
            return (a == b);
        }

        public Int32 GetHashCode(Single a)
        {
            return a.GetHashCode();
        }

        /// <summary>
        /// Unlike the integer helpers, this routes through the three-argument form with
        /// CurrentUICulture, matching GenericValue.ToString(string).
        /// </summary>
        public String ToString(Single a, String strFormat)
        {
            return ToString(a, strFormat, CultureInfo.CurrentUICulture);
        }

        public String ToString(Single a, String strFormat, IFormatProvider format)
        {
            return a.ToString(strFormat, format);
        }

        public Single ConvertFrom(UInt32 a)
        {
            return (Single)a;
        }

        /// <summary>
        /// Implicit int-to-float conversion; integers beyond 2^24 can lose precision, so 16777217
        /// becomes 16777216.
        /// </summary>
        public Single ConvertFrom(Int32 a)
        {
            return a;
        }

        public Single ConvertFrom(UInt64 a)
        {
            return (Single)a;
        }

        public Single ConvertFrom(Int64 a)
        {
            return a;
        }

        public Single ConvertFrom(Single a)
        {
            return (Single)a;
        }

        /// <summary>
        /// Rounds the double to the nearest float; values beyond float's range become infinity.
        /// </summary>
        public Single ConvertFrom(Double a)
        {
            return (Single)a;
        }

        /// <summary>
        /// Invariant-culture parse, so "1.5" is one and a half whatever the current culture.
        /// </summary>
        public Single ConvertFrom(String a)
        {
            return Convert.ToSingle(a, CultureInfo.InvariantCulture);
        }

        #endregion
    }

    /// <summary>
    /// GV (GenericValues) implementation for String.
    /// </summary>
    public struct GenericString : IGenericValues<String>
    {
        #region IGenericValues<String> Members

        /// <summary>
        /// Zero and One come from int.ToString, giving the digit texts for 0 and 1.
        /// </summary>
        public String Zero
        {
            get { return 0.ToString(); }
        }

        public String One
        {
            get { return 1.ToString(); }
        }

        /// <summary>
        /// Adds one String to another.
        /// </summary>
        /// <param name="a">The first addend.</param>
        /// <param name="b">The second addend.</param>
        /// <returns>The sum of a and b.</returns>
        public String Add(String a, String b)
        {
            // Concatenation: "ab" added to "c" gives "abc".
            return a + b;
        }

        /// <summary>
        /// Subtracts one String from another.
        /// </summary>
        /// <param name="a">The String to be subtracted from.</param>
        /// <param name="b">The String to subtract.</param>
        /// <returns>a minus b</returns>
        public String Subtract(String a, String b)
        {
            // Removes every occurrence of b from a, so "banana" minus "an" gives "ba"; Replace
            // throws ArgumentException when b is empty and ArgumentNullException when b is null.
            return a.Replace(b, "");
        }

        public String Multiply(String a, String b)
        {
            return a;
        }

        public String Divide(String a, String b)
        {
            return a;
        }

        /// <summary>
        /// String.CompareTo compares with the current culture, so the ordering can differ between
        /// machines.
        /// </summary>
        public Int32 Compare(String a, String b)
        {
            return a.CompareTo(b);
        }

        /// <summary>
        /// == compares characters ordinally, unlike the culture-aware Compare above.
        /// </summary>
        public bool Equals(String a, String b)
        {
            return (a == b);
        }

        public Int32 GetHashCode(String a)
        {
            return a.GetHashCode();
        }

        /// <summary>
        /// strFormat is ignored and the text is returned as is.
        /// </summary>
        public String ToString(String a, String strFormat)
        {
            return a.ToString();
        }

        public String ToString(String a, String strFormat, IFormatProvider format)
        {
            return a.ToString(format);
        }

        public String ConvertFrom(UInt32 a)
        {
            return a.ToString();
        }

        public String ConvertFrom(Int32 a)
        {
            return a.ToString();
        }

        public String ConvertFrom(UInt64 a)
        {
            return a.ToString();
        }

        public String ConvertFrom(Int64 a)
        {
            return a.ToString();
        }

        public String ConvertFrom(Single a)
        {
            return a.ToString();
        }

        /// <summary>
        /// The numeric conversions use ToString with the current culture, so converting 1.5 gives
        /// "1,5" on a machine whose culture uses a decimal comma.
        /// </summary>
        public String ConvertFrom(Double a)
        {
            return a.ToString();
        }

        public String ConvertFrom(String a)
        {
            return a;
        }

        #endregion
    }

    /// <summary>
    /// GV (GenericValues) implementation for Enum.
    /// </summary>
    public struct GenericEnum : IGenericValues<Enum>
    {
        #region IGenericValues<Enum> Members

        public Enum Zero
        {
            get { return null; }
        }

        public Enum One
        {
            get { return null; }
        }

        public Enum Add(Enum a, Enum b)
        {
            return null;
        }

        public Enum Subtract(Enum a, Enum b)
        {
            return null;
        }

        public Enum Multiply(Enum a, Enum b)
        {
            return null;
        }

        public Enum Divide(Enum a, Enum b)
        {
            return null;
        }

        /// <summary>
        /// Enum.CompareTo requires both values to be of the same enum type; a different type throws
        /// ArgumentException.
        /// </summary>
        public Int32 Compare(Enum a, Enum b)
        {
            return a.CompareTo(b);
        }

        /// <summary>
        /// Object.Equals accepts nulls and returns true when both are null.
        /// </summary>
        public bool Equals(Enum a, Enum b)
        {
            return Object.Equals(a, b);
        }

        public Int32 GetHashCode(Enum a)
        {
            return a.GetHashCode();
        }

        public String ToString(Enum a, String strFormat)
        {
            return a.ToString(strFormat);
        }

        /// <summary>
        /// The format provider is ignored; only strFormat, such as "G" or "D", shapes the text.
        /// </summary>
        public String ToString(Enum a, String strFormat, IFormatProvider format)
        {
            return a.ToString(strFormat);
        }

        public Enum ConvertFrom(UInt32 a)
        {
            return null;
        }

        public Enum ConvertFrom(Int32 a)
        {
            return null;
        }

        public Enum ConvertFrom(UInt64 a)
        {
            return null;
        }

        public Enum ConvertFrom(Int64 a)
        {
            return null;
        }

        public Enum ConvertFrom(Single a)
        {
            return null;
        }

        public Enum ConvertFrom(Double a)
        {
            return null;
        }

        public Enum ConvertFrom(String a)
        {
            return null;
        }

        #endregion
    }

    /// <summary>
    /// GV (GenericValues) implementation for Distance.
    /// </summary>
    public struct GenericDistance : IGenericValues<Distance>
    {
        #region IGenericValues<Distance> Members

        /// <summary>
        /// Returns the additive identity of this type.
        /// Also the identity for the add operation and the default value for any Distance.
        /// </summary>
        public Distance Zero
        {
            // Built through Distance's int constructor, which every ConvertFrom below also uses.
            get { return new Distance(0); }
        }

        /// <summary>
        /// Returns the multiplicative identity of this type.
        /// Also the identity for the multiplication operation.
        /// </summary>
        public Distance One
        {
            get { return new Distance(1); }
        }

        /// <summary>
        /// Adds one Distance to another.
        /// </summary>
        /// <param name="a">The first addend.</param>
        /// <param name="b">The second addend.</param>
        /// <returns>The sum of a and b.</returns>
        public Distance Add(Distance a, Distance b)
        {
            // The result keeps a's DistanceUnits and combines the two InCurrentUnits values;
            // Subtract, Multiply and Divide follow the same pattern.
            return new Distance(a.DistanceUnits, a.InCurrentUnits + b.InCurrentUnits);
        }

        /// <summary>
        /// Subtracts one Distance from another.
        /// </summary>
        /// <param name="a">The Distance to be subtracted from.</param>
        /// <param name="b">The Distance to subtract.</param>
        /// <returns>a minus b</returns>
        public Distance Subtract(Distance a, Distance b)
        {
            return new Distance(a.DistanceUnits, a.InCurrentUnits - b.InCurrentUnits);
        }

        /// <summary>
        /// Multiplies one Distance by another.
        /// </summary>
        /// <param name="a">The first multiplicand.</param>
        /// <param name="b">The second multiplicand.</param>
        /// <returns>The product of a and b.</returns>
        public Distance Multiply(Distance a, Distance b)
        {
            return new Distance(a.DistanceUnits, a.InCurrentUnits * b.InCurrentUnits);
        }

        /// <summary>
        /// Divides one Distance by another.
        /// </summary>
        /// <param name="a">The Distance to be divided.</param>
        /// <param name="b">The divisor.</param>
        /// <returns>The quotient of a and b.</returns>
        public Distance Divide(Distance a, Distance b)
        {
            return new Distance(a.DistanceUnits, a.InCurrentUnits / b.InCurrentUnits);
        }

        /// <summary>
        /// Maps the InCurrentUnits ordering to exactly −1, 0 or 1, so DistanceUnits plays no part
        /// in the comparison.
        /// </summary>
        public Int32 Compare(Distance a, Distance b)
        {
            if (a.InCurrentUnits < b.InCurrentUnits) { return -1; }
            if (a.InCurrentUnits == b.InCurrentUnits) { return 0; }
            return 1;
        }

        /// <summary>
        /// Casting b to object selects the Equals(object) overload, so Distance's own
        /// Equals(object) decides.
        /// </summary>
        public bool Equals(Distance a, Distance b)
        {
            return a.Equals((object)b);
        }

        public Int32 GetHashCode(Distance a)
        {
            return a.GetHashCode();
        }

        /// <summary>
        /// Ignores strFormat and uses Distance.ToString().
        /// </summary>
        public String ToString(Distance a, String strFormat)
        {
            return a.ToString();
        }

        public String ToString(Distance a, String strFormat, IFormatProvider format)
        {
            return a.ToString(true, false, format);
        }

        /// <summary>
        /// Every numeric overload casts to int first, so fractions are truncated (2.7 becomes 2)
        /// and 64-bit values keep only their low 32 bits.
        /// </summary>
        public Distance ConvertFrom(UInt32 a)
        {
            return new Distance((Int32)a);
        }

        public Distance ConvertFrom(Int32 a)
        {
            return new Distance(a);
        }

        public Distance ConvertFrom(UInt64 a)
        {
            return new Distance((Int32)a);
        }

        public Distance ConvertFrom(Int64 a)
        {
            return new Distance((Int32)a);
        }

        public Distance ConvertFrom(Single a)
        {
            return new Distance((Int32)a);
        }

        public Distance ConvertFrom(Double a)
        {
            return new Distance((Int32)a);
        }

        /// <summary>
        /// Invariant-culture int parse; text with a fraction, such as "2.5", throws
        /// FormatException.
        /// </summary>
        public Distance ConvertFrom(String a)
        {
            return new Distance(Convert.ToInt32(a, CultureInfo.InvariantCulture));
        }

        #endregion
    }

}
