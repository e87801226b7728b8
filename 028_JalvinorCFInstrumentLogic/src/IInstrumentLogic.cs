namespace Jalvinor.CF.Instrument.Logic
{
	using System;
	using System.Collections.Generic;
	using Jalvinor.CF.Hardware;

	/// <summary>
	/// Interface for all instruments
	/// </summary>
	public interface IInstrument
	{
        string Key { get; set; }
    }

    /// <summary>
    /// Interface for all instrument logic classes
    /// </summary>
    public interface IInstrumentLogic : IInstrument
    {
        /// <summary>
        /// the directory to store the results in (current/selected job folder)
        /// </summary>
        Jalvinor.CF.Settings.LocationSettings ResultsSettings { get; }

        List<int> FiberNumbers { get; }
        void Shutdown();
        string InstrType { get; }	
        bool IsTesting { get; }
        bool IsClosing { get; }
        string Version { get; set; }
        string SerialNumber { get; set; }

        PowerManager Power { get; }
    }
}
