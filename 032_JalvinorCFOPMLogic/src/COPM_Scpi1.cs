/*
 * Controls an instrument through a CCommandManager by queuing COPMCommand requests and
 * interpreting the text replies that the manager reports through its passed, failed, timed-out and
 * unsolicited-message events. Reply lines are sorted by shape. Four digits, a space and more
 * digits build the calibrated wavelength list. Comma-separated lines update moTest with a
 * wavelength, a power or LOW/HI marker, and a modulation. Lines carrying SN supply identity.
 * Initialize needs communications running first: it queues an identity request, a wavelength count
 * and a calibration request tagged INITIALIZE, and Initialized becomes true only when the parsed
 * list matches the count. Script commands run through ExecuteOrFindCommand, which records
 * moCurrentCommand and blocks on an AutoResetEvent that the matching reply handler sets.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Jalvinor.CF.Communications;
using System.Text.RegularExpressions;
using Jalvinor.CF.Instrument.Logic;
using System.Threading;
using Jalvinor.CF.Settings;
using Jalvinor.CF.DigitalProtocol;


namespace Jalvinor.CF.OPM.Logic
{
    public class COPM_Scpi1 : OPMBase
    {

        #region Class Data
        /// <summary>
        /// Resend budget given to every command this class queues. The RequestCal retry path counts
        /// down from it, so a calibration mismatch keeps being retried until a passing command
        /// carries 1 or fewer.
        /// </summary>
        private const int mnNumberOfResends = 5;

        /// <summary>
        /// Tag values stored on queued commands. The reply handlers compare the upper-cased tag
        /// with these to decide whether a StopLiveData clears Initialized (UNINITIALIZE) or a
        /// passing RequestCal sets it (INITIALIZE).
        /// </summary>
        private const string msUNINITIALIZE = "UNINITIALIZE";
        private const string msINITIALIZE = "INITIALIZE";
        /// <summary>
        /// Read by GetModelAndDebugInfo, which appends this name directly to the directory string
        /// it is given, so that string needs its own trailing separator.
        /// </summary>
        public const string CONFIG_FILENAME = "dsp_config.ini";
        public const CFAppSettings.FileTypes CONFIG_FILETYPE = CFAppSettings.FileTypes.INI;

        /// <summary>
        /// Script command names accepted by ExecuteOrFindCommand. The incoming name is upper-cased
        /// before comparison, and the reply handlers compare moCurrentCommand against these same
        /// names to decide whether to release the waiting script thread.
        /// </summary>
        private const string SETOFFSETS = "SETOFFSETS";
        private const string LIVEDATAOFF = "LIVEDATAOFF";
        private const string ADDWAVELENGTH = "ADDWAVELENGTH";
        private const string DELETEALL = "DELETEALLWAVELENGTHS";
        private const string DELETEHIGHEST = "DELETEHIGHESTWAVELENGTH";
        private const string CALIBRATEWAVELENGTH = "CALIBRATEWAVELENGTH";
        private const string CHANGEMETERTYPE = "CHANGEMETERTYPE";
        private const string CHANGEDETECTORTYPE = "CHANGEDETECTORTYPE";
        private const string SETLOWLIMIT = "SETLOWLIMIT";
        private const string SETHIGHLIMIT = "SETHIGHLIMIT";
        private const string SETOPCOMMLIMIT = "SETOPCOMMLIMIT";
        private const string REQUESTCALDATA = "REQUESTCALDATA";

        /// <summary>
        /// All traffic to the instrument goes through this manager, and replies come back through
        /// the events wired in TieEventHandlers.
        /// </summary>
        private Jalvinor.CF.Communications.CCommandManager moCommandManager;
        /// <summary>
        /// Script command currently waiting in ExecuteOrFindCommand. Handlers clear it and signal
        /// moEventReset when the reply that belongs to it passes, so only one script command is
        /// tracked at a time.
        /// </summary>
        private JalvinorScriptCommand moCurrentCommand;
        /// <summary>
        /// Starts unsignaled. ExecuteOrFindCommand waits on it with a timeout. Because it is an
        /// AutoResetEvent, each Set releases one wait and then resets itself.
        /// </summary>
        private AutoResetEvent moEventReset;
        /// <summary>
        /// Copy of the lines from the last passing RequestCal, exposed through LatestCalData. Live
        /// test lines show up as empty strings because FilterLiveData blanks them before the copy
        /// is made.
        /// </summary>
        private
            List<string> mCalData;
        /// <summary>
        /// When true, calibration requests skip the wavelength count, VerifyWavelengthCount always
        /// accepts, and OnNewWavelength skips its count check. Only the REQUESTCALDATA script
        /// command sets it, and nothing in this class sets it back to false.
        /// </summary>
        private bool mbIgnoreWaveCount;

        /// <summary>
        /// Matches four digits, a space and two or more digits, e.g. "1310 25" inside a longer
        /// reply line.
        /// </summary>
        private Regex moSearchCalData;
        /// <summary>
        /// Finds the first run of digits in a short reply; used to read the wavelength count.
        /// </summary>
        private Regex moSearchWavelength;
        /// <summary>
        /// Shared scratch for the last regex match; ContainsCalData and ParseWavelengthCount both
        /// overwrite it.
        /// </summary>
        private Match moMatch;
        #endregion Class Data

        #region Construction
        /// <summary>
        /// Only the command manager is created here. Its events are not wired until
        /// StartBasicCommunications, so replies are not handled before Start or
        /// StartBasicCommunications has run.
        /// </summary>
        public COPM_Scpi1(string instrType, Assembly assembly, LocationSettings resLocations, ICommunicationsInterface Communications)
            : base(instrType, assembly, resLocations)
        {
            moCommandManager = new CCommandManager(Communications);
            mnWavelengthCount = 0;
            // -1 means no wavelength index has been sent yet, so the first SetWavelengthIndex call
            // is never skipped as a repeat.
            mnLastWavelengthIndex = -1;
            msIDData = string.Empty;
            moEventReset = new AutoResetEvent(false);
            moSearchCalData = new Regex("[0-9][0-9][0-9][0-9] [0-9][0-9][0-9]*");
            moSearchWavelength = new Regex("[0-9]+");
            mCalData = new List<string>();
        }
        #endregion Construction

        #region Private Properties
        /// <summary>
        /// Reflects mbLiveDataStarted, which becomes true when RequestLiveData passes and false
        /// when StopLiveData passes or fails.
        /// </summary>
        private bool LiveDataStarted
        {
            get { return mbLiveDataStarted; }
        }
        #endregion Private Properties

        #region Private Methods
        /// <summary>
        /// Queues the count request whose reply ParseWavelengthCount stores in mnWavelengthCount.
        /// It has to be queued ahead of RequestCal so that VerifyWavelengthCount already has the
        /// count when the calibration reply is checked.
        /// </summary>
        private void RequestWavelengthCount()
        {
            COPMCommand command = new COPMCommand(OPMCommands.RequestWavelengthCount);
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }

        private void GetIdentificationData()
        {
            COPMCommand command = new COPMCommand(OPMCommands.RequestIdentity);
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }

        /// <summary>
        /// The initial path always asks for the count, even when mbIgnoreWaveCount is set. It tags
        /// the calibration request with INITIALIZE so that a passing, verified reply sets
        /// Initialized to true. Otherwise the untagged overload below is used.
        /// </summary>
        private void GetCalibrationData(bool initial)
        {
            if (initial)
            {
                COPMCommand command = new COPMCommand(OPMCommands.RequestWavelengthCount);
                command.NumberOfResends = mnNumberOfResends;
                moCommandManager.AddCommandToQueue(command);
                COPMCommand command2 = new COPMCommand(OPMCommands.RequestCal);
                command2.NumberOfResends = mnNumberOfResends;
                command2.Tag = msINITIALIZE;
                moCommandManager.AddCommandToQueue(command2);
            }
            else
            {
                GetCalibrationData();
            }
        }
        /// <summary>
        /// Untagged calibration request. The count request is left out when mbIgnoreWaveCount is
        /// set, since VerifyWavelengthCount does not use the count then.
        /// </summary>
        private void GetCalibrationData()
        {
            if (!mbIgnoreWaveCount)
            {
                RequestWavelengthCount();
            }

            COPMCommand command = new COPMCommand(OPMCommands.RequestCal);
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }
        /// <summary>
        /// Compares against the string form of each Wavelength object, so the caller must pass the
        /// number text exactly as ToString gives it, e.g. "1310" with no padding or unit.
        /// </summary>
        private bool TestIfWaveExist(string waveLength)
        {
            for(int i=0;i<moAvailableWavelengths.Count;i++)
            {
                if( waveLength == moAvailableWavelengths[i].ToString() )
                return true;
            }

            return false;
        }
        /// <summary>
        /// Blanks, rather than removes, each comma-style live test line in a command's replies. The
        /// list keeps its length, so the later ParseMessages and the mCalData copy see empty
        /// strings in those slots, and ParseMessage ignores an empty string.
        /// </summary>
        private void FilterLiveData(COPMCommand Command)
        {
            for (int i = 0; i < Command.MessagesReceived.Count; i++)
            {
                if (ContainsTestData(Command.MessagesReceived[i]))
                {
                    Command.MessagesReceived[i] = "";
                }
            }
        }

        private void ParseMessages(List<string> Messages)
        {
            foreach (string message in Messages)
            {
                ParseMessage(message);
            }
        }

        /// <summary>
        /// Reads the third comma field, with spaces removed and upper-cased, into moTest. "MULT4"
        /// gives WaveID with 4 groups; "TRIPLE", "DUAL" and "ID" give 3, 2 and 1. "2KHZ" gives Tone
        /// at 2000, "270HZ" gives Tone at 270, and anything else, or a number that fails to parse,
        /// gives CW. A line with fewer than three fields leaves moTest unchanged.
        /// </summary>
        private void SetModulationData(string message)
        {
            string[] data;
            string modulation;
            data = message.Split(new char[] { ',' });
            modulation = "";
            if (data.Length > 2)
            {
                modulation = data[2].Replace(" ", "").Trim().ToUpper();
                // A MULT suffix that is not a number leaves the group count at 0, while the
                // modulation is still set to WaveID.
                if (modulation.StartsWith("MULT"))
                {
                    int grpCount;
                    grpCount = 0;
                    try
                    {
                        grpCount = int.Parse(modulation.Replace("MULT", ""));
                    }
                    catch (Exception)
                    {
                    }
                    moTest.Modulation = ModulationType.WaveID;
                    moTest.GroupCount = grpCount;
                    // Resetting the last index makes the next SetWavelengthIndex send again, even
                    // for an index it sent before.
                    mnLastWavelengthIndex = -1;
                }
                else
                {
                    switch (modulation)
                    {

                        case "TRIPLE":
                            moTest.Modulation = ModulationType.WaveID;
                            moTest.GroupCount = 3;
                            mnLastWavelengthIndex = -1;
                            return;
                        case "DUAL":
                            moTest.Modulation = ModulationType.WaveID;
                            moTest.GroupCount = 2;
                            mnLastWavelengthIndex = -1;
                            return;
                        case "ID":
                            moTest.Modulation = ModulationType.WaveID;
                            moTest.GroupCount = 1;
                            mnLastWavelengthIndex = -1;
                            return;
                        default:
                            // its either continuous or a tone.
                            int tone;
                            tone = 0;
                            // KHZ must be tested before HZ. "2KHZ" also ends with "HZ", and
                            // removing only "HZ" would leave "2K", which fails to parse and would
                            // fall back to CW.
                            if (modulation.EndsWith("KHZ"))
                            {
                                try
                                {
                                    tone = int.Parse(modulation.Replace("KHZ", "")) * 1000;
                                }
                                catch (Exception)
                                {
                                }
                            }
                            else if (modulation.EndsWith("HZ"))
                            {
                                try
                                {
                                    tone = int.Parse(modulation.Replace("HZ", ""));
                                }
                                catch (Exception)
                                {
                                }
                            }
                            // A tone of 0 covers both plain text such as "CW" and a Hz or kHz
                            // value that did not parse.
                            if (tone == 0)
                            {
                                moTest.Modulation = ModulationType.CW;
                            }
                            else
                            {
                                moTest.Modulation = ModulationType.Tone;
                                moTest.ToneFrequency = tone;
                            }
                            moTest.GroupCount = 1;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Entry point for every reply line, whether it came with a command or unsolicited.
        /// Calibration lines are tried first, while their separating space is still there. Spaces
        /// are then removed and the line is treated as test data or as identity. Example: "1550nm,
        /// -12.34 dBm, CW" becomes "1550nm,-12.34dBm,CW", which sets CW modulation and updates
        /// wavelength 1550 with -12.34.
        /// </summary>
        private void ParseMessage(string message)
        {

            int waveLength;
            double power;

            message = message.Replace("\r", "");
            message = message.Replace("\n", "");

            // ContainsCalData also adds any new wavelength it finds, so this check changes state
            // as well as deciding whether to stop here.
            if (ContainsCalData(message))
            {
                return;
            }

            message = message.Replace(" ", "");
            if (ContainsTestData(message))
            {
                SetModulationData(message);                
                waveLength = GetWavelength(message);

                // The LOW and HI markers are checked before the power value, and each branch
                // returns after its update, so a line produces at most one test update.
                if( waveLength != Wavelength.InvalidWavelength )
                {
                    if (IsLow(message))
                    {
                        moTest.UpdateTest(waveLength, OPMBase.Low);
                        return;
                    }
                    else if (IsHigh(message))
                    {
                        moTest.UpdateTest(waveLength, OPMBase.High);
                        return;
                    }

                    power = GetPowerReading(message);
                    if (power != OPMBase.InvalidReading)
                    {
                        moTest.UpdateTest(waveLength, power);
                        return;
                    }
                }
            }
            else if( ContainsIdentity(message))
            {
                GetIdentityData(message);
            }
        }

        /// <summary>
        /// IndexOf &gt; 0 means a marker at the very start of the line is not counted; only text
        /// after the first character is matched. IsLow below works the same way.
        /// </summary>
        private bool IsHigh(string Message)
        {
            return Message.IndexOf("HI") > 0;
        }

        private bool IsLow(string Message)
        {
            return Message.IndexOf("LOW") > 0;
        }

        /// <summary>
        /// Returns true for any calibration line, even when its wavelength is already listed, and
        /// adds the wavelength only when it is new. Without a regex match, the whole message is
        /// split on spaces instead. Example: "1310 25" gives 1310 and 25, and 1310 is added if
        /// absent. Wavelengths over 10000, lines that do not split into exactly two parts, parse
        /// failures and Wavelength constructor errors all return false.
        /// </summary>
        private bool ContainsCalData(string Message)
        {
            int nWaveLenth = 0;
            double nWaveAmp = 0.00f;
            Wavelength foundWave;
            Wavelength wavelength;

            try
            {
                moMatch = moSearchCalData.Match(Message);
                if (moMatch.Success)
                {
                    Message = moMatch.Value;
                }
                string[] strWave = Message.Split(new char[] { ' ' });

                if (strWave.Length == 2)
                {
                    nWaveLenth = int.Parse(strWave[0]);
                    nWaveAmp = double.Parse(strWave[1]);
                    if (nWaveLenth > 10000)
                    {
                        return false;
                    }

                    foundWave = moAvailableWavelengths.Find(delegate(Wavelength currentWave)
                    {
                        return currentWave.CurrentWavelength == nWaveLenth;
                    });

                    // Find compares CurrentWavelength numerically. TestIfWaveExist below compares
                    // string forms, and a hit there without a numeric hit is raised as a critical
                    // error.
                    if (foundWave == null)
                    {
                        wavelength = null;
                        try
                        {
                            wavelength = new Wavelength(nWaveLenth, nWaveAmp);
                        }
                        catch (Exception e)
                        {
                            OnOPMNonCriticalErrorOccured(e);
                            return false;
                        }

                        if (TestIfWaveExist(nWaveLenth.ToString()))
                        {
                            OnOPMCriticalErrorOccured(new UnCalibratedException("Two : " + nWaveLenth.ToString()));
                            return false;
                        }

                        moAvailableWavelengths.Add(wavelength);
                        // OnNewWavelength is overridden below and may remove the entry just added
                        // if the list now outgrows the reported count.
                        OnNewWavelength();
                    }
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Requires "SN" to start at index 2 or later, so a line that begins with SN is not
        /// recognised as identity.
        /// </summary>
        private bool ContainsIdentity(string Message)
        {
            if( Message.IndexOf("SN") > 1 )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A line counts as test data when a comma appears after index 1 and the line is not
        /// identity. This keeps identity lines, which also contain commas, out of the test path.
        /// </summary>
        private bool ContainsTestData(string Message)
        {
            if( Message.IndexOf(",",0) > 1 )
            {
                if( ContainsIdentity(Message))
                    return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Expects at least three comma fields: identity text, a version with "Ver" removed, and
        /// the serial number. For example, fields "A", "Ver2" and "B" give version "2" and serial
        /// "B". Fewer fields raise a non-critical identity error and leave the stored values
        /// untouched.
        /// </summary>
        private void GetIdentityData(string Message)
        {
            string[] data = Message.Split(new char[] { ',' });
            if (data.Length > 2)
            {
                msIDData = data[0];
                base.Version = data[1].Replace("Ver", "");
                base.SerialNumber = data[2];
                OnIDReceived();
                return;
            }
            OnOPMNonCriticalErrorOccured(new OPMInvalidIdentityException());
        }

        /// <summary>
        /// Uses the second comma field. "dBm" is removed before "dB", so "-12.34dBm" becomes
        /// "-12.34" rather than "-12.34m". Anything that fails to parse yields InvalidReading,
        /// which ParseMessage skips.
        /// </summary>
        private double GetPowerReading(string message)
        {
            double power = OPMBase.InvalidReading;
            string[] data = message.Split(new char[] { ',' });
            if (data.Length > 1)
            {
                string strPower = data[1];
                strPower = strPower.Replace("dBm", "");
                strPower = strPower.Replace("dB","");
                strPower = strPower.Trim();
                try
                {
                    power = double.Parse(strPower);
                }
                catch
                {
                }
            }
            return power;
        }
        
        /// <summary>
        /// Reads the first comma field without "nm", so "1550nm" gives 1550. An empty field, or a
        /// value outside MinWavelength..MaxWavelength, gives InvalidWavelength.
        /// </summary>
        private int GetWavelength(string message)
        {
            int wave = Wavelength.InvalidWavelength;
            string[] data = message.Split(new char[] { ',' });
            string strWave = data[0].Replace("nm", "").Trim();
            if (strWave.Length > 0)
            {
                wave = int.Parse(strWave);
                if (wave < Wavelength.MinWavelength || wave > Wavelength.MaxWavelength)
                {
                    wave = Wavelength.InvalidWavelength;
                }
            }
            return wave;
        }
        /// <summary>
        /// Removing a handler that was never added has no effect, which lets
        /// StartBasicCommunications call this first without checking.
        /// </summary>
        private void UnTieEventHandlers()
        {
            moCommandManager.CommandFailed -= new CommandStatusChanged(moCommandManager_CommandFailed);
            moCommandManager.CommandPassed -= new CommandStatusChanged(moCommandManager_CommandPassed);
            moCommandManager.CommandTimedOut -= new CommandStatusChanged(moCommandManager_CommandTimedOut);
            moCommandManager.NonCommandMessageReceived -= new NewMessageReceivedHandler(moCommandManager_NonCommandMessageReceived);
            moCommandManager.CommandAdding -= new CommandStatusChanged(moCommandManager_CommandAdding);
            moCommandManager.CommandResendTimeOut -= new CommandStatusChanged(moCommandManager_CommandResendTimeOut);
        }
        /// <summary>
        /// Called right after UnTieEventHandlers in StartBasicCommunications, so repeated starts
        /// leave exactly one subscription per event.
        /// </summary>
        private void TieEventHandlers()
        {
            moCommandManager.CommandPassed += new CommandStatusChanged(moCommandManager_CommandPassed);
            moCommandManager.CommandFailed += new CommandStatusChanged(moCommandManager_CommandFailed);
            moCommandManager.CommandTimedOut += new CommandStatusChanged(moCommandManager_CommandTimedOut);
            moCommandManager.NonCommandMessageReceived += new NewMessageReceivedHandler(moCommandManager_NonCommandMessageReceived);
            moCommandManager.CommandAdding += new CommandStatusChanged(moCommandManager_CommandAdding);
            moCommandManager.CommandResendTimeOut += new CommandStatusChanged(moCommandManager_CommandResendTimeOut);
        }

        /// <summary>
        /// Resets both the list and the count, unlike SetNullOffsets, which clears only the list.
        /// </summary>
        private void ClearCalibrationData()
        {
            moAvailableWavelengths.Clear();
            mnWavelengthCount = 0;
        }

        /// <summary>
        /// On a mismatch the list is cleared, so a retried RequestCal rebuilds it from scratch
        /// instead of adding to a partial list. Example: a count of 3 with 2 parsed lines clears
        /// the list and returns false.
        /// </summary>
        private bool VerifyWavelengthCount()
        {
            if (mbIgnoreWaveCount)
            {
                return true;
            }

            if (mnWavelengthCount == moAvailableWavelengths.Count)
            {
                return true;
            }
            moAvailableWavelengths.Clear();
            return false;
        }

        /// <summary>
        /// Sets IgnoreInBuffer whenever an unsolicited line arrives; moCommandManager_CommandAdding
        /// clears it again when the next command is queued.
        /// </summary>
        private void OnNonCommandMessageReceived(string message)
        {
            if (!moCommandManager.IgnoreInBuffer)
            {
                moCommandManager.IgnoreInBuffer = true;
            }
            ParseMessage(message);
        }

        /// <summary>
        /// Case-insensitive search of every reply line for the text the instrument sends when no
        /// wavelengths are calibrated.
        /// </summary>
        private bool CheckForCalibrationError(ICommand Command)
        {
            foreach (string message in Command.MessagesReceived)
            {
                if (message.ToUpper().IndexOf("NO WAVES CALIBRATED") > -1)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only RequestCal and StopLiveData get special handling; every other failure leaves
        /// IsCommandComplete false. A failed StopLiveData is still marked complete, clears the live
        /// flag and, when tagged UNINITIALIZE, clears Initialized just as a pass would.
        /// </summary>
        private void OnCommandFailed(COPMCommand Command)
        {

            switch (Command.CommandType)
            {
                case OPMCommands.RequestCal:
                    if (CheckForCalibrationError(Command))
                    {
                        OnOPMCriticalErrorOccured(new UnCalibratedException("Unit has not been calibrated"));
                    }
                    return;
                case OPMCommands.StopLiveData:
                    mbLiveDataStarted = false;
                    if(Command.Tag != null)
                    {
                        try
                        {
                            // A tag that is not a string makes the as-cast null and lands in the
                            // empty catch, leaving Initialized unchanged.
                            if ((Command.Tag as string).ToUpper() == msUNINITIALIZE)
                            {
                                Initialized = false;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    Command.IsCommandComplete = true;
                    return;
            }
            Command.IsCommandComplete = false;
        }

        /// <summary>
        /// Only lines of three characters or fewer are considered, so longer reply lines are never
        /// read as the count, and the first line that yields a number wins. Example: "4\r\n"
        /// matches "4" and sets the count to 4. A short line with no digits is tried as it is,
        /// fails to parse and is skipped.
        /// </summary>
        private void ParseWavelengthCount(List<string> Messages)
        {
            for (int i = 0; i < Messages.Count; i++)
            {
                string message = Messages[i];
                if (message.Length <= 3)
                {
                    moMatch = moSearchWavelength.Match(message);
                    if (moMatch.Success)
                    {
                        message = moMatch.Value;
                    }

                    if (message.Length > 0)
                    {
                        try
                        {
                            mnWavelengthCount = int.Parse(message);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Live test lines are blanked first. The command type then decides completion and which
        /// waiting script command to release. Every case except RequestCal falls through to the
        /// ParseMessages at the end, which is where identity replies reach GetIdentityData.
        /// </summary>
        private void OnCommandPassed(COPMCommand command)
        {
            FilterLiveData(command);
            switch (command.CommandType)
            {
                case OPMCommands.RequestIdentity:
                    command.IsCommandComplete = true;
                    break;
                case OPMCommands.StopLiveData:
                    mbLiveDataStarted = false;
                    if (command.Tag != null)
                    {
                        try
                        {
                            if ((command.Tag as string).ToUpper() == msUNINITIALIZE)
                            {
                                Initialized = false;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    command.IsCommandComplete = true;
                    moCurrentCommand = null;
                    moEventReset.Set();
                    break;
                // The three limit replies release the script wait unconditionally, without
                // checking which script command is current.
                case OPMCommands.SetLowLimit:
                    command.IsCommandComplete = true;
                    moCurrentCommand = null;
                    moEventReset.Set();
                    break;
                case OPMCommands.SetHighLimit:
                    command.IsCommandComplete = true;
                    moCurrentCommand = null;
                    moEventReset.Set();
                    break;
                case OPMCommands.SetOpcommLimit:
                    command.IsCommandComplete = true;
                    moCurrentCommand = null;
                    moEventReset.Set();
                    break;
                case OPMCommands.RequestWavelengthCount:
                    ParseWavelengthCount(command.MessagesReceived);
                    command.IsCommandComplete = true;
                    break;
                // Calibration replies are parsed here, and this case returns before the shared
                // ParseMessages at the end, so the lines are not parsed twice.
                case OPMCommands.RequestCal:
                    ParseMessages(command.MessagesReceived);
                    if (!VerifyWavelengthCount())
                    {
                        // A mismatch is retried by queuing a fresh count and calibration pair,
                        // each with one fewer resend than this command, keeping the INITIALIZE tag
                        // if present. Example: starting at 5, the retries carry 4, 3, 2 and 1.
                        // When a passing command with 1 still mismatches, a non-critical error
                        // reports both counts and no further retry is queued.
                        if (command.NumberOfResends <= 1)
                        {
                            string msg = "Wavelength count reported: " + WavelengthCount + "List: " + moAvailableWavelengths.Count;
                            OnOPMNonCriticalErrorOccured(new IndexOutOfRangeException(msg));
                        }
                        else
                        {
                        try
                        {
                            if ((command.Tag != null) && ((command.Tag as string).ToUpper() == msINITIALIZE))
                            {
                                COPMCommand nextCommand = new COPMCommand(OPMCommands.RequestWavelengthCount);
                                nextCommand.NumberOfResends = command.NumberOfResends - 1;
                                moCommandManager.AddCommandToQueue(nextCommand);
                                COPMCommand nextCommand2 = new COPMCommand(OPMCommands.RequestCal);
                                nextCommand2.NumberOfResends = command.NumberOfResends - 1;
                                nextCommand2.Tag = msINITIALIZE;
                                moCommandManager.AddCommandToQueue(nextCommand2);
                            }
                            else
                            {
                                COPMCommand nextCommand = new COPMCommand(OPMCommands.RequestWavelengthCount);
                                nextCommand.NumberOfResends = command.NumberOfResends - 1;
                                moCommandManager.AddCommandToQueue(nextCommand);
                                COPMCommand nextCommand2 = new COPMCommand(OPMCommands.RequestCal);
                                nextCommand2.NumberOfResends = command.NumberOfResends - 1;
                                moCommandManager.AddCommandToQueue(nextCommand2);
                            }
                        }
                        catch
                        {
                            return;
                        }
                        }
                    }
                    else
                    {
                        // Initialized is set only by a verified reply to the tagged initial
                        // request; untagged requests just raise OnWavelengthVerified.
                        if (command.Tag != null)
                        {
                            try
                            {
                                if ((command.Tag as string).ToUpper() == msINITIALIZE)
                                {
                                    Initialized = true;
                                }
                            }
                            catch (Exception)
                            {
                                return;
                            }
                        }
                        OnWavelengthVerified();
                    }

                    // The copy is refreshed even after a mismatch, so LatestCalData holds the most
                    // recent raw reply.
                    mCalData.Clear();
                    for (int i = 0; i < command.MessagesReceived.Count; i++)
                    {
                        mCalData.Add(command.MessagesReceived[i].ToString());
                    }
                    command.IsCommandComplete = true;
                    // For a REQUESTCALDATA script, the check above always passes because that
                    // command set mbIgnoreWaveCount. Its wait is released here, after the copy has
                    // been made.
                    if ((moCurrentCommand != null) && (moCurrentCommand.Command.ToUpper() == REQUESTCALDATA))
                    {
                        moCurrentCommand = null;
                        moEventReset.Set();
                    }
                    return;
                case OPMCommands.RequestLiveData:
                    mbLiveDataStarted = true;
                    command.IsCommandComplete = true;
                    break;

                // These three raise their notifications through the overrides below, which release
                // the script wait only when moCurrentCommand names the matching script command.
                case OPMCommands.SetNullOffsets:
                    OnOffsetSetCorrectly();
                    command.IsCommandComplete = true;
                    break;
                case OPMCommands.SetDetectorType:
                    OnDetectorTypeChanged();
                    command.IsCommandComplete = true;
                    break;
                case OPMCommands.SetMeterType:
                    OnMeterTypeChanged();
                    command.IsCommandComplete = true;
                    break;

                // Calibrate and InsertWavelength release only the script command of the same name.
                // An ADDWAVELENGTH wait is released as soon as the insert passes.
                case OPMCommands.Calibrate:
                    if ((moCurrentCommand != null) && (moCurrentCommand.Command.ToUpper() == CALIBRATEWAVELENGTH))
                    {
                        moCurrentCommand = null;
                        moEventReset.Set();
                    }
                    command.IsCommandComplete = true;
                    break;
                case OPMCommands.InsertWavelength:
                    if ((moCurrentCommand != null) && (moCurrentCommand.Command.ToUpper() == ADDWAVELENGTH))
                    {
                        moCurrentCommand = null;
                        moEventReset.Set();
                    }
                    command.IsCommandComplete = true;
                    break;
                case OPMCommands.ChangeWavelength:
                    OnWavelengthChanged();
                    command.IsCommandComplete = true;
                    break;
                case OPMCommands.DeleteAllWaves:
                    if ((moCurrentCommand != null) && (moCurrentCommand.Command.ToUpper() == DELETEALL))
                    {
                        moCurrentCommand = null;
                        moEventReset.Set();
                    }
                    command.IsCommandComplete = true;
                    break;
                // Passing replies of these types go only through the ParseMessages below, and
                // their IsCommandComplete is left as it was.
                case OPMCommands.RequestSN:
                case OPMCommands.SetSerialNumber:
                case OPMCommands.SetLimits:
                case OPMCommands.RequestLowLimit:
                case OPMCommands.RequestHighLimit:
                case OPMCommands.RequestOpcommLimit:
                case OPMCommands.DeleteWave:
                case OPMCommands.RequestNullOffsets:
                case OPMCommands.RequestReport:
                case OPMCommands.IncrementWavelength:
                    break;

            }
            ParseMessages(command.MessagesReceived);
        }

        /// <summary>
        /// Reports every timeout as a non-critical error. A timed-out StopLiveData tagged
        /// UNINITIALIZE is treated as done and clears Initialized. An untagged one is left as it
        /// is, and every other type is marked incomplete.
        /// </summary>
        private void OnCommandTimedOut(COPMCommand command)
        {
            OnOPMNonCriticalErrorOccured(new CommandTimedOutException("Command: '" + command.CommandString + "' Has timed out. Command will be attempted " + command.NumberOfResends + " more times."));
            switch (command.CommandType)
            {
                case OPMCommands.StopLiveData:
                    if (command.Tag != null)
                    {
                        try
                        {
                            if ((command.Tag as string).ToUpper() == msUNINITIALIZE)
                            {
                                Initialized = false;
                                command.IsCommandComplete = true;
                            }
                        }
                        catch
                        {
                        }
                    }
                    break;
                default:
                    command.IsCommandComplete = false;
                    break;
            }
        }
        #endregion Private Methods

        #region Public Properties
        /// <summary>
        /// Exposes the manager that this class wires and starts, so outside callers share its queue
        /// and events.
        /// </summary>
        public Jalvinor.CF.Communications.CCommandManager CommandManager
        {
            get { return moCommandManager; }
        }

        /// <summary>
        /// Same list instance as mCalData, refilled in place on each passing RequestCal, so anyone
        /// holding the reference sees later updates.
        /// </summary>
        public override
            List<string> LatestCalData
        {
            get { return mCalData; }
        }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Queues identity first, then the count and the tagged calibration request. Communications
        /// must already be running, which Start arranges.
        /// </summary>
        public override void Initialize()
        {
            GetIdentificationData();
            GetCalibrationData(true);
        }

        /// <summary>
        /// A second call is rejected with a non-critical error; mbStarted is cleared again only by
        /// Stop.
        /// </summary>
        public override void Start()
        {
            if (mbStarted)
            {
                OnOPMNonCriticalErrorOccured(new OPMCommunicationsStartException("OPM has been started previously"));
                return;
            }
            StartBasicCommunications();
            Initialize();
        }

        /// <summary>
        /// Marks the object as started even if the manager fails to start. That failure is reported
        /// as non-critical, and the handlers are still wired.
        /// </summary>
        public override void StartBasicCommunications()
        {
            mbStarted = true;
            try
            {
                if( !moCommandManager.Started )
                    moCommandManager.Start();
            }
            catch (Exception e)
            {
                OnOPMNonCriticalErrorOccured(new OPMCommunicationsStartException("Connection Manager Reported an error: " + e.Message));
            }

            UnTieEventHandlers();
            TieEventHandlers();
        }

        /// <summary>
        /// The stop request is queued with the UNINITIALIZE tag before the manager is closed, and
        /// the flags are cleared here without waiting for its reply.
        /// </summary>
        public override void Stop()
        {
            StopLiveData(true);
            moCommandManager.Close();
            mbStarted = false;
            Initialized = false;
            UnTieEventHandlers();
        }

        /// <summary>
        /// Requires both Initialized and Started. The stop request is queued, the thread sleeps 100
        /// ms, and the manager is then stopped, unwired and closed. Initialized and mbStarted stay
        /// set, which is what UnSuspend checks.
        /// </summary>
        public override void Suspend()
        {
            if (!Initialized || !Started)
            {
                OnOPMNonCriticalErrorOccured(new OPMCommunicationsStartException("Unit has not been started. Cannot suspend."));
                return;
            }
            StopLiveData();
            Thread.Sleep(100);
            moCommandManager.Stop();
            UnTieEventHandlers();
            moCommandManager.Close();
        }
        /// <summary>
        /// Rewires and restarts the manager and queues a live data request. Suspend leaves the
        /// wavelength list in place, so StartLiveData's check passes unless something else cleared
        /// the list.
        /// </summary>
        public override void UnSuspend()
        {
            if (!Initialized || !Started)
            {
                OnOPMNonCriticalErrorOccured(new OPMCommunicationsStartException("OPM is not suspended."));
                return;
            }

            StartBasicCommunications();

            StartLiveData();
        }

        /// <summary>
        /// Refuses with a critical error when no wavelengths are known. When Initialized is false,
        /// that error also triggers Stop through the override of OnOPMCriticalErrorOccured.
        /// </summary>
        public override void StartLiveData()
        {
            if (moAvailableWavelengths.Count <= 0)
            {
                OnOPMCriticalErrorOccured(new OPMCommunicationsStartException("OPM not initialized"));
                return;
            }
            COPMCommand command = new COPMCommand(OPMCommands.RequestLiveData);
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }
        public override void StopLiveData()
        {
            COPMCommand command = new COPMCommand(OPMCommands.StopLiveData);
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }

        /// <summary>
        /// With Uninitialize true, the tag makes the pass, fail and timeout handlers all clear
        /// Initialized.
        /// </summary>
        public void StopLiveData(bool Uninitialize)
        {
            COPMCommand command = new COPMCommand(OPMCommands.StopLiveData);
            command.NumberOfResends = mnNumberOfResends;
            if (Uninitialize)
            {
                command.Tag = msUNINITIALIZE;
            }
            moCommandManager.AddCommandToQueue(command);
        }
        #region Wavelength Calls
        /// <summary>
        /// Rejects a duplicate by string comparison. It then queues a select of the two-digit slot,
        /// e.g. 5 becomes "05", followed by the insert of the wavelength text. The insert's pass
        /// releases an ADDWAVELENGTH script wait.
        /// </summary>
        public override void AddWavelength(string wavelength, int waveIndex)
        {
            if (TestIfWaveExist(wavelength) == true)
            {
                OnOPMNonCriticalErrorOccured(new Exception("Wavelength already exists."));
                return;
            }

            COPMCommand command = new COPMCommand(OPMCommands.ChangeWavelength, waveIndex.ToString("00"));
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
            COPMCommand command2 = new COPMCommand(OPMCommands.InsertWavelength, wavelength);
            command2.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command2);
        }

        /// <summary>
        /// Appends after the last reported slot: with mnWavelengthCount at 4, the new wavelength
        /// goes to slot "05".
        /// </summary>
        public override void AddWavelength(string wavelength)
        {
            AddWavelength(wavelength, mnWavelengthCount + 1);
        }

        /// <summary>
        /// Indexes are 1-based, matching SetWavelength. A request is refused while modulation is
        /// WaveID or when the index exceeds the list size, e.g. 4 with three wavelengths, and a
        /// repeat of the last index sent queues nothing.
        /// </summary>
        public override void SetWavelengthIndex(int index)
        {
            if (Test.Modulation == ModulationType.WaveID)
            {
                OnOPMNonCriticalErrorOccured(new Exception("WaveID Detected. Wavelength will not be changed."));
                return;
            }
            if (index > moAvailableWavelengths.Count)
            {
                OnOPMNonCriticalErrorOccured(new IndexOutOfRangeException("Wave index does not exist."));
                return;
            }

            if( index == mnLastWavelengthIndex )
            {
                return;
            }
            mnLastWavelengthIndex = index;
            COPMCommand command = new COPMCommand(OPMCommands.ChangeWavelength, index.ToString("00"));
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }

        /// <summary>
        /// Searches by numeric wavelength and turns the list position into a 1-based index, so the
        /// second entry becomes index 2.
        /// </summary>
        public override void SetWavelength(int wavelength)
        {
            for (int i = 0; i < moAvailableWavelengths.Count; i++)
            {
                if (moAvailableWavelengths[i].CurrentWavelength == wavelength)
                {
                    SetWavelengthIndex(i + 1);
                    return;
                }
            }
            OnOPMNonCriticalErrorOccured(new WaveNotFoundException("Wave not found."));
        }

        /// <summary>
        /// The local list and count are cleared first. The delete is then queued ahead of a fresh
        /// count and calibration request, so the list is rebuilt from the instrument's reply after
        /// the deletion.
        /// </summary>
        public override void DeleteHighestWavelength()
        {
            ClearCalibrationData();
            COPMCommand command = new COPMCommand(OPMCommands.DeleteWave);
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
            GetCalibrationData();
        }

        /// <summary>
        /// Resets the wait event when a DELETEALL script is current, clears local data and queues
        /// the delete. The script wait is released when DeleteAllWaves passes.
        /// </summary>
        public override void DeleteAllWavelengths()
        {
            if ((moCurrentCommand != null) && (moCurrentCommand.Command.ToUpper() == DELETEALL))
            {
                moEventReset.Reset();
            }
            ClearCalibrationData();
            COPMCommand command = new COPMCommand(OPMCommands.DeleteAllWaves);
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }
        #endregion Wavelength Calls

        /// <summary>
        /// Sends a fixed argument in the same power-then-gain-stage form that the overload below
        /// builds.
        /// </summary>
        public override void CalibrateCurrentWavelength()
        {
            COPMCommand command = new COPMCommand(OPMCommands.Calibrate, "-10 2");
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }

        /// <summary>
        /// Formats with the invariant culture, so the decimal point is always '.'. Power -10 with
        /// gain 2 gives "-10.000 2". Because the format uses '#', power 0.5 gives ".500 2".
        /// </summary>
        public void CalibrateCurrentWavelength(double power, int gainStage)
        {
            string calstring = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:#.000} {1}", power, gainStage);
            COPMCommand command = new COPMCommand(OPMCommands.Calibrate, calstring);
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }

        /// <summary>
        /// Clears only the wavelength list, not mnWavelengthCount. The SETOFFSETS script wait is
        /// released through OnOffsetSetCorrectly when the reply passes.
        /// </summary>
        public override void SetNullOffsets()
        {
            moAvailableWavelengths.Clear();
            COPMCommand command = new COPMCommand(OPMCommands.SetNullOffsets);
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }

        public override void Close()
        {
            moCommandManager.Close();
        }

        public override void ChangeDetectorType(int detectorType)
        {
            COPMCommand command = new COPMCommand(OPMCommands.SetDetectorType, detectorType.ToString());
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }

        public override void ChangeMeterType(int meterType)
        {
            COPMCommand command = new COPMCommand(OPMCommands.SetMeterType, meterType.ToString());
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }

        /// <summary>
        /// The invariant culture keeps '.' as the decimal separator whatever the machine's locale.
        /// The same holds for the high and Opcomm limit calls below.
        /// </summary>
        public override void ChangeLowLimit(double limit)
        {
            COPMCommand command = new COPMCommand(OPMCommands.SetLowLimit, limit.ToString(System.Globalization.CultureInfo.InvariantCulture));
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }

        public void ChangeHighLimit(double limit)
        {
            COPMCommand command = new COPMCommand(OPMCommands.SetHighLimit, limit.ToString(System.Globalization.CultureInfo.InvariantCulture));
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }

        public void ChangeOpcommLimit(double limit)
        {
            COPMCommand command = new COPMCommand(OPMCommands.SetOpcommLimit, limit.ToString(System.Globalization.CultureInfo.InvariantCulture));
            command.NumberOfResends = mnNumberOfResends;
            moCommandManager.AddCommandToQueue(command);
        }

        #region JalvinorCommand Execution support

        /// <summary>
        /// Lookup only: with execute false, nothing is queued and moCurrentCommand is not changed.
        /// </summary>
        public bool HasCommand(JalvinorScriptCommand Command)
        {
            return ExecuteOrFindCommand(Command, false);
        }

        /// <summary>
        /// With execute true, records the command, queues the matching request and blocks on
        /// moEventReset for up to 1000 ms, or 5000 ms for SETOFFSETS and DELETEALL. Executed is
        /// true only if a reply handler signals in time. Numeric arguments are parsed here, so a
        /// non-numeric argument throws to the caller. Returns true whenever the name is recognised.
        /// </summary>
        public override bool ExecuteOrFindCommand(JalvinorScriptCommand command, bool execute)
        {
            int delay = 1000;
            bool found = false;

            if (execute)
            {
                // Set before queuing, so even a fast reply can already be matched against it in
                // the handlers.
                moCurrentCommand = command;
            }
            switch (command.Command.ToUpper())
            {
                case SETOFFSETS:
                    if (execute)
                    {
                        SetNullOffsets();
                        command.Executed = moEventReset.WaitOne(5000, false);
                    }
                    found = true;
                    break;
                case LIVEDATAOFF:
                    if (execute)
                    {
                        StopLiveData();
                        command.Executed = moEventReset.WaitOne(delay, false);
                    }
                    found = true;
                    break;
                case ADDWAVELENGTH:
                    if (execute)
                    {
                        AddWavelength(command.ArgumentList[0], int.Parse(command.ArgumentList[1]));
                        command.Executed = moEventReset.WaitOne(delay, false);
                    }
                    found = true;
                    break;
                case DELETEALL:
                    if (execute)
                    {
                        // Resetting clears any stale signal, so the wait below ends only on a
                        // signal raised after this point.
                        moEventReset.Reset();
                        DeleteAllWavelengths();
                        command.Executed = moEventReset.WaitOne(5000, false);
                    }
                    found = true;
                    break;
                case DELETEHIGHEST:
                    if (execute)
                    {
                        // DeleteHighestWavelength clears the same data again. This wait is
                        // released through OnWavelengthVerified once the rebuilt list matches the
                        // count.
                        ClearCalibrationData();
                        DeleteHighestWavelength();
                        command.Executed = moEventReset.WaitOne(delay, false);
                    }
                    found = true;
                    break;
                case CALIBRATEWAVELENGTH:
                    if (execute)
                    {
                        if (command.ArgumentList.Count == 2)
                        {
                            CalibrateCurrentWavelength(double.Parse(command.ArgumentList[0]), int.Parse(command.ArgumentList[1]));
                        }
                        else
                        {
                            CalibrateCurrentWavelength();
                        }
                        command.Executed = moEventReset.WaitOne(delay, false);
                    }
                    found = true;
                    break;
                case CHANGEMETERTYPE:
                    if (execute)
                    {
                        ChangeMeterType(int.Parse(command.ArgumentList[0]));
                        command.Executed = moEventReset.WaitOne(delay, false);
                    }
                    found = true;
                    break;
                case CHANGEDETECTORTYPE:
                    if (execute)
                    {
                        ChangeDetectorType(int.Parse(command.ArgumentList[0]));
                        command.Executed = moEventReset.WaitOne(delay, false);
                    }
                    found = true;
                    break;
                case SETLOWLIMIT:
                    if (execute)
                    {
                        ChangeLowLimit(double.Parse(command.ArgumentList[0]));
                        command.Executed = moEventReset.WaitOne(delay, false);
                    }
                    found = true;
                    break;
                case SETHIGHLIMIT:
                    if (execute)
                    {
                        ChangeHighLimit(double.Parse(command.ArgumentList[0]));
                        command.Executed = moEventReset.WaitOne(delay, false);
                    }
                    found = true;
                    break;
                case SETOPCOMMLIMIT:
                    if (execute)
                    {
                        ChangeOpcommLimit(double.Parse(command.ArgumentList[0]));
                        command.Executed = moEventReset.WaitOne(delay, false);
                    }
                    found = true;
                    break;
                case REQUESTCALDATA:
                    if (execute)
                    {
                        // Makes this calibration check, and every later one, ignore the wavelength
                        // count.
                        mbIgnoreWaveCount = true;
                        GetCalibrationData();
                        command.Executed = moEventReset.WaitOne(delay, false);
                    }
                    found = true;
                    break;

            }
            return found;
        }
        #endregion JalvinorCommand Execution support

        #endregion Public Methods

        #region Event Handlers
        /// <summary>
        /// Clears the flag that OnNonCommandMessageReceived sets, so each queued command starts
        /// with it false.
        /// </summary>
        protected void moCommandManager_CommandAdding(CCommandManager Sender, ICommand Command)
        {
            if (moCommandManager.IgnoreInBuffer)
            {
                moCommandManager.IgnoreInBuffer = false;
            }
        }
        protected void moCommandManager_CommandPassed(CCommandManager Sender, ICommand Command)
        {
            OnCommandPassed(Command as COPMCommand);
        }

        protected void moCommandManager_CommandFailed(CCommandManager Sender, ICommand Command)
        {
            OnCommandFailed(Command as COPMCommand);
        }
        protected void moCommandManager_CommandTimedOut(CCommandManager Sender, ICommand Command)
        {
            OnCommandTimedOut(Command as COPMCommand);
        }

        protected void moCommandManager_NonCommandMessageReceived(ICommunicationsInterface Sender, string MessageReceived)
        {
            OnNonCommandMessageReceived(MessageReceived);
        }

        /// <summary>
        /// A resend timeout is raised as critical, which also calls Stop when Initialized is false.
        /// </summary>
        private void moCommandManager_CommandResendTimeOut(CCommandManager Sender, ICommand Command)
        {
            OnOPMCriticalErrorOccured(new TimeoutException(Command.CommandString));
        }


        #endregion Event Handlers

        /// <summary>
        /// After the base notification, the manager's timeout is set to 2000 on every change of
        /// Initialized, whether to true or to false.
        /// </summary>
        protected override void OnInitializedChanged()
        {
            base.OnInitializedChanged();

            moCommandManager.TimeOut = 2000;
        }

        /// <summary>
        /// Once initialized, a wavelength that makes the list differ from the reported count is
        /// removed again and reported, and the base notification is skipped. Example: with a count
        /// of 3, a fourth arriving wavelength is removed.
        /// </summary>
        protected override void OnNewWavelength()
        {
            if (Initialized && !mbIgnoreWaveCount && mnWavelengthCount != moAvailableWavelengths.Count)
            {
                moAvailableWavelengths.RemoveAt(moAvailableWavelengths.Count - 1);
                OnOPMNonCriticalErrorOccured(new IndexOutOfRangeException("Wavelength list and Wavelength count do not match."));
                return;
            }
            base.OnNewWavelength();
        }

        /// <summary>
        /// Releases a waiting ADDWAVELENGTH, DELETEHIGHEST or DELETEALL script once a calibration
        /// reply has been verified, then notifies the base.
        /// </summary>
        protected override void OnWavelengthVerified()
        {
            if (moCurrentCommand != null)
            {
                if ((moCurrentCommand.Command.ToUpper() == ADDWAVELENGTH) ||
                    (moCurrentCommand.Command.ToUpper() == DELETEHIGHEST) ||
                    (moCurrentCommand.Command.ToUpper() == DELETEALL))
                {
                    moCurrentCommand = null;
                    moEventReset.Set();
                }
            }
            base.OnWavelengthVerified();
        }

        protected override void OnOffsetSetCorrectly()
        {
            if ((moCurrentCommand != null) && (moCurrentCommand.Command.ToUpper() == SETOFFSETS))
            {
                moCurrentCommand = null;
                moEventReset.Set();
            }
            base.OnOffsetSetCorrectly();
        }

        protected override void OnDetectorTypeChanged()
        {
            if ((moCurrentCommand != null) && (moCurrentCommand.Command.ToUpper() == CHANGEDETECTORTYPE))
            {
                moCurrentCommand = null;
                moEventReset.Set();
            }
            base.OnDetectorTypeChanged();
        }

        protected override void OnMeterTypeChanged()
        {
            if ((moCurrentCommand != null) && (moCurrentCommand.Command.ToUpper() == CHANGEMETERTYPE))
            {
                moCurrentCommand = null;
                moEventReset.Set();
            }
            base.OnMeterTypeChanged();
        }

        /// <summary>
        /// Before initialization completes, any critical error stops the instrument first. Live
        /// data is stopped with the UNINITIALIZE tag and the manager is closed before listeners are
        /// notified.
        /// </summary>
        protected override void OnOPMCriticalErrorOccured(Exception e)
        {
            if (!Initialized)
            {
                Stop();
            }
            base.OnOPMCriticalErrorOccured(e);
        }

        protected override void OnOPMNonCriticalErrorOccured(Exception e)
        {
            base.OnOPMNonCriticalErrorOccured(e);
        }

        /// <summary>
        /// Reads two flags from the INI file. A value counts as on only when it is exactly "1", and
        /// missing keys default to "0". Any exception leaves both flags false. The DebugCal key is
        /// fixed, while the display key is supplied by the caller.
        /// </summary>
        public static void GetModelAndDebugInfo( string appDir, string section, string displayKey, out bool displayOPM, out bool debugCalibration )
        {
            displayOPM = false;
            debugCalibration = false;

            CFAppSettings settings = new CFAppSettings(CONFIG_FILETYPE, appDir + CONFIG_FILENAME );
            try
            {
                displayOPM = settings.GetSetting(section, displayKey, "0") == "1";            
                debugCalibration = settings.GetSetting(section, "DebugCal", "0") == "1";
            }
            catch ( Exception ) {}
        }
    }
}
