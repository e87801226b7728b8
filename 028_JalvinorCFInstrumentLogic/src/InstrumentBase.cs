namespace Jalvinor.CF.Instrument.Logic
{
    using System;
    using System.IO;
    using System.Text;
    using System.Reflection;
    using System.Collections.Generic;
    using Jalvinor.CF.Hardware;
    using Jalvinor.CF.Settings;
    using Jalvinor.CF.IO;
    using Jalvinor.CF.DigitalProtocol;

    /// <summary>
    /// Base/Prototype of the instrument logic classes
    /// </summary>
    public partial class InstrumentBase : IInstrumentLogic
    {
        /// <summary>
        /// Event raised when an exception occurs.
        /// </summary>
        public event ExceptionEventHandler Error;

        /// <summary>
        /// Called when an exception occurs, to invoke the error event.
        /// </summary>
        /// <param name="exc"></param>
        public void OnError(object exc)
        {
            if (Error != null && exc is Exception)
                Error(this, new ExceptionEventArgs((Exception)exc));
        }

        private static IndexedSettingBase<StringEnum, DistanceUnitTypes, int> mSettingDistanceUnits;
        private static IndexedSettingBase<StringEnum, BeeperSettings, int> mBeeperSetting;
        private static PowerManager mPowerManager;
        private LocationSettings mResultsSettings;
        protected Assembly mMainAssembly;
        /// <summary>
        /// The basic digital connection (null if doesn't exist)
        /// </summary>
        protected Connection_Base mBasicDigitalConnection;

        protected string msInstrType = "N/A";
        protected string msInstrKey = "N/A";
        protected string msInstrVersion = "-.-.-.-";
        protected string msInstrSerialNumber = "N/A";

        private bool mbHour24;
        private bool mbInitialized;
        private int mnLogLevel;

        #region Constructor

        /// <summary>
        /// base constructor for InstrumentBase class
        /// </summary>
        /// <param name="instrType">Instrument type string</param>
        /// <param name="assembly">the application assembly</param>
        /// <param name="resLocations">The results location settings to start out with</param>
        public InstrumentBase(string instrType, Assembly assembly, LocationSettings resLocations)
        {
            msInstrType = instrType;
            msInstrKey = "k" + instrType;
            mMainAssembly = assembly;
            mResultsSettings = new LocationSettings(msInstrType);
            this.CreateSettings();
            if (resLocations != null)
                resLocations.CopyTo(mResultsSettings, true);

            if (mPowerManager == null)
                mPowerManager = new PowerManager();
        }

        /// <summary>
        /// constructor for InstrumentBase class
        /// </summary>
        /// <param name="instrType">Instrument type string</param>
        /// <param name="instrKey">Instrument key (set by parser on creation)</param>
        /// <param name="assembly">the application assembly</param>
        /// <param name="resLocations">The results location settings to start out with</param>
        public InstrumentBase(string instrType, string instrKey, Assembly assembly, LocationSettings resLocations)
            : this(instrType, assembly, resLocations)
        {
            msInstrKey = instrKey;
        }
        #endregion Constructor

        #region Properties

        /// <summary>
        /// Returns whether this instrument is initialized
        /// </summary>
        public virtual bool Initialized
        {
            get{ return mbInitialized; }
            set{ mbInitialized = value; }
        }

        /// <summary>
        /// the results file locations and contents (FiberID field, DDM, Reference Value, etc)
        /// </summary>
        public LocationSettings ResultsSettings
        {
            get{ return mResultsSettings; }
        }

        /// <summary>
        /// Gets the beeper setting for this instrument.
        /// </summary>
        public IndexedSettingBase<StringEnum, BeeperSettings, int> BeeperSetting 
        { 
            get { return mBeeperSetting; }
        }

        /// <summary>
        /// Gets the distance units setting for this instrument
        /// </summary>
        public IndexedSettingBase<StringEnum, DistanceUnitTypes, int> DistanceUnitsSetting 
        { 
            get { return mSettingDistanceUnits; }
        }
       
        /// <summary>
        /// the instrument type (Ex. UTT)
        /// </summary>
        public string InstrType
        {
            get{ return msInstrType; }
        }

        /// <summary>
        /// Alias of our instrument, or it's key in the instrument dictionary
        /// </summary>
        public string Key
        {
            get{ return msInstrKey; }
            set{ msInstrKey = value; }
        }

        /// <summary>
        /// Representative of the main module's version
        /// </summary>
        public string Version
        {
            get{ return msInstrVersion; }
            set{ msInstrVersion = value; }
        }

        /// <summary>
        /// The available fiber numbers for this instrument (could be just one '1')
        /// </summary>
        public virtual List<int> FiberNumbers
        {
            get{ return null; }
        }
     
        /// <summary>
        /// the instrument Serial Number
        /// </summary>
        public virtual string SerialNumber
        {
            get{ return msInstrSerialNumber; }
            set{ msInstrSerialNumber = value; }
        }
		
        /// <summary>
        /// whether Shutdown() has been called
        /// </summary>
        public virtual bool IsClosing
        {
            get{ return false; }
        }

        /// <summary>
        /// Hour24 format (true/false)
        /// </summary>
        public bool Hour24
        {
            get { return mbHour24; }
            set { mbHour24 = value; }
        }

        /// <summary>
        /// The current log level
        /// </summary>
        public int Loglevel
        {
            get { return mnLogLevel; }
            set { mnLogLevel = value; }
        }

        /// <summary>
        /// Gets or sets the basic digital connection (null if doesn't exist)
        /// </summary>
        public Connection_Base BasicDigitalConnection
        {
            get { return mBasicDigitalConnection; }
            set { mBasicDigitalConnection = value; }
        }

        public PowerManager Power
        {
            get { return mPowerManager; }
        }
        #endregion Properties

        /// <summary>
        /// Creates the results file name using the specified fiber and DirectionSetting
        /// </summary>
        /// <param name="Loc1"></param>
        /// <param name="Loc2"></param>
        /// <param name="CableID"></param>
        /// <param name="Direction"></param>
        /// <returns>The formatted results filename</returns>
        public virtual string CreateFilename(string Loc1, string Loc2, string CableID, DirectionSetting Direction)
        {
            return LocationSettings.CreateFilenameBase(Loc1, Loc2, CableID, (TestDirections)Direction);
        }
        

        /// <summary>
        /// Creates the results file name using the specified fiber and DirectionSetting
        /// </summary>
        /// <param name="direction"></param>
        /// <returns>The formatted results filename</returns>
        public virtual string CreateFilename(DirectionSetting direction)
        {
            string filename = LocationSettings.CreateFilenameBase(
                ResultsSettings.Loc1, 
                ResultsSettings.Loc2, 
                ResultsSettings.CableID, 
                (TestDirections)direction); 
            return LocationSettings.CreateFilename(
            this.ResultsFolder, 
            filename, 
            ResultsItemType.OPM);              
        }

        /// <summary>
        /// Returns the settings filename with ini file type
        /// </summary>
        /// <returns></returns>
        public virtual string GetSettingsFilename()
        {
            return this.GetSettingsFilename(CFAppSettings.FileTypes.XML);
        }

        /// <summary>
        /// Returns the settings filename
        /// </summary>
        /// <param name="fType">the filetype selection</param>
        /// <returns></returns>
        public virtual string GetSettingsFilename(CFAppSettings.FileTypes fType)
        {
            AssemblyName an = mMainAssembly.GetName();
            string settingsLoc = Path.Combine(Path.GetDirectoryName(an.CodeBase), 
                an.Name + "_" + this.msInstrType.ToLower() + ".");
            if (fType == CFAppSettings.FileTypes.XML)
                settingsLoc += "ini"; 
            else settingsLoc += "xml";
            return settingsLoc;
        }

        /// <summary>
        /// Beeps using the MSP430
        /// </summary>
        public void Beep()
        {
            if (VSHost.DesignMode == false) 
            {				
                                MSP430.Beep(100);    
                
                            }
        }

        /// <summary>
        /// Beeps using the MSP430
        /// </summary>
        /// <param name="milliseconds">beep duration</param>
        public void Beep(int milliseconds)
        {
            if (VSHost.DesignMode == false)
            {
                MSP430.Beep(milliseconds);
            }
        }

        /// <summary>
        /// Parses a JalvinorScriptCommand to determine if this command applies to this instrument
        /// If it does, it executes that command and returns true.  If not it returns false.
        /// </summary>
        /// <param name="Command"></param>
        /// <param name="payloadReturned">Returned data from the instrument</param>
        /// <param name="payloadReturnedString">Returned data from the instrument cast as a string (if string operation used only)</param>
        public bool ParseDigitalCommand(JalvinorScriptCommand Command, ref byte[] payloadReturned, ref string payloadReturnedString)
        {
            if (Command.ArgumentList[0].ToUpper() != this.Key.ToUpper())
                return false;

            if (Command.ArgumentList.Count < 3)
                throw new Exception("Digital command must contain at least 3 arguments");

            ushort fieldIdOrCmdId;

            try
            {
                fieldIdOrCmdId = Convert.ToUInt16(Command.ArgumentList[2]);
            }
            catch (Exception exc)
            {
                string excString = "Field/Cmd ID format error: " + exc.Message;
                throw new Exception(excString);
            }
            byte[] payloadArray = null;
            try
            {
                if (Command.ArgumentList.Count > 3)
                {
                    if (Command.ArgumentList[1].ToUpper() == "SENDCOMMAND" ||
                        Command.ArgumentList[1].ToUpper() == "READFIELD" ||
                        Command.ArgumentList[1].ToUpper() == "WRITEFIELD")
                    {
                        //data arguments start at #3
                        int length = Command.ArgumentList.Count - 3;
                        payloadArray = new byte[length];

                        for (int index = 0; index < length; index++)
                        {
                            payloadArray[index] = Convert.ToByte(Command.ArgumentList[index + 3]);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                string excString = "Cmd payload data format error: " + exc.Message;
                throw new Exception(excString);
            }
            
            switch (Command.ArgumentList[1].ToUpper())
            {
                case "READFIELD":
                    if (payloadArray != null)
                        this.mBasicDigitalConnection.SerialConnection.ReadField(
                        fieldIdOrCmdId, payloadArray, payloadArray.Length, ref payloadReturned);
                    else
                        this.mBasicDigitalConnection.SerialConnection.ReadField(
                        fieldIdOrCmdId, null, 0, ref payloadReturned);
                    break;
                case "READFIELDSTRING":
                    if (payloadArray != null)
                    {
                        this.mBasicDigitalConnection.SerialConnection.ReadField(
                            fieldIdOrCmdId, payloadArray, payloadArray.Length, ref payloadReturned);
                    }
                    else
                    {
                        this.mBasicDigitalConnection.SerialConnection.ReadField(
                        fieldIdOrCmdId, null, 0, ref payloadReturned);
                    }

                    try
                    {
                        ASCIIEncoding enc = new ASCIIEncoding();
                        payloadReturnedString = enc.GetString(payloadReturned, 4, payloadReturned.Length - 4);
                    }
                    catch (Exception exc)
                    {
                        throw new Exception("Error in returned string: " + exc.Message);
                    }
                    break;
                case "WRITEFIELD":
                    this.mBasicDigitalConnection.SerialConnection.WriteField(
                    fieldIdOrCmdId, payloadArray, payloadArray != null ? payloadArray.Length : 0);
                    break;
                case "WRITEFIELDSTRING":
                    if (Command.ArgumentList.Count < 4)
                        throw new Exception("String expected in Write command");
                    this.mBasicDigitalConnection.SerialConnection.WriteField(
                        fieldIdOrCmdId, Command.ArgumentList[3], ref payloadReturnedString);
                    break;
                case "SENDCOMMAND":
                    if (payloadArray != null)
                    {
                        this.mBasicDigitalConnection.SerialConnection.SendCommand(
                        fieldIdOrCmdId, payloadArray, payloadArray.Length);
                    }
                    else
                    {
                        this.mBasicDigitalConnection.SerialConnection.SendCommand(
                        fieldIdOrCmdId);
                    }
                    break;
                default:
                    throw new Exception("Message Type " + Command.ArgumentList[1] + " not understood");
            }
            return true;
        }
        /// <summary>
        /// This function is used for script execute or require.Override this function for customized execute or file verification in the UTTInstrument module.
        /// </summary>       
        public virtual bool ExecuteOrFindCommand(JalvinorScriptCommand command, bool execute)
        {
            return false; //if result is false, check for base command.
        }
        #region IInstrumentLogic Members

        /// <summary>
        /// Gets or sets the results folder for this instance of instrument
        /// </summary>
        public virtual string ResultsFolder
        {
            get { return ResultsSettings.ResultsFolder; }
            set { ResultsSettings.ResultsFolder = value; }
        }

        /// <summary>
        /// Gets a value indicating if tests are currently running
        /// </summary>
        public virtual bool IsTesting
        {
            get { return false; }
        }

        /// <summary>
        /// Load state variables from the file
        /// </summary>
        public virtual void LoadState()
        {
            string filename = GetSettingsFilename();
            CFAppSettings appSet = new CFAppSettings(CFAppSettings.FileTypes.XML, filename);
            this.LoadState(appSet);
        }

        /// <summary>
        /// Load state variables from the file
        /// </summary>
        public virtual void LoadState(CFAppSettings appSet)
        {
            try
            {
                BeeperSetting.SelectedIndex = appSet.GetSetting(
                    "Settings", "Beeper", BeeperSetting.SelectedIndex);
            }
            catch { }

            try
            {
                mbHour24 = appSet.GetSetting("Settings", "Hour24", false);
            }
            catch { }

            mResultsSettings.LoadState(appSet, false);

            try
            {
                this.DistanceUnitsSetting.SelectedIndex = 
                    appSet.GetSetting("Settings", "DistanceUnits", 
                    this.DistanceUnitsSetting.SelectedIndex);
            }
            catch { }
        }

        /// <summary>
        /// Save state variables
        /// </summary>
        public virtual void SaveState()
        {
            string filename = GetSettingsFilename();
            CFAppSettings appSet = new CFAppSettings(CFAppSettings.FileTypes.XML, filename);
            this.SaveState(appSet);
            try
            {
                appSet.Serialize();
            }
            catch (ApplicationException)
            {
            }
            catch (Exception exc)
            {
                throw;
            }
        }

        /// <summary>
        /// Save state variables
        /// </summary>
        public virtual void SaveState(CFAppSettings appSet)
        {
            appSet.SetSetting("Settings", "DistanceUnits", this.DistanceUnitsSetting.SelectedIndex);
            appSet.SetSetting("Settings", "Beeper", this.BeeperSetting.SelectedIndex);
            appSet.SetSetting("Settings", "Hour24", this.mbHour24);
            mResultsSettings.SaveState(appSet, false);
        }

        /// <summary>
        /// Init instrument, called from derived classes.
        /// </summary>
        public virtual void Initialize()
        {
            if (mbInitialized == false)
            {
                try
                {
                    if (VSHost.DesignMode == false)
                    {
                        MSP430.Initialize(Localizer.GetString("Unabletoinitializeshutdownevents."));
                        System.Windows.Forms.Application.DoEvents();
                        MSP430.GetVersionInfo(Localizer.GetString("PowerManager"));
                    }
                }
                catch (Exception exc)
                {
                    OnError(exc);
                }
            }
        }

        /// <summary>
        /// Creates IndexedSettingBase objects for this instrument (Beeper, DistanceUnits)
        /// </summary>
        public virtual void CreateSettings()
        {
            this.CreateSettings(false);
        }

        /// <summary>
        /// Creates IndexedSettingBase objects for this instrument (Beeper, DistanceUnits)
        /// </summary>
        /// <param name="recreate"></param>
        public virtual void CreateSettings(bool recreate)
        {
            string tempStr = "";
            if (recreate || mBeeperSetting == null)
            {
                tempStr = Localizer.GetString("Beeper");
                BeeperSettings[] beepersettings = { BeeperSettings.None, BeeperSettings.Audible };
                mBeeperSetting = new IndexedSettingBase<StringEnum, BeeperSettings, int>(
                    beepersettings, BeeperSettings.Audible, tempStr, tempStr);
                mBeeperSetting.SettingChanged += new EventHandler(mBeeperSetting_SettingChanged);
            }

            #region Distance Units setting
            if (recreate || mSettingDistanceUnits == null)
            {
                tempStr = Localizer.GetString("DistanceUnits");
                DistanceUnitTypes[] distanceunits = { DistanceUnitTypes.Miles, DistanceUnitTypes.Meters, 
                    DistanceUnitTypes.Kilometers, default(DistanceUnitTypes), DistanceUnitTypes.Feet };
                mSettingDistanceUnits = new IndexedSettingBase<StringEnum, DistanceUnitTypes, int>(
                    distanceunits, DistanceUnitTypes.Meters, tempStr, tempStr);
                mSettingDistanceUnits.SettingChanged += new EventHandler(mSettingDistanceUnits_SettingChanged);
            }
            #endregion Distance Units setting
        }

        public virtual bool StopTest()
        {
            return true;
        }

        /// <summary>
        /// When the app is closed/shutdown.
        /// </summary>
        public virtual void Shutdown()
        {
            this.SaveState();
        }

        public virtual void ResetToDefaultSettings(bool move)
        {
            try
            {
                string settingsFile = this.GetSettingsFilename();
                string settingsBackup = settingsFile + ".bak";
                Jalvinor.CF.IO.DiskUtil.MoveOrCopyFile(move, settingsFile, settingsBackup);
                CreateSettings(true);
                mResultsSettings.CreateSettings(msInstrType, true);
                Initialize();
            }
            catch (Exception exc)
            {
                OnError(exc);
            }
        }
        #endregion IInstrumentLogic Members

        private void mBeeperSetting_SettingChanged(object sender, EventArgs e)
        {
            BeeperSettings beeper = this.BeeperSetting.RawValue;
            MSP430.BeeperOn = ((beeper == BeeperSettings.Both) || (beeper == BeeperSettings.Audible));
        }

        /// <summary>
        /// Occurs when distance units setting is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void mSettingDistanceUnits_SettingChanged(object sender, EventArgs e)
        {
            
        }
    }

    public class FileVerificationException : Exception
    {
        public FileVerificationException()
        {

        }
        public FileVerificationException(string message)
            : base (message) { }
        public FileVerificationException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}
