/*
 * Defines the contract between the GUI and the tester's device logic, along with fixed message id
 * numbers and two delegate types. Setup runs through Init, which takes a serial port, baud rate
 * and settings path, and through TargetInit, which must come before the other calls. The GUI then
 * sets SaveIsValid and starts a run with RunAutotest and an ATTestingStates value. Progress
 * returns through events: ConnectionStatusChanged, TestingStatusChanged, TextMsgReceived,
 * TimerStatusElapsed, and TestDone with the finished Data_AT_TestData. Errors arrive as
 * ExceptionEventArgs, split into critical and non-critical events.
 */
using System;

using Jalvinor.CF.Instrument.Logic;
using Jalvinor.CF.TestData;

namespace Jalvinor.CF.AutoTest.Logic
{
    #region Enumerations

    /// <summary>Channel description</summary>
    public enum enumMessageIds
    {
        /// <summary>Connection timing report from main unit</summary>
        ConnectionTimingReportFromMain   = 3028,
        /// <summary>Connection timing report from remotemain unit</summary>
        ConnectionTimingReportFromRemote = 3032,
        /// <summary>TestID, report from main</summary>
        TestTimingReportFromMain         = 3029,
        /// <summary>TestID, report from main</summary>
        TestTimingReportFromRemote       = 3030,
        /// <summary>Location, report from main</summary>
        MainLocation                     = 3035,
        /// <summary>Operator, report from main</summary>
        MainOperator                     = 3036,
        /// <summary>Location, report from remote</summary>
        RemoteLocation                   = 3037,
        /// <summary>Operator, report from remote</summary>
        RemoteOperator                   = 3038,
        /// <summary>JobID, report from main</summary>
        JobID                            = 3039,
        /// <summary>Rule, report from main</summary>
        Rule                             = 3040,
        /// <summary>CableId, report from main</summary>
        CableId                          = 3005,
        /// <summary>Text message, report from both</summary>
        TextMessage                      = 3008,
    }

    #endregion

    #region Delegates

    /// <summary>
    /// AT device asynchronously sent us a plain string in a string event.
    /// Catch this and display it dring testing.
    /// </summary>
    /// <param name="sender">instance of the AT device logic</param>
    /// <param name="text_message">a plain string sent from the hardware</param>
    public delegate void AtTextMsgReceivedEventHandler(object sender, string text_message);

    /// <summary>Once a test is done, we receive a dataready event</summary>
    /// <param name="sender">instance of the AT device logic</param>
    /// <param name="test_data">the test data returned</param>
    public delegate void TestDataEventHandler(object sender, Jalvinor.CF.AutoTest.Logic.Data_AT_TestData test_data);

    #endregion

    /// <summary>
    /// Defines the interface for AuoTest operation.
    /// This interface is contstructed using and implementing a newer Digital device.
    /// </summary>
    public interface IATLogic
    {
        /// <summary>
        /// An error happened that needs the application to close.
        /// args.error has the exception object that was generated.
        /// </summary>
        event EventHandler<ExceptionEventArgs> CriticalError;

        /// <summary>
        /// Non critical error happend in the device.
        /// args.error has the exception object that was generated.
        /// This error can be reported to the user, but is non critical.
        /// </summary>
        event EventHandler<ExceptionEventArgs> NonCriticalError;

        /// <summary>
        /// Test has completed. Linst details.
        /// </summary>
        event TestDataEventHandler TestDone;

        /// <summary>
        /// Special results. Something that did not fit any of the other
        /// event types was returned from the firmware on the AT device.
        /// args.error has the string that was sent from the firmware.
        /// </summary>
        event EventHandler<StringEventArgs> TextMsgReceived;

        /// <summary>
        /// Hardware provides us some information to update status/progress bar
        /// or other status indicator so GUI may update this indicator.
        /// The endEvent (or type StringEventArgs, field is 'args.TheString')
        /// has a value that describes the testing state of the AT hardware, in the
        /// form of one of the values described in the enum
        /// <see cref="ATHardwareStateEventArgs.hwState">ATHardwareStates.</see>
        /// The AT device may or may not be actively connected during the time
        /// testing is in progress - also, the hardware may send some special
        /// detailed error imformation that can be displayed or post processed.
        /// The class
        /// <see cref="ATTestingStatusEventArgs">ATHardwareStateEventArgs.</see>
        /// includes detail test status, quis.
        /// </summary>
        event EventHandler<StringEventArgs> TimerStatusElapsed;

        /// <summary>
        /// Hardware provides us some information to update status/progress bar
        /// or other status indicator so GUI may update this indicator.
        /// The endEvent field 'con_status' has a value that describes
        /// the connection status of the AT hardware, in the form of one of the
        /// values described in the enum
        /// <see cref="ATFirmwareLinkStates">ATFirmwareLinkStates.</see>
        /// </summary>
        event EventHandler<ATConnectionStatusEventArgs> ConnectionStatusChanged;

        /// <summary>
        /// Hardware provides us some information to update status/progress bar
        /// or other status indicator so GUI may update this indicator.
        /// The endEvent field 'test_status' has a value that describes
        /// the testing status of the AT hardware, in the form of one of the
        /// values described in the enum
        /// <see cref="ATFirmwareTestingStates">ATFirmwareTestingStates.</see>
        /// </summary>
        event EventHandler<ATTestingStatusEventArgs> TestingStatusChanged;

        /// <summary>Turns off polling for 'things to do' during device popup screens.</summary>
        bool Active
        {
            get;
            set;
        }

        /// <summary>
        /// Send this AT device what main/remote/idle state to present.
        /// </summary>
        UnitModes MainOrRemoteOrIdle
        {
            // Settable through the interface, so a caller can switch the unit's mode while the
            // logic is running.
            get;
            set;
        }

        /// <summary>The serial number of this at hardware, set from stored property file,
        /// only in main mode can it be set.</summary>
        string SerialNumber
        {
            // Readable and writable here, unlike SerialNumberFromMainUnit and
            // SerialNumberFromRemoteUnit, which are read-only.
            get;
            set;
        }


        /// <summary>
        /// Read-only. The same ATFirmwareLinkStates values also reach subscribers through
        /// ConnectionStatusChanged, so a caller can either poll this or react to the event.
        /// </summary>
        ATFirmwareLinkStates LinkStatus
        {
            get;
        }


        /// <summary>
        /// Read-only. The ATFirmwareTestingStates members list the firmware test phases from Start,
        /// through the loss and length steps, to Done or Error. TestingStatusChanged reports the
        /// same kind of value together with a test error.
        /// </summary>
        ATFirmwareTestingStates TestStatus
        {
            get;
        }


        /// <summary>
        /// False would mean hardware has not been sent our factory settings from main.
        /// True would mean the AT hardware is in incorrect state, or has sent us
        /// factory specific properties.
        /// </summary>
        bool FactorySettingsLoaded
        {
            // Read-only, so only the implementation decides when factory settings count as loaded.
            get;
        }


        /// <summary>This should be called before calling any other MainControls methods.</summary>
        void TargetInit();


        /// <summary>
        /// Safe to call during the connected - or loopback-connected
        /// states.
        /// </summary>
        /// <param name="whatToTest">What to test.</param>
        void RunAutotest(ATTestingStates whatToTest);


        /// <summary>
        /// This is set BY the UI class. Usually done before RunAutotest is called.
        /// </summary>
        bool SaveIsValid
        {
            // Writable so the UI can set it ahead of a run. RunAutotest takes only the test
            // target, so within this interface this flag is how that choice is passed in.
            get;
            set;
        }


        /// <summary>Active certification file setup on local/remote autotest hardware.</summary>
        Set_AT_Setup CurrentSetup
        {
            // Read-only: callers receive the Set_AT_Setup object but cannot replace it through the
            // interface.
            get;
        }

        /// <summary>Better make sure RunAutoTest is done before attempting to use data.</summary>
        Data_AT_TestData CurrentTestData
        {
            // Returns a Data_AT_TestData holding the date, loopback flag, context and both fibers'
            // results. TestDone also delivers a Data_AT_TestData to its handlers.
            get;
        }


        /// <summary>
        /// Since we do need a abstract reference to the device interface for GUI
        /// reporting purposes only, we keep this function to allow the GUI to
        /// init the device interface.
        /// </summary>
        /// <param name="port_name">Which serial port for RS-422 comm.</param>
        /// <param name="baud_rate">Serial port data rate.</param>
        /// <param name="path_to_files">Full path to the directory for 'factory' properties.</param>
        void Init(string port_name, int baud_rate, string path_to_files);


        /// <summary>
        /// Retrieve the serial number of the main unit from the remote unit.
        /// </summary>
        string SerialNumberFromMainUnit
        {
            // Both cross-unit serial numbers are read-only, unlike SerialNumber, so callers can
            // only read what the other unit reported.
            get;
        }


        /// <summary>
        /// Retrieve the serial number of the remote unit from the main unit.
        /// </summary>
        string SerialNumberFromRemoteUnit
        {
            get;
        }


        /// <summary>Get the reference fiber info from the certification file.</summary>
        Set_AT_Reference ReferenceInfo
        {
            // Read-only. RefForCurrentFiberType below gives the entry that corresponds to the
            // fiber type being tested.
            get;
        }


        /// <summary>Get the reference fiber data that corresponds to the type of fiber tested.</summary>
        Set_AT_Ref_1Type RefForCurrentFiberType
        {
            get;
        }


        /// <summary>This is actually the GUI / ApplicationInterface uses this to determine what
        /// test items to display on the screen.</summary>
        FiberTypes LsFiberType
        {
            // Unlike the reference properties above it, this one is settable through the
            // interface.
            get;
            set;
        }
    } // interface
} // namespace
