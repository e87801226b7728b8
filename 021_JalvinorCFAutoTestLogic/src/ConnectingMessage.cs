// CF Auto Connector protocol processing for Jalvinor product connecting messages.
using System.Collections.Generic;

namespace Jalvinor.CF.AutoTest.Logic
{
    /// <summary>
    /// A protocol message whose key is the decimal number of an enumMessageIds value. It adds a
    /// MessageNeededForReady flag, which this class only stores.
    /// </summary>
    public class ConnectingMessage : CJalvinorMessage
    {
        private bool mbNeededForReady = false;
        /// <summary>
        /// Used only by the parameterless constructor, which also leaves the key empty.
        /// </summary>
        private enumMessageIds mMsgId = enumMessageIds.ConnectionTimingReportFromMain;
        //-------------------- constructor ----------------------------------
        public ConnectingMessage()
            : base()
        {
        }
        public ConnectingMessage(enumMessageIds msgId)
            : this(msgId, @"@%*", "", @"@%*OK", true, true, false, false)
        {
        }
        public ConnectingMessage(enumMessageIds msgId, string replyToReadMsg)
            : this(msgId, @"@%*", replyToReadMsg, "", false, false, true, true)
        {
        }
        public ConnectingMessage(enumMessageIds msgId, string readPreamble, string replyToReadMsg,
            string waitForReplyMsg, bool sendIt, bool waitForReply, bool readIt, bool replyToRead)
        {
            mMsgId = msgId;
            // Example: an id whose underlying value is 12 gives the key '12', so the full message
            // reads '>@%*12' followed by the value.
            msKey = ((ushort)mMsgId).ToString();
            msReadPreamble = readPreamble;
            msReplyMessage = replyToReadMsg;
            msWaitForReply = waitForReplyMsg;
            mbSendIt = sendIt;
            mbWaitForReply = waitForReply; // sendIt must be true when setting this to true
            mbReadIt = readIt;
            mbReplyMessage = replyToRead; // ReadIt must be true when setting this to true
        }
        #region public properties
        /// <summary>
        /// Setting Id later does not rewrite the key, which stays as it was set at construction.
        /// </summary>
        public enumMessageIds Id { get { return mMsgId; } set { mMsgId = value; } }
        public bool MessageNeededForReady { get { return mbNeededForReady; } set { mbNeededForReady = value; } }
        #endregion

        #region public methods
        /// <summary>
        /// Same logic as the base class statics, but for dictionaries keyed by message id, since
        /// the base versions take string-keyed dictionaries.
        /// </summary>
        public static bool ResetErroredSendMessages(Dictionary<enumMessageIds, ConnectingMessage> msgs)
        {
            if (msgs == null)
                return false;
            int count = 0;
            foreach (enumMessageIds key in msgs.Keys)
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
        /// Each promoted message clears its SendItWhenReady flag, so a second call in a row finds
        /// nothing and returns false.
        /// </summary>
        public static bool ResetSendItWhenReady(Dictionary<enumMessageIds, ConnectingMessage> msgs)
        {
            if (msgs == null)
                return false;
            int count = 0;
            foreach (enumMessageIds key in msgs.Keys)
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
