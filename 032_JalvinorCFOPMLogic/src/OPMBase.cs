using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using Jalvinor.CF.Settings;
using Jalvinor.CF.Instrument.Logic;
using Jalvinor.CF.Communications;

using System.Runtime.CompilerServices;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// Summary description for OPMBase.
	/// </summary>
	public class OPMBase : InstrumentBase, IOPM
    {
        #region Public Members

        /// <summary>
        /// Reported when the meter signals a reading below its range
        /// </summary>
        public static readonly double Low = Double.MinValue;
        /// <summary>
        /// Reported when the meter signals a reading above its range
        /// </summary>
        public static readonly double High = Double.MaxValue;
        /// <summary>
        /// All return values that don't make sense 
        /// </summary>
        public static readonly double InvalidReading = double.PositiveInfinity;

        /// <summary>
        /// Readings less than -100dBm are impossible
        /// </summary>
        public static readonly double MinimumValidDbm = -100.0;
        /// <summary>
        /// Readings greater than 30dBm are impossible
        /// </summary>
        public static readonly double MaximumValidDbm = 30.0;
        #endregion

        #region internals
        /// <summary>
        /// Wavelength control
        /// </summary>
        protected int mnLoadedWavelength =1310;
        /// <summary>
        /// The Updatig the live data
        /// </summary>
        protected bool mbLiveDataStarted;
        /// <summary>
        /// All possible current test. One for each WaveLength
        /// </summary>
        protected COPMTest moTest;
        /// <summary>
        /// All the availble wavelongths
        /// </summary>
        protected List<Wavelength> moAvailableWavelengths;
        /// <summary>
        /// The OPm has been started
        /// </summary>
        protected bool mbStarted;
        /// <summary>
        /// The the Device ID data
        /// </summary>
        protected string msIDData;
        /// <summary>
        /// The number of Wavelongths the unit supports. This will be the count of AvailableWavelengths
        /// </summary>
        protected int mnWavelengthCount;
        /// <summary>
        /// Internal Initialization status
        /// </summary>
        protected bool mbInit;
        /// <summary>
        /// The Last Wavelength Index
        /// </summary>
        protected int mnLastWavelengthIndex;
        /// <summary>
        /// The Default OPM Conversion
        /// </summary>
        protected OPMUnits mOPMUnits = OPMUnits.dBm;
        #endregion

        #region Creators
        /// <summary>
        /// Default Creator
        /// </summary>
        /// <param name="instrType">The name of the derived class</param>
        /// <param name="assembly">The assemly to use for resources as well as for the Command and From Version Numnbers.</param>
        /// <param name="resLocations">The Resouce Location where OPM directory resides.</param>
        public OPMBase(string instrType, Assembly assembly, LocationSettings resLocations)
            : base(instrType, assembly, resLocations)
        {
            moTest = new COPMTest();
            moAvailableWavelengths = new List<Wavelength>();
            mbLiveDataStarted = false;
            mbStarted = false;
            mnWavelengthCount = 0;
            mnLoadedWavelength = 1310;
            LoadState();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The OPM has been started
        /// </summary>
        public bool Started
        {
            get { return mbStarted; }
        }

        /// <summary>
        /// Containing the Test Conditions and Wavelength information
        /// </summary>
        public COPMTest Test
        {
            get { return moTest; }
        }

        /// <summary>
        /// The count of wavenlengths that the unit supports
        /// </summary>
        public int WavelengthCount
        {
            get { return mnWavelengthCount; }
        }

        /// <summary>
        /// The available wavelength information that the unit supports
        /// </summary>
        public List<Wavelength> AvailableWavelengths
        {
            get { return moAvailableWavelengths; }
            set { moAvailableWavelengths = value; }
        }

        /// <summary>
        /// The wavelength that is in use by the device.
        /// </summary>
        public int CurrentWavelength
        {
            get 
            {
                try
                {
                    return moTest.CurrentTests[0].Wavelength;
                }
                catch
                {
                    OnOPMNonCriticalErrorOccured(new Exception("Failed to get the current Wavelength"));
                    return Wavelength.InvalidWavelength;
                }
            }
        }

        /// <summary>
        /// The Current Wavelength Index. If not -1, the CurrentWavelength param should reflect this wavelength.
        /// </summary>
        public int CurrentWavelengthIndex
        {

            get 
            {
                int wavelength;
                for (int i = 0; i < AvailableWavelengths.Count;i++)
                {
                    wavelength = AvailableWavelengths[i].CurrentWavelength;
                    if (wavelength.ToString().ToUpper() == CurrentWavelength.ToString().ToUpper())
                        return i;
                }
                OnOPMNonCriticalErrorOccured(new Exception("Failed to get the current Wavelength"));
                return -1;
            }
        }

        /// <summary>
        /// The Live Data Update Process has already been started
        /// </summary>
        public bool StartedLiveUpdates
        {
            get { return mbLiveDataStarted; }
        }

        /// <summary>
        /// Sets or Gets the default OPMUnits Computation that takes place per reading
        /// </summary>
        public OPMUnits DefaultOPMUnits
        {
            get { return mOPMUnits; }
            set { mOPMUnits = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Saves the state of the
        /// </summary>
        /// <param name="appSet">The Application set belonging to the UI</param>
        public override void SaveState(CFAppSettings appSet)
        {
            if (appSet == null) throw new ArgumentNullException();
            base.SaveState(appSet);
            if (moTest.CurrentTests.Count > 0 && moTest.CurrentTests.Count < 2)
            {
                int Key = moTest.CurrentTests.Keys[0];
                OPMWavelengthTest test = moTest.CurrentTests[Key];
                appSet.SetSetting("Settings", "Wavelength", test.Wavelength);
                appSet.SetSetting("Settings", "MeasurementUnits", (int)moTest.Units);
            }
            foreach (OPMWavelengthTest test in moTest.CurrentTests.Values)
            {
                appSet.SetSetting("References", test.Wavelength.ToString(), test.Reference);
            }
        }
        
        /// <summary>
        /// Loads the state from the application settings
        /// </summary>
        /// <param name="appSet">The Application set belonging to the UI</param>
        public override void LoadState(CFAppSettings appSet)
        {
            base.LoadState(appSet);

            try
            {
                mnLoadedWavelength = appSet.GetSetting("Settings", "Wavelength",1310);
                
            }
            catch { }
            try
            {
                mOPMUnits = (OPMUnits)appSet.GetSetting("Settings", "MeasurementUnits", 1);
                moTest.Units = mOPMUnits;
                
            }
            catch { }

            // Process the settings with reference points and set them into the test object.
            string[,] KeysValues = appSet.GetAllSettingsWithKeys("References");
            if (KeysValues == null) return;
            int key = 0;
            double value = 0;
            bool bCanAdd = true;
            Test.References.Clear();   // Clear out any old data.
            int len = KeysValues.Length/2;
            for (int i = 0; i < len; i++)
            {
                try
                {
                    key = int.Parse(KeysValues[0,i]);
                    value = double.Parse(KeysValues[1, i]);
                }
                catch (FormatException)
                { 
                    bCanAdd = false; 
                }
                if (bCanAdd) 
                    Test.References.Add(key,value);
                bCanAdd = true;
            }

        }

        /// <summary>
		/// Get the settings file name for this instrument.
		/// </summary>
		/// <returns></returns>
		public override string GetSettingsFilename()
		{ 
			AssemblyName ThisExecutable = Assembly.GetExecutingAssembly().GetName(); // find the executing assembly
			string Name = System.IO.Path.Combine(Path.GetDirectoryName(ThisExecutable.CodeBase), ThisExecutable.Name + "_opm.ini" ); 
		
			return Name;
		}

        /// <summary>
        /// Shutsdown the ial layer
        /// </summary>
        public override void Shutdown()
        {
            Stop();
            
            base.Shutdown();
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Event Handler for when the IOPM interface detects that the Detector has changed
        /// </summary>
        public event EventHandler DetectorTypeChanged;
        /// <summary>
        /// If OnDetectorTypeChanged event is handled attach the handeler
        /// </summary>
        protected virtual void OnDetectorTypeChanged()
        {
            if (DetectorTypeChanged != null)
            {
                DetectorTypeChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Event Handler for when the IOPM interface detects that the ID data was received for the device.
        /// </summary>
        public event EventHandler IDReceived;
        /// <summary>
        /// If OnIDReceived event is handled attach the handeler
        /// </summary>
        protected virtual void OnIDReceived()
        {
            if (IDReceived != null)
            {
                IDReceived(this, new EventArgs());
            }
        }
        /// <summary>
        /// Event Handler for when the IOPM interface detects that the Calibration data set is in error.
        /// </summary>
        [Obsolete]
        public event EventHandler CalibrationErrorReceived;
        /// <summary>
        /// If OnCalibrationError event is handled attach the handeler
        /// </summary>
        [Obsolete]
        private void OnCalibrationErrorReceived()
        {
            if (CalibrationErrorReceived != null)
            {
                CalibrationErrorReceived(this, new EventArgs());
            }
        }

        /// <summary>
        /// Event Handler for when the InitializaationChanged Changes
        /// </summary>
        public event EventHandler InitializedChanged;
        /// <summary>
        /// If OnInitializedChanged event is handled attach the handeler
        /// </summary>
        protected virtual void OnInitializedChanged()
        {
            if (InitializedChanged != null)
            {
                InitializedChanged(this, new EventArgs());
            }

            if (Test.Modulation != ModulationType.WaveID)
                SetWavelength(mnLoadedWavelength);
        }


        /// <summary>
        /// Event Handler for when the IOPM interface detects that the Meter type has changed
        /// </summary>
        public event EventHandler MeterTypeChanged;
        /// <summary>
        /// If OnMeterTypeChanged event is handled attach the handeler
        /// </summary>
        protected virtual void OnMeterTypeChanged()
        {
            if (MeterTypeChanged != null)
            {
                MeterTypeChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Event Handler for when the IOPM interface detects that a new wavelength has been added / changed / or created
        /// </summary>
        public event EventHandler NewWavelength;
        /// <summary>
        /// If OnNewWavelength event is handled attach the handeler
        /// </summary>
        protected virtual void OnNewWavelength()
        { 
            if (NewWavelength != null)
            {
                NewWavelength(this, new EventArgs());
            }
        }


        /// <summary>
        /// Event Handler for when the IOPM interface detects that the offsets were set correctly
        /// </summary>
        public event EventHandler OffsetsSetCorrectly;
        /// <summary>
        /// If OnOffsetSetCorrectly event is handled attach the handeler
        /// </summary>
        protected virtual void OnOffsetSetCorrectly()
        {
            if (OffsetsSetCorrectly != null)
            {
                OffsetsSetCorrectly(this, new EventArgs());
            }
        }

        /// <summary>
        /// Event Handler for when the IOPM interface detects that the Wavelength has been changed
        /// </summary>
        public event EventHandler WavelengthChanged;
        /// <summary>
        /// If OnWavelengthChanged event is handled attach the handeler
        /// </summary>
        protected virtual void OnWavelengthChanged()
        {
            if (WavelengthChanged != null)
            {
                WavelengthChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Event Handler for when the IOPM interface detects that the WavelengthVerified
        /// </summary>
        public event EventHandler WavelengthVerified;
        /// <summary>
        /// If OnWavelengthVerified event is handled attach the handeler
        /// </summary>
        protected virtual void OnWavelengthVerified()
        {
            if (WavelengthVerified != null)
            {
                WavelengthVerified(this, new EventArgs());
            }
        }

        /// <summary>
        /// Event Handler for when the IOPM interface detects a non critial error.
        /// </summary>
        public event OPMErrorEventHanlder OPMNonCriticalErrorOccured;
        /// <summary>
        /// If OnNonCriticalErrorOccured event is handled attach the handeler
        /// </summary>
        protected virtual void OnOPMNonCriticalErrorOccured(Exception e)
        {
            if (OPMNonCriticalErrorOccured != null)
            {
                OPMNonCriticalErrorOccured(this, e);
            }
        }

        /// <summary>
        /// Event Handler for when the IOPM interface detects a critial error that stopped the processing of a device.
        /// </summary>
        public event OPMErrorEventHanlder OPMCriticalErrorOccured;
        /// <summary>
        /// If OnOPMCriticalErrorOccured event is handled attach the handeler
        /// </summary>
        protected virtual void OnOPMCriticalErrorOccured(Exception e)
        {
            if (OPMCriticalErrorOccured != null)
            {
                OPMCriticalErrorOccured(this, e);
            }
        }

        #endregion


        #region IOPM Intefaces

        /// <summary>
        /// Initializaed Status
        /// </summary>
        public override bool Initialized
        {
            get { return mbInit; }
            set 
            {
                if (value && AvailableWavelengths.Count <= 0)
                {
                    OnOPMCriticalErrorOccured(new OPMCommunicationsStartException("OPM not initialized"));
                    return;
                }

                if (value != mbInit)
                {
                    mbInit = value;
                    OnInitializedChanged();
                }
            }
        }


        /// <summary>
        /// The location of the calibration to load if required.
        /// </summary>
        public virtual string PathToFiles
        {
            get
            {
                return String.Empty;
            }

            set
            {
            }
        }

        /// <summary>
        /// The Communications port to communicate with
        /// </summary>
        public virtual string PortName
        {
            get
            {
                return String.Empty;
            }

            set
            {
            }
        }

        /// <summary>
        /// The Baud Rate to communicate with.
        /// </summary>
        public virtual int BaudRate
        {
            get
            {
                return 0;
            }

            set
            {
            }
        }

        /// <summary>
        /// This is the last set of calibration readings the wavelength was calibrated with. (readings — not calfactors)
        ///This is mainly used to check the calibration of a unit on the unit. At the time of this writing there is no command on the unit to return calibration data.
        /// the StartLiveData routine will collect this data assuming that a response is the last really read calibration data.
        /// if the count is 0 there is no valid calibration data.
        /// </summary>
        public virtual List<string> LatestCalData
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Adds the specified wavelength to the device.
        /// </summary>
        /// <param name="wavelength">The wavelength to add</param>
        public virtual void AddWavelength(string wavelength)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Adds the wavelength specified to the device at position. 
        /// </summary>
        /// <param name="wavelength">The wavelength string to use like 1550, or 1550,1310</param>
        /// <param name="waveIndex">The index of the wavelength to apply to.</param>
        public virtual void AddWavelength(string wavelength, int waveIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Change the type of Detector the unit uses.
        /// </summary>
        /// <param name="detectorType">The type of dectector to change to.</param>
        public virtual void ChangeDetectorType(int detectorType)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Changes the dBm low limit the OPM uses.
        /// </summary>
        /// <param name="limit">The new Limit</param>
        public virtual void ChangeLowLimit(double limit)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Changes the Meter type of the Unit.
        /// </summary>
        /// <param name="meterType">The type of meter to change to.</param>
        public virtual void ChangeMeterType(int meterType)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Sets the wavelength of the specified module index
        /// </summary>
        /// <param name="index">The wavelength index value</param>
        public virtual void SetWavelengthIndex(int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Sets the wavelength of the unit.
        /// </summary>
        /// <param name="wavelength">The wavelength to set</param>
        public virtual void SetWavelength(int wavelength)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Sends a command to the unit to Cal the current wavelength
        /// </summary>
        public virtual void CalibrateCurrentWavelength()
        {
            throw new Exception("The method or operation is not implemented.");
        }


        /// <summary>
        /// Deletes all wavelengths that the OPM currently has
        /// </summary>
        public virtual void DeleteAllWavelengths()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Deletes The Highest Wavelength that the unit has
        /// </summary>
        public virtual void DeleteHighestWavelength()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Close the current session and shutdown communications
        /// </summary>
        public virtual void Close()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// This routine sets the null offset around all the test wavelongths for the device.
        /// </summary>
        public virtual void SetNullOffsets()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Starts the OPM and loads the wavegths information from the device.
        /// </summary>
        public virtual void Start()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Starts the Live Data Update Process and initiated callback for OPMLiveDataReady()
        /// </summary>
        public virtual void StartLiveData()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Stops the IOPM object - only the derived classes know how to release communications
        /// </summary>
        public virtual void Stop()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Stops the Live Data Update Process
        /// </summary>
        public virtual void StopLiveData()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Suspend the OPMBase and release all communications resources. This routine will stop the live data collection if it is running.
        /// </summary>
        public virtual void Suspend()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Starts the basic communications with the optical unit.
        /// </summary>
        public virtual void StartBasicCommunications()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// UnSuspend the OPMBase and start the communications. This routine will start the live data collection if it was running prior to suspend.
        /// </summary>
        public virtual void UnSuspend()
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
    }
}
