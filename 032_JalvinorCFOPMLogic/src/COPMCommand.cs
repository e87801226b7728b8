using System;

using Jalvinor.CF.Communications;

namespace Jalvinor.CF.OPM.Logic
{
    public class COPMCommand : CCommand
    {
        private OPMCommands meCommandType;
        private static readonly char cAck = (char) 6;
        private static readonly char cNak = (char) 0x15;
        #region command text
        private static readonly String[] CommandText =	{	"*IDN?", 		// request instrument id
																":INP:SER?",    // request serial number
																":INP:SER",   // set serial number {serial number}
																":INP:OPM",		// set instrument to OPM
																":INP:DET",   // set instrument to OTDR
																":INP:LIMITS",   // set instrument limits 
																":INP:LOWLIMIT", // set instrument low limit {level (int)}
																":INP:LOWLIMIT?", // query –returns current low limit  XX.XX  resolution .01
																":INP:HIGHLIMIT", // set instrument high limit {level (int)}
																":INP:HIGHLIMIT?", // query returns current high limit  XX.XX resolution .01
																":INP:OPCOMM",   // set instrument opcomm {O=Off|1=On}
																":INP:OPCOMM?",   // query returns current opcomm setting 0 or 1
																":INP:WAV",   // add the current wavelength to dataset, returns hex value of wavelength 
																":INP:DELWAV",   // delete wavelength {wavelength Hex}
																":INP:DELALL",	// delete all wavelengths
																":INP:LCD C",   // set the LCD to OPMs calibration screen
																":INP:LCD S",   // set the LCD to Cellum Stat Screen
																":INP:A2D?",   // query A2D returns CCCCC 5 digit integer
																":INP:OFFS",   // set offset {value int} range is -9090 to 9090
																":INP:OFFS?",  // query returns current offset value
																":INP:CAL",			// calibrate to current wavelength
																":INP:CAL?",	// query returns current calibration wavelength 
																":INP:READ?",  // read oln–300 (CWL =1310)  returns calibration value  DD.DD
																":INP:GAIN",   // set gain {1-8}
																":INP:GAIN?",  // query return instrument gain
																":INP:AUTOGAIN", // sets instruments into auto gain mode and tells gain
                                ":INP:MEAS?",  // read and return current reading from instrument, outputs processed dBm reading of current wavelength
																":INP:WAV?",  // returns list of saved wavelengths to PC
                                ":INP:WAVECOUNT?", // returns number of saved wavelengths
                                ":INP:LIVEDATA", // returns value of opcomm, then outputs processed dBm reading inline ongoing until a character is recieved
                                ":INP:LIVEDATA 0", // returns value of opcomm, then outputs processed dBm reading inline ongoing until a character is recieved
                                ":INP:REPORT?",		// returns the wave report settings
                                ":INP:WAV S",		// send all preprogrammed wavelengths
                                ":INP:WAV",	    // got to specified wavelength
																string.Concat(cNak, ""),
																string.Concat(cAck, "")

																	};
        #endregion

		public COPMCommand(OPMCommands commandType)
		{
            this.meCommandType = commandType;
            this.CommandString = GetCommandString(meCommandType);
		}
        public COPMCommand(OPMCommands commandType, String arguments)
        {
            this.meCommandType = commandType;
            this.CommandString = GetCommandString(meCommandType, arguments);
        }
        private String GetCommandString(OPMCommands commandType)
        {
            return GetCommandString(commandType, "");
        }
        private String GetCommandString(OPMCommands commandType, String arguments)
        {
            if (arguments.Length > 0)
                arguments = " " + arguments;

            String sCommand = CommandText[(int)commandType] + arguments + "\r";
            return sCommand;
		}

        public OPMCommands CommandType
        {
            get
            {
                return meCommandType;
            }
        }

        public override String ToString()
        {
            return "Command: " + this.meCommandType.ToString() + ", Complete: " + IsCommandComplete.ToString() ;
        }

    }
}
