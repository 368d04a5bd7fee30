// Stand-in for Orchestra's about service, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orchestra.Services
{
    public interface IAboutService
    {
        Task ShowAboutAsync();
    }
}
