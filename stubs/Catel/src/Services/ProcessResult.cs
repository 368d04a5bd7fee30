// Stand-in for Catel's ProcessResult (Catel.Services), written for this project; holds only the
// members the project calls.
namespace Catel.Services
{
    public class ProcessResult
    {
        public ProcessResult(ProcessContext context, int exitCode)
        {
            Context = context;
            ExitCode = exitCode;
        }

        public ProcessContext Context { get; }

        public int ExitCode { get; }
    }
}
