// Stand-in for Catel's string extensions (Catel.Core), written for this project; holds only the members the project calls.
using System;

namespace Catel
{
    public static class StringExtensions
    {
        public static bool EqualsIgnoreCase(this string str, string valueToCheck)
        {
            return string.Equals(str, valueToCheck, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
