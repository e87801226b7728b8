/*
 * Field separators of the instruments' text reports (OLTS5 report lines are comma separated).
 */
namespace Jalvinor.Devices.Connection
{
    public static class JalvinorDelimiters
    {
        public const char COMMA = ',';
    }
}
