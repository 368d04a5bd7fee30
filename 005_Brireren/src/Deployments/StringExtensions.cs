/*
 * Takes the leading run of digits of a version string as its major version: "12.3.4" gives "12",
 * while "v1.0" gives an empty string.
 */
namespace Brireren.Deployments
{
    public static class StringExtensions
    {
        public static string GetMajorVersion(this string version)
        {
            var result = string.Empty;

            for (var i = 0; i < version.Length; i++)
            {
                var number = version[i];
                if (char.IsDigit(number) == false)
                {
                    break;
                }

                result += number;
            }

            return result;
        }
    }
}
