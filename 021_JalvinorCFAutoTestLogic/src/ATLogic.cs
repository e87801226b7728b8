/*
 * Drives one end of the two-unit test link from a one-shot System.Threading.Timer: each tick reads
 * a firmware status report, syncs the shared context, derives a hardware state and then runs the
 * role's link handler, LinkToRemote on the main and LinkToMain on the remote. The main pushes job,
 * location, operator, cable and rule values as connecting messages, and the remote applies each
 * one and answers with an OK reply; version messages carry model and version info, and user
 * messages carry free text. PausePolling is the shared flag that foreground calls such as time
 * reports, test starts and mode changes set, so that the tick skips its work while they use the
 * connection. Text only leaves inside a tick, because SendTextMessage requires
 * mbTimerEventIsProcessing. Active and TargetInit start the polling, and RunAutotest,
 * DetermineHardwareState and ReadTestResults carry a test from start to stored results.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using Jalvinor.CF.DigitalProtocol;
using Jalvinor;
using Jalvinor.CF;
using Jalvinor.CF.Util;
using Jalvinor.CF.TestData;
using Jalvinor.CF.Settings;
using Jalvinor.CF.IO;
using Jalvinor.CF.Instrument.Logic;
using Jalvinor.CF.IO.OPM.Fbx;

namespace Jalvinor.CF.AutoTest.Logic
{
    /// <summary>
    /// AT_Logic handles all actions between the user and the firmware.
    /// </summary>
    public class ATLogic : ATBase
    {
        #region Data

        #region static Data

        /// <summary>
        /// Prefix of protocol text messages; GetMessageReplyOK expects it right after one leading
        /// character, and ProcessIncomingTextMessage looks for it before KeyUserMessage.
        /// </summary>
        public const string STR_MAIN_PREAMBLE = "@%*";
        /// <summary>
        /// Preamble of reply messages; its length of 5 characters also reduces the room for version
        /// chunks in CreateVersionMessage.
        /// </summary>
        public const string STR_OK = "@%*OK";

        // Time in ms to update timer
        public const int UPDATE_RATE_NORMAL = 300;
        /// <summary>
        /// Used while the link is detected; ProcessUpdateReport chooses between the two rates only
        /// when the hardware state changes.
        /// </summary>
        public const int UPDATE_RATE_FAST = 150;

        public const int TIMEOUT_TIME = 1500;
        /// <summary>
        /// Character budget that CreateVersionMessage sizes its chunks against.
        /// </summary>
        private static int MaxMessageLength= 60;


        /// <summary>
        /// Separates the elements of a version message, for example the ':' before each MI or VI
        /// element.
        /// </summary>
        private static char[] KeyMessageCmdDelimeter = new char[] { ':' };
        /// <summary>
        /// Separates the fields inside one element, as in key;instrument;type;version.
        /// </summary>
        private static char[] KeyMessageValDelimeter = new char[] { ';' };
        /// <summary>
        /// Element keys: MI carries the model type and VI one version entry; ParseVersionMessage
        /// tests MI first, so an element id containing both is read as model info.
        /// </summary>
        private static string KeyModelInfo = "MI";
        private static string KeyVersionInfo = "VI";
        #endregion

        #region fields (non static)

        // Controls polling of report.
        private volatile bool mbPausePolling = false;

        // Event handling varialbles
        private volatile bool mbTimerEventIsProcessing;

        /// <summary>
        /// Counts polls in which DetermineHardwareState waits on the other unit; most progress
        /// resets it to zero, and going past mnMaxNumberOfRetries forces searching or an error.
        /// </summary>
        protected int mnCurNumberOfRetries = 0;
        protected int mnMaxNumberOfRetries = 30;

        /// <summary>
        /// Counts ticks skipped while PausePolling is set; past 500 skips outside a test the pause
        /// is lifted, so polling resumes even if the flag stays set.
        /// </summary>
        uint mSkipItCounter;

        /// <summary>
        /// Last general error text read from the firmware during update processing;
        /// GetTestErrorDebugMsg shows it and RunAutotest clears it when a test starts.
        /// </summary>
        private string msGeneralErrorMsg = string.Empty;

        /// <summary>
        /// Constructs a connection for autotest and passes it to the context object.
        /// </summary>
        private Connection_AutoTest m_con_at = null;

        /// <summary>
        /// Constructs a serial connection using a digital connection to an embedded target.
        /// </summary>
        private Con_Digital mCon = null;

        /// <summary>
        /// Due time of the next tick and the wait in ReadAndProcessTextMessage;
        /// ResetConnectingState sets it back to UPDATE_RATE_NORMAL.
        /// </summary>
        private int mStatusTimerInterval;
        #endregion

        // Event handling methods
        #region Threading stuff
        /// <summary>
        /// Timer to update text messages between main and remote.
        /// </summary>
        System.Threading.Timer mtmrStatus = null;


        #endregion

        #endregion

        #region Construction
        /// <summary>
        /// Only stores the digital connection; the autotest connection is built later by
        /// ConnectionToAT or Active, and IsInitialized stays false until TargetInit completes.
        /// </summary>
        public ATLogic(Con_Digital con_dig, LocationSettings resLocations) :
            base(resLocations)
        {
            mCon = con_dig;
            IsInitialized = false;
        }
        #endregion


        #region Properties

        #region ConnectionTime



        /// <summary>
        /// Pauses polling so the timer tick cannot use the connection during the query; an error is
        /// reported as non-critical and gives null, and finally always resumes polling.
        /// </summary>
        public Data_AT_TimeConnection ConnectionTimeForMain
        {
            get
            {
                try
                {
                    PausePolling = true;
                    Data_AT_TimeConnection rVal = ConnectionToAT.GetConnectionTimeReport(ProtoDefs.IdField.AutoTest.FLD_AT_TIME_CONNECTION);
                    return rVal;
                }
                catch (Exception e)
                {
                    OnNonCriticalError(e);
                    return null;
                }
                finally
                {
                    PausePolling = false;
                }
            }
        }

        /// <summary>
        /// Returns an empty report without querying in loopback or when the startup mode value is
        /// 2; otherwise it works like ConnectionTimeForMain but goes through m_con_at, which must
        /// already exist.
        /// </summary>
        public Data_AT_TimeConnection ConnectionTimeForRemote
        {
            get
            {
                try
                {
                    if (IsLoopBack || mSStartup.MainOrRemoteOrIdle == 2)
                    {
                        return new Data_AT_TimeConnection();
                    }
                    PausePolling = true;
                    return m_con_at.GetConnectionTimeReport(ProtoDefs.IdField.AutoTest.FLD_AT_TIME_CONN_REMOTE);
                }
                catch (Exception e)
                {
                    OnNonCriticalError(e);
                    return null;
                }
                finally
                {
                    PausePolling = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Creates the autotest connection on first use from the stored digital connection and
        /// setup path; later reads return the same instance.
        /// </summary>
        public Connection_AutoTest ConnectionToAT
        {
            get
            {
                if (m_con_at == null)
                {
                    m_con_at = new Connection_AutoTest(mCon, msPathToSetupFiles);
                }
                return m_con_at;
            }
        }

        /// <summary>
        /// Reads from the cached status report, so the text is only as fresh as the last tick.
        /// </summary>
        public string TestErrorCodeString
        {
            get
            {
                return mLastUpdateReport.ErrorCodeString;
            }

        }

        /// <summary>
        /// Any exception is swallowed and empty text is returned; polling is paused only for the
        /// duration of the read.
        /// </summary>
        public string LastErrorString
        {
            get
            {
                string rVal=string.Empty;
                try
                {
                        PausePolling = true;
                        rVal = m_con_at.LastErrorString;

                }
                catch
                {
                }

                finally
                {
                   PausePolling = false;
                }
                return rVal;
            }
        }

        #region TestTime

        /// <summary>
        /// Same pattern as the connection-time getters: pause polling, query, give null on an
        /// error, and resume polling in finally.
        /// </summary>
        public Data_AT_TimeTest TestTimeForMain
        {
            get
            {
                try
                { 
                    PausePolling = true;
                    return m_con_at.GetTestTimeReport(ProtoDefs.IdField.AutoTest.FLD_AT_TIME_TEST); 
                }
                catch (Exception e) 
                {
                    OnNonCriticalError(e);
                    return null; 
                }
                finally
                {
                    PausePolling = false;
                }
            }
        }

        /// <summary>
        /// Gives an empty report in loopback or at startup mode value 2, as ConnectionTimeForRemote
        /// does.
        /// </summary>
        public Data_AT_TimeTest TestTimeForRemote
        {
            get
            {
                try
                {
                    if (IsLoopBack || mSStartup.MainOrRemoteOrIdle == 2)
                    {
                        return new Data_AT_TimeTest();
                    }
                    PausePolling = true;
                    return m_con_at.GetTestTimeReport(ProtoDefs.IdField.AutoTest.FLD_AT_TIME_TEST_REMOTE); 
                }
                catch (Exception e)
                {
                    OnNonCriticalError(e); 
                    return null;
                }
                finally
                {
                    PausePolling = false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Scales the success-rate fractions to percent with two decimals, at least four characters
        /// wide: 0.975 shows as 97.50. INT comes from the local connection statistics and RMT from
        /// the autotest connection's remote figure.
        /// </summary>
        public string StatsReport
        {
            get
            {
                string rVal = string.Format(
                    "INT: {0,4:0.00}%  RMT: {1,4:0.00}% ",
                    m_con_at.ConDig.Con.Stats.AllSuccessRate * 100,
                    m_con_at.StatsRemoteSuccessRate * 100
                );
                return rVal;
            }
        }

        /// <summary>
        /// Sending is allowed only when the unit has a role, no test is running, the transmitter is
        /// free, the link is neither idle nor searching, and no received message is waiting to be
        /// read; every check uses the last cached report.
        /// </summary>
        public bool ClearToSend
        {
            get
            {
                if (MainOrRemoteOrIdle == UnitModes.Idle)
                {
                    return false;
                }
                if (mLastUpdateReport.IsTesting)
                {
                    return false;
                }
                if (mLastUpdateReport.MessageTxBusy)
                {
                    return false;
                }
                if (mLastUpdateReport.IsLinkIdle || mLastUpdateReport.IsSearching)
                {
                    return false;
                }
                if (mLastUpdateReport.MessageReady)
                {
                    return false;
                }
                return true;
            }
        }


        public string LengthFpgaVersion
        {
            get
            {
                return m_con_at.LengthFpgaVersion.ToString();
            }
        }


        /// <summary>
        /// Foreground calls set this around connection use; timer_status_Elapsed skips a tick while
        /// it is true.
        /// </summary>
        private bool PausePolling
        {
            get { return mbPausePolling; }
            set { mbPausePolling = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Picks the target result set and returns it to defaults: the reference for the current
        /// fiber type, Fiber1, or Fiber2 for any other state.
        /// </summary>
        private void InitResults(ATTestingStates which)
        {
            Data_AT_TestResults results;

            if (which == ATTestingStates.Reference)
            {
                results = RefForCurrentFiberType.TestData;
            }
            else if (which == ATTestingStates.Fiber1)
            {
                results = mCurrentTestData.Fiber1;
            }
            else
            {
                results = mCurrentTestData.Fiber2;
            }
            results.SetDefault();
        }

        /// <summary>
        /// Fetches the finished results from the device. A reference test fills the reference entry
        /// for the current fiber type, stamps the remote serial, time, port type (0 for single
        /// mode, 1 otherwise), method and fiber type, and marks it valid. A fiber test stores the
        /// results in Fiber1 while fiber 1 runs or ends and in Fiber2 otherwise, then runs
        /// ProcessTestData. OnTestDone fires with the current test data in both cases.
        /// </summary>
        private void ReadTestResults()
        {
            Data_AT_TestResults results = m_con_at.GetTestData();
            if (IsTestReference)
            {
                Set_AT_Ref_1Type rt = RefForCurrentFiberType;
                rt.RemoteSerialNumber = msRemoteSerialNumber;
                rt.TestData = results;
                rt.DateOfTest = DateTime.Now;
                rt.ReferenceIsOk = true;
                rt.TestPortType = LsFiberType == FiberTypes.Singlemode ? (byte)0 : (byte)1;
                rt.TestMethod = TestMethodsSetting.Value;
                rt.SpecificFiberType = FiberTypeActualSetting.RawValue;
            }
            else
            {
                if (IsTestFiber1 || IsTestFiber1Ending)
                {
                    mCurrentTestData.Fiber1 = results;
                }
                else
                {
                    mCurrentTestData.Fiber2 = results;
                }
                mCurrentTestData.DateOfTest = DateTime.Now;
                ProcessTestData();
            }
            OnTestDone(mCurrentTestData);
        }

        #region Connecting using the Jalvinor Protocol

        /// <summary>
        /// Matches a main-preamble message with the given id and answers it with an OK reply of the
        /// same id and an empty body.
        /// </summary>
        private bool GetMessageReplyOK(enumMessageIds readMsgID, string input, out string message)
        {
            return GetMessageAndReply(STR_MAIN_PREAMBLE, readMsgID, input, out message, STR_OK, readMsgID, string.Empty);
        }

        /// <summary>
        /// Accepts the input only when readPreamble plus the numeric id starts at index 1, that is
        /// after exactly one leading character. If the id were 7, the start is '@%*7', so
        /// '&gt;@%*7Hall' yields 'Hall'. The reply goes out with a '&gt;' prefix only when
        /// sendPreamble is not empty, and message is empty whenever the method returns false.
        /// </summary>
        private bool GetMessageAndReply(string readPreamble, enumMessageIds readMsgID, string input, out string message, string sendPreamble, enumMessageIds sendMsgID, string output)
        {
            message = string.Empty;
            string goodMessageStart = readPreamble + (ushort)readMsgID;
            int index = input.IndexOf(goodMessageStart);
            if (index != 1) return false;
            message = input.Substring(1 + goodMessageStart.Length);
            if (sendPreamble.Length > 0)
            {
                SendTextMessage( ">" + sendPreamble + (ushort)sendMsgID + output );
            }
            return true;
        }

        /// <summary>
        /// Stores the new link status in the cached report and notifies listeners. Repeating the
        /// current status does nothing; this early return also ends the recursion that occurs when
        /// a lost detection calls ResetConnectingState, because that method calls back here with
        /// Searching.
        /// </summary>
        private void SetConnectionStatus(ATFirmwareLinkStates status)
        {
            byte linkByte = (byte) status;
            if (linkByte == mLastUpdateReport.LinkStatus)
            {
                return;
            }
            mLastUpdateReport.LinkStatus = linkByte;
            if (! mLastUpdateReport.IsDetected)
            {
                ResetConnectingState();
                mLastUpdateReport.LinkStatus = linkByte;
            }
            OnConnectionStatus(status);
        }
 
        /// <summary>
        /// Reply-polling callback for SendAndWaitForReply: waits one poll interval, refreshes the
        /// status report if the port is open, then handles any received message.
        /// </summary>
        private bool ReadAndProcessTextMessage(out string msg)
        {
            Thread.Sleep(mStatusTimerInterval);
            if (m_con_at.ConDig.IsOpen)
            {
                m_con_at.GetStatusReport(ref mLastUpdateReport);
            }
            return ProcessIncomingTextMessage(out msg);
        }

        /// <summary>
        /// Consumes a waiting message and clears MessageReady and MessageTxBusy in the cached
        /// report. Text containing STR_OK followed by 'KVM' goes to ParseVersionMessage; user
        /// messages in reply or plain form go to ProcessUserMessage and reset the retry count. Any
        /// other text comes back in msg with false, so the caller can match it itself. Exceptions
        /// are logged and give false.
        /// </summary>
        private bool ProcessIncomingTextMessage(out string msg)
        {
            msg = string.Empty;
            try
            {
                if (mLastUpdateReport.MessageReady)
                {
                    msg = m_con_at.TextMessage;
                    mLastUpdateReport.MessageReady = false;
                    mLastUpdateReport.MessageTxBusy = false;
                }
                if (msg == string.Empty)
                {
                    return false;
                }
                Debug.WriteLine("Reading Message" + msg + "\n");
                bool gotVersionMessage = msg.IndexOf(STR_OK + "KVM")>=0;
                if (gotVersionMessage)
                {
                    ParseVersionMessage(msg);
                    return true;
                }

                bool gotReplyMessage = msg.IndexOf(STR_OK+KeyUserMessage) >= 0;
                bool gotMinimalMessage = msg.IndexOf(STR_MAIN_PREAMBLE+KeyUserMessage)>=0;
                if (msg.Length > 1)
                {
                    if (gotReplyMessage  || gotMinimalMessage)
                    {

                        ProcessUserMessage(msg, false);
                        mnCurNumberOfRetries = 0;
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionLogger.AddToDefLog(e);
            }
            return false;
        }

        /// <summary>
        /// Fills connecting-message values from the result settings, then sends. The location
        /// follows the direction: with A the main location is Loc1 and the remote location is Loc2,
        /// and with B they are swapped. SentIt records whether SendTextMessage accepted the text,
        /// which it refuses outside a timer tick.
        /// </summary>
        private void SendJalvinorMessage(CJalvinorMessage jalvinorMsg)
        {
            ConnectingMessage conMsg = jalvinorMsg as ConnectingMessage;
            if (conMsg != null)
            {
                conMsg.Value = string.Empty;
                if (conMsg.Id == enumMessageIds.MainLocation)
                {
                    if (ResultsSettings.Direction == TestDirections.AToZ)
                    {
                        conMsg.Value = ResultsSettings.Loc1;
                    }
                    else
                    {
                        conMsg.Value = ResultsSettings.Loc2;
                    }
                }
                else if (conMsg.Id == enumMessageIds.MainOperator)
                {
                    conMsg.Value = ResultsSettings.OperatorSetting.Value;
                }
                else if (conMsg.Id == enumMessageIds.RemoteLocation)
                {
                    if (ResultsSettings.Direction == TestDirections.ZToA)
                    {
                        conMsg.Value = ResultsSettings.Loc1;
                    }
                    else
                    {
                        conMsg.Value = ResultsSettings.Loc2;
                    }
                }
                else if (conMsg.Id == enumMessageIds.RemoteOperator)
                {
                    conMsg.Value = ResultsSettings.OperatorSetting2.Value;
                }
                else if (conMsg.Id == enumMessageIds.JobID)
                {
                    conMsg.Value = ResultsSettings.Job;
                }
                else if (conMsg.Id == enumMessageIds.CableId)
                {
                    conMsg.Value = ResultsSettings.CableID;
                }
                else if (conMsg.Id == enumMessageIds.Rule)
                {
                    conMsg.Value = SelectedCablingOrUserRuleName;
                }
                else
                {
                    conMsg.Value = string.Empty;
                }
            }
            jalvinorMsg.SentIt = SendTextMessage(jalvinorMsg.FullMessage);
        }

        private void SendConnectingMessage(ConnectingMessage conMsg)
        {
            SendJalvinorMessage(conMsg);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// With sendIt set, the text goes out through SendAndWaitForReply, which polls with
        /// ReadAndProcessTextMessage. Otherwise msg must contain KeyUserMessage after position 0;
        /// it is then parsed, answered when Reply is still set, and any non-empty content is raised
        /// through OnTextMsgReceived.
        /// </summary>
        private bool ProcessUserMessage(string msg, bool sendIt)
        {
            bool gotUserMessage = msg.IndexOf(KeyUserMessage) > 0;
            if (! sendIt && ! gotUserMessage)
            {
                return false;
            }
            CJalvinorMessage userMsg = mJalvinorMsgs[KeyUserMessage];
            if (sendIt)
            {
                if (userMsg.SendAndWaitForReply(true,
                    msg,
                    ReadAndProcessTextMessage,
                    SendJalvinorMessage)
                    )
                {
                    return true;
                }
                return false;
            }
            // Marks the message as incoming and needing an answer before ProcessMessage parses it.
            userMsg.ReadIt = true;
            userMsg.Reply = true;
            if (userMsg.ProcessMessage(msg))
            {
                mnCurNumberOfRetries = 0;
                if (userMsg.Reply)
                {
                    SendTextMessage(userMsg.FullReply);
                }
                if (userMsg.Value.Length > 0)
                {
                    OnTextMsgReceived(userMsg.Value);
                }
                Debug.WriteLine("Processed User Message" + msg);
                return true;
            }
            Debug.WriteLine("\nCouldn't Process User Message" + msg);
            return false;
        }
        /// <summary>
        /// Only the main subscribes, because ProcessSetttingChanged acts only on the main; the
        /// RemEventHandlers call detaches the handlers it covers before new ones are attached.
        /// </summary>
        public void AddEventHandlers()
        {
            if (!IsMain)
            {
                return;
            }
            RemEventHandlers();
            ResultsSettings.DirectionSettings.SettingChanged += new EventHandler(DirectionSettings_SettingChanged);
            ResultsSettings.DriveSetting.SettingChanged += new EventHandler(DriveSetting_SettingChanged);
            ResultsSettings.FolderSetting.SettingChanged += new EventHandler(FolderSetting_SettingChanged);
            ResultsSettings.JobSetting.SettingChanged += new EventHandler(JobSetting_SettingChanged);
            ResultsSettings.OperatorSetting.SettingChanged += new EventHandler(OperatorSetting_SettingChanged);
            ResultsSettings.OperatorSetting2.SettingChanged += new EventHandler(OperatorSetting2_SettingChanged);

            ResultsSettings.LocationEndOneSetting.SettingChanged += new EventHandler(LocationEndOneSetting_SettingChanged);
            ResultsSettings.LocationEndTwoSetting.SettingChanged += new EventHandler(LocationEndTwoSetting_SettingChanged);
            ResultsSettings.CableIDSetting.SettingChanged += new EventHandler(CableIDSetting_SettingChanged);
            
            TestPortSetting.SettingChanged += new EventHandler(TestPort_SettingChanged);
            mSFiberTypeActual[FiberTypes.Singlemode].SettingChanged +=new EventHandler(FiberType_SettingChanged);
            mSFiberTypeActual[FiberTypes.Multimode].SettingChanged +=new EventHandler(FiberType_SettingChanged);
            TestMethodsSetting.SettingChanged += new EventHandler(TestMethodsSetting_SettingChanged);
            ResultsSettings.FiberNumberSetting.SettingChanged += new EventHandler(FiberNumberSetting_SettingChanged); 
        }

        /// <summary>
        /// Removing with new delegates works because delegates to the same method on the same
        /// instance compare equal; removing one that is not attached does nothing.
        /// </summary>
        public void RemEventHandlers()
        {
            ResultsSettings.DirectionSettings.SettingChanged -= new EventHandler(DirectionSettings_SettingChanged);
            ResultsSettings.DriveSetting.SettingChanged -= new EventHandler(DriveSetting_SettingChanged);
            ResultsSettings.FolderSetting.SettingChanged -= new EventHandler(FolderSetting_SettingChanged);
            ResultsSettings.JobSetting.SettingChanged -= new EventHandler(JobSetting_SettingChanged);
            ResultsSettings.OperatorSetting.SettingChanged -= new EventHandler(OperatorSetting_SettingChanged);
            ResultsSettings.OperatorSetting2.SettingChanged -= new EventHandler(OperatorSetting2_SettingChanged);

            ResultsSettings.LocationEndOneSetting.SettingChanged -= new EventHandler(LocationEndOneSetting_SettingChanged);
            ResultsSettings.LocationEndTwoSetting.SettingChanged -= new EventHandler(LocationEndTwoSetting_SettingChanged);
            ResultsSettings.CableIDSetting.SettingChanged -= new EventHandler(CableIDSetting_SettingChanged);

            TestPortSetting.SettingChanged -= new EventHandler(TestPort_SettingChanged);
            mSFiberTypeActual[FiberTypes.Singlemode].SettingChanged -= new EventHandler(FiberType_SettingChanged);
            mSFiberTypeActual[FiberTypes.Multimode].SettingChanged -= new EventHandler(FiberType_SettingChanged);
            TestMethodsSetting.SettingChanged -= new EventHandler(TestMethodsSetting_SettingChanged);
            ResultsSettings.FiberNumberSetting.SettingChanged -= new EventHandler(FiberNumberSetting_SettingChanged);
        }
        #endregion

        /// <summary>
        /// Remote-side handler run on each tick. After unsolicited messages are handled, version
        /// messages from the main are read once the main is ready, and then the connecting messages
        /// are matched in turn: the value is applied and an OK reply with the same id is sent.
        /// Location values land in Loc1 or Loc2 depending on which end the main occupies. The first
        /// match ends the call.
        /// </summary>
        public void LinkToMain()
        {
            try
            {
                if (! mLastUpdateReport.IsDetected)
                {
                    return;
                }
                string msg = string.Empty;
                
                // Read unsolicited User_Info messages from AT_Main
                if (ProcessIncomingTextMessage(out msg) || msg == string.Empty)
                {
                    return;
                }
                // process set messages from main
                if (mSContext.MainIsReady && ReadSendJalvinorMessages(msg))
                {
                    return;
                }
                string val = string.Empty;
                if (GetMessageReplyOK(enumMessageIds.MainLocation, msg, out val))
                {
                    if (mSContext.MainLocatedAtEnd1)
                    {
                        ResultsSettings.Loc1 = val;
                    }
                    else
                    {
                        ResultsSettings.Loc2 = val;
                    }
                    return;
                }
                if (GetMessageReplyOK(enumMessageIds.MainOperator, msg, out val))
                {
                    ResultsSettings.OperatorSetting.SetSelected(val);
                    return;
                }
                if (GetMessageReplyOK(enumMessageIds.RemoteLocation, msg, out val))
                {
                    if (mSContext.MainLocatedAtEnd1)
                    {
                        ResultsSettings.Loc2 = val;
                    }
                    else
                    {
                        ResultsSettings.Loc1 = val;
                    }
                    return;
                }
                if (GetMessageReplyOK(enumMessageIds.RemoteOperator, msg, out val))
                {
                    ResultsSettings.OperatorSetting2.SetSelected(val);
                    return;
                }
                if (GetMessageReplyOK(enumMessageIds.CableId, msg, out val))
                {
                    ResultsSettings.CableID = val;
                    return;
                }
                if (GetMessageReplyOK(enumMessageIds.JobID, msg, out val))
                {
                    ResultsSettings.Job = val;
                    return;
                }
                if (GetMessageReplyOK(enumMessageIds.Rule, msg, out val))
                {
                    // Rule is the last value handled here. Setting RemoteHasInfoFromMain also
                    // writes the remote context to the device, so when the main next detects this
                    // unit, DetermineHardwareState finds the flag set and skips resetting its
                    // connecting messages.
                    SelectedCablingOrUserRuleName = val;
                    RemoteHasInfoFromMain = true;
                    return;
                }
            }
            catch (Exception e)
            {
                // Any failure drops the link back to searching and forgets the main's serial
                // number, so the next detection starts afresh.
                ExceptionLogger.AddToDefLog(e);
                ResetConnectingState();
                msMainSerialNumber = string.Empty;
            }
        }

        /// <summary>
        /// Collects test, hardware and link state, the error texts, link statistics and the last
        /// general error into one multi-line string for logs.
        /// </summary>
        public string GetTestErrorDebugMsg()
        {
            string debugInfo = "\n"+"AT.TestStatus: " + TestStatus.ToString();
            debugInfo += "\n" + "TestState: " + TestState.ToString();
            debugInfo += "\n" + "HardwareState: " + mHardwareState.ToString();
            debugInfo += "\n" + "TestStatusString: " + TestStatusString;
            debugInfo += "\n" + "TestErrorCodeString: " + TestErrorCodeString;
            debugInfo += "\n" + "LinkStatus: " + LinkStatus.ToString();
            debugInfo += "\n" + "\nFirmware Stats:\n" + StatsReport;
            debugInfo += "\n" + "\nGeneral Info:\n" + msGeneralErrorMsg;
            return debugInfo;
        }

        /// <summary>
        /// Main-side handler run on each tick. Finished results are read first, and a firmware test
        /// error idles the test and logs the state. Connecting messages then go out one at a time:
        /// each tick sends or waits on at most the first one not yet done, in the dictionary's
        /// enumeration order. Once ready, the tick deals only with version and other protocol
        /// messages.
        /// </summary>
        public void LinkToRemote()
        {
            try
            {
                if (mLastUpdateReport.Test_UpdateReady)
                {
                    Debug.WriteLine("State before call ReadTestResults" + TestState.ToString());
                    ReadTestResults();
                    // The flag is cleared only after ReadTestResults returns; an exception leaves
                    // it set, so the next tick tries again.
                    mLastUpdateReport.Test_UpdateReady = false;
                }
                else if (mLastUpdateReport.TestStatus == (byte)ATFirmwareTestingStates.Error)
                {
                    Debug.WriteLine("Error was Detected\nState before:" + TestState.ToString());
                    SetTestState(ATTestingStates.Idle);
                    Debug.WriteLine("State after:" + TestState.ToString());
                    string debugInfo = "ATLogic.LinkToRemote: "+GetTestErrorDebugMsg();
                    Debug.WriteLine(debugInfo+"\n");
                    ExceptionLogger.AddToDefLog(new Exception(debugInfo));
                    // Assigning the mode to itself runs the setter, which sets the link to idle,
                    // writes the mode to the firmware and recomputes the hardware state from a
                    // blank report.
                    MainOrRemoteOrIdle = MainOrRemoteOrIdle;
                    return;
                }

                if (!mLastUpdateReport.IsDetected)
                {
                    return;
                }
                String msg = string.Empty;
                if(ProcessIncomingTextMessage(out msg) )
                {
                    // A consumed message ends the tick once the link is ready, which leaves
                    // sending for a later tick.
                    if (IsReadyState())
                    {
                        return;
                    }
                }
                // When IsReadyState and CheckConnectingMessageState hold and
                // ResetErroredSendMessages finds nothing to reset, only version and other protocol
                // messages are handled; otherwise the loop below sends connecting messages.
                if (IsReadyState()
                    && CheckConnectingMessageState()
                    && ! ConnectingMessage.ResetErroredSendMessages(ConnectingMessages)
                    )
                {
                    if (! CheckVersionMessageState())
                    {
                        CJalvinorMessage.ResetSendItWhenReady(mJalvinorMsgs);
                        ReadSendJalvinorMessages(msg);
                    }
                    return;
                }
                ConnectingMessage.ResetSendItWhenReady(ConnectingMessages);
                Dictionary<enumMessageIds, ConnectingMessage> conMsgs = mConnectingMessages[UnitModes.Main];
                foreach (enumMessageIds msgId in conMsgs.Keys)
                {
                    ConnectingMessage connectingMsg = conMsgs[msgId];
                    if (! connectingMsg.Done)
                    {
                        // Breaks either way, so only one connecting message is in flight per tick;
                        // a successful exchange also resets the retry count.
                        if (! connectingMsg.SendAndWaitForReply(
                            false,
                            msg,
                            ReadAndProcessTextMessage,
                            SendJalvinorMessage)
                            )
                        {
                            break;
                        }
                        mnCurNumberOfRetries = 0;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception drops the link to searching; SetConnectionStatus then also resets
                // the connecting state when no unit is detected.
                SetConnectionStatus(ATFirmwareLinkStates.Searching);
            }
        }

        /// <summary>
        /// Main: offers the first unfinished message other than the user message to
        /// CheckRetryState, then stops, and always returns false. Remote: needs text containing
        /// KeyVersionMessage, offers it to each message until one processes it, sends that
        /// message's reply if wanted, and returns true.
        /// </summary>
        public bool ReadSendJalvinorMessages(string textMsg)
        {
            Dictionary<string, CJalvinorMessage> jalvinorMsgs = mJalvinorMsgs;
            bool didIt = false;
            CJalvinorMessage jalvinorMsg;
            if (IsMain)
            {
                // Send my messages
                foreach (string msgKey in jalvinorMsgs.Keys)
                {
                    jalvinorMsg = jalvinorMsgs[msgKey];
                    if (! jalvinorMsg.Done && jalvinorMsg.Key.IndexOf(KeyUserMessage) < 0)
                    {
                        if (! jalvinorMsg.CheckRetryState(true, SendJalvinorMessage))
                        {
                            break;
                        }
                        break;
                    }
                }
                return didIt;
            }
            else
            {
                // Read main's messages
                bool goodMessage = textMsg.IndexOf(KeyVersionMessage) >= 0;
                if (textMsg == string.Empty || ! goodMessage)
                {
                    return false;
                }
                foreach (string msgKey in jalvinorMsgs.Keys)
                {
                    jalvinorMsg = jalvinorMsgs[msgKey];
                    jalvinorMsg.ReadIt = true;
                    if ( jalvinorMsg.ProcessMessage(textMsg))
                    {
                        mnCurNumberOfRetries = 0;
                        if (jalvinorMsg.Reply)
                        {
                            SendTextMessage(jalvinorMsg.FullReply);
                        }
                        didIt = true;
                    }
                    if (didIt)
                    {
                        break;
                    }
                }
                return didIt;
            }
        }

        /// <summary>
        /// Sets the state, tells listeners at once, then pushes the context to the device on the
        /// main or refreshes it on the remote; errors are logged, not thrown.
        /// </summary>
        public void SetTestState(ATTestingStates testState)
        {
            try
            {
                mTestingState = testState;
                OnTimerStatusElapsed(string.Empty);
                ProcessContextData();
            }
            catch (Exception e)
            {
                string msg = "ATLogic.SetTestState: ";
                ExceptionLogger.AddToDefLog(e, msg,true);
                Debug.WriteLine(msg);
            }
        }

        /// <summary>
        /// Creates the version messages.
        /// A main unit adds one empty entry for each version the linked remote reported;
        /// a remote unit packs its model and version info into messages of limited length.
        /// </summary>
        /// <returns></returns>
        public List<string> CreateVersionMessage()
        {
            List<string> list = new List<string>();

            // With no model name, an empty list is returned in either role.
            if (ModelInfo.ModelName == string.Empty)
            {
                return list;
            }
            if (IsMain)
            {
                // Counting down from RemoteVersionCount repeats the add that many times; with any
                // other link status the list stays empty.
                if (mLastUpdateReport.LinkStatus == (byte)ATFirmwareLinkStates.Connected)
                {
                    for (int i = msRemoteContext.RemoteVersionCount; i-- > 0; )
                    {
                        list.Add(string.Empty);
                    }
                }
                return list;
            }

            // The first chunk starts with ':MI;' and the model type, and each version becomes
            // ':VI;instrument;type;version'.
            StringBuilder sb = new StringBuilder();
            string cmdDelim = KeyMessageCmdDelimeter[0].ToString();
            string valDelim = KeyMessageValDelimeter[0].ToString(); 
            sb.Append(cmdDelim);
            sb.Append(KeyModelInfo);
            sb.Append(valDelim);
            sb.Append(ModelInfo.ModelType.ToString());

            // Room per chunk is 60 - 5 - 1 = 54 characters. A version element joins the current
            // chunk only while the sum stays within 54: a 10-character chunk meeting a
            // 48-character element (58) is closed, and the element starts a new chunk. An element
            // longer than 54 becomes a chunk on its own.
            int maxLen =  MaxMessageLength - STR_OK.Length-1;
            foreach (VersionInfo vi in ModelInfo.Versions.Values)
            {
                StringBuilder sb2 = new StringBuilder();
                sb2.Append(cmdDelim);
                sb2.Append(KeyVersionInfo);
                sb2.Append(valDelim);
                sb2.Append(vi.InstrumentType);
                sb2.Append(valDelim);
                sb2.Append(vi.VersionType.ToString());
                sb2.Append(valDelim);
                sb2.Append(vi.ToString());
                if ((sb2.Length + sb.Length) > maxLen)
                {
                    list.Add(sb.ToString());
                    sb = new StringBuilder();
                }
                sb.Append(sb2.ToString());
            }
            list.Add(sb.ToString());
            return list;
        }

        /// <summary>
        /// Parses every message, even after one succeeds, and returns true if at least one was
        /// accepted.
        /// </summary>
        public bool ParseVersionMessages(List<string> messages)
        {
            bool didIt = false;
            foreach (string textMessage in messages)
            {
                if (ParseVersionMessage(textMessage))
                {
                    didIt = true;
                }
            }
            return didIt;
        }

        /// <summary>
        /// Accepts only text whose first ':' segment contains KeyVersionMessage. That segment with
        /// STR_OK removed names the message to mark done. Each later segment is split on ';': an MI
        /// element sets the model type and name from field 1, and a VI element adds a version built
        /// from field 3 (version), field 2 (type) and field 1 (instrument type), tagged with the
        /// remote serial number. Returns true whenever the header check passes.
        /// </summary>
        public bool ParseVersionMessage(string msg)
        {   // >@%*OK2001:MI;5AT_MM:VI;5;F;2.4.0.0:VI;1;F;1.0.1.109
            string[] splitMsg ;   // version messages must start with key
            
            splitMsg = msg == string.Empty ? null : msg.Split(KeyMessageCmdDelimeter);
            // An empty message counts as length 1, so it fails the check below just like text
            // without any ':'.
            int len = splitMsg==null ? 1 : splitMsg.Length;
            
            if (len <= 1 ||  splitMsg[0].IndexOf(KeyVersionMessage) < 0)
            {
                return false;
            }
            string msgKey = splitMsg[0].Replace(STR_OK, "");
            if (mJalvinorMsgs.ContainsKey(msgKey))
            {
                mJalvinorMsgs[msgKey].Done = true;
            }
            if (CheckVersionMessageState())
            {
                CJalvinorMessage.ResetErroredSendMessages(mJalvinorMsgs);
            }
            Debug.WriteLine("ParseVersionMessage: "+msg);
            for (int i = 1; i < len; i++)
            {
                string me = splitMsg[i];
                string[] messageElements = me.Split(KeyMessageValDelimeter);
                int elecount =  messageElements == null ? 0 : messageElements.Length;
                if ((0 < elecount))
                {
                    string messageID = elecount <= 0 ? string.Empty : messageElements[0];
                    if (messageID == string.Empty)
                        continue;

                    int indexModelInfo = messageID.IndexOf(KeyModelInfo);
                    bool gotModelInfo = indexModelInfo >= 0;
                    bool gotVersionInfo = ! gotModelInfo;
                    if (gotVersionInfo)
                    {
                        indexModelInfo = messageID.IndexOf(KeyVersionInfo);
                        gotVersionInfo = indexModelInfo >= 0;
                    }

                    if (gotModelInfo || gotVersionInfo)
                    {
                        if (gotModelInfo)   // Model Info
                        {
                            // For the element 'MI;5AT_MM', field 1 '5AT_MM' is looked up as the
                            // model type, and the model name is that type's text.
                            ModelInfo.ModelType = StringEnum.GetEnum<JalvinorModelTypes>(messageElements[1]);
                            ModelInfo.ModelName = ModelInfo.ModelType.ToString();
                        }
                        else if (gotVersionInfo)
                        {
                            VersionTypes vt = VersionTypes.InstrumentFirmware;
                            string instrType = messageElements[1];
                            string verType = messageElements[2];
                            string strVer = messageElements[3];
                            string debugMsg = string.Format("VersionInfo - vt: {0}, InstrType: {1}, ver: {2}",
                                    verType, instrType, strVer);
                            Debug.WriteLine(debugMsg);
                            StringEnum.ParseEnumGeneric<VersionTypes>(ref vt, verType);
                            // A version text that VersionInfo rejects is logged and skipped; the
                            // remaining elements are still parsed.
                            try
                            {
                                VersionInfo vText = new VersionInfo(strVer, vt);
                                vText.InstrumentType = messageElements[1];
                                vText.InstrumentSN = msRemoteSerialNumber;
                                ModelInfo.AddVersion(true, vText);
                            }
                            catch (Exception e)
                            {
                                ExceptionLogger.AddToDefLog(e, debugMsg, true);
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Polling is paused only around the command; if it throws, PausePolling stays set until
        /// the skip counter in timer_status_Elapsed clears it while no test runs.
        /// </summary>
        public void CommandClearStats()
        {
            PausePolling = true;
            m_con_at.CommandClearStats();
            PausePolling = false;
        }

        /// <summary>
        /// Derives the hardware state from a report and the current state in priority order:
        /// firmware error, test starting, test ending, testing, then the post-test steps from
        /// EndingTest to Done to Ready, each waiting for MainIsReady. Link flags then refine the
        /// state, a retry limit forces searching or an error, and listeners hear of any change. The
        /// main also reloads the remote's context when it first detects the remote.
        /// </summary>
        public ATHardwareStates DetermineHardwareState(Data_AT_Update updateReport)
        {
            ATHardwareStates lastState = mHardwareState;
            // Keep update of time on test
            ATTestingStates testingState = TestState;
            bool gotError = updateReport.TestStatus == (byte)ATFirmwareTestingStates.Error;
            bool showSearching = false;
            bool IsRemote = !IsMain;
            bool searchingDone = updateReport.IsSearching && !IsSearching;
            // True only on the first detected poll, while this object still considers itself
            // searching or idle.
            mbJustDetected = updateReport.IsDetected && (IsSearching || IsIdle);
            if (mbJustDetected && IsMain)
            {
                msRemoteContext = m_con_at.LoadRemoteContextFromDevice();
                RemoteModelInfo.CalDate = msRemoteContext.CalDate;
                UnitScreenSizes[false] = (int)msRemoteContext.RemoteUnitDisplaySize;
                SetAndVerifyFiberNumbers(ResultsSettings.FiberNumber,true);
                // Version messages are rebuilt when the remote's version count disagrees with the
                // message table (whose extra entry is the user message), when
                // RemVerStrShouldBeReadByMain is set, or when the remote lacks the main's details.
                bool redoVersionInfo = (msRemoteContext.RemoteVersionCount != mJalvinorMsgs.Count - 1)
                    || msRemoteContext.RemVerStrShouldBeReadByMain
                    || (!msRemoteContext.RemoteHasInfoFromMain);
                if (redoVersionInfo)
                {
                    ResetJalvinorMessageState(CreateVersionMessage());
                }
                if (!msRemoteContext.RemoteHasInfoFromMain)
                {
                    ResetConnectionMessageState(true);
                }
            }
            if (gotError)
            {
                mHardwareState = ATHardwareStates.Error;
                mnCurNumberOfRetries = 0;
            }
            else if (updateReport.TestStatus == (byte)ATFirmwareTestingStates.Start
                || (IsRemote && !IsTesting && IsTestFiber1))
            {
                // On the remote the state also becomes StartingTest when the shared test state
                // says fiber 1 but this unit is not yet testing.
                mHardwareState = ATHardwareStates.StartingTest;
                mnCurNumberOfRetries = 0;
            }
            else if (updateReport.TestStatus == (byte)ATFirmwareTestingStates.Done)
            {
                mHardwareState = ATHardwareStates.EndingTest;
                if (!IsRefTestInProgress)
                {
                    SaveIsValid = true;
                }
            }
            else if (updateReport.IsTesting)
            {
                mHardwareState = ATHardwareStates.Testing;
                mnCurNumberOfRetries = 0;
            }
            else if (mHardwareState == ATHardwareStates.EndingTest)
            {
                // After ending, each poll counts a retry until the main is ready; then EndingTest
                // becomes Done, and on a later ready poll Done becomes Ready.
                mnCurNumberOfRetries++;
                if (mSContext.MainIsReady)
                {
                    mHardwareState = ATHardwareStates.Done;
                    mnCurNumberOfRetries = 0;
                }
            }
            else if (mHardwareState == ATHardwareStates.Done)
            {
                mnCurNumberOfRetries++;
                if (mSContext.MainIsReady)
                {
                    mHardwareState = ATHardwareStates.Ready;
                    mnCurNumberOfRetries = 0;
                }
            }
            if (mHardwareState == ATHardwareStates.StartingTest)
            {
                // A start that the firmware reports as test idle falls back to Idle.
                if (updateReport.IsTestIdle)
                {
                    mHardwareState = ATHardwareStates.Idle;
                }
            }
            // Link flags are skipped only on the poll that first enters Error, so a new error is
            // reported as Error; a standing error, unless the link is idle or searching, turns
            // into searching.
            if ((lastState == ATHardwareStates.Error)
                || (mHardwareState != ATHardwareStates.Error)
                )
            {
                if (mHardwareState == ATHardwareStates.StartingTest
                    || mHardwareState == ATHardwareStates.Testing
                    || mHardwareState == ATHardwareStates.EndingTest
                    || mHardwareState == ATHardwareStates.Done
                    )
                {
                    // During a test the remote shows searching when the link drops, and counts the
                    // test as done once its firmware goes test idle.
                    if (IsRemote && mHardwareState == ATHardwareStates.Testing)
                    {
                        if (updateReport.IsSearching || updateReport.IsLinkIdle)
                        {
                            showSearching = true;
                        }
                        else if (updateReport.IsTestIdle)
                        {
                            mHardwareState = ATHardwareStates.Done;
                        }
                    }
                }
                else if (updateReport.IsLinkIdle)
                {
                    mHardwareState = ATHardwareStates.Idle;
                }
                else if (updateReport.IsSearching)
                {
                    if (searchingDone)
                    {
                        showSearching = true;
                    }
                }
                else if (mHardwareState == ATHardwareStates.Error)
                {
                    showSearching = true;
                }
                else if (updateReport.IsLoopBack)
                {
                    mHardwareState = ATHardwareStates.Ready;
                }
                else if (updateReport.IsDetected && !IsTesting)
                {
                    // A detected unit that is not testing is Ready once the main is ready;
                    // otherwise it is Linking, with one retry counted per poll.
                    if (mSContext.MainIsReady)
                    {
                        mHardwareState = ATHardwareStates.Ready;
                        mnCurNumberOfRetries = 0;
                    }
                    else
                    {
                        mHardwareState = ATHardwareStates.Linking;
                        mnCurNumberOfRetries++;;
                    }
                }
            }
            // With the limit at 30, the 31st counted poll without a reset triggers this. The main
            // turns a stalled Linking into searching and any other stalled state into Error, while
            // the remote only clears the count.
            if (mnCurNumberOfRetries > mnMaxNumberOfRetries)
            {
                if (IsMain)
                {
                    if (mHardwareState == ATHardwareStates.Linking)
                    {
                        showSearching = true;
                    }
                    else
                    {
                        mHardwareState = ATHardwareStates.Error;
                    }
                }
                mnCurNumberOfRetries = 0;
            }
            // Searching on the remote also drops the reference test state, and in either role the
            // connecting handshake is reset.
            if (showSearching)
            {
                if (IsRemote)
                {
                    RefTestState = ReferenceTestState.None;
                }
                ResetConnectingState();
                mHardwareState = ATHardwareStates.Searching;
            }
            // Listeners are told on any change, and also on every poll while a fiber test is done
            // or the context is dirty; just before that, a remote that is not testing and whose
            // main is ready is forced to Ready.
            if (mHardwareState != lastState || showSearching || IsTestFiber1Done || IsTestFiber2Done || mSContext.IsDirty)
            {
                mnCurNumberOfRetries = 0;
                if (IsRemote && mSContext.MainIsReady && !IsTesting)
                {
                    mHardwareState = ATHardwareStates.Ready;
                }
                OnATHardwareStateChanged(mHardwareState, (ATFirmwareTestErrors)updateReport.ErrorCode, CurrentTestData);
            }
            return mHardwareState;
        }

        /// <summary>
        /// Only queues the text; ProcessUpdateReport sends it on a later tick once connected.
        /// </summary>
        public void SendUserMessage(string msg)
        {
            mJalvinorMsgs[KeyUserMessage].Value = msg;
            mJalvinorMsgs[KeyUserMessage].SendItWhenReady = true;
        }

        /// <summary>
        /// One tick of work: refresh the status report, sync the context, derive the hardware
        /// state, update serial numbers, run the role's link handler and send any queued user
        /// message. A command timeout ends the tick after taking the general error text. Finally
        /// always schedules the next one-shot tick, including after the early returns.
        /// </summary>
        private void ProcessUpdateReport(object stateInfo)
        {
            try
            {
                try
                {
                    
                    Data_AT_Update oldReport = mLastUpdateReport;
                    
                    ATHardwareStates intstate = mHardwareState;
                    try
                    {
                        if (!m_con_at.GetStatusReport(ref mLastUpdateReport))
                        {
                            return;
                        }
                        ProcessContextData();
                        DetermineHardwareState(mLastUpdateReport);
                        if (! IsMain)
                        {   // update from IsDirty flag sent from main 
                            // The remote clears IsDirty after each processed report, so the flag
                            // from the main lasts one tick.
                            mSContext.IsDirty = false;
                        }
                        if (mLastUpdateReport.GeneralErrorMsgReady)
                        {
                            
                            mLastUpdateReport.GeneralErrorMsgReady = false;
                            msGeneralErrorMsg = m_con_at.LastErrorString;
                        }

                    }
                    catch (ExceptionCommandTimeout)
                    {
                        if (mLastUpdateReport.GeneralErrorMsgReady)
                        {
                            msGeneralErrorMsg = m_con_at.LastErrorString;
                        }
                        return;
                    }

                    bool searching = (
                        oldReport.IsSearching
                        || oldReport.IsLinkIdle
                        );
                    bool isDetected = mLastUpdateReport.IsDetected;
                    bool isLoopBack = mLastUpdateReport.IsLoopBack;
                    // Without detection or loopback, the unit mode is resynced from the setting,
                    // and outside a test the handshake is reset so it starts over on the next
                    // detection.
                    if (!isDetected 
                        && !isLoopBack
                        )
                    {
                        if (MainOrRemoteOrIdle != base.UnitModeSetting.RawValue)
                        {
                            MainOrRemoteOrIdle = base.UnitModeSetting.RawValue;
                        }
                        if (!IsTesting)
                        {
                            ResetConnectingState();
                        }
                    }
                    if (!m_con_at.ConDig.IsOpen)
                    {
                        return;
                    }
                    if (isDetected
                       || isLoopBack
                       )
                    {
                        try
                        {
                            // The remote serial number is read only when oldReport showed
                            // searching or link idle and the link is not loopback; otherwise an
                            // empty remote serial is passed.
                            if (searching && !isLoopBack)
                            {
                                SetSerialNumbers(SerialNumber, m_con_at.RemoteSerialNumber);
                            }
                            else
                            {
                                SetSerialNumbers(SerialNumber, string.Empty);
                            }
                        }
                        catch (Exception e)
                        {
                            ExceptionLogger.AddToDefLog(e);
                        }
                    }
                    if (IsMain)
                    {                         
                        LinkToRemote();
                    }
                    else
                    {
                        LinkToMain();
                    }

                    // A queued user message is sent only while connected, after the message send
                    // flags have been refreshed.
                    if (IsConnected)
                    {
                        CJalvinorMessage.ResetSendItWhenReady(mJalvinorMsgs);
                        if (mJalvinorMsgs[KeyUserMessage].SendIt)
                        {
                            ProcessUserMessage(mJalvinorMsgs[KeyUserMessage].Value, mJalvinorMsgs[KeyUserMessage].SendIt);
                        }
                    }
                    // The poll rate changes only along with a state change, fast while detected
                    // and normal otherwise; without a change, listeners get the periodic status
                    // update instead.
                    if (intstate != mHardwareState)
                    {
                        mStatusTimerInterval = isDetected ? UPDATE_RATE_FAST : UPDATE_RATE_NORMAL;
                        IsLaserOn = mLastUpdateReport.LsOperatingMode != 0;
                    }
                    else
                    {
                        OnTimerStatusElapsed(string.Empty);
                    }
                }
                catch (Exception e)
                {
                    ExceptionLogger.AddToDefLog(e);
                }
            }
            finally
            {
                mtmrStatus.Change(mStatusTimerInterval, Timeout.Infinite);
            }
        }

        /// <summary>
        /// The timer is one-shot: every path stops it on entry and sets the next due time on exit.
        /// Ticks do nothing while inactive, in idle mode or with the port closed.
        /// mbTimerEventIsProcessing is true only during ProcessUpdateReport, which is the only
        /// window in which SendTextMessage sends.
        /// </summary>
        private void timer_status_Elapsed(Object stateInfo)
        {
            mtmrStatus.Change(Timeout.Infinite, Timeout.Infinite);
            if (! m_con_at.Active
                || MainOrRemoteOrIdle == UnitModes.Idle
                || ! m_con_at.ConDig.IsOpen
                )
            {
                mtmrStatus.Change(mStatusTimerInterval, Timeout.Infinite);
                mbTimerEventIsProcessing = false;
                return;
            }
            if (mbPausePolling)
            {
                
                mSkipItCounter++;
                // Needs at least 501 skipped ticks, about 150 s at the normal rate, and lifts the
                // pause only when no test runs.
                if (mSkipItCounter > 500 && ! IsTesting)
                {
                    mbPausePolling = false;
                    mSkipItCounter = 0;
                    Debug.WriteLine("Skip Is Testing");
                }  
                mtmrStatus.Change(mStatusTimerInterval, Timeout.Infinite);
                mbTimerEventIsProcessing = false;
                return;
            }
            
            mSkipItCounter = 0;
            mbTimerEventIsProcessing = true;
            ProcessUpdateReport(stateInfo);
            mbTimerEventIsProcessing = false;
            mtmrStatus.Change(mStatusTimerInterval, Timeout.Infinite);
        }

        /// <summary>
        /// A mode change rebuilds the handshake: the main resets its connecting messages and
        /// subscribes to settings, the remote unsubscribes, and both rebuild their version messages
        /// for the new role.
        /// </summary>
        private void UnitModeSetting_SettingChanged(object sender, EventArgs e)
        {
            if (IsMain)
            {
                ResetConnectionMessageState(true);
                AddEventHandlers();
            }
            else
            {
                RemEventHandlers();
            }
            ResetJalvinorMessageState(CreateVersionMessage());
        }

        /// <summary>
        /// Common path for setting changes on the main: flags the related connecting message for
        /// resending and resets the handshake, which marks the context dirty. With resetFibernumber
        /// the test is also idled, acquisition restarts with no active fibers, and the current
        /// fiber number is looked up again.
        /// </summary>
        private void ProcessSetttingChanged(enumMessageIds msgId, bool resetFibernumber)
        {
            if (!IsMain)
            {
                return;
            }
            ConnectingMessages[msgId].SendItWhenReady = true;
            ResetConnectingState();
            if (resetFibernumber)
            {
                SetTestState(ATTestingStates.Idle);
                if (IsTestAcquisition)
                {
                    TestJob.ActiveFibers.Clear();
                    mCurrentFUT = null;
                    mCurrentFUT2 = null;
                    SetupNewTest(true);
                }
                FindFiberNumber(ResultsSettings.FiberNumber);
            }
        }

        /// <summary>
        /// Acts only when IsMM holds: application rules are reset and marked for the test port, and
        /// the rule is resent.
        /// </summary>
        private void FiberType_SettingChanged(object sender, EventArgs e)
        {
            if (IsMM)
            {
                ResetAppRules(false);
                MarkAll(TestPortSetting.RawValue);
                ProcessSetttingChanged(enumMessageIds.Rule, true);
            }
        }

        /// <summary>
        /// Standards, user rules and application rules are reset before the rule is resent, and
        /// MarkAll runs after the reset.
        /// </summary>
        private void TestPort_SettingChanged(object sender, EventArgs e)
        {
            ResetCablingStandards(false);
            ResetUserCablingRules(false);
            ResetAppRules(false);
            ProcessSetttingChanged(enumMessageIds.Rule, true);
            MarkAll(TestPortSetting.RawValue);
        }

        /// <summary>
        /// ProcessSetttingChanged has just marked the context dirty, so ProcessContextData sends it
        /// now rather than on the next tick.
        /// </summary>
        private void DriveSetting_SettingChanged(object sender, EventArgs e)
        {
            ProcessSetttingChanged(enumMessageIds.JobID, true);
            ProcessContextData();
        }

        private void FolderSetting_SettingChanged(object sender, EventArgs e)
        {
            ProcessSetttingChanged(enumMessageIds.JobID, true);
            ProcessContextData();
        }

        /// <summary>
        /// Direction decides which end's location each unit sends, so both location messages are
        /// resent; only the first call resets the fiber number.
        /// </summary>
        private void DirectionSettings_SettingChanged(object sender, EventArgs e)
        {
            ProcessSetttingChanged(enumMessageIds.RemoteLocation, true);
            ProcessSetttingChanged(enumMessageIds.MainLocation, false);
        }

        private void OperatorSetting2_SettingChanged(object sender, EventArgs e)
        {
            ProcessSetttingChanged(enumMessageIds.RemoteOperator, false);
        }

        private void OperatorSetting_SettingChanged(object sender, EventArgs e)
        {
            ProcessSetttingChanged(enumMessageIds.MainOperator, false);
        }

        private void LocationEndTwoSetting_SettingChanged(object sender, EventArgs e)
        {
            ProcessSetttingChanged(enumMessageIds.RemoteLocation, true);
        }

        private void LocationEndOneSetting_SettingChanged(object sender, EventArgs e)
        {
            ProcessSetttingChanged(enumMessageIds.MainLocation, true);
        }

        private void JobSetting_SettingChanged(object sender, EventArgs e)
        {
            ProcessSetttingChanged(enumMessageIds.JobID, true);
        }

        private void CableIDSetting_SettingChanged(object sender, EventArgs e)
        {
            ProcessSetttingChanged(enumMessageIds.CableId, true);
        }

        private void TestMethodsSetting_SettingChanged(object sender, EventArgs e)
        {
            ResetConnectingState();
        }

        private void FiberNumberSetting_SettingChanged(object sender, EventArgs e)
        {
            SetAndVerifyFiberNumbers(ResultsSettings.FiberNumber, true);
        }

        public override void ResetConnectingState()
        {
            ResetConnectingState(false);
        }
        /// <summary>
        /// Drops to normal polling, clears MainIsReady, marks the context dirty and sets the link
        /// to searching. Version messages are rebuilt when resetAll is set or the table holds only
        /// the user message; connecting messages are rebuilt only with resetAll.
        /// </summary>
        public override void ResetConnectingState(bool resetAll)
        {
            mStatusTimerInterval = UPDATE_RATE_NORMAL;
            mSContext.MainIsReady = false;
            mSContext.IsDirty = true;
            SetConnectionStatus(ATFirmwareLinkStates.Searching);
            if (resetAll || mJalvinorMsgs.Count <= 1)
            {
                ResetJalvinorMessageState(CreateVersionMessage());
            }
            if (resetAll)
            {
                ResetConnectionMessageState(resetAll);
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Creates the status timer stopped on the first call, clears the poll flags and
        /// deactivates if active; polling starts only from TargetInit.
        /// </summary>
        public override void SetDefault()
        {
            mStatusTimerInterval = UPDATE_RATE_NORMAL;
            if (mtmrStatus == null)
            {
                mtmrStatus = new System.Threading.Timer(timer_status_Elapsed, null, Timeout.Infinite, Timeout.Infinite);
            }
                mbPausePolling = false;

                // Event handling varialbles
                mbTimerEventIsProcessing = false;
            mSkipItCounter = 0;

            if (mbActive)
            {
                Active = false;
            }
        }

        /// <summary>
        /// Each set also writes the remote context to the device, which requires m_con_at to exist.
        /// </summary>
        protected override bool RemoteHasInfoFromMain
        {
            get
            {
                return msRemoteContext.RemoteHasInfoFromMain;
            }
            set
            {
                msRemoteContext.RemoteHasInfoFromMain =  value;
                m_con_at.SendRemoteContextToDevice(msRemoteContext);
            }
        }
        #region Active

        /// <summary>
        /// The setter stops the timer and clears cached state before anything else. Deactivating
        /// puts the firmware in idle mode and normal operating mode, ignoring failures. Activating
        /// from inactive sets the link to idle, sends the context (the main's current values or the
        /// remote's defaults) and runs TargetInit, which restarts the timer; after deactivating the
        /// timer stays stopped. wasActive is read before base.Active is assigned.
        /// </summary>
        public override bool Active
        {
            get
            {
                return mbActive;
            }
            set
            {
                try
                {
                    if (m_con_at == null)
                    {
                        m_con_at = new Connection_AutoTest(mCon, msPathToSetupFiles);
                    }
                    mtmrStatus.Change(Timeout.Infinite, Timeout.Infinite);
                    mbPausePolling = false;

                    // Event handling varialbles
                    mbTimerEventIsProcessing = false;
                    mHardwareState = ATHardwareStates.Idle;
                    mLastUpdateReport.SetDefault();
                    IsInitialized = false;
                    if (!mLastUpdateReport.IsDetected)
                    {
                        ResetConnectingState();
                    }
                    if (!value)
                    {
                        try
                        {
                            ConnectionToAT.MainOrRemoteOrIdle = (byte)UnitModes.Idle;
                            ConnectionToAT.MainOperatingMode = (byte)ATMainMode.Idle;
                        }
                        catch
                        {
                        }
                    }
                    else if(! IsMain && ModelInfo.Versions.Count != mJalvinorMsgs.Count-1)
                    {
                        // A remote rebuilds its version messages when their count no longer equals
                        // its own version count plus the user message.
                        ResetJalvinorMessageState(CreateVersionMessage());
                    }
                    SetTestState(ATTestingStates.Idle);
                    if (!IsMain)
                    {
                        mSContext.TestingState = ATTestingStates.Idle;
                        mSContext.RefTestState = ReferenceTestState.None;
                    }
                    ConnectionToAT.Active = value;
                    bool wasActive = mbActive;
                    if (value && ! wasActive)
                    {
                        SetConnectionStatus(ATFirmwareLinkStates.Idle);
                        if (IsMain)
                        {
                            UpdateContext(true);
                            m_con_at.SendContextToDevice(mSContext);
                            // The main marks the context transmit as busy, so while detected
                            // ProcessContextData waits for a report showing it free before sending
                            // again.
                            mLastUpdateReport.ContextTransmitBusy = true;
                        }
                        else
                        {
                            mSContext.SetDefault();
                            m_con_at.SendContextToDevice(mSContext);
                            mLastUpdateReport.ContextTransmitBusy = false;
                        }
                        TargetInit();
                    }
                    base.Active = value;
                }
                catch (Exception e)
                {
                    OnCriticalError(e);
                }
            }
        }
        #endregion

        #region RemoteOrMainOrIdle
        /// <summary>
        /// Pauses polling and sets the link to idle. Entering Main clears the reference state and
        /// sends a dirty context. Remote publishes its remote context (version count, display size,
        /// firmware version and calibration date), while Idle publishes a default one. The mode is
        /// then written to the firmware and the hardware state recomputed from a blank report.
        /// Polling resumes in finally, and exceptions go to the caller.
        /// </summary>
        public override UnitModes MainOrRemoteOrIdle
        {
            get
            {
                return base.MainOrRemoteOrIdle;
            }
            set
            {
                try
                {
                    PausePolling = true;
                    SetConnectionStatus(Logic.ATFirmwareLinkStates.Idle);

                    if (MainOrRemoteOrIdle != UnitModes.Main && value == UnitModes.Main)
                    {

                        RefTestState = ReferenceTestState.None;
                        mSContext.RefTestState = RefTestState;
                        base.MainOrRemoteOrIdle = value;
                        mSContext.IsDirty = true;
                        ProcessContextData();

                    }
                    else
                    {
                        base.MainOrRemoteOrIdle = value;
                    }

                    if (value == UnitModes.Main)
                    {
                        RefTestState = ReferenceTestState.None;
                    }
                    if (value == UnitModes.Remote)
                    {
                        RefTestState = ReferenceTestState.None;
                        // Only the low byte is kept, so 300 versions would be reported as 44.
                        msRemoteContext.RemoteVersionCount = (byte)(ModelInfo.Versions.Count & 0xff);
                        msRemoteContext.RemoteUnitDisplaySize = (byte)UnitScreenSizes[false];
                        msRemoteContext.RemVerStrShouldBeReadByMain = false;
                        msRemoteContext.RemoteVersionString = m_con_at.FirmwareVersion;;
                        msRemoteContext.CalDate = m_con_at.CalibrationDate;
                        m_con_at.SendRemoteContextToDevice(msRemoteContext);
                    }
                    else if (value == UnitModes.Idle)
                    {
                        msRemoteContext.SetDefault();
                        msRemoteContext.RemVerStrShouldBeReadByMain = false;
                        msRemoteContext.RemoteVersionString = "0.0.0.0";
                        msRemoteContext.CalDate = DateTime.MinValue;
                        m_con_at.SendRemoteContextToDevice(msRemoteContext);
                    }
                    PausePolling = true;
                    ConnectionToAT.MainOrRemoteOrIdle = (byte)value;
                    DetermineHardwareState(new Data_AT_Update());
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    PausePolling = false;
                }
            }
        }
        #endregion

        #region SerialNumber
        /// <summary>
        /// Fetched from the device once, on the first read after detection while the stored value
        /// is still empty.
        /// </summary>
        override public string SerialNumber
        {
            get
            {
                if (base.SerialNumber == string.Empty && mLastUpdateReport.IsDetected)
                {
                    base.SerialNumber = m_con_at.ConDig.SerialNumber;
                }
                return base.SerialNumber;
            }
            set { base.SerialNumber = value; }
        }
        #endregion

        public override void Init(string port_name, int baud_rate, string path_to_files)
        {
            base.Init(port_name, baud_rate, path_to_files);
            // Make sure the connection to the target exists.
            Connection_AutoTest connection = ConnectionToAT;
        }

        /// <summary>
        /// Handlers are detached from the old settings before base.CreateSettings replaces them,
        /// and the unit-mode handler is removed before it is added, so a second call leaves one
        /// subscription.
        /// </summary>
        public override void CreateSettings(bool recreate)
        {
            if (base.UnitModeSetting != null)
            {
                RemEventHandlers();
            }
            base.CreateSettings(recreate);
            UnitModeSetting.SettingChanged -= new EventHandler(UnitModeSetting_SettingChanged);
            UnitModeSetting.SettingChanged += new EventHandler(UnitModeSetting_SettingChanged);
            AddEventHandlers();
        }


        #region Autotest
        /// <summary>
        /// Initiates an AutoTest
        /// </summary>
        public override void RunAutotest(ATTestingStates whatToTest)
        {
            // Both loops make up to ten status reads 100 ms apart, so each waits at least 1 s
            // before giving up, and the timer restarts 100 ms after return.
            int updateRate = 100;
            bool rVal = false;
            string error_msg = string.Empty;
            try
            {
                // Only the main can start a test; the timer is stopped and polling paused so that
                // a tick cannot touch the connection meanwhile.
                if (mSStartup.MainOrRemoteOrIdle != (byte)UnitModes.Main)
                {
                    throw new AutoTestFail_NotMainUnitException();
                }
                mtmrStatus.Change(Timeout.Infinite, Timeout.Infinite);
                PausePolling = true;
                for (int n = 0; n < 10; n ++)
                {
                    Thread.Sleep(updateRate);
                    try
                    {
                        if (!m_con_at.GetStatusReport(ref mLastUpdateReport))
                        {
                            continue;
                        }
                        // The requested state is set only once a report has been read; if all ten
                        // reads fail, the old state stays and the checks below use the last cached
                        // report.
                        mTestingState = whatToTest;
                        DetermineHardwareState(mLastUpdateReport);
                        break;
                    }
                    catch
                    {
                    }
                }

                // Without a detected remote or loopback, with an incompatible remote, or without a
                // valid reference for a non-reference test, the start fails with a specific
                // exception.
                if (! mLastUpdateReport.IsDetected&& ! mLastUpdateReport.IsLoopBack)
                {
                    throw new AutoTestFail_NotConnectedException();
                }
                if (! mLastUpdateReport.IsLoopBack && ! IsRemoteCompatible)
                {
                    throw new AutoTestFail_RemoteNotCompatibleException();
                }
                if (!IsTestReference)
                {
                    if (!ReferenceIsOK)
                    {
                    throw new AutoTestFail_RefBadException();
                    }
                }

                msGeneralErrorMsg = string.Empty;
                // Marks the start locally before the firmware is asked, then clears the results
                // for this test: both fibers when starting fiber 1, the reference entry for a
                // reference test, and nothing for fiber 2.
                mHardwareState = ATHardwareStates.StartingTest;
                mLastUpdateReport.TestStatus = (byte)ATFirmwareTestingStates.Start;
                mCurrentTestData.TestIsLoopBack = mLastUpdateReport.IsLoopBack;
                OnTimerStatusElapsed(string.Empty);

                ProcessContextData();
                SetupNewTest(IsTestFiber1);
                if (IsTestFiber1)
                {
                    mCurrentTestData.Fiber1.SetDefault();
                    mCurrentTestData.Fiber2.SetDefault();
                }
                else if (IsTestReference)
                {
                    RefForCurrentFiberType.SetDefault();
                }
                SaveIsValid = false;
                int retryCount = 10;
                string message;
                
                for (int i = 0; i < retryCount; i++)
                {
                    Thread.Sleep(updateRate);
                    try
                    {
                        if (!m_con_at.GetStatusReport(ref mLastUpdateReport))
                        {
                            continue;
                        }
                        DetermineHardwareState(mLastUpdateReport);
                    }
                    catch
                    {
                    }

                    if (! mLastUpdateReport.IsDetected && ! mLastUpdateReport.IsLoopBack)
                    {
                        throw new AutoTestFail_NotConnectedException();
                    }
                    if (mLastUpdateReport.MessageReady)
                    {
                        ProcessIncomingTextMessage(out message);
                    }
                    // Sends the run command once the transmitter is free, with reset false for the
                    // fiber 2 states and true otherwise. A failure adds its text and the debug
                    // state to error_msg, and the loop retries.
                    if (! mLastUpdateReport.MessageTxBusy)
                    {
 
                        try
                        {
                            bool reset = true;
                            if (TestState == ATTestingStates.Fiber2||TestState == ATTestingStates.Fiber2Starting)
                            {
                                reset = false;
                            }
                            m_con_at.CommandRunAutotest(reset);
                            rVal = true;
                            break;
                        }
                        catch (Exception e)
                        {
                            error_msg+="\n"+e.Message+ GetTestErrorDebugMsg();
                        }
                    }
                }
                if (error_msg!= string.Empty)
                {
                    ExceptionLogger.AddToDefLog(new Exception(error_msg));
                }
                // If no command was sent after ten tries, the status becomes error and the start
                // reports not connected; the catch below marks every failure as an error before
                // rethrowing.
                if (!rVal)
                {
                    mLastUpdateReport.TestStatus = (byte)ATFirmwareTestingStates.Error;
                    throw new AutoTestFail_NotConnectedException();
                }
            }
            catch (Exception e)
            {
                if (mLastUpdateReport.TestStatus != (byte)ATFirmwareTestingStates.Error)
                {
                    mLastUpdateReport.TestStatus = (byte)ATFirmwareTestingStates.Error;
                }
                throw e;
            }
            finally
            {
                PausePolling = false;
                mtmrStatus.Change(updateRate, Timeout.Infinite);
        }
        }
        #endregion

        /// <summary>
        /// Writes the reference to its file, then keeps a copy as the last saved state for
        /// ResetReference to restore; a failed write skips the copy, and failures are only logged.
        /// </summary>
        public override void SaveReference()
        {
            try
            {
                mSRef.SaveToFile(msRefFilename);
                mSRefCopy.Copy(mSRef);
            }
            catch (Exception e)
            {
                ExceptionLogger.AddToDefLog(e);
            }
        }
        public override void ResetReference()
        {
            try
            {
                mSRef.Copy(mSRefCopy);
                SetTestState(ATTestingStates.Idle);
            }
            catch (Exception e)
            {
                ExceptionLogger.AddToDefLog(e);
            }
        }

        #region Text Message
        /// <summary>
        /// Queues text only while ClearToSend holds, a timer tick runs and no test runs, and marks
        /// the transmitter busy in the cached report so that a second send in the same tick is
        /// refused. Returns false otherwise or on an exception.
        /// </summary>
        public override bool SendTextMessage(string text_message)
        {
            bool rVal = false;
            try
            {
                if (ClearToSend && mbTimerEventIsProcessing && mHardwareState != Logic.ATHardwareStates.Testing)
                {
                    m_con_at.TextMessage = text_message;
                    mLastUpdateReport.MessageTxBusy = true;
                    rVal = true;
                }
            }
            catch (Exception e)
            {
                string msg = "ATLogic.SendTextMessage: ";
                msg += GetTestErrorDebugMsg();
                ExceptionLogger.AddToDefLog(e, msg, true);
            }
            return rVal;
        }
        #endregion

        /// <summary>
        /// Remote: loads the main's context when the report says a new one arrived, then keeps
        /// MainIsReady only while detected. Main: refreshes the context from settings and, when it
        /// is dirty and not in loopback, sends it unless a detected link still reports a transmit
        /// in progress; the busy flag is set even when the port is closed, and send errors are
        /// ignored.
        /// </summary>
        public override void ProcessContextData()
        {
            if (!IsMain)
            {
                if (mLastUpdateReport.IsDetected && mLastUpdateReport.NewContextFromMainIsHere)
                {
                    PausePolling = true;
                    mSContext = m_con_at.LoadContextFromDevice();
                    PausePolling = false;
                    UpdateContext(false);
                }

                mSContext.MainIsReady = mSContext.MainIsReady && mLastUpdateReport.IsDetected;
            }
            else if (IsMain)
            {
                UpdateContext(true);
                if (!IsLoopBack && mSContext.IsDirty)
                {
                    if (mLastUpdateReport.IsDetected && ! mLastUpdateReport.ContextTransmitBusy
                        || ! mLastUpdateReport.IsDetected)
                    {

                        try
                        {
                            if (m_con_at.ConDig.IsOpen)
                            {
                                m_con_at.SendContextToDevice(mSContext);
                            }
                            mLastUpdateReport.ContextTransmitBusy = true;
                        }
                        catch (Exception) 
                        {}
                    }
                }
            }
        }

        #region TargetInit
        /// <summary>
        /// Brings the firmware to a known setup: test operating mode, then idle unit mode while the
        /// fiber type and its factory setup load, a context sync, and finally the configured mode.
        /// Then it reads the firmware version and calibration date with separate error logging,
        /// marks the unit initialized and starts the status timer. An inactive connection is only
        /// reported; any other failure is critical and deactivates the connection.
        /// </summary>
        public override void TargetInit()
        {
            try
            {
                if (!ConnectionToAT.Active)
                {
                    OnNonCriticalError(new Exception("AutoTest TargetInit blocked.  Not currently Active."));
                    return;
                }
                m_con_at.MainOperatingMode = (byte)ATMainMode.AutoTest;
                MainOrRemoteOrIdle = UnitModes.Idle;
                ConnectionToAT.LsFiberType = (LsFiberType == FiberTypes.Singlemode) ? (byte)0 : (byte)1;
                Set_AT_Setup ats = IsMM ? mSFactory.MultiMode : mSFactory.SingleMode;
                m_con_at.TargetInit(ats);
                ProcessContextData();
                MainOrRemoteOrIdle = base.UnitModeSetting.RawValue;
                Version m_version = null;
                string versionString = string.Empty;
                try
                {
                    versionString = m_con_at.FirmwareVersion;
                }
                catch {}
                // A version text that System.Version cannot parse leaves m_version null, so the
                // stored version is kept.
                try
                {
                    versionString = m_con_at.FirmwareVersion;
                    m_version = new Version(versionString);
                }
                catch (Exception e)
                {
                    ExceptionLogger.AddToDefLog(e,string.Format("Exception Thrown while creating new Version: '{0}'",versionString),true);
                }
                try
                {
                    if (m_version != null && m_version != VersionInfo.Version)
                    {
                        VersionInfo.Version = m_version;
                    }
                }
                catch (Exception e)
                {
                    ExceptionLogger.AddToDefLog(e, string.Format("Exception Thrown while setting Version {0}", m_version.ToString()), true);
                }
                try
                {
                    CalibrationDate = m_con_at.CalibrationDate;
                }
                catch (Exception e)
                {
                    ExceptionLogger.AddToDefLog(e, "Exception Thrown while updating CalDate", true);
                }

                IsInitialized = true;
                mtmrStatus.Change(mStatusTimerInterval, Timeout.Infinite);
            }
            catch (Exception e)
            {
                OnCriticalError(e);
                m_con_at.Active = false;
            }

        }
        #endregion // TargetInit

        #endregion
    }
}
