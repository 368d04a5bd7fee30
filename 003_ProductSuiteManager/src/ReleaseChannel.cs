/*
 * Holds the state of one product on one deployment channel: whether and where it is installed, its
 * installed version and install type, the release targets available to it, and derived locations.
 * The constructor fixes the per-channel app data folder, the configuration file path inside it and
 * the download Url. The installation fields are plain settable properties that are filled in from
 * outside and read back by Product, UpdateHelper and ToString.
 */
namespace ProductSuiteManager
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Media.Imaging;
    using Catel;
    using Catel.Data;
    using Brireren;
    using Brireren.Deployments;
    using DeploymentChannel = Brireren.DeploymentChannel;

    public class ReleaseChannel : ModelBase
    {
        #region Constructors
        /// <summary>
        /// Product must be non-null and already named, since the constructor reads Product.Name.
        /// </summary>
        public ReleaseChannel(Product product, DeploymentChannel channel)
        {
            // Product and Channel are assigned first because the lines below read Product.Name and
            // the Channel property.
            Product = product;
            Channel = channel;
            ReleaseTargets = new List<ReleaseTarget>();

            var appDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var appDataFolderName = $"{Product.Name}{channel.ToDescription("_", "")}";
            // The folder name is the product name followed by the channel's ToDescription text,
            // placed in a fixed vendor folder under the roaming ApplicationData directory.
            AppDataDirectory = System.IO.Path.Combine(appDataDirectory, "EltaRa", appDataFolderName);
            ConfigurationFileName = System.IO.Path.Combine(AppDataDirectory, "configuration.xml");

            // The last segment is the enum name in lowercase, so Channel Beta gives 'beta'; the
            // product segment is the slug of the product name.
            Url = $"https://downloads.eltara.com/{Product.Name.GetSlug("", "", true)}/{Channel.ToString().ToLower()}";
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public Product Product
        {
            get { return GetValue<Product>(ProductProperty); }
            private set { SetValue(ProductProperty, value); }
        }

        public static readonly PropertyData ProductProperty = RegisterProperty(nameof(Product), typeof(Product));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public string Url
        {
            get { return GetValue<string>(UrlProperty); }
            set { SetValue(UrlProperty, value); }
        }

        public static readonly PropertyData UrlProperty = RegisterProperty(nameof(Url), typeof(string));

        /// <summary>
        /// Gets or sets the icon of the product. Supported files are .ico, .jpg, .jpeg, .png, .tiff, .bmp, .gif. 
        /// Dimensions must be a square.
        /// </summary>
        public BitmapSource Icon
        {
            get { return GetValue<BitmapSource>(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public static readonly PropertyData IconProperty = RegisterProperty(nameof(Icon), typeof(BitmapSource));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public DeploymentChannel Channel
        {
            get { return GetValue<DeploymentChannel>(ChannelProperty); }
            private set { SetValue(ChannelProperty, value); }
        }

        public static readonly PropertyData ChannelProperty = RegisterProperty(nameof(Channel), typeof(DeploymentChannel));

        /// <summary>
        /// Uses the same ToDescription helper as the folder name in the constructor, here with ' ('
        /// and ')' as its other arguments.
        /// </summary>
        public string NameWithDeploymentChannel => $"{Product.Name}{Channel.ToDescription(" (", ")")}";

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public List<ReleaseTarget> ReleaseTargets
        {
            get { return GetValue<List<ReleaseTarget>>(ReleaseTargetsProperty); }
            // The private setter means the list is created once, in the constructor, and is filled
            // or cleared in place.
            private set { SetValue(ReleaseTargetsProperty, value); }
        }

        public static readonly PropertyData ReleaseTargetsProperty = RegisterProperty(nameof(ReleaseTargets), typeof(List<ReleaseTarget>));

        /// <summary>
        /// Product.IsInstalled is true when any channel has this flag set; UpdateHelper also uses
        /// it to decide whether to look for update.exe in Directory.
        /// </summary>
        public bool IsInstalled
        {
            get { return GetValue<bool>(IsInstalledProperty); }
            set { SetValue(IsInstalledProperty, value); }
        }

        public static readonly PropertyData IsInstalledProperty = RegisterProperty(nameof(IsInstalled), typeof(bool));

        public bool IsUpdateAvailable
        {
            get { return GetValue<bool>(IsUpdateAvailableProperty); }
            set { SetValue(IsUpdateAvailableProperty, value); }
        }

        public static readonly PropertyData IsUpdateAvailableProperty = RegisterProperty(nameof(IsUpdateAvailable), typeof(bool));

        public SemVersion.SemanticVersion InstalledVersion
        {
            get { return GetValue<SemVersion.SemanticVersion>(InstalledVersionProperty); }
            set { SetValue(InstalledVersionProperty, value); }
        }

        public static readonly PropertyData InstalledVersionProperty = RegisterProperty(nameof(InstalledVersion), typeof(SemVersion.SemanticVersion));

        public InstallationType InstallationType
        {
            get { return GetValue<InstallationType>(InstallationTypeProperty); }
            set { SetValue(InstallationTypeProperty, value); }
        }

        public static readonly PropertyData InstallationTypeProperty = RegisterProperty(nameof(InstallationType), typeof(InstallationType));

        public string Path
        {
            get { return GetValue<string>(PathProperty); }
            set { SetValue(PathProperty, value); }
        }

        public static readonly PropertyData PathProperty = RegisterProperty(nameof(Path), typeof(string));

        public string Directory
        {
            get { return GetValue<string>(DirectoryProperty); }
            set { SetValue(DirectoryProperty, value); }
        }

        public static readonly PropertyData DirectoryProperty = RegisterProperty(nameof(Directory), typeof(string));

        public string AppDataDirectory
        {
            get => GetValue<string>(AppDataDirectoryProperty);
            private set => SetValue(AppDataDirectoryProperty, value);
        }

        public static readonly PropertyData AppDataDirectoryProperty = RegisterProperty(nameof(AppDataDirectory), typeof(string));

        public string ConfigurationFileName
        {
            get => GetValue<string>(ConfigurationFileNameProperty);
            private set => SetValue(ConfigurationFileNameProperty, value);
        }

        public static readonly PropertyData ConfigurationFileNameProperty = RegisterProperty(nameof(ConfigurationFileName), typeof(string));
        #endregion

        #region Methods
        public override string ToString()
        {
            return $"{NameWithDeploymentChannel} | Is installed: {IsInstalled} | {ReleaseTargets.Count} release target(s)";
        }
        #endregion
    }
}
