/*
 * Subclasses a window through NativeWindow and lets callers intercept chosen window messages.
 * RegisterMessage maps a message number to a DefProcOption. WndProc passes unregistered messages
 * straight to default processing and, for registered ones, raises OnMessage before, after or
 * instead of it. The table is cleared whenever the handle changes or is released, so messages must
 * be registered after the handle is assigned.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Jalvinor.Windows
{

    public class MsgHook : NativeWindow , IDisposable  
    {
        private Hashtable mMessages = new Hashtable();
        
        public MsgHook() 
        {
        }

        private OnMessageHandler  mOnMessage;

        public event OnMessageHandler OnMessage
        {
            // Synchronized locks on the instance, so concurrent subscriptions don't lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add 
            {
                mOnMessage += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                mOnMessage -= value;
            }
        }

        private void OnMessageEvent(Message msg, ref DefProcOption opt)
        {
            if (mOnMessage !=null)
            {
                // opt refers to WndProc's local copy, which the switch has already read, so a
                // handler that changes it doesn't alter how the current message is handled.
                mOnMessage(msg,ref opt);
            }

        }

        /// <summary>
        /// Registers a message for processing and defines the messages' handling
        /// </summary>
        /// <param name="msg">the message to register</param>
        /// <param name="opt">the option to determine how the message contained in msg is processed</param>
        public void RegisterMessage(int msg , DefProcOption opt) 
        {
            // Hashtable.Add throws ArgumentException when this message number is already
            // registered.
            mMessages.Add(msg,opt);
        }

        protected override void WndProc(ref Message msg) 
        {
            if (! mMessages.Contains(msg.Msg)) 
            {
                base.WndProc (ref msg);
                return;
            }

            if ( (mMessages != null) && (mMessages.Count > 0) ) 
            {
                DefProcOption p = (DefProcOption) mMessages[msg.Msg];
                switch(p) 
                {
                    case DefProcOption.CallAfterNotification :
                        OnMessageEvent(msg, ref p);
                        base.WndProc (ref msg);
                        break;
                    case DefProcOption.CallBeforeNotification:
                        base.WndProc (ref msg);
                        OnMessageEvent(msg, ref p);
                        break;
                    // Default processing is skipped entirely, so the handlers alone answer the
                    // message.
                    case DefProcOption.DontCall :
                        OnMessageEvent(msg, ref p);
                        break;
                }
            }
        }

        protected override void OnHandleChange()
        {
            base.OnHandleChange ();
            mMessages.Clear();
        }

        public override void ReleaseHandle()
        {
            base.ReleaseHandle ();
            mMessages.Clear();
        }

        public void Dispose()
        {
            mMessages.Clear();
        }

    }

}
