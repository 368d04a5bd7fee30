/*
 * Turns a setting name into a valid XML element name, so the name can be used as the element of
 * the per-project settings file; characters that are not allowed are encoded (XmlConvert).
 */
namespace Brireren
{
    using System.Xml;

    public static class StringXNameExtensions
    {
        public static string AdaptToXName(this string name)
        {
            return XmlConvert.EncodeLocalName(name);
        }
    }
}
