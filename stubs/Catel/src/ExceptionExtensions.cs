// Stand-in for Catel's exception extension methods (Catel), written for this project; holds only the members the
// project calls.
using System;

namespace Catel
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The HRESULT the exception carries (0x80070020 for a file in use by another process).
        /// </summary>
        public static int GetHResult(this Exception exception)
        {
            Argument.IsNotNull(nameof(exception), exception);

            return exception.HResult;
        }
    }
}
