namespace Brireren
{
    using System;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using Catel;
    using Catel.IoC;
    using Catel.Reflection;
    using Orchestra;
    using Orchestra.Models;
    using Brireren.Services;

    public class GeneralInfo
    {
        private readonly IAppDetectorService _appDetectorService;

        private string _abbreviation;

        public GeneralInfo(IAppDetectorService appDetectorService)
        {
            Argument.IsNotNull(() => appDetectorService);

            // This must be assigned before Abbreviation is set further down, because the
            // Abbreviation setter calls Update, which uses the service.
            _appDetectorService = appDetectorService;

            var entryAssembly = AssemblyHelper.GetEntryAssembly();

            AppIcon = entryAssembly.ExtractLargestIcon();
            Company = entryAssembly.Company();
            Copyright = entryAssembly.Copyright();
            CopyrightUri = new Uri("https://www.eltara.example/");
            Description = entryAssembly.Description();
            InformationalVersion = entryAssembly.InformationalVersion();
            Name = entryAssembly.Title();
            ProductName = entryAssembly.Product();
            Version = entryAssembly.Version();
            Abbreviation = GetAbbreviation(Name);
            DisplayVersion = VersionHelper.GetCurrentVersion(entryAssembly);

            DeploymentChannel = entryAssembly.GetAssemblyLocation().DetermineDeploymentChannelForPath();
            SupportSideBySideInstallations = true;

            var buildDateTime = entryAssembly.GetBuildDateTime();
            if (buildDateTime > DateTime.Now.AddYears(1))
            {
                // Weird bug where all dev machines incorrectly have a build time bigger than current time. 
                // Example: Buildtime 26/06/2020 while build was made in 2018. 
                // Issue is that we can't control this, the build server is from a 3rd party so we HAVE to handle it
                // Bug report: https://github.com/Eltara/ORC.Squirrel/issues/18
                buildDateTime = new DateTime(2018, 6, 26);
            }

            BuildDateTime = buildDateTime;
        }

        public BitmapSource AppIcon { get; }

        public DateTime BuildDateTime { get; }
        public string Company { get; set; }
        public string Copyright { get; set; }
        public Uri CopyrightUri { get; set; }
        public string Description { get; set; }
        public string DisplayVersion { get; set; }
        public string InformationalVersion { get; }
        public DeploymentChannel DeploymentChannel { get; }
        public bool SupportSideBySideInstallations { get; set; }
        public string Name { get; set; }
        public string ProductName { get; set; }
        public string Version { get; }

        public string Abbreviation
        {
            get { return _abbreviation; }
            set
            {
                // Every assignment repeats the detector lookup, even when the value is unchanged.
                _abbreviation = value;
                Update();
            }
        }

        public UriInfo Website { get; set; }

        public string Documentation { get; set; }

        public Guid AppId { get; set; }


        public void Update()
        {
            string website = null;
            string uri = null;
            var appDetectors = _appDetectorService.GetAvailableAppDetectors();

            var appInfo = appDetectors.Where(x => string.Equals(x.Abbreviation, Abbreviation, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
            if (appInfo is not null)
            {
                Documentation = appInfo.Documentation;
                website = appInfo.Website;
                uri = appInfo.CopyrightUrl;
            }            

            if (!string.IsNullOrWhiteSpace(website))
            {
                Website = new UriInfo(website, "Visit website");
            }

            // The URL text is handed straight to the Uri constructor, so a malformed value throws
            // here.
            if (!string.IsNullOrWhiteSpace(uri))
            {
                CopyrightUri = new Uri(uri);
            }
        }

        /// <summary>
        /// Returns a fixed code for one special name, ignoring case. Otherwise it takes the first
        /// character plus each character that follows a space and uppercases the result, so "Data
        /// analysis tool" gives "DAT". An empty input gives an empty string.
        /// </summary>
        protected string GetAbbreviation(string input)
        {
            if (string.Equals(input, "chameleon", StringComparison.OrdinalIgnoreCase))
            {
                return "CHAM";
            }

            var abbreviation = string.Empty;

            for (var i = 0; i < input.Length; i++)
            {
                if (i == 0)
                {
                    abbreviation += input[i];
                }
                else if (input[i] == ' ' && input.Length > (i + 1))
                {
                    abbreviation += input[i + 1];
                }
            }

            return abbreviation.ToUpper();
        }
    }
}
