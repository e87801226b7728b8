/*
 * Declares the script-command contract, the modes and test states an instrument moves through, and
 * the interfaces that an instrument and its logic expose.
 */
using System;
using System.Collections.Generic;
using Jalvinor.CF.Settings;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.Instrument.Logic
{
  public interface IScriptable
  {
    #region Methods (3) 

      // Public Methods (3) 

    /// <summary>
    /// Indicates whether or not this object can perform a given command.
    /// </summary>
    /// <param name="Command"></param>
    /// <returns></returns>
    bool ParseCommand(JalvinorScriptCommand Command);
    /// <summary>
    /// The verbose variant also receives a display form, typed as a plain object.
    /// </summary>
    bool ParseCommandVerbose(JalvinorScriptCommand Command, object DisplayForm);
    bool HasCommand(JalvinorScriptCommand Command);
    #endregion Methods 
  }

	#region Enumerations

	/// <summary>
	/// Indicates the current dspid reading mode.
	/// </summary>
  public enum OLSOperatingModes
  {
    /// <summary>
    /// OLS is off.
    /// </summary>
    Off = 0,
    /// <summary>
    /// OLS is set to output the test wavelength CW
    /// </summary>
    CW = 1,
    /// <summary>
    /// OLS is set for tone reading.
    /// </summary>
    Tone = 2,
    /// <summary>
    /// OLS is set for serial communication.
    /// </summary>
    SerialComm = 3,
    /// <summary>
    /// OLS is set so send only the wavelength that this test is going to run.
    /// </summary>
    WaveID = 4,
  }

  /// <summary>
  /// Enumeration of the possible states for an instrument in a test cycle.
  /// </summary>
  public enum TestStatusTypes
  {
    /// <summary>
    /// The instrument is idle.
    /// </summary>
    Idle,
    /// <summary>
    /// The instrument is preparing to begin a test.
    /// </summary>
    StartingTest,
    /// <summary>
    /// The instrument is preparing to take data.
    /// </summary>
    Setup,
    /// <summary>
    /// The instrument is testing.
    /// </summary>
    Testing,
    /// <summary>
    /// The instrument is preparing to stop a test.
    /// </summary>
    StoppingTest,
    /// <summary>
    /// The instrument has stopped but is still setup.
    /// </summary>
    Stopped,
    /// <summary>
    /// The instrument has stopped and is shutting down.
    /// </summary>
    Done,
  }

  /// <summary>
  /// Values are fixed explicitly from zero, so Idle is also the default of a new field of this
  /// type.
  /// </summary>
  public enum UnitModes
  {
    Idle = 0,
    Main = 1,
    Remote = 2,
  }

  /// <summary>
  /// Idle is 0 here as well, so it is the default value of this type.
  /// </summary>
  public enum ATMainMode
  {
    Idle = 0,
    AutoTest = 1,
    OPM = 2,
    OLS = 3,
  }

	#endregion Enumerations

  #region Interfaces
  /// <summary>
  /// No explicit values are given, so File is 0 and therefore the default, and Test is 1.
  /// </summary>
  public enum DataAcquisitionStates
  {
    File,
    Test
  }

  /// <summary>
  /// The smallest instrument contract: a Key string that can be read and written.
  /// </summary>
  public interface IInstrument
  {
    string Key
    {
      get;
      set;
    }
  }

#pragma warning disable 67
  /// <summary>
  /// Warning 67, for an event that is never used, is turned off around this interface. It extends
  /// IInstrument with initialisation state, settings, identity, version and calibration checks, and
  /// jobs for file and test acquisition.
  /// </summary>
  public interface IInstrumentLogic : IInstrument
  {
    event EventHandler<IsLaserOnEventArgs> LaserOnChanged;

    bool IsInitialized
    {
      get;
      set;
    }

    LocationSettings ResultsSettings { get;}

    IndexedSettingBase<StringEnumTestData, FiberTypes, int> TestPortSetting { get; }

    List<int> FiberNumbers { get; }

    void Shutdown();

    string InstrType { get; }
    bool IsTesting { get; }
    bool IsClosing { get; }
    bool IsLaserOn { get; }

    string Model { get; }
    CModelInfo ModelInfo { get; set; }
    VersionInfo VersionInfo { get; }
    Version MinimumVersion { get; set; }
    bool IsVersionValid { get; }

    string SerialNumber { get; set; }

    /// <summary>
    /// IsCalDateValid and IsVersionValid are read-only, while the values they concern can be set.
    /// </summary>
    DateTime CalibrationDate { get; set; }
    bool IsCalDateValid { get; }

    /// <summary>
    /// Each job property can be set on its own, and nothing in the interface ties CurJob to the
    /// other two.
    /// </summary>
    DataAcquisitionStates AcquisitionState { get; set; }
    JobClass FileJob { get; set; }
    JobClass TestJob { get; set; }
    JobClass CurJob { get; set; }
    bool RetestInProgress { get;  set; }

    int FindFiberNumber(int value);
  }
#pragma warning restore 67
  #endregion Interfaces
}
