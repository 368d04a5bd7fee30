// Stand-in for Orchestra's app data management service (Orchestra.Services), written for this project; holds only the members the project calls.
using System.Threading.Tasks;
using Catel.IO;

namespace Orchestra.Services
{
    public interface IManageAppDataService
    {
        void OpenApplicationDataDirectory(ApplicationDataTarget applicationDataTarget);

        Task<bool> BackupUserDataAsync(ApplicationDataTarget applicationDataTarget);
    }
}
