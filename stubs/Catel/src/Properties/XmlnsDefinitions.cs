// Stand-in for Catel's XAML namespace mapping, written for this project: the namespaces the project's XAML reaches
// through "http://schemas.catelproject.com".
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.catelproject.com", "Catel.Windows")]
[assembly: XmlnsDefinition("http://schemas.catelproject.com", "Catel.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.catelproject.com", "Catel.MVVM.Converters")]
[assembly: XmlnsDefinition("http://schemas.catelproject.com", "Catel.Windows.Interactivity")]
[assembly: XmlnsDefinition("http://schemas.catelproject.com", "Catel.Windows.Markup")]
[assembly: XmlnsPrefix("http://schemas.catelproject.com", "catel")]
