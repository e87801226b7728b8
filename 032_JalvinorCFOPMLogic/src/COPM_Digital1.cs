/*
 * Drives an optical power meter over a digital connection. The constructor builds a Connection_OPM
 * from default settings and a disarmed timer. Start copies the current port, baud rate and file
 * path into that connection, activates it, runs TargetInit and loads one Wavelength per device
 * index from its calibration data. StartLiveData arms a one-shot timer whose callback reads a
 * report, maps it into the inherited test object, raises Event_LiveDataReady and rearms itself
 * while live data is on. Stop, Suspend and UnSuspend toggle the connection's Active flag and the
 * started and initialized state, and the critical-error override calls Stop before notifying
 * subscribers.
 */
using System;
using System.Reflection;
using System.Threading;

using Jalvinor.CF.Communications;
using Jalvinor.CF.DigitalProtocol;
using Jalvinor.CF.Instrument.Logic;

using System.Runtime.CompilerServices;
using Jalvinor.CF.Settings;

namespace Jalvinor.CF.OPM.Logic
{
	/// <summary>
	/// <para>COPM_Digital provides the logic interface for an OPM connected to a unit through Digital Communications.
	/// This module runs in the Client (UI) domain of the REX environment. COPM_Digital manages processes specific to the operation of the hardware, such as setting and changing
	/// wavelengths, running tests, managing test data, etc.  It is a subclass of the more general optical power meter, OPMBase.
	/// </para>
	/// </summary>
	public class COPM_Digital1 : OPMBase
	{
        /// <summary>
        /// Created disarmed, armed one-shot (period 0) by StartLiveData and rearmed only from its
        /// own callback, so at most one poll is pending at a time.
        /// </summary>
        private System.Threading.Timer timer_Check;
        /// <summary>
        /// Delay between the end of one poll and the start of the next, set to 250 ms by the
        /// constructor.
        /// </summary>
        private int m_check_timer_interval_ms;

        /// <summary>
        /// Also assigned to the base BasicDigitalConnection by StartBasicCommunications, so base
        /// command parsing talks through this same connection.
        /// </summary>
        private Jalvinor.CF.DigitalProtocol.Connection_OPM m_opm;
        /// <summary>
        /// These three values reach the connection only at construction and in Start, so a change
        /// made after Start takes effect on the next Start.
        /// </summary>
        private string m_port_name;
        private int m_baud_rate;
        private string m_path_files;

        public Connection_OPM OpmConnection
        {
            get {
                    return m_opm;
                }
        }



        private void timer_Check_Elapsed(object stateInfo)
        {
            try
            {
                // Disabling the timer first means no callback fires during this read; it is
                // rearmed below only if live data is still on, so clearing mbLiveDataStarted ends
                // the loop after the current poll.
                timer_Check.Change(-1, -1);
                Data_Fld_Opm_Report data = new Data_Fld_Opm_Report();
                data = m_opm.OpmReport;
                OnLiveDataReady(data);
                if (mbLiveDataStarted) timer_Check.Change(m_check_timer_interval_ms, 0);

            }
            catch (System.Exception Exc)
            {
                // A failed read is not rearmed, and the critical override calls Stop, so polling
                // ends here.
                OnOPMCriticalErrorOccured(Exc);
            }

        }


        /// <summary>
        /// Runs on the timer's thread-pool thread, so UI subscribers to Event_LiveDataReady must
        /// marshal to their own thread.
        /// </summary>
        protected void OnLiveDataReady(Data_Fld_Opm_Report data)
        {
            // Reset on every report so modulation from an earlier report does not carry over. A
            // nonzero Frequency gives Tone, and a wave-ID mode string then overrides it: "DUALID"
            // gives WaveID with GroupCount 2 even if Frequency was nonzero, while an unrecognized
            // string leaves CW or Tone.
            moTest.GroupCount = 1;
            moTest.Modulation = ModulationType.CW;
            if (data.Frequency != 0)
            {
                moTest.Modulation = ModulationType.Tone;
                moTest.ToneFrequency = data.Frequency;
            }
            switch (data.WavelIdModeString)
            {
                case "TRIPLEID":{moTest.Modulation = ModulationType.WaveID; moTest.GroupCount = 3;} break;
                case "DUALID":{moTest.Modulation = ModulationType.WaveID; moTest.GroupCount = 2;} break;
                case "ID":{moTest.Modulation = ModulationType.WaveID;} break;
                default:break;
            }

            // The high flag wins over the low flag, and both record the High or Low sentinel
            // instead of the power. A plain reading is recorded only with a nonzero wavelength, so
            // a report with neither flag and wavelength 0 updates nothing but still raises the
            // event.
            if (data.Status_High) 
                moTest.UpdateTest(data.WavelengthLiteral, High);

            else if (data.Status_Low)
                moTest.UpdateTest(data.WavelengthLiteral, Low);
                
            else if(data.WavelengthLiteral != 0)
                moTest.UpdateTest(data.WavelengthLiteral, data.PowerReading_dBm);
            
            if (Event_LiveDataReady != null)
            {
                Event_LiveDataReady(this, data);
            }
        }

        protected override void OnOPMCriticalErrorOccured(System.Exception Exc)
        {
            // Stopping first shuts down polling and the connection before subscribers of the base
            // event are told.
            Stop();
            base.OnOPMCriticalErrorOccured(Exc);
        }


        public override int BaudRate
        {
            get
            {
                return m_baud_rate;
            }

            set
            {
                m_baud_rate = value;
            }
        }
        public override string PathToFiles
        {
            get
            {
                return m_path_files;
            }
            set
            {
                m_path_files = value;
            }

        }
        public override string PortName
        {
            get
            {
                return m_port_name;
            }
            set
            {
                m_port_name = value;
            }
        }


        public delegate void LiveDataUpdateEventHandler(object sender, Data_Fld_Opm_Report data);
        public event LiveDataUpdateEventHandler Event_LiveDataReady;

        /// <summary>
        /// Constructor for COPM_Digital1 object.
        /// </summary>
        /// <param name="instrType">Type of Instrument that this will be.</param>
        /// <param name="assembly">Assembly The assembly to load resrouces from (for the From and Command attributes).</param>
        /// <param name="resLocations">Resource Locations to load resources from.</param>
        public COPM_Digital1(
            string instrType,
            Assembly assembly,
            LocationSettings resLocations,
			ICommunicationsInterface Communications) :
            base(instrType, assembly, resLocations) 
        {
            m_port_name = "COM1";
            m_baud_rate = 57600;
            m_path_files = "\\file storage\\Settings";

            m_check_timer_interval_ms = 250;
            // Both periods are Timeout.Infinite, so the timer exists but does not run until
            // StartLiveData.
            timer_Check = new System.Threading.Timer(new System.Threading.TimerCallback(timer_Check_Elapsed), null, Timeout.Infinite, Timeout.Infinite);

            m_opm = new Connection_OPM(m_port_name, m_baud_rate, m_path_files);
        }


        /// <summary>
        /// Returns true only for one of the three names whose first argument equals this
        /// instrument's Key. When Execute is false it only reports whether the command is handled.
        /// Execution exceptions become ResponseString with Executed set false.
        /// </summary>
        public override bool ExecuteOrFindCommand(JalvinorScriptCommand Command, bool Execute)
        {
            byte[] Response = new byte[1];
            string Response_String = String.Empty;

            // Unrecognized names fall through to the final false, with Executed left true from
            // this line.
            Command.Executed = true;
            switch (Command.Command.ToUpper())
            {
                case "STARTBASICCOMMUNICATIONS":
                    // StartBasicCommunications(module)
                    {
                        // A command aimed at another module's Key is left for that instrument.
                        if (Command.ArgumentList[0] != Key) return false;
                        if (Execute)
                        {
                            try
                            {
                                this.StartBasicCommunications();
                            }
                            catch (System.Exception e)
                            {
                                Command.ResponseString = e.Message;
                                Command.Executed = false;
                            }
                        }
                        return Command.Executed;
                    }

                case "STOP":
                    // Stop()
                    {
                        if (Command.ArgumentList[0] != Key) return false;
                        if (Execute)
                        {
                            try
                            {
                                this.Stop();
                            }
                            catch (System.Exception e)
                            {
                                Command.ResponseString = e.Message;
                                Command.Executed = false;
                            }
                        }
                        return Command.Executed;
                    }

                case "DIGITALCOMMAND":
                    // DigitalCommand(module,command)
                    {
                        if (Command.ArgumentList[0] != Key) return false;
                        if (Execute)
                        {
                            try
                            {
                                Command.Executed = base.ParseDigitalCommand(Command, ref Response, ref Response_String);
                                // A string reply takes precedence. Otherwise the bytes from index
                                // 4 on are listed, so a 6-byte reply ending 10, 20 gives
                                // "Returned: [ 10 20 ]". A reply of 4 bytes or fewer leaves
                                // ResponseString unchanged.
                                if (Response_String != String.Empty)
                                {
                                    Command.ResponseString = "Returned string: " + Response_String;
                                }
                                else if (Response.Length > 4)
                                {
                                    string temp = "Returned: [ ";
                                    for (int p = 4; p < Response.Length; p++)
                                        temp += Response[p].ToString() + " ";
                                    Command.ResponseString = temp + "]";
                                }
                            }
                            catch (System.Exception e)
                            {
                                Command.ResponseString = e.Message;
                                Command.Executed = false;
                            }
                        }
                        return Command.Executed;
                    }
            }/* switch */

            return false;
        }

        public override void SetWavelengthIndex(int index)
        {
            try
            {
                // Convert.ToByte throws for an index outside 0 to 255; that is reported as
                // non-critical, and mnLastWavelengthIndex keeps its old value.
                m_opm.WavelengthIndex = Convert.ToByte(index);
                mnLastWavelengthIndex = index;
            }
            catch (System.Exception Exc)
            {
                OnOPMNonCriticalErrorOccured(Exc);
            }
        }
        public override void Close()
        {
            Stop();
        }

        public override void Start()
        {
            try
            {
                // A second Start while started is refused as a non-critical error rather than
                // restarting.
                if (mbStarted)
                {
                    OnOPMNonCriticalErrorOccured(new Exception("OPM has been started previously"));
                    return;
                }
                
                m_opm.PortName = m_port_name;
                m_opm.BaudRate = m_baud_rate;
                m_opm.PathToFiles = m_path_files;
                if (m_opm == null)
                    m_opm = new Connection_OPM(m_port_name, m_baud_rate, m_path_files);

                // Start always leaves live data off, so StartLiveData must be called afterwards.
                timer_Check.Change(Timeout.Infinite, Timeout.Infinite);
                mbLiveDataStarted = false;
                StartBasicCommunications();
                m_opm.TargetInit();
                mnWavelengthCount = m_opm.WavelengthCount;
                moAvailableWavelengths.Clear();
                Wavelength wave = null;
                Set_OpmCalFactSingle cal = new Set_OpmCalFactSingle();
                // One entry per device index: a count of 3 reads calibration data for indices 0, 1
                // and 2 in order, so list positions match device indices.
                for (int i = 0; i < mnWavelengthCount; i++)
                {
                    cal = m_opm.GetCalData(Convert.ToByte(i));
                    wave = new Wavelength(cal.Wavelength, cal.CalFactor);
                    moAvailableWavelengths.Add(wave);

                }
                //Set the initializtion state
                Initialized = true;
            }
            catch (Exception e)
            {
                OnOPMCriticalErrorOccured(e);
            }
        }

        public override void StartBasicCommunications()
        {
            // Set before connecting. On failure the critical override runs Stop, which clears it
            // again.
            mbStarted = true;
            try
            {
                if (m_opm == null)
                    m_opm = new Connection_OPM(m_port_name, m_baud_rate, m_path_files);
                // Assigned only once, so the base keeps the first connection it was given.
                if (BasicDigitalConnection == null)
                    BasicDigitalConnection = m_opm;
                if (!m_opm.Active)
                    m_opm.Active = true;
            }
            catch (Exception e)
            {
                OnOPMCriticalErrorOccured(new Exception("StartBaicCommunications reported an error: " + e.Message));
                // Rethrown after reporting, so callers such as the script command handler see the
                // failure too.
                throw;
            }
        }

        public override void StartLiveData()
        {
            if (!m_opm.Active) 
            { 
                OnOPMNonCriticalErrorOccured(new Exception("OPM Not active, live data not started.")); 
                return; 
            }
            try
            {
                // The mode is written before the timer is armed, so the first poll runs with it in
                // effect.
                m_opm.MainOperatingMode = 2;
                // The first report arrives about 250 ms after this call, not immediately.
                timer_Check.Change(m_check_timer_interval_ms, 0);
                mbLiveDataStarted = true;
            }
            catch (Exception e)
            {
                OnOPMCriticalErrorOccured(new Exception("StartLiveData reported an error: " + e.Message));
            }
        }

        public override void Stop()
        {
            try
            {
                
                if (mbLiveDataStarted) StopLiveData();
                if (m_opm.Active) m_opm.Active = false;
                mbStarted = false;
                Initialized = false;
           }
           catch (Exception Exc)
           {
                // Calls the base handler directly, because the override calls Stop and would
                // recurse on a repeated failure.
                base.OnOPMCriticalErrorOccured(Exc);
           }
        }
        public override void StopLiveData()
        {
            // Both guards go to the critical path, whose override calls Stop.
            if (!m_opm.Active) { OnOPMCriticalErrorOccured(new Exception("OPM Not active")); return; }
            if (!mbLiveDataStarted) { OnOPMCriticalErrorOccured(new Exception("OPM Live Data all ready off")); return; }
            timer_Check.Change(Timeout.Infinite, Timeout.Infinite);
            mbLiveDataStarted = false;
        }

        /// <summary>
        /// <para>Suspends operation of the optical power meter so that test application may run.</para>
        /// </summary>
        public override void Suspend()
        {
            // Only the connection is deactivated; mbStarted and Initialized stay set, which is
            // what lets UnSuspend's check pass.
            if ((!Initialized) || (!Started))
            {
                OnOPMNonCriticalErrorOccured(new System.Exception("Unit has not been started. Can not suspend OPM."));
                return;
            }

            if (mbLiveDataStarted) StopLiveData();
            m_opm.Active = false;
        }


        /// <summary>
        /// <para>Resumes operation of the optical power meter so after a test is complete.</para>
        /// </summary>
        public override void UnSuspend()
        {
            // Reactivates the connection and always starts live data, whether or not it was
            // running before Suspend.
            if ((!Initialized) || (!Started))
            {
                OnOPMNonCriticalErrorOccured(new System.Exception("OPM is not suspended."));
                return;
            }

            StartBasicCommunications();
            StartLiveData();
        }
    }
}
