// Stand-in for Catel's ProcessService (Catel.Services), written for this project; holds only the
// members the project calls. Starts processes with System.Diagnostics.Process (shell execute unless
// the context says otherwise) and reports the exit code once when the process ends.
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Catel.Logging;

namespace Catel.Services
{
    public class ProcessService : IProcessService
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLogger();

        public void StartProcess(ProcessContext processContext, Action<int> processCompletedCallback = null)
        {
            var process = Start(processContext);
            if (processCompletedCallback is null)
            {
                return;
            }

            if (process is null)
            {
                // The shell handed the file to an already running process: nothing to wait for.
                processCompletedCallback(0);
                return;
            }

            // A process that has already exited may also raise Exited: the callback runs once, whichever comes first.
            var completed = 0;
            void Complete()
            {
                if (System.Threading.Interlocked.Exchange(ref completed, 1) == 0)
                {
                    processCompletedCallback(process.ExitCode);
                }
            }

            process.EnableRaisingEvents = true;
            process.Exited += (sender, e) => Complete();
            if (process.HasExited)
            {
                Complete();
            }
        }

        public async Task<ProcessResult> RunAsync(ProcessContext processContext)
        {
            var process = Start(processContext);
            if (process is null)
            {
                return new ProcessResult(processContext, 0);
            }

            await process.WaitForExitAsync();
            return new ProcessResult(processContext, process.ExitCode);
        }

        private static Process Start(ProcessContext processContext)
        {
            Argument.IsNotNull(nameof(processContext), processContext);
            Argument.IsNotNullOrWhitespace(nameof(processContext.FileName), processContext.FileName);

            var startInfo = new ProcessStartInfo(processContext.FileName, processContext.Arguments ?? string.Empty)
            {
                UseShellExecute = processContext.UseShellExecute,
            };

            if (!string.IsNullOrWhiteSpace(processContext.WorkingDirectory))
            {
                startInfo.WorkingDirectory = processContext.WorkingDirectory;
            }

            if (!string.IsNullOrWhiteSpace(processContext.Verb))
            {
                startInfo.Verb = processContext.Verb;
            }

            Log.Debug("Starting process '{0}' with arguments '{1}'", processContext.FileName, processContext.Arguments);
            return Process.Start(startInfo);
        }
    }
}
