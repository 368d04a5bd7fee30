// Stand-in for Orchestra's application initialization base, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orchestra.Services
{
    public abstract class ApplicationInitializationServiceBase : IApplicationInitializationService
    {
        public virtual bool ShowSplashScreen => true;

        public virtual bool ShowShell => true;

        public virtual Task InitializeBeforeShowingSplashScreenAsync() => Task.CompletedTask;

        public virtual Task InitializeBeforeCreatingShellAsync() => Task.CompletedTask;

        public virtual Task InitializeAfterCreatingShellAsync() => Task.CompletedTask;

        public virtual Task InitializeBeforeShowingShellAsync() => Task.CompletedTask;

        public virtual Task InitializeAfterShowingShellAsync() => Task.CompletedTask;
    }
}
