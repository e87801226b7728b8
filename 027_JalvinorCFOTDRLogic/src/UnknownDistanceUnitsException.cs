using System;

namespace Jalvinor.CF.OTDR.Logic
{
    /// <summary>
    /// Thrown when an attempt is made to set a distance on a trace, when the distance is not 
    /// specified in any of the supported distance units (ie. distance is not Feet or Meters)
    /// </summary>
    public class UnknownDistanceUnitsException : Exception
    {
        public UnknownDistanceUnitsException() : base() {}
    }
}
