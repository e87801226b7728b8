/*
 * Exceptions that wrap an underlying failure under a fixed message. The start exception is thrown
 * by the serial Open and by the manager's Start when no communications object was given.
 */
using System;

namespace Jalvinor.CF.Communications
{
    public class CommunicationsStartException : Exception
    {
        public CommunicationsStartException(Exception innerException)
            : base("Communications Start Error", innerException)
        {
        }
    }

    public class CommunicationsSendException : Exception
    {
        public CommunicationsSendException(Exception innerException)
            : base("Communications Send Error", innerException)
        {
        }
    }
}
