/*
 * Marks a result object of an instrument (a trace, an OPM result) as instrument data; no member is
 * read through it.
 */
namespace Jalvinor.CF.Settings
{
    public interface IInstrumentData
    {
    }
}
