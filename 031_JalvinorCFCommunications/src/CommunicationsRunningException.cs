/*
 * Thrown by the manager's Start when it is already started.
 */
using System;

namespace Jalvinor.CF.Communications
{
    public class CommunicationsRunningException : ApplicationException
    {
        public CommunicationsRunningException(string message)
            : base(message)
        {
        }
    }
}
