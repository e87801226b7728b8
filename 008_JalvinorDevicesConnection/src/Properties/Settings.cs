/*
 * Values of the GenerateLog setting, read by BaseConnection.DataDownloadLog (3, the default, is a text file).
 */
namespace Jalvinor.Devices.Connection.Properties
{
    internal sealed partial class Settings
    {
        public enum LogTypes : uint
        {
            NoLog = 0,
            DebuggerLog,
            OutputWindowLog,
            TextFileLog,
        }
    }
}
