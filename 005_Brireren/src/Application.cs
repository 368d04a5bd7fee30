/*
 * An application as an app detector finds it on this machine: its product details, the catalog
 * it is updated from, and its channels. It counts as installed when any of its channels is.
 */
namespace Brireren
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media.Imaging;

    public class Application
    {
        public Application()
        {
            Channels = new List<ApplicationChannel>();
        }

        public string Name { get; set; }

        public BitmapSource Icon { get; set; }

        public string Abbreviation { get; set; }

        public string Description { get; set; }

        public string Website { get; set; }

        public string DeploymentCatalogUrl { get; set; }

        public bool IsInstalled => Channels.Any(x => x.IsInstalled);

        public List<ApplicationChannel> Channels { get; private set; }

        public override string ToString()
        {
            return Name ?? string.Empty;
        }
    }
}
