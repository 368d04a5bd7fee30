/*
 * The exception the Brireren parts throw for their own failures.
 */
namespace Brireren
{
    using System;

    public class BrirerenException : Exception
    {
        public BrirerenException(string message)
            : base(message)
        {
        }
    }
}
