// Stand-in for Catel's process service extension methods (Catel.Services), written for this project;
// holds only the members the project calls.
using System;

namespace Catel.Services
{
    public static class ProcessServiceExtensions
    {
        public static void StartProcess(this IProcessService processService, string fileName, string arguments = "", string workingDirectory = null, Action<int> processCompletedCallback = null)
            => processService.StartProcess(new ProcessContext { FileName = fileName, Arguments = arguments, WorkingDirectory = workingDirectory }, processCompletedCallback);
    }
}
