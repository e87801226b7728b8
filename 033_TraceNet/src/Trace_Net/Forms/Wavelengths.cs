/*
 * How many wavelengths the options dialog stores in Settings.Wavelengths: a trace alone, or every
 * wavelength of the fibre (MainForm opens the matching files when the value is above one).
 */
namespace Trace_Net.Forms
{
    internal enum Wavelengths
    {
        Single = 1,
        Dual = 2
    }
}
