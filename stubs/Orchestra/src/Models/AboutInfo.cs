// Stand-in for Orchestra's AboutInfo (Orchestra.Models), written for this project; holds only the members the project calls.
// The values an about box shows, as given to the constructor.
using System;
using System.Windows.Media.Imaging;

namespace Orchestra.Models
{
    public class AboutInfo
    {
        /// <param name="additionalInfo">Passed as null by the project; kept as given.</param>
        public AboutInfo(Uri companyLogoUri, string logoImageSource, UriInfo uriInfo, object additionalInfo, Uri companyLogoForSplashScreenUri,
            BitmapSource appIcon, DateTime buildDateTime, string company, string copyright, Uri copyrightUri, string description,
            string displayVersion, string informationalVersion, string name, string productName, string version)
        {
            CompanyLogoUri = companyLogoUri;
            LogoImageSource = logoImageSource;
            UriInfo = uriInfo;
            AdditionalInfo = additionalInfo;
            CompanyLogoForSplashScreenUri = companyLogoForSplashScreenUri;
            AppIcon = appIcon;
            BuildDateTime = buildDateTime;
            Company = company;
            Copyright = copyright;
            CopyrightUri = copyrightUri;
            Description = description;
            DisplayVersion = displayVersion;
            InformationalVersion = informationalVersion;
            Name = name;
            ProductName = productName;
            Version = version;
        }

        public Uri CompanyLogoUri { get; }

        public string LogoImageSource { get; }

        public UriInfo UriInfo { get; }

        public object AdditionalInfo { get; }

        public Uri CompanyLogoForSplashScreenUri { get; }

        public BitmapSource AppIcon { get; }

        public DateTime BuildDateTime { get; }

        public string Company { get; }

        public string Copyright { get; }

        public Uri CopyrightUri { get; }

        public string Description { get; }

        public string DisplayVersion { get; }

        public string InformationalVersion { get; }

        public string Name { get; }

        public string ProductName { get; }

        public string Version { get; }
    }
}
