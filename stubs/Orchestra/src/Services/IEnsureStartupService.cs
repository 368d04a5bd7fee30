// Stand-in for Orchestra's ensure startup service, written for this project; holds only the members the project calls.
namespace Orchestra.Services
{
    public interface IEnsureStartupService
    {
        bool SuccessfullyStarted { get; }

        void ConfirmApplicationStartedSuccessfully();
    }
}
