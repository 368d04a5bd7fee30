/*
 * Exception raised by the suite manager. The params overload builds its message with string.Format
 * before passing it on.
 */
using System;

namespace ProductSuiteManager
{
    public class ProductSuiteManagerException : Exception
    {
        public ProductSuiteManagerException(string messageFormat, params object[] args)
            : this(string.Format(messageFormat, args))
        {
        }

        public ProductSuiteManagerException(string message)
            : base(message)
        {
        }
    }
}
