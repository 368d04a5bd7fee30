/*
 * One deployment channel of a detected application: whether it is installed, and where.
 */
namespace Brireren
{
    using System.Windows.Media.Imaging;

    public class ApplicationChannel
    {
        public DeploymentChannel DeploymentChannel { get; set; }

        public bool IsInstalled { get; set; }

        public string Directory { get; set; }

        public string Path { get; set; }

        public BitmapSource Icon { get; set; }

        public override string ToString()
        {
            return $"{DeploymentChannel} | {Path}";
        }
    }
}
