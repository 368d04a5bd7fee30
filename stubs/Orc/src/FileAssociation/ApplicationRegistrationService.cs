// Stand-in for Orc.FileAssociation's application registration, written for this project; holds only the members the project calls.
// Registers the application for the current user (HKCU\Software\Classes): a program id whose open
// command starts the application with the file, listed under each supported extension.
using System;
using System.Collections.Generic;
using Catel.Logging;
using Microsoft.Win32;

namespace Orc.FileAssociation
{
    public class ApplicationRegistrationService : IApplicationRegistrationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ApplicationRegistrationService));

        internal static readonly Dictionary<string, ApplicationInfo> RegisteredApplications = new Dictionary<string, ApplicationInfo>(StringComparer.OrdinalIgnoreCase);

        public void RegisterApplication(ApplicationInfo applicationInfo)
        {
            RegisteredApplications[applicationInfo.Name] = applicationInfo;

            if (!OperatingSystem.IsWindows())
            {
                Log.Info("File associations for '{0}' are not registered: no Windows registry here", applicationInfo.Name);
                return;
            }

            var location = applicationInfo.Location.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)
                ? System.IO.Path.ChangeExtension(applicationInfo.Location, ".exe")
                : applicationInfo.Location;

            using (var commandKey = Registry.CurrentUser.CreateSubKey($@"Software\Classes\{applicationInfo.Name}\shell\open\command"))
            {
                commandKey.SetValue(string.Empty, $"\"{location}\" \"%1\"");
            }

            foreach (var extension in applicationInfo.SupportedExtensions)
            {
                using var progIdsKey = Registry.CurrentUser.CreateSubKey($@"Software\Classes\{NormalizeExtension(extension)}\OpenWithProgids");
                progIdsKey.SetValue(applicationInfo.Name, string.Empty);
            }

            Log.Info("Registered application '{0}' for {1} extensions", applicationInfo.Name, applicationInfo.SupportedExtensions.Count);
        }

        internal static string NormalizeExtension(string extension) => extension.StartsWith(".") ? extension : "." + extension;
    }
}
