/*
 * Describes one advertisement: its name, link, image and HTML addresses, optional banner text, and
 * how long it is shown, which is ten seconds unless changed.
 */
namespace ProductSuiteManager
{
    using System;

    public class Advertisement
    {
        public Advertisement()
        {
            Duration = TimeSpan.FromSeconds(10);
        }

        public string Name { get; set; }

        public string BannerText { get; set; }

        public string Url { get; set; }

        public string ImageUrl { get; set; }

        public string HtmlUrl { get; set; }

        public TimeSpan Duration { get; set; }

        public bool HasBanner
        {
            // Any non-null text counts, including an empty string.
            get { return BannerText != null; }
        }

        public override string ToString()
        {
            return $"{Name} - {Url}";
        }
    }
}
