/*
 * Numbers the M600 event-type codes from 1, so Undefined is 1 and EstimatedEnd is 9.
 */
namespace Jalvinor.CF.IO.OTDR.M600
{
    enum M600EventTypes
    {
        Undefined = 1,
        Reflective,
        NonReflective,
        ReflectiveGainer,
        NonReflectiveGainer,
        Multiple,
        ReflectiveEnd,
        NonReflectiveEnd,
        EstimatedEnd,
    }
}
