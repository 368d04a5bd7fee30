/*
 * Supplies the fixed list of three project refresh modes for disk-change watching: off, reload
 * after asking, and reload without asking. The list is built once in the constructor and handed
 * out unchanged on every call.
 */
namespace Brireren.Services
{
    using System;
    using System.Collections.Generic;
   
    /// <summary>
    /// Service that supports the available <see cref="ProjectRefreshMode">ProjectRefreshMode</see>s.
    /// </summary>
    internal class ProjectRefreshModeService : IProjectRefreshModeService
    {
        /// <summary>
        /// Array that holds the refresh modes.
        /// </summary>
        private ProjectRefreshMode[] _projectRefreshModes;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectRefreshModeService"/> class.
        /// </summary>
        public ProjectRefreshModeService()
        {
            InitializeProjectRefreshModes();
        }

        /// <summary>
        /// Initializes the refresh modes.
        /// </summary>
        private void InitializeProjectRefreshModes()
        {
            // The order of the array is the order callers receive: Disabled, then the prompting
            // mode, then the non-prompting mode.
            _projectRefreshModes = new[]
            {
                new ProjectRefreshMode()
                {
                    // SettingValue is a short identifier with no spaces, kept apart from the
                    // readable DisplayName and Description texts.
                    SettingValue = "Disabled",
                    DisplayName = "Disabled",
                    Description = "Don't watch for any changes on disk"
                },
                new ProjectRefreshMode()
                {
                    SettingValue = "EnabledWithPrompting",
                    DisplayName = "Automatically refresh with prompting",
                    Description = "Automatically detect all changes on disk but ask for permission before reloading the project"
                },
                new ProjectRefreshMode()
                {
                    SettingValue = "EnabledWithoutPrompting",
                    DisplayName = "Automatically refresh without prompting",
                    Description = "Automatically detect all changes on disk and automatically reload the project when there are changes"
                }
            };
        }
        /// <summary>
        /// Gets an enumeration of all configured <see cref="ProjectRefreshMode">project refresh modes</see>.
        /// </summary>
        /// <returns><see cref="IEnumerable{T}">IEnumerable</see> of <see cref="ProjectRefreshMode">ProjectRefreshMode</see>.</returns>
        public IEnumerable<ProjectRefreshMode> GetProjectRefreshModes()
        {
            // The same array instance is returned on every call, not a copy, so every caller sees
            // the same three objects.
            return _projectRefreshModes;
        }
    }
}
