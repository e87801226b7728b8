/*
 * How MsgHook handles a registered window message: raise OnMessage before or after the default
 * window procedure, or instead of it.
 */
using System.Windows.Forms;

namespace Jalvinor.Windows
{
    public enum DefProcOption
    {
        CallAfterNotification,
        CallBeforeNotification,
        DontCall
    }

    public delegate void OnMessageHandler(Message msg, ref DefProcOption opt);
}
