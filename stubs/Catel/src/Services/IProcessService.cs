// Stand-in for Catel's IProcessService (Catel.Services), written for this project; holds only the
// members the project calls.
using System;
using System.Threading.Tasks;

namespace Catel.Services
{
    public interface IProcessService
    {
        void StartProcess(ProcessContext processContext, Action<int> processCompletedCallback = null);

        Task<ProcessResult> RunAsync(ProcessContext processContext);
    }
}
