/*
 * Holds one scripted instrument command: its name, its comma-separated arguments, verbosity and
 * confirmation flags, a response string, and whether it has run. The Arguments setter stores the
 * raw text and also splits it into ArgumentList. That setter is the only link between the two
 * views, and ArgumentList can also be filled or replaced directly. The constructor sets every
 * string except the ask message to empty and every flag to false, so a new command starts
 * unexecuted, quiet and without a prompt.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.Instrument.Logic {
    public class JalvinorScriptCommand {
        public JalvinorScriptCommand() {
            msCommand = string.Empty;
            msAllArguments = string.Empty;
            msVerboseOverride = string.Empty;
            this.mbExecuted = false;
            // The Arguments setter appends to this list rather than creating one, so the list must
            // exist before Arguments is first set.
            moArgumentList = new List<string>();
            mbVerbose = false;
            mbAsk = false;
            msResponse = string.Empty;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the command has been executed.
        /// </summary>
        public bool Executed {
            get {
                return mbExecuted;
            }
            set {
                mbExecuted = value;
            }
        }

        public string VerboseOverride {
            get {
                return msVerboseOverride;
            }
            set {
                msVerboseOverride = value;
            }
        }

        /// <option name="Command" type="string" default="none" required="yes">
        /// Set the command property
        /// </option>
        /// <example>
        /// This example uses the Command attribute to find the Command.
        /// <code>
        /// <Instruction command="SetInstrumentTableValues" arguments="Syringe,700" />
        /// </code>
        /// This example uses the Command property (in c#) to set the Command.
        /// <code>
        /// <![CDATA[
        /// AnOperation.Command = "GetSetInstrumentTableValues";
        /// ]]>    
        /// </code>
        /// </example>
        public string Command {
            get {
                return msCommand;
            }
            set {
                msCommand = value;
            }
        }

        /// <option name="Arguments" type="string" default="none" required="yes">
        /// Set the Arguments property
        /// </option>
        /// <example>
        /// This example uses the Arguments attribute to find the Arguments.
        /// <code>
        /// <Instruction command="SetInstrumentTableValues" arguments="Syringe,700" />
        /// </code>
        /// This example uses the Arguments property (in c#) to set the Arguments.
        /// <code>
        /// <![CDATA[
        /// AnOperation.Arguments = "Syringe,700";
        /// ]]>    
        /// </code>
        /// </example>
        public string Arguments {
            get {
                return msAllArguments;
            }
            // A null value throws when it is split, after msAllArguments has already been stored.
            set {
                msAllArguments = value;
                // StringSplitOptions.None keeps empty fields. "Syringe,700" gives "Syringe" and
                // "700", "a,,b" gives "a", "" and "b", and an empty string gives one empty entry.
                string[] sep = { "," };
                string[] arguments = msAllArguments.Split( sep, StringSplitOptions.None );
                // Entries are added to whatever ArgumentList already holds, so setting Arguments
                // twice leaves both sets of values in the list. If ArgumentList has been replaced
                // with null, this line throws.
                foreach ( string s in arguments ) {
                    moArgumentList.Add( s );
                }
            }
        }

        /// <summary>
        /// Setting the value of this to true will cause the program to open a message box and ask the user if they wish to 
        /// proceed though it will still perform the action unless it aborted by the user.
        /// </summary>
        public bool Ask {
            get {
                return mbAsk;
            }
            set {
                mbAsk = value;
            }
        }

        /// <summary>
        /// The constructor does not set the backing field, unlike the other strings, so this
        /// returns null until it is assigned.
        /// </summary>
        public string AskMessage {
            get {
                return msAskString;
            }
            set {
                msAskString = value;
            }
        }

        /// <option name="ArgumentList" type="System.Collections.Generic.List&lt;string&gt;" default="none" required="yes">
        /// Set the ArgumentList property
        /// </option>
        /// <example>
        /// This example uses the ArgumentList attribute to find the ArgumentList.
        /// <code>
        /// <Instruction command="SetInstrumentTableValues">
        ///     <argument value="Syringe"/>
        /// </Instruction>
        /// </code>
        /// This example uses the ArgumentList property (in c#) to set the ArgumentList.
        /// <code>
        /// <![CDATA[
        /// AnOperation.ArgumentList.Add("Syringe");
        /// ]]>    
        /// </code>
        /// </example>
        public List<String> ArgumentList {
            get {
                return moArgumentList;
            }
            // Replacing the list does not change Arguments, so afterwards the raw text and the
            // list can differ.
            set {
                moArgumentList = value;
            }
        }

        /// <option name="Verbose" type="bool" default="false" required="no">
        /// Set the script to print messages to main display that are usually only to be displayed automatically by the System.Diagnostics.Debug class.
        /// </option>
        /// <example>
        /// This example uses the Verbose attribute to set Verbose to true.
        /// <code>
        /// <Instruction command="SetInstrumentTableValues" Verbose="true">
        /// </code>
        /// This example uses the Verbose property (in c#) to set the Verbose property to true.
        /// <code>
        /// <![CDATA[
        /// AnOperation.Verbose = true;
        /// ]]>    
        /// </code>
        /// </example>
        public bool Verbose {
            get {
                return mbVerbose;
            }
            set {
                mbVerbose = value;
            }
        }

        /// <summary>
        /// Gives, for example, "Command: Home Executed: False". Only the name and run state appear,
        /// not the arguments.
        /// </summary>
        public override string ToString() {
            return "Command: " + Command + " Executed: " + Executed.ToString();
        }

        public string ResponseString {
            get {
                return msResponse;
            }
            set {
                msResponse = value;
            }
        }

        private string msCommand;
        private string msAllArguments;
        private string msVerboseOverride;
        private string msAskString;
        private string msResponse;
        private List<string> moArgumentList;
        private bool mbExecuted;
        private bool mbVerbose;
        private bool mbAsk;
    }
}
