// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.ProjectManagement
{
    public interface IProjectReader
    {
        Task<IProject> ReadAsync(string location);
    }
}
