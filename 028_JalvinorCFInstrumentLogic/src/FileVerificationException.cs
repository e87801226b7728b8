/*
 * Exception type for failed file verification, with only the standard message and inner-exception
 * constructors of ApplicationException.
 */
using System;

namespace Jalvinor.CF.Instrument.Logic {
    public class FileVerificationException : ApplicationException {
        public FileVerificationException() : base() {

        }

        public FileVerificationException(string message) : base(message) {

        }

        public FileVerificationException(string message, Exception innerException) : base(message, innerException) {

        }
    }
}
