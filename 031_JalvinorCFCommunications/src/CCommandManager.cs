/*
 * Queues commands and sends them one at a time over an ICommunicationsInterface, with the head of
 * the list as the command in flight. Start must be called first: it opens the link, subscribes to
 * incoming messages, starts the timeout thread and sends the head. Each reply goes to the head's
 * DetermineStatus; a pass or fail raises an event, and DetermineSendStatus then either removes a
 * completed head, which triggers the next send, or resends it. The background thread measures time
 * since the last send and treats an overdue reply the same way after raising CommandTimedOut.
 * Queue changes are made under moLock.
 */
using System.Collections.Generic;
using System.Threading;

namespace Jalvinor.CF.Communications
{
    //The CommandStatusChanged Delegate will be used for all status events except NonCommandMessage Received
    public delegate void CommandStatusChanged(CCommandManager Sender, ICommand Command);

    public class CCommandManager
    {
        public CCommandManager(ICommunicationsInterface communications)
        {
            moCommandList = new List<ICommand>();
            moCommunications = communications;
            // Milliseconds allowed for a reply, measured from the most recent send of the head
            // command.
            mnTimeOut = 5000;
            mbTimerAlive = false;
        }

        public event CommandStatusChanged CommandAdding;
        public void OnCommandAdding(ICommand Command)
        {
            if (CommandAdding != null)
            {
                CommandAdding(this, Command);
            }
        }
        
        public event CommandStatusChanged CommandFailed;
        public void OnCommandFailed(ICommand Command)
        {
            if (CommandFailed != null)
            {
                CommandFailed(this, Command);
            }
        }

        public event CommandStatusChanged CommandPassed;
        private void OnCommandPassed(ICommand Command)
        {
            if (CommandPassed != null)
            {
                CommandPassed(this, Command);
            }
        }

        public event CommandStatusChanged CommandTimedOut;
        private void OnCommandTimedOut(ICommand Command)
        {
            if (CommandTimedOut != null)
            {
                CommandTimedOut(this, Command);
            }
        }

        /// <summary>
        /// Handlers receive the communications object as sender, not this manager.
        /// </summary>
        public event NewMessageReceivedHandler NonCommandMessageReceived;
        private void OnNonCommandMessageReceived(string message)
        {
            if (NonCommandMessageReceived != null)
            {
                NonCommandMessageReceived.Invoke(moCommunications, message);
            }
        }

        public event CommandStatusChanged CommandResendTimeOut;
        private void OnCommandResendTimeOut(ICommand Command)
        {
            if (CommandResendTimeOut != null)
            {
                CommandResendTimeOut(this, Command);
            }
        }

        #region Public Functions

        /// <summary>
        /// Throws CommunicationsRunningException on a second Start without a Stop, and
        /// CommunicationsStartException wrapping a NullReferenceException when no communications
        /// object was supplied. The timeout thread is created only once and outlives Stop;
        /// StartManager sends the head right away if commands were queued before starting.
        /// </summary>
        public void Start()
        {
            if (mbStarted)
            {
                throw new CommunicationsRunningException("Previously started.");
            }
            if (moCommunications != null)
            {
                if (!moCommunications.Opened)
                {
                    moCommunications.Open();
                }
                mbStarted = true;
            }
            else
            {
                throw new CommunicationsStartException(new System.NullReferenceException());
            }
            if (!mbTimerAlive)
            {
                mbTimerAlive = true;
                if (moTimeOutThread == null)
                {
                    moTimeOutThread = new System.Threading.Thread(new System.Threading.ThreadStart(TimeOutThread));
                    moTimeOutThread.Start();
                }
            }
            lock (moLock)
            {
                StartManager();
            }
        }

        /// <summary>
        /// Keeps the head as LastCommand before clearing. Turning the timer off leaves the timeout
        /// thread sleeping without acting. Removing a freshly built delegate works because
        /// delegates that share a target and method compare equal.
        /// </summary>
        public void Stop()
        {
            lock (moLock)
            {
                if (moCommandList.Count > 0)
                {
                    mLastCommand = moCommandList[0];
                }
                moCommandList.Clear();
                moCommunications.NewMessageReceived -= new NewMessageReceivedHandler(moCommunications_NewMessageReceived);
                mbTimerOn = false;
                mbCommandInProgress = false;
                mbStarted = false;
            }
        }

        /// <summary>
        /// Join can wait up to one full TimeOut, because the thread checks mbTimerAlive only after
        /// its sleep. The thread stops before Stop runs, and Stop runs before the link is closed.
        /// </summary>
        public void Close()
        {
            mbTimerAlive = false;
            if (moTimeOutThread != null)
            {
                moTimeOutThread.Join();
            }
            Stop();
            moCommunications.Close();
            moTimeOutThread = null;
        }

        /// <summary>
        /// CommandAdding is raised inside the lock before the add. If the manager is started and
        /// idle, the new command is sent at once on the caller's thread.
        /// </summary>
        public void AddCommandToQueue(ICommand command)
        {
            lock (moLock)
            {
                OnCommandAdding(command);
                moCommandList.Add(command);
                CommandAdded();
            }
        }

        //Clear all commands in the queue
        public void ClearQueue()
        {
            // The head is kept as LastCommand and the timer is turned off, so a pending timeout
            // does not fire for a removed command.
            lock (moLock)
            {
                if (moCommandList.Count > 0)
                {
                    mLastCommand = moCommandList[0];
                }
                mbTimerOn = false;
                moCommandList.Clear();
            }
        }
        #endregion

        #region Properties
        public ICommand LastCommand
        {
            get { return mLastCommand; }
        }
        public bool Started
        {
            get { return mbStarted; }
        }
        public int TimeOut
        {
            get { return mnTimeOut; }
            set { mnTimeOut = value; }
        }
        public bool IgnoreInBuffer
        {
            get { return moCommunications.IgnoreInBuffer; }
            set { moCommunications.IgnoreInBuffer = value; }
        }
        #endregion

        #region Private Functions

        private void StartManager()
        {
            moCommunications.NewMessageReceived += new NewMessageReceivedHandler(moCommunications_NewMessageReceived);
            SendNextCommand();
        }

        private void CommandAdded()
        {
            SendNextCommand();
        }

        //Sends the next item in the command queue
        private void SendNextCommand()
        {
            // Only one command is ever outstanding; later ones wait until CommandInProgress is set
            // back to false.
            if (mbStarted && !CommandInProgress)
            {
                if (moCommandList.Count > 0)
                {
                    CommandInProgress = true;
                    SendCommand(moCommandList[0]);
                }
            }
        }

        //Sends the Command arguments specified
        private void SendCommand(ICommand Command)
        {
            // Worked example: with NumberOfResends at 2, the first send leaves 1 and the resend
            // leaves 0. The next attempt raises CommandResendTimeOut and removes the command.
            // Setting CommandInProgress to false then sends the next command, so the removal must
            // come first.
            if (Command.NumberOfResends <= 0)
            {
                OnCommandResendTimeOut(Command);
                mbTimerOn = false;
                RemoveCommand(Command);
                CommandInProgress = false;
                return;
            }
            Command.NumberOfResends--;
            moCommunications.SendCommand(Command.CommandString);
            // TickCount differences use unchecked int subtraction, so elapsed time stays correct
            // when the counter wraps.
            mnSendTick = System.Environment.TickCount;
            mbTimerOn = true;
        }

        //Removes a command from the queue
        private void RemoveCommand(ICommand Command)
        {
            moCommandList.Remove(Command);
        }

        //Determines the Status of the command, passed, failed, not finished
        //if failed or passed, the queue will be updated to send the next command or resend the current one
        //if not finished it will wait for the command returned status or a time out on the command.
        private CommandStatus DetermineCommandStatus(string Message)
        {
            // Callers check for a non-empty list first, so the head exists here.
            CommandStatus meStatus = moCommandList[0].DetermineStatus(Message);
            switch (meStatus)
            {
                case CommandStatus.Failed:
                    OnCommandFailed(moCommandList[0]);
                    break;
                case CommandStatus.Passed:
                    OnCommandPassed(moCommandList[0]);
                    break;
                //If the command is not finished there is no need to determine the next command state.
                case CommandStatus.NotFinished:
                    return CommandStatus.NotFinished;
                default:
                    return CommandStatus.NotFinished;
            }
            // Reached only for Passed or Failed; NotFinished returns early and leaves the timer
            // running for the timeout thread.
            DetermineSendStatus();
            return meStatus;
        }

        /// <summary>
        /// Sleeps only the time remaining. Example: with a TimeOut of 5000 and a send 1200 ms ago,
        /// it waits 3800 ms. When no reply is awaited, it sleeps a full TimeOut, and an overdue
        /// send is handled at once without sleeping.
        /// </summary>
        private void TimeOutThread()
        {
            while (mbTimerAlive)
            {
                int nWait = mnTimeOut;
                if (mbTimerOn)
                {
                    nWait -= System.Environment.TickCount - mnSendTick;
                    if (nWait <= 0)
                    {
                        moTimeOutTimer_Tick(null);
                        continue;
                    }
                }
                Thread.Sleep(nWait);
            }
        }

        //determines the state of the command queue and sends the next command if there is a command
        private void DetermineSendStatus()
        {
            if (moCommandList.Count == 0)
            {
                return;
            }
            // A completed head leaves the queue and frees the manager for the next command.
            // Otherwise the same command is sent again, which uses up one of its resends.
            if (moCommandList[0].IsCommandComplete)
            {
                RemoveCommand(moCommandList[0]);
                CommandInProgress = false;
            }
            else
            {
                SendCommand(moCommandList[0]);
            }
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Setting false also sends the next queued command, so callers clear this only after
        /// removing the finished head.
        /// </summary>
        private bool CommandInProgress
        {
            get
            {
                return mbCommandInProgress;
            }
            set
            {
                mbCommandInProgress = value;
                if (!value)
                {
                    SendNextCommand();
                }
            }
        }
        #endregion

        #region Private Events

        private void moTimeOutTimer_Tick(object state)
        {
            // Reading DataPending lets the serial implementation dispatch any buffered reply
            // first, before the lock is taken, so a late reply can still win over the timeout.
            moCommunications.DataPending.GetHashCode();
            lock (moLock)
            {
                // Checked again under the lock, because a reply handled meanwhile may have stopped
                // the timer or restarted it with a new send.
                if (!mbTimerOn || System.Environment.TickCount - mnSendTick < mnTimeOut)
                {
                    return;
                }
                mbTimerOn = false;
                if (moCommandList.Count > 0)
                {
                    OnCommandTimedOut(moCommandList[0]);
                }
                DetermineSendStatus();
            }
            return;
        }

        //sees the current new message and determines what to do with it
        private void moCommunications_NewMessageReceived(ICommunicationsInterface Sender, string MessageReceived)
        {
            lock (moLock)
            {
                // With nothing queued, every incoming message is passed on as unsolicited.
                if (moCommandList.Count == 0)
                {
                    OnNonCommandMessageReceived(MessageReceived);
                    return;
                }
                CommandStatus meCommandStatus = CommandStatus.NotFinished;
                meCommandStatus = DetermineCommandStatus(MessageReceived);
                if (meCommandStatus != CommandStatus.NotFinished && moCommandList.Count > 0 && moCommandList[0].IsCommandComplete)
                {
                    mbTimerOn = false;
                }
            }
        }
        #endregion

        #region DataMembers
        /// <summary>
        /// Index 0 is the command currently sent and awaiting a reply.
        /// </summary>
        private List<ICommand> moCommandList;
        private ICommunicationsInterface moCommunications;
        private bool mbStarted;
        private bool mbCommandInProgress;
        private int mnTimeOut;
        private Thread moTimeOutThread;
        /// <summary>
        /// True from a send until the head gets a final answer, times out or is cleared.
        /// </summary>
        private bool mbTimerOn;
        /// <summary>
        /// Keeps the timeout thread looping; Close sets it false to end the thread.
        /// </summary>
        private bool mbTimerAlive;
        private ICommand mLastCommand;
        private readonly object moLock = new object();
        /// <summary>
        /// Environment.TickCount at the most recent send, the reference point for TimeOut.
        /// </summary>
        private int mnSendTick;
        #endregion
    }
}
