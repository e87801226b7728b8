/*
 * Comparison and arithmetic operators of GenericValue, each forwarding to the helper's Compare,
 * Equals, Add, Subtract, Multiply and Divide. A BASE_TYPE operand converts implicitly.
 */
namespace Jalvinor.CF
{
    public partial struct GenericValue<BASE_TYPE, GENERIC_HELPER>
    {
        /// <summary>
        /// Each operator takes the stored value out of both operands and hands the pair to the
        /// static genValue helper, so equality, ordering and arithmetic for this struct are
        /// whatever that helper defines for BASE_TYPE. No operator does any work of its own beyond
        /// that call and, for the comparisons, a test of the sign of Compare's result.
        /// </summary>
        public static bool operator ==(GenericValue<BASE_TYPE, GENERIC_HELPER> a, GenericValue<BASE_TYPE, GENERIC_HELPER> b)
        {
            return genValue.Equals(a.value, b.value);
        }

        /// <summary>
        /// This is the negation of the same Equals call, so == and != always give opposite results
        /// for the same pair.
        /// </summary>
        public static bool operator !=(GenericValue<BASE_TYPE, GENERIC_HELPER> a, GenericValue<BASE_TYPE, GENERIC_HELPER> b)
        {
            return !genValue.Equals(a.value, b.value);
        }

        /// <summary>
        /// All four ordering operators read one Compare result: if Compare returns 0, &lt;= and
        /// &gt;= give true while &lt; and &gt; give false.
        /// </summary>
        public static bool operator <(GenericValue<BASE_TYPE, GENERIC_HELPER> a, GenericValue<BASE_TYPE, GENERIC_HELPER> b)
        {
            return genValue.Compare(a.value, b.value) < 0;
        }

        public static bool operator >(GenericValue<BASE_TYPE, GENERIC_HELPER> a, GenericValue<BASE_TYPE, GENERIC_HELPER> b)
        {
            return genValue.Compare(a.value, b.value) > 0;
        }

        public static bool operator <=(GenericValue<BASE_TYPE, GENERIC_HELPER> a, GenericValue<BASE_TYPE, GENERIC_HELPER> b)
        {
            // These come from Compare while == comes from Equals, so a helper whose Compare and
            // Equals disagree makes a <= b && a >= b differ from a == b.
            return genValue.Compare(a.value, b.value) <= 0;
        }

        public static bool operator >=(GenericValue<BASE_TYPE, GENERIC_HELPER> a, GenericValue<BASE_TYPE, GENERIC_HELPER> b)
        {
            return genValue.Compare(a.value, b.value) >= 0;
        }

        /// <summary>
        /// The arithmetic operators pass the values on in operand order, so for - and / the left
        /// operand goes to the helper first.
        /// </summary>
        public static GenericValue<BASE_TYPE, GENERIC_HELPER> operator +(GenericValue<BASE_TYPE, GENERIC_HELPER> a, GenericValue<BASE_TYPE, GENERIC_HELPER> b)
        {
            return genValue.Add(a.value, b.value);
        }

        public static GenericValue<BASE_TYPE, GENERIC_HELPER> operator -(GenericValue<BASE_TYPE, GENERIC_HELPER> a, GenericValue<BASE_TYPE, GENERIC_HELPER> b)
        {
            return genValue.Subtract(a.value, b.value);
        }

        public static GenericValue<BASE_TYPE, GENERIC_HELPER> operator *(GenericValue<BASE_TYPE, GENERIC_HELPER> a, GenericValue<BASE_TYPE, GENERIC_HELPER> b)
        {
            return genValue.Multiply(a.value, b.value);
        }

        public static GenericValue<BASE_TYPE, GENERIC_HELPER> operator /(GenericValue<BASE_TYPE, GENERIC_HELPER> a, GenericValue<BASE_TYPE, GENERIC_HELPER> b)
        {
            return genValue.Divide(a.value, b.value);
        }
    }
}
