/*
 * Contract the manager relies on for a queued command: its outgoing text, the reply
 * classification, and a send count it decrements. A completion flag decides whether the command
 * leaves the queue after a pass, fail or timeout. Tag carries opaque caller data.
 */
using System.Collections.Generic;

namespace Jalvinor.CF.Communications
{
    public interface ICommand
    {
        CommandStatus DetermineStatus(string Message);
        List<string> MessagesReceived
        {
            get;
        }
        string CommandString
        {
            get;
            set;
        }
        char CommandPassChar
        {
            get;
            set;
        }
        char CommandFailChar
        {
            get;
            set;
        }
        bool IsCommandComplete
        {
            get;
            set;
        }
        int NumberOfResends
        {
            get;
            set;
        }
        object Tag
        {
            get;
            set;
        }
    }
}
