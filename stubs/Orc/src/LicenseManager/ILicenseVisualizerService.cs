// Stand-in for Orc.LicenseManager's licence visualizer, written for this project; holds only the members the project calls.
namespace Orc.LicenseManager
{
    public interface ILicenseVisualizerService
    {
        void ShowLicense();
    }
}
