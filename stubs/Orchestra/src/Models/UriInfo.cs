// Stand-in for Orchestra's UriInfo (Orchestra.Models), written for this project; holds only the members the project calls.
// A link: the address and the text shown for it.
namespace Orchestra.Models
{
    public class UriInfo
    {
        public UriInfo(string uri, string displayText)
        {
            Uri = uri;
            DisplayText = displayText;
        }

        public string Uri { get; }

        public string DisplayText { get; }
    }
}
