// Stand-in for Orchestra's third-party notice, written for this project; holds only the members the project calls.
namespace Orchestra
{
    public class ThirdPartyNotice
    {
        public ThirdPartyNotice(string title, string url, string content)
        {
            Title = title;
            Url = url;
            Content = content;
        }

        public string Title { get; }

        public string Url { get; }

        public string Content { get; }
    }
}
