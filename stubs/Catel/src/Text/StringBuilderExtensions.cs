// Stand-in for Catel's StringBuilder extension methods (Catel.Text), written for this project; holds
// only the members the project calls.
using System.Globalization;
using System.Text;

namespace Catel.Text
{
    public static class StringBuilderExtensions
    {
        public static StringBuilder AppendLine(this StringBuilder sb, string format, params object[] args)
            => sb.AppendLine(string.Format(CultureInfo.CurrentCulture, format, args));
    }
}
