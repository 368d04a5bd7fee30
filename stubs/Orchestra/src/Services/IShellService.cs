// Stand-in for Orchestra's shell service, written for this project; holds only the members the project calls.
using System.Threading.Tasks;
using System.Windows;

namespace Orchestra.Services
{
    public interface IShellService
    {
        Window Shell { get; }

        Task<Window> CreateAsync();
    }
}
