/*
 * Builds a file mapping from an XML element's from and to attributes. When an attribute is
 * missing, that property keeps its default value.
 */
namespace Brireren.ProjectManagement
{
    using System.Xml.Linq;
    using Catel;

    public class FileMapping : MappingBase
    {
        #region Methods
        /// <summary>
        /// Attribute names are matched exactly, so only lowercase from and to are read. Other
        /// attributes and child elements are ignored.
        /// </summary>
        public static FileMapping LoadFromXml(XElement element)
        {
            Argument.IsNotNull("element", element);

            var mapping = new FileMapping();

            var fromAttribute = element.Attribute("from");
            if (fromAttribute is not null)
            {
                mapping.From = fromAttribute.Value;
            }

            var toAttribute = element.Attribute("to");
            if (toAttribute is not null)
            {
                mapping.To = toAttribute.Value;
            }

            return mapping;
        }
        #endregion
    }
}
