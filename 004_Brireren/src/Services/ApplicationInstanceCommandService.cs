/*
 * Executes text commands received from other instances. Only commands starting with "activate" are
 * acted on, and the text after the separator is passed to IApplicationActivationService.
 */
using System;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;

namespace Brireren.Services
{
    /// <summary>
    /// Service which executes commands received from other application instances.
    /// </summary>
    public class ApplicationInstanceCommandService : IApplicationInstanceCommandService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ApplicationInstanceCommandService));

        private readonly IApplicationActivationService _applicationActivationService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationInstanceCommandService" /> class.
        /// </summary>
        /// <param name="applicationActivationService">The application activation service.</param>
        /// <exception cref="ArgumentNullException"><paramref name="applicationActivationService"/> is <c>null</c>.</exception>
        public ApplicationInstanceCommandService(IApplicationActivationService applicationActivationService)
        {
            Argument.IsNotNull(() => applicationActivationService);

            _applicationActivationService = applicationActivationService;
        }

        public virtual async Task ExecuteCommandAsync(string command)
        {
            // Other commands are ignored without logging; command must not be null.
            if (command.StartsWith("activate"))
            {
                // Example: "activate|-file a" gives parameters "-file a" and a plain "activate"
                // gives an empty string. With "activate|a|b" only "a" is passed on, so anything
                // after a second '|' is not forwarded.
                var commandParts = command.Split('|');
                var parameters = commandParts.Length > 1 ? commandParts[1] : string.Empty;

                Log.Debug("Received application activation command with arguments '{0}'", parameters);

                await _applicationActivationService.ActivateAsync(parameters);
            }
        }
    }
}
