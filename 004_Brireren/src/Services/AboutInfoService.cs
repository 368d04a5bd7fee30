/*
 * Builds the about-box information once from application metadata and from branding options on the
 * command line, then hands out the cached copy. Subclasses can override GenerateAboutInfo to
 * change the content and call RegenerateAboutInfo to force a rebuild on the next request.
 */
using System;
using Catel;
using Brireren.CommandLine;
using Orc.CommandLine;
using Orchestra.Models;
using Orchestra.Services;

namespace Brireren.Services
{
    public class AboutInfoService : IAboutInfoService
    {
        private readonly ApplicationInfo _applicationInfo;
        private readonly ICommandLineParser _commandLineParser;
        private AboutInfo? _cachedAboutInfo;

        public AboutInfoService(ApplicationInfo applicationInfo, ICommandLineParser commandLineParser)
        {
            Argument.IsNotNull(() => applicationInfo);
            Argument.IsNotNull(() => commandLineParser);

            _applicationInfo = applicationInfo;
            _commandLineParser = commandLineParser;
        }

        /// <summary>
        /// The information is generated on the first call; later calls return the same object until
        /// the cache is cleared.
        /// </summary>
        public AboutInfo GetAboutInfo()
        {
            if (_cachedAboutInfo is null)
            {
                _cachedAboutInfo = GenerateAboutInfo();
            }

            return _cachedAboutInfo;
        }

        protected virtual AboutInfo GenerateAboutInfo()
        {
            var version = _applicationInfo.General.DisplayVersion;
            if (!string.IsNullOrWhiteSpace(version))
            {
                // Every occurrence of unstable becomes alpha, so a display version of
                // 1.2.0-unstable.5 is shown as 1.2.0-alpha.5; a blank version passes through
                // unchanged.
                version = version.Replace("unstable", "alpha");
            }

            // The command line is parsed only while generating, so a brand name given there is
            // read once each time the cache is filled.
            var context = new BrandingCommandLineContext();
            _commandLineParser.Parse(context);

            var companyLogo = new Uri("pack://application:,,,/Brireren.Ui;component/Resources/Images/CompanyLogo.png",
                UriKind.RelativeOrAbsolute);
            var logoForSplashScreen =
                new Uri("pack://application:,,,/Brireren.Ui;component/Resources/Images/CompanyLogoForSplashScreen.png",
                    UriKind.RelativeOrAbsolute);
            // A branding AppName, when given, replaces both the application name and the product
            // name; without it, both come from the application info.
            var aboutInfo = new AboutInfo(companyLogo,
                null,
                _applicationInfo.General.Website,
                null,
                logoForSplashScreen,
                _applicationInfo.General.AppIcon,
                _applicationInfo.General.BuildDateTime,
                _applicationInfo.General.Company,
                _applicationInfo.General.Copyright,
                _applicationInfo.General.CopyrightUri,
                _applicationInfo.General.Description,
                version,
                _applicationInfo.General.InformationalVersion,
                context.AppName ?? _applicationInfo.General.Name,
                context.AppName ?? _applicationInfo.General.ProductName,
                _applicationInfo.General.Version);

            return aboutInfo;
        }

        protected void RegenerateAboutInfo()
        {
            _cachedAboutInfo = null;
        }
    }
}
