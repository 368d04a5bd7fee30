/*
 * Produces the pipe names under which running instances are looked for: one name per open project,
 * or a single fallback name when no project is open. Every name starts with the entry assembly
 * name in slug form with its original case kept. UpdatedAsync fires when a project is loaded or
 * closed and when the service is enabled or disabled, so listeners can recompute the names.
 * Disabling makes GetNames return nothing, which the instance checker reads as no running
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Reflection;
using Orc.CommandLine;
using Orc.ProjectManagement;

namespace Brireren.Services
{
    /// <summary>
    /// Service for retrieving the name of the application instance. Can be used to determine if
    /// an instance of the application is already running.
    /// </summary>
    public class ApplicationInstanceNameService : IApplicationInstanceNameService
    {
        private readonly IProjectManager _projectManager;
        private readonly ICommandLineService _commandLineService;
        /// <summary>
        /// Computed once in the constructor and used as the prefix of every name.
        /// </summary>
        private readonly string _assemblyName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationInstanceNameService"/> class.
        /// </summary>
        /// <param name="projectManager">The project manager.</param>
        /// <param name="commandLineService">The command line service.</param>
        /// <exception cref="ArgumentNullException"><paramref name="projectManager"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="commandLineService"/> is <c>null</c>.</exception>
        public ApplicationInstanceNameService(IProjectManager projectManager, ICommandLineService commandLineService)
        {
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => commandLineService);

            _projectManager = projectManager;
            _commandLineService = commandLineService;

            // Starts enabled, so names are produced until DisableAsync is called.
            IsEnabled = true;

            _assemblyName = AssemblyHelper.GetEntryAssembly().GetName().Name.GetSlug(keepOriginalCase: true);

            // Loading or closing a project changes the set of names, so both events re-raise
            // UpdatedAsync.
            _projectManager.ProjectLoadedAsync += OnProjectLoadedAsync;
            _projectManager.ProjectClosedAsync += OnProjectClosedAsync;
        }

        public bool IsEnabled { get; private set; }

        public event AsyncEventHandler<EventArgs> UpdatedAsync;

        /// <summary>
        /// Gets the names of the running application instances to look for.
        /// </summary>
        /// <returns>The application instance names.</returns>
        public virtual IEnumerable<string> GetNames()
        {
            var names = new List<string>();
            // Copying into a list runs the lazy project query below once, at call time.
            names.AddRange(GetNames(_projectManager));

            return names;
        }

        public virtual string GetNameByProject(string projectLocation)
        {
            Argument.IsNotNullOrWhitespace(() => projectLocation);

            // Example: entry assembly Brireren and project location L give "Brireren_" followed by the slug
            // of L, so windows on different projects get different names.
            return _assemblyName + "_" + projectLocation.GetSlug(keepOriginalCase: true);
        }

        public Task EnableAsync()
        {
            IsEnabled = true;

            return RaiseUpdatedAsync();
        }

        public Task DisableAsync()
        {
            IsEnabled = false;

            return RaiseUpdatedAsync();
        }

        public virtual string GetFallbackName()
        {
            var name = _assemblyName;

            // If there are arguments, create an instance surrogate instance
            var commandLine = _commandLineService.GetCommandLine();
            // With no command line the fallback is the bare assembly name, so all starts without
            // arguments share one name; each distinct command line gets its own name.
            if (!string.IsNullOrWhiteSpace(commandLine))
            {
                name += "_" + commandLine.GetSlug(keepOriginalCase: true);
            }

            return name;
        }

        private Task RaiseUpdatedAsync()
        {
            return UpdatedAsync.SafeInvokeAsync(this, EventArgs.Empty);
        }

        protected virtual async Task OnProjectLoadedAsync(object sender, ProjectEventArgs e)
        {
            await RaiseUpdatedAsync().ConfigureAwait(false);
        }

        protected virtual async Task OnProjectClosedAsync(object sender, ProjectEventArgs e)
        {
            await RaiseUpdatedAsync().ConfigureAwait(false);
        }

        protected virtual IEnumerable<string> GetNames(IProjectManager projectManager)
        {
            if (!IsEnabled)
            {
                return Enumerable.Empty<string>();
            }

            var fallbackName = GetFallbackName();

            // ToList takes a snapshot of the projects open at this moment.
            var projects = projectManager.Projects.ToList();
            // The fallback name is used only when no project is open; once any project is open
            // only the project names are returned.
            if (projects.Count == 0)
            {
                // Always a single instance possible
                return Enumerable.Repeat(fallbackName, 1);
            }

            // Multi projects support
            return projects.Select(project =>
            {
                // Select runs lazily, and GetNameByProject throws for a blank project location.
                var name = GetNameByProject(project.Location);
                return name;
            });
        }
    }
}
