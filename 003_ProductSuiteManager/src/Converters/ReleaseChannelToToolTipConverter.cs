/*
 * Builds a multi-line tooltip for a release channel. It holds the name with its channel, then the
 * installed version and installation type when installed, then the target of an available update.
 * Lines are written with AppendLine, and the final line break is removed.
 */
namespace ProductSuiteManager.Converters
{
    using System;
    using System.Linq;
    using System.Text;
    using Catel.MVVM.Converters;

    public class ReleaseChannelToToolTipConverter : ValueConverterBase<ReleaseChannel>
    {
        protected override object Convert(ReleaseChannel value, Type targetType, object parameter)
        {
            if (value is null)
            {
                return null;
            }

            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine(value.NameWithDeploymentChannel);

            if (value.IsInstalled)
            {
                stringBuilder.AppendLine($"Installed version: {value.InstalledVersion}");
                // An Unknown installation type adds no type line.
                switch (value.InstallationType)
                {
                    case InstallationType.Squirrel:
                        stringBuilder.AppendLine("Installed type: Squirrel (with updates)");
                        break;

                    case InstallationType.Installer:
                        stringBuilder.AppendLine("Installed type: Installer (no updates)");
                        break;
                }
            }

            if (value.IsUpdateAvailable)
            {
                // The version shown is the newest of the entries returned by GetAvailableUpdates.
                stringBuilder.AppendLine($"Update available to: {value.GetAvailableUpdates().First().Version}");
            }

            var text = stringBuilder.ToString();
            // AppendLine ends each line with Environment.NewLine, which is "\r\n" on Windows. For
            // example, "A\r\nB\r\n" becomes "A\r\nB", so the tooltip has no trailing empty line.
            if (text.EndsWith("\r\n"))
            {
                text = text.Substring(0, text.Length - "\r\n".Length);
            }

            return text;
        }
    }
}
