/*
 * An exception that carries, along with its message, the instrument that could not be used,
 * readable through the Instrument field.
 */
using System;

namespace Jalvinor.CF.Instrument.Logic
{
	public class InstrumentUnavailableException : System.ApplicationException
	{
		public readonly IInstrument Instrument;

    public InstrumentUnavailableException(string message, IInstrument instrument)
      : base(message)
    {
      Instrument = instrument;
    }
	}
}
