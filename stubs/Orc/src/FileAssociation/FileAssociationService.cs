// Stand-in for Orc.FileAssociation's file association service, written for this project; holds only the members the project calls.
// Makes a registered application the default for its extensions for the current user; without a
// name the only (or first) registered application is used.
using System;
using System.Linq;
using Catel.Logging;
using Microsoft.Win32;

namespace Orc.FileAssociation
{
    public class FileAssociationService : IFileAssociationService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(FileAssociationService));

        public void AssociateFilesWithApplication(string applicationName = null)
        {
            var applications = ApplicationRegistrationService.RegisteredApplications;
            var applicationInfo = applicationName is null
                ? applications.Values.FirstOrDefault()
                : applications.TryGetValue(applicationName, out var info) ? info : null;

            if (applicationInfo is null)
            {
                Log.Warning("Application '{0}' is not registered, no files are associated", applicationName);
                return;
            }

            if (!OperatingSystem.IsWindows())
            {
                Log.Info("Files are not associated with '{0}': no Windows registry here", applicationInfo.Name);
                return;
            }

            foreach (var extension in applicationInfo.SupportedExtensions)
            {
                using var extensionKey = Registry.CurrentUser.CreateSubKey($@"Software\Classes\{ApplicationRegistrationService.NormalizeExtension(extension)}");
                extensionKey.SetValue(string.Empty, applicationInfo.Name);
            }

            Log.Info("Associated {0} extensions with '{1}'", applicationInfo.SupportedExtensions.Count, applicationInfo.Name);
        }
    }
}
