// Stand-in for Catel's INeedCustomInitialization (Catel.IoC), written for this project; holds only the
// members the project calls. The type factory calls Initialize on every instance it creates.
namespace Catel.IoC
{
    public interface INeedCustomInitialization
    {
        void Initialize();
    }
}
