/*
 * Holds the text of one outgoing command and classifies each reply by looking for a pass or a fail
 * character. The command manager calls DetermineStatus on the command at the head of its queue for
 * every reply, which records that reply. Before each send the manager lowers NumberOfResends and
 * drops the command when the count reaches zero. After a pass, fail or timeout it reads
 * IsCommandComplete to decide whether to remove the command or send it again.
 */
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.Communications
{
    public enum CommandStatus : int
    {
        Passed, Failed, NotFinished
    };


    public class CCommand : ICommand
    {
        /// <summary>
        /// These defaults apply until a caller assigns CommandPassChar or CommandFailChar.
        /// </summary>
        private const char cDefaultPass = (char)0x06;
        private const char cDefaultFail = (char)0x15;

        public CCommand()
        {
            moMessages = new List<string>();
            msCommandString = string.Empty;
            mcPass = cDefaultPass;
            mcFail = cDefaultFail;
            // The count includes the first send. The manager decrements it before each write, so 1
            // means a single send with no retry.
            mnNumberOfResends = 1; //default number of resends
        }

        public CCommand(string command)
            :this()
        {
            this.msCommandString = command;
        }

        /// <summary>
        /// The message is stored before it is classified, so MessagesReceived also holds replies
        /// that leave the command NotFinished. Pass is tested first, so a reply containing both
        /// characters counts as Passed. A null message is added to the list and then throws at
        /// IndexOf.
        /// </summary>
        public CommandStatus DetermineStatus(string Message)
        {
            moMessages.Add(Message);
            if (Message.IndexOf(CommandPassChar) > -1)
            {
                return CommandStatus.Passed;
            }
            if (Message.IndexOf(CommandFailChar) > -1)
            {
                return CommandStatus.Failed;
            }
            return CommandStatus.NotFinished;
        }

        public object Tag
        {
            get
            {
                return moTag;
            }
            set
            {
                moTag = value;
            }
        }

        /// <summary>
        /// Nothing in this class sets this flag, so it starts false. When it stays false, the
        /// manager sends the command again after a pass, fail or timeout for as long as resends
        /// remain.
        /// </summary>
        public bool IsCommandComplete
        {
            get
            {
                return mbIsCommandComplete;
            }
            set
            {
                mbIsCommandComplete = value;
            }
        }

        /// <summary>
        /// Returns the live list, so changes made by callers affect the stored history.
        /// </summary>
        public List<string> MessagesReceived
        {
            get
            {
                return moMessages;
            }
        }
        public string CommandString
        {
            get
            {
                return msCommandString;
            }
            set
            {
                msCommandString = value;
            }
        }
        public char CommandPassChar
        {
            get
            {
                return mcPass;
            }
            set
            {
                mcPass = value;
            }
        }
        public char CommandFailChar
        {
            get
            {
                return mcFail;
            }
            set
            {
                mcFail = value;
            }
        }

        public int NumberOfResends
        {
            get
            {
                return mnNumberOfResends;
            }
            set
            {
                mnNumberOfResends = value;
            }
        }

        private List<string> moMessages;
        private object moTag;
        private string msCommandString;
        private char mcPass;
        private char mcFail;
        private int mnNumberOfResends;
        private bool mbIsCommandComplete;
    }
}
