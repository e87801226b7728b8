// CF Auto Connector protocol processing for Jalvinor product messages.
using System;
using System.Collections.Generic;

namespace Jalvinor.CF.AutoTest.Logic
{
    /// <summary>
    /// One protocol message with its own send, wait, read and reply flags. A caller passes incoming
    /// text to ProcessMessage and uses CheckRetryState or SendAndWaitForReply to send and retry
    /// until Done.
    /// </summary>
    public class CJalvinorMessage
    {
        public const int TimeToWaitDefault = 1000;
        /// <summary>
        /// Every full message and reply starts with this marker, placed before the preamble and
        /// key.
        /// </summary>
        public const string MessageSublimiter = ">";

        public delegate bool ProcessMessageMethod(out string msg);
        public delegate void SendMessageMethod(CJalvinorMessage caldaroMsg);

        protected bool mbSendIt = false;
        protected bool mbSendItWhenReady = false;
        protected bool mbReadIt = false;
        protected bool mbReplyMessage = false;
        protected bool mbWaitForReply = false;
        protected bool mbDone = false;
        /// <summary>
        /// Reply deadline in DateTime ticks. Zero means not sent or no reply pending, and SentIt
        /// reads this value as its sent flag.
        /// </summary>
        protected long mlTimeToResend = 0L;
        /// <summary>
        /// A value of zero or less means retries are neither counted nor limited.
        /// </summary>
        protected int mnMaxRetries = 0;
        protected int mnNumberOfRetries = 0;
        protected bool mbError = false;
        protected string msKey = string.Empty;
        protected string msMessageValue = string.Empty;
        protected string msReadPreamble = "@%*";
        protected string msReplyMessagePreamble = "@%*OK";
        protected string msReadMsg = string.Empty;
        protected string msReplyMessage = string.Empty;
        protected string msWaitForReply = string.Empty;
        protected int mnTimeToWait = TimeToWaitDefault;
        /// <summary>
        /// Stays matched to mnTimeToWait only through WaitForReplyTime; assigning the field
        /// directly leaves this span unchanged.
        /// </summary>
        protected TimeSpan mTimeToWaitTimeSpan = new TimeSpan(0, 0, 0, 0, TimeToWaitDefault);

        //-------------------- constructor ----------------------------------
        public CJalvinorMessage()
        {
        }
        /// <summary>
        /// Outgoing message: it is sent and waited on, and the answer is expected to carry the
        /// '@%*OK' preamble.
        /// </summary>
        public CJalvinorMessage(string msgKey)
            : this(msgKey, @"@%*", "", @"@%*OK", true, true, false, false)
        {
        }
        /// <summary>
        /// Incoming message: it is read and answered with replyToReadMsg, and nothing is sent.
        /// </summary>
        public CJalvinorMessage(string msgKey, string replyToReadMsg)
            : this(msgKey, @"@%*", replyToReadMsg, "", false, false, true, true)
        {
        }
        public CJalvinorMessage(string msgKey, string readPreamble, string replyToReadMsg,
            string waitForReplyMsg, bool sendIt, bool waitForReply, bool readIt, bool replyToRead)
        {
            msKey = msgKey;
            msReadPreamble = readPreamble;
            msReplyMessage = replyToReadMsg;
            msWaitForReply = waitForReplyMsg;
            mbSendIt = sendIt;
            mbWaitForReply = waitForReply; // sendIt must be true when setting this to true
            mbReadIt = readIt;
            mbReplyMessage = replyToRead; // ReadIt must be true when setting this to true
        }

        #region properties
        public string Key { get { return msKey; } }
        public string MsgPreamble { get { return msReadPreamble; } set { msReadPreamble = value; } }
        public string LastMessageRead { get { return msReadMsg; } set { msReadMsg = value; } }
        /// <summary>
        /// Queues the message for later by clearing SendIt, Done and the deadline.
        /// ResetSendItWhenReady later turns it into a real send.
        /// </summary>
        public bool SendItWhenReady { get { return mbSendItWhenReady; } set {mbSendItWhenReady = value; mbSendIt = false; mbDone = false; mlTimeToResend = 0L; } }
        /// <summary>
        /// Setting false also marks the message Done. Setting true clears Done and the deadline, so
        /// Waiting stays false until SentIt is set.
        /// </summary>
        public bool SendIt { get { return mbSendIt; } set { mbSendIt = value; mbSendItWhenReady = false; mbDone = !mbSendIt; mlTimeToResend = 0L; } }
        /// <summary>
        /// Marking as sent starts the reply deadline only when WaitForReply is set; otherwise the
        /// deadline stays zero and SentIt reads false again. Example: the default 1000 ms wait adds
        /// 10,000,000 ticks to the current time. Setting false turns SendIt back on.
        /// </summary>
        public bool SentIt { get { return (this.mlTimeToResend > 0); } set { this.mbSendIt = !value; this.mlTimeToResend = 0L; if (value && this.WaitForReply) { this.mlTimeToResend = DateTime.Now.Ticks + mTimeToWaitTimeSpan.Ticks; this.mbSendIt = false; } } }
        public bool WaitForReply { get { return mbWaitForReply; } set { mbWaitForReply = value; } }
        public bool ReadIt { get { return mbReadIt; } set { mbReadIt = value; mbDone = !mbReadIt; } }
        public bool Reply { get { return mbReplyMessage; } set { mbReplyMessage = value; } }
        /// <summary>
        /// Setting Done clears the read and send flags, the deadline and the retry count, so a
        /// later SendIt starts a fresh retry cycle.
        /// </summary>
        public bool Done { get { return mbDone; } set { mbDone = value; if (mbDone) { mbReadIt = false; mbSendIt = false; mlTimeToResend = 0L; mnNumberOfRetries = 0; } } }
        /// <summary>
        /// Example: key 'GetTimes' with an empty value and the default preamble gives
        /// '&gt;@%*GetTimes'.
        /// </summary>
        public virtual string FullMessage { get { return MessageSublimiter + msReadPreamble + msKey + msMessageValue; } }
        /// <summary>
        /// Always uses the fixed '@%*OK' preamble, even if MsgPreamble has been changed.
        /// </summary>
        public virtual string FullReply { get { if (mbReplyMessage) return MessageSublimiter + msReplyMessagePreamble + msKey + msReplyMessage; else return string.Empty; } }
        public string Value { get { return msMessageValue; } set { msMessageValue = value; } }
        public string ReplyMessage { get { if (mbReplyMessage) return msReplyMessage; else return string.Empty; } }
        public bool Waiting { get { return (this.SentIt && mbWaitForReply); } }
        public int WaitForReplyTime { get { return mnTimeToWait; } set { mnTimeToWait = value; mTimeToWaitTimeSpan = new TimeSpan(0, 0, 0, 0, mnTimeToWait); } }
        public long TimeToResend { get { return mlTimeToResend; } set { mlTimeToResend = value; } }
        public int MaxRetries { get { return mnMaxRetries; } set { mnMaxRetries = value; } }
        public int NumberOfRetries { get { return mnNumberOfRetries; } set { mnNumberOfRetries = value; } }
        /// <summary>
        /// With MaxRetries 3, this becomes true after the third counted retry. With MaxRetries 0 it
        /// is never true.
        /// </summary>
        public bool IsMaxedOut { get { return ((mnMaxRetries > 0) && (mnNumberOfRetries >= mnMaxRetries)); } }
        public bool UseMaxRetries { get { return (mnMaxRetries > 0); } }
        public bool Error { get { return mbError; } set { mbError = value; } }
        #endregion

        #region methods
        /// <summary>
        /// Accepts input only if it begins exactly with the marker, the preamble and the key. The
        /// preamble is the read preamble when ReadIt is set, and otherwise the fixed reply
        /// preamble. On a match, the rest of the text becomes Value and the message stops sending,
        /// reading and waiting. Example: with ReadIt false, WaitForReply true and key 'GetTimes',
        /// the input '&gt;@%*OKGetTimes12' sets Value to '12'.
        /// </summary>
        public bool ProcessMessage(string input)
        {
            // > @%*???OK?
            // > @%*???TestTimingReport?
            // > @%*GetTimes?
            // text is preceded by a '>' and then LF CR sequence. @%* is msReadPreamble
            string preamble = MessageSublimiter + (mbReadIt?msReadPreamble:msReplyMessagePreamble);
            string preambleEx = preamble + msKey;
            int p1 = input.IndexOf(preambleEx);
            // A message that is neither reading nor waiting never matches. Input that does not
            // match clears Value unless a reply is awaited, so a pending send keeps its text.
            if ((p1 != 0) || (((!this.mbReadIt) && (!mbWaitForReply))))
            {
                if (!mbWaitForReply)
                    msMessageValue = string.Empty;
                return false;
            }
            if ((!this.mbReadIt) && (this.mbWaitForReply))
                mlTimeToResend = 0;
            // Both setters mark the message Done as a side effect.
            SendIt = false;
            ReadIt = false;
            msMessageValue = input.Substring(preambleEx.Length);
            return true;
        }
        /// <summary>
        /// When the reply deadline has passed, this counts a retry if limits are in use and, if
        /// sendIt is true, turns sending back on. It then calls sendMsg whenever SendIt is set, so
        /// a message not yet sent also goes out here. It returns true only for a timed-out wait.
        /// </summary>
        public bool CheckRetryState(bool sendIt, SendMessageMethod sendMsg)
        {
            bool retry = false;
            if ((Waiting) && (DateTime.Now.Ticks > TimeToResend))
            { 
                if (mnMaxRetries > 0) mnNumberOfRetries++;
                if (sendIt)
                {
                    SendIt = true;
                    WaitForReply = true;
                }
                retry = true;
            }
            if (SendIt && (sendMsg != null))
                sendMsg(this);
            return retry;
        }
        /// <summary>
        /// Moves one message through sending, reading and retrying. reset loads textMsg as the
        /// value and turns sending back on; a message that is already Done returns true at once.
        /// The loop index is taken from NumberOfRetries, so it advances only when CheckRetryState
        /// counts a timed-out retry. Without MaxRetries the loop runs once.
        /// </summary>
        public bool SendAndWaitForReply(bool reset, string textMsg, ProcessMessageMethod readMsg, SendMessageMethod sendMsg)
        {
            if (reset)
            {
                msMessageValue = textMsg;
                SendIt = true;
                WaitForReply = true;
            }
            if (Done)
                return true;
            Error = false;
            int numberOfRetries = (UseMaxRetries) ? MaxRetries : 1;
            int readCount = 0;
            for (int i = 0; i < numberOfRetries; i = NumberOfRetries)
            {
                // On the first pass the outgoing text itself goes to ProcessMessage, and it
                // matches only if it already begins with the expected preamble and key.
                string inputText = textMsg;
                if ((readCount > 0) && UseMaxRetries)   // only read if retry - otherwise, this thread sends
                    if (readMsg != null)
                    {
                        readMsg(out inputText);
                        mbReadIt = false;
                    }
                msReadMsg = string.Empty;
                if (ProcessMessage(inputText))
                {
                    if (inputText.IndexOf(msReplyMessagePreamble) >= 0)
                    {
                        // Takes the text after the first six characters: the length of '@%*OK'
                        // plus one for the leading marker.
                        msReadMsg = inputText.Substring(msReplyMessagePreamble.Length + 1);
                    }
                    Done = true;
                    break;
                }
                // Only a timed-out wait that brings the count up to MaxRetries ends with an error.
                // Done is set, so later calls return at once until the message is reset.
                if (CheckRetryState(true, null) && UseMaxRetries && IsMaxedOut)
                {
                    Done = true;
                    Error = true;
                    return false;
                }
                if (SendIt)
                {
                    // sendMsg must be non-null whenever SendIt is set at this point.
                    sendMsg(this);
                    readCount++;
                }
                // Without a retry limit the method makes a single pass, and the caller repeats it.
                if (Done || !UseMaxRetries)
                    break;
            }
            return (Done && !Error);
        }
        /// <summary>
        /// Turns sending back on for every message that ended in error, and returns true if at
        /// least one was reset. Error stays set until the next SendAndWaitForReply clears it.
        /// </summary>
        public static bool ResetErroredSendMessages(Dictionary<string, CJalvinorMessage> msgs)
        {
            if (msgs == null)
                return false;
            int count = 0;
            foreach(string key in msgs.Keys)
            {
                CJalvinorMessage caldaroMsg = msgs[key];
                if (caldaroMsg.Done && caldaroMsg.Error)
                {
                    caldaroMsg.SendIt = true;
                    caldaroMsg.WaitForReply = true;
                    count++;
                }
            }
            return (count > 0);
        }
        /// <summary>
        /// Turns queued messages into active sends. Setting SendIt to true also clears
        /// SendItWhenReady, so each message is promoted only once.
        /// </summary>
        public static bool ResetSendItWhenReady(Dictionary<string, CJalvinorMessage> msgs)
        {
            if (msgs == null)
                return false;
            int count = 0;
            foreach (string key in msgs.Keys)
            {
                CJalvinorMessage caldaroMsg = msgs[key];
                if (caldaroMsg.SendItWhenReady)
                {
                    caldaroMsg.SendIt = true;
                    caldaroMsg.WaitForReply = true;
                    count++;
                }
            }
            return (count > 0);
        }

        #endregion
    }
}
