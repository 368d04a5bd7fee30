/*
 * Detects an already running instance by connecting to a local named pipe under each name supplied
 * by IApplicationInstanceNameService. When a pipe connects, the service sends it "activate|"
 * followed by this process's command line, and ApplicationInstanceCommandService parses that text
 * on the receiving side. A true result means an existing instance accepted the message. Connection
 * failures and timeouts count as no instance.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using Catel;
using Catel.Logging;
using Orc.CommandLine;

namespace Brireren.Services
{
    /// <summary>
    /// Service which can check if the current application is running.
    /// </summary>
    public class ApplicationInstanceCheckerService : IApplicationInstanceCheckerService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ApplicationInstanceCheckerService));

        private readonly IApplicationInstanceNameService _applicationInstanceNameService;
        private readonly ICommandLineService _commandLineService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationInstanceCheckerService" /> class.
        /// </summary>
        /// <param name="applicationInstanceNameService">The application instance name service.</param>
        /// <param name="commandLineService">The command line service.</param>
        /// <exception cref="ArgumentNullException"><paramref name="applicationInstanceNameService"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="commandLineService"/> is <c>null</c>.</exception>
        public ApplicationInstanceCheckerService(IApplicationInstanceNameService applicationInstanceNameService, ICommandLineService commandLineService)
        {
            Argument.IsNotNull(() => applicationInstanceNameService);
            Argument.IsNotNull(() => commandLineService);

            _applicationInstanceNameService = applicationInstanceNameService;
            _commandLineService = commandLineService;
        }

        /// <summary>
        /// Determines whether another instance was already opened and if so, sets it to the foreground.
        /// <para />
        /// This method will try using pipe streams to establish this.
        /// </summary>
        /// <returns><c>true</c> if another instance was found; otherwise <c>false</c>.</returns>
        public virtual bool ActivateExistingInstance()
        {
            var applicationInstanceNames = _applicationInstanceNameService.GetNames();
            // Any stops at the first name that connects, so at most one existing instance receives
            // the command. An empty name list, as returned while the name service is disabled,
            // gives false.
            return applicationInstanceNames.Any(ConnectAndSendActivateCommand);
        }

        /// <summary>
        /// Determines whether another instance was already opened and if so, sets it to the foreground.
        /// <para />
        /// This method will try using pipe streams to establish this.
        /// </summary>
        /// <param name="applicationInstanceName">Name of the application instance.</param>
        /// <returns><c>true</c> if another instance was found; otherwise <c>false</c>.</returns>
        public virtual bool ActivateExistingInstance(string applicationInstanceName)
        {
            // Tries the given pipe name directly, bypassing the name service and its enabled flag.
            Argument.IsNotNullOrWhitespace(() => applicationInstanceName);

            return ConnectAndSendActivateCommand(applicationInstanceName);
        }

        private bool ConnectAndSendActivateCommand(string applicationInstanceName)
        {
            Log.Debug("Checking for an existing application with name '{0}'", applicationInstanceName);

            try
            {
                // "." targets the local machine, and the client only writes.
                using (var pipeClient = new NamedPipeClientStream(".", applicationInstanceName, PipeDirection.Out))
                {
                    // Waits at most 10 milliseconds; when no server listens under that name this
                    // throws TimeoutException, which is treated as no instance.
                    pipeClient.Connect(10);

                    if (!pipeClient.IsConnected)
                    {
                        return false;
                    }

                    // Disposing the writer flushes the text and closes the pipe, which ends the
                    // message for the reader.
                    using (var writer = new StreamWriter(pipeClient))
                    {
                        var commandLine = $"activate|{_commandLineService.GetCommandLine()}";
                        writer.Write(commandLine);
                    }
                }

                return true;
            }
            catch (InvalidOperationException)
            {

            }
            catch (TimeoutException)
            {

            }
            catch (Exception exception)
            {
                Log.Error(exception, "Failed to check for an existing application");
            }

            // Swallowed InvalidOperationException and TimeoutException, as well as logged errors,
            // all end here, so any failure reads as no running instance.
            return false;
        }
    }
}
