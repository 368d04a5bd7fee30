/*
 * A scheme is parsed as XAML, so its elements must stand in the XML namespace that maps to this
 * library's types. A scheme whose root is in another namespace (an earlier one, or none) is
 * upgraded by moving every element that has no prefix into the current namespace.
 */
using System.Xml.Linq;

namespace Brireren.DataValidation.Services
{
    public class FileUpgradeService : IFileUpgradeService
    {
        public static readonly XNamespace CurrentNamespace = $"clr-namespace:Brireren.DataValidation;assembly={typeof(Validator).Assembly.GetName().Name}";

        public bool IsUpgradeRequired(string content)
        {
            var root = XDocument.Parse(content).Root;
            return root is not null && root.Name.Namespace != CurrentNamespace;
        }

        public string Upgrade(string content)
        {
            var document = XDocument.Parse(content);
            var oldNamespace = document.Root.Name.Namespace;

            foreach (var element in document.Root.DescendantsAndSelf())
            {
                if (element.Name.Namespace == oldNamespace)
                {
                    element.Name = CurrentNamespace + element.Name.LocalName;
                }
            }

            document.Root.SetAttributeValue("xmlns", CurrentNamespace.NamespaceName);
            return document.ToString();
        }
    }
}
