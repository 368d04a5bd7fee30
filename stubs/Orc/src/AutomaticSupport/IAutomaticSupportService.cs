// Stand-in for Orc.AutomaticSupport's remote support service, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.AutomaticSupport
{
    public interface IAutomaticSupportService
    {
        string SupportUrl { get; set; }

        string CommandLineParameters { get; set; }

        Task DownloadAndRunAsync();
    }
}
