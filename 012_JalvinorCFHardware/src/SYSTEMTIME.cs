/*
 * Sequential layout of eight 16-bit fields in Win32 SYSTEMTIME order, for passing to SetLocalTime
 * and SetSystemTime.
 */
using System.Runtime.InteropServices;
namespace Jalvinor.CF.Hardware
{
	[StructLayout(LayoutKind.Sequential)]
	public struct SYSTEMTIME
	{
		public short year;
		public short month;
		public short dayOfWeek;
		public short day;
		public short hour;
		public short minute;
		public short second;
		public short milliseconds;
	}
}
