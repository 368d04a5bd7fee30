// Stand-in for Catel's process service contract (Catel.Services), written for this project; holds only the members the project calls.
namespace Catel.Services
{
    public interface IProcessService
    {
        void StartProcess(string fileName, string arguments = "");
    }
}
