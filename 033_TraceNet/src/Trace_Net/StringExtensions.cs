/*
 * Short form of string.Format used by the trace edit dialog: "mask {0}".F(unit).
 */
namespace Trace_Net
{
    internal static class StringExtensions
    {
        public static string F(this string sFormat, params object[] args)
        {
            return string.Format(sFormat, args);
        }
    }
}
