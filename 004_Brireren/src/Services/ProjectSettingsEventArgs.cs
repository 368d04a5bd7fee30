/*
 * Names a setting that changed and the project it belongs to; the location must not be null, but a
 * blank location is stored as an empty string.
 */
using System;
using Catel;

namespace Brireren.Services
{
    public class ProjectSettingsEventArgs : EventArgs
    {
        public ProjectSettingsEventArgs(string projectLocation, string settingName)
        {
            Argument.IsNotNull(() => projectLocation);
            Argument.IsNotNullOrEmpty(() => settingName);

            ProjectLocation = string.IsNullOrWhiteSpace(projectLocation) ? string.Empty : projectLocation;
            SettingName = settingName;
        }

        public string ProjectLocation { get; private set; }

        public string SettingName { get; private set; }
    }
}
