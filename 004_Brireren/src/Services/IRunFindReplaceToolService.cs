/*
 * Contract with a single call that runs the find and replace tool.
 */
namespace Brireren.Services
{
    public interface IRunFindReplaceToolService
    {
        void Run();
    }
}
