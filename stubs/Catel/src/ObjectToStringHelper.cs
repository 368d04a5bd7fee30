// Stand-in for Catel's ObjectToStringHelper (Catel.Core), written for this project; holds only the members the project calls.
using System;
using System.Globalization;

namespace Catel
{
    public static class ObjectToStringHelper
    {
        public static string ToString(object instance)
        {
            if (instance is null)
            {
                return "null";
            }

            return instance is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : instance.ToString();
        }
    }
}
