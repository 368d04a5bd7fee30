// Stand-in for Orchestra's about info service (Orchestra.Services), written for this project; holds only the members the project calls.
using Orchestra.Models;

namespace Orchestra.Services
{
    public interface IAboutInfoService
    {
        AboutInfo GetAboutInfo();
    }
}
