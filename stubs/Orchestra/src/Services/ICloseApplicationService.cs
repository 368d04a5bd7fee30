// Stand-in for Orchestra's close application service, written for this project; holds only the members the project calls.
// (ReleaseAndCloseAsync is the project's own extension method on this interface.)
using System.Threading.Tasks;

namespace Orchestra.Services
{
    public interface ICloseApplicationService
    {
        Task CloseAsync();
    }
}
