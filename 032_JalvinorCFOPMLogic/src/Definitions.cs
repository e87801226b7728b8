/*
 * Enumerations shared by the meter logic: command codes, wavelength and power units, modulation
 * kinds and meter types. All are int-backed with implicit values counting from zero in declared
 * order, so inserting or reordering members shifts the numbers of every member after them.
 */
namespace Jalvinor.CF.OPM.Logic
{
    public enum OPMCommands : int
    {
        RequestIdentity,
        RequestSN,
        SetSerialNumber,
        SetMeterType,
        SetDetectorType,
        SetLimits,
        SetLowLimit,
        RequestLowLimit,
        SetHighLimit,
        RequestHighLimit,
        SetOpcommLimit,
        RequestOpcommLimit,
        InsertWavelength,
        DeleteWave,
        DeleteAllWaves,
        ClearLCD,
        SetLCD,
        RequestA2D,
        SetNullOffsets,
        RequestNullOffsets,
        Calibrate,
        RequestCal,
        RequestRead,
        SetGain,
        RequestGain,
        AutoGain,
        RequestMeasurement,
        RequestWavelength,
        RequestWavelengthCount,
        RequestLiveData,
        StopLiveData,
        RequestReport,
        IncrementWavelength,
        ChangeWavelength,
        Nak,
        Ack
    }

    public enum WavelengthUnits : int
    {
        nm
    }

    /// <summary>
    /// COPMTest.UpdateTest keeps several wavelengths at once only for WaveID; CW and Tone keep one.
    /// </summary>
    public enum ModulationType : int
    {
        CW,
        WaveID,
        Tone
    }

    public enum OPMUnits : int
    {
        dB,
        dBm,
        W
    }

    public enum EnumOpmType : int
    {
        Scpi1,
        Digital1
    }
}
