using System;
using System.Collections.Generic;

namespace Jalvinor.CF.Instrument.Logic
{
    /// <summary>
    /// A single command read from a script file, with its arguments and result.
    /// </summary>
    public class JalvinorScriptCommand
    {
        private string msCommand;
        private string msAllArguments;
        private string msVerboseOverride;
        private string msAskString;
        private string msResponse;
        private List<string> moArgumentList;
        private bool mbExecuted;
        private bool mbVerbose;
        private bool mbAsk;

        /// <summary>
        /// default constructor
        /// </summary>
        public JalvinorScriptCommand()
        {
            msCommand = string.Empty;
            msAllArguments = string.Empty;
            msVerboseOverride = string.Empty;
            
            mbExecuted = false;
            moArgumentList = new List<string>();

            mbVerbose = false;
            mbAsk = false;

            msResponse = string.Empty;
        }

        #region Properties

        /// <summary>
        /// This command has been executed
        /// </summary>
        public bool Executed
        {
            get { return mbExecuted; }
            set { mbExecuted = value; }
        }

        /// <summary>
        /// Override the default "Verbose" setting for this command
        /// </summary>
        public string VerboseOverride
        {
            get { return msVerboseOverride; }
            set { msVerboseOverride = value; }
        }

        /// <summary>
        /// The command that this instrument is to perform
        /// </summary>
        public string Command
        {
            get { return msCommand; }
            set { msCommand = value; }
        }

        /// <summary>
        /// The arguments that this instrument uses to perform it's command
        /// </summary>
        public string Arguments
        {
            get { return msAllArguments; }
            set
            {
                msAllArguments = value;
                string[] arguments = msAllArguments.Split(',');
                foreach (string s in arguments)
                    moArgumentList.Add(s);
            }
        }

        /// <summary>
        /// Ask the user a yes/no question if this command is successful
        /// </summary>
        public bool Ask
        {
            get { return mbAsk; }
            set { mbAsk = value; }
        }

        /// <summary>
        /// Message to display to the user before asking if the command was successful
        /// </summary>
        public string AskMessage
        {
            get { return msAskString; }
            set { msAskString = value; }
        }

        /// <summary>
        /// The string array of arguments (split by ',').
        /// List of all arguments for this command.
        /// </summary>
        public List<string> ArgumentList
        {
            get { return moArgumentList; }
            set { moArgumentList = value; }
        }

        /// <summary>
        /// Show the "performing command" message
        /// </summary>
        public bool Verbose
        {
            get { return mbVerbose; }
            set { mbVerbose = value; }
        }

        /// <summary>
        /// Result from this command
        /// </summary>
        public string ResponseString
        {
            get { return msResponse; }
            set { msResponse = value; }
        }
        #endregion Properties

        /// <summary>
        /// Convert this class to a string to be viewed in the Scripting Auto-Complete ListBox
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Command: " + Command + " Executed: " + Executed.ToString();
        }
    }

    /// <summary>
    /// Localized string handler
    /// </summary>
    public abstract class Localizer : Jalvinor.CF.Settings.Localizer
    {
        private static string msResFilename = "Jalvinor.CF.Instrument.Logic.LocalizationFiles.localString";
        private static bool mbInitialized = Init(msResFilename);

        /// <summary>
        /// The culture/language to be used for determining localized strings
        /// </summary>
        public static System.Globalization.CultureInfo EditCulture
        {
            get { return GetCurrentCulture(msResFilename); }
            set { SetCurrentCulture(msResFilename, value); }
        }

        /// <summary>
        /// Returns the resource file name
        /// </summary>
        public static string ResourceFilename
        {
            get { return msResFilename; }
        }

        /// <summary>
        /// Initialize the localizer by specifying the resource filename.
        /// All string lookups will occur in this resource file.
        /// </summary>
        /// <param name="resFilename">The local resource filename</param>
        public static bool Init(string resFilename)
        {
            msResFilename = resFilename;
            SetResManager(msResFilename, System.Reflection.Assembly.GetExecutingAssembly());
            return true;
        }

        public static string GetString(string str)
        {
            return GetString(msResFilename, str);
        }
    }
}
