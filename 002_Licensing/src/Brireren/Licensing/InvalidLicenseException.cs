/*
 * Exception type for failed license checks, carrying only a message.
 */
using System;

namespace Brireren.Licensing
{
    public class InvalidLicenseException : Exception
    {
        public InvalidLicenseException(string message)
            : base(message)
        {
        }
    }
}
