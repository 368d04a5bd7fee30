/*
 * Models one product of the suite as a Catel model with display properties, a deployment catalog
 * and exactly three release channels. The constructor creates the Alpha, Beta and Stable channels,
 * each holding a back-reference to this product. The product's installed and update flags are not
 * stored; they are derived from those channels on each read. The channel set is fixed for the
 * product's lifetime, so the per-channel accessors always find their entry.
 */
namespace ProductSuiteManager
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Media.Imaging;
    using Catel.Data;
    using Brireren;
    using Brireren.Deployments;
    using DeploymentChannel = Brireren.DeploymentChannel;

    public class Product : ModelBase
    {
        #region Fields
        /// <summary>
        /// Keyed by deployment channel; only the constructor fills it, with exactly one channel per
        /// key.
        /// </summary>
        private readonly Dictionary<DeploymentChannel, ReleaseChannel> _channels = new();
        #endregion

        #region Constructors
        public Product(string name)
        {
            // Name must be set before the channels are created, because each ReleaseChannel
            // constructor reads Product.Name to build its app data directory and download Url.
            Name = name;

            _channels[DeploymentChannel.Alpha] = new ReleaseChannel(this, DeploymentChannel.Alpha);
            _channels[DeploymentChannel.Beta] = new ReleaseChannel(this, DeploymentChannel.Beta);
            _channels[DeploymentChannel.Stable] = new ReleaseChannel(this, DeploymentChannel.Stable);

            // Created once here; the private setter keeps outside code from replacing it.
            ValidationContext = new ValidationContext();
        }
        #endregion

        #region Properties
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
        public string Name
        {
            get { return GetValue<string>(NameProperty); }
            private set { SetValue(NameProperty, value); }
        }

        public static readonly PropertyData NameProperty = RegisterProperty(nameof(Name), typeof(string));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public string Abbreviation
        {
            get { return GetValue<string>(AbbreviationProperty); }
            set { SetValue(AbbreviationProperty, value); }
        }

        public static readonly PropertyData AbbreviationProperty = RegisterProperty(nameof(Abbreviation), typeof(string));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public string Description
        {
            get { return GetValue<string>(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public static readonly PropertyData DescriptionProperty = RegisterProperty(nameof(Description), typeof(string));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public bool IsFree
        {
            get { return GetValue<bool>(IsFreeProperty); }
            set { SetValue(IsFreeProperty, value); }
        }

        public static readonly PropertyData IsFreeProperty = RegisterProperty(nameof(IsFree), typeof(bool));

        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public string Website
        {
            get { return GetValue<string>(WebsiteProperty); }
            set { SetValue(WebsiteProperty, value); }
        }

        public static readonly PropertyData WebsiteProperty = RegisterProperty(nameof(Website), typeof(string));

        public bool IsInstalled
        {
            // True as soon as any one channel reports itself installed; false when all three are
            // uninstalled.
            get { return _channels.Values.Any(x => x.IsInstalled); }
        }

        public bool IsUpdateAvailable
        {
            get { return _channels.Values.Any(x => x.IsUpdateAvailable); }
        }

        public ReleaseChannel[] Channels
        {
            // Returns a fresh array on every read, so replacing items in it does not change the
            // product's channels.
            get { return _channels.Values.ToArray(); }
        }

        public ReleaseChannel AlphaChannel
        {
            get { return _channels[DeploymentChannel.Alpha]; }
        }

        public ReleaseChannel BetaChannel
        {
            get { return _channels[DeploymentChannel.Beta]; }
        }

        public ReleaseChannel StableChannel
        {
            get { return _channels[DeploymentChannel.Stable]; }
        }

        public string DeploymentCatalogUrl
        {
            get { return GetValue<string>(DeploymentCatalogUrlProperty); }
            set { SetValue(DeploymentCatalogUrlProperty, value); }
        }

        public static readonly PropertyData DeploymentCatalogUrlProperty = RegisterProperty(nameof(DeploymentCatalogUrl), typeof(string));

        /// <summary>
        /// Set independently of DeploymentCatalogUrl; nothing in this class loads the catalog from
        /// that address.
        /// </summary>
        public DeploymentCatalog DeploymentCatalog
        {
            get { return GetValue<DeploymentCatalog>(DeploymentCatalogProperty); }
            set { SetValue(DeploymentCatalogProperty, value); }
        }

        public static readonly PropertyData DeploymentCatalogProperty = RegisterProperty(nameof(DeploymentCatalog), typeof(DeploymentCatalog));

        public ValidationContext ValidationContext
        {
            get => GetValue<ValidationContext>(ValidationContextProperty);
            private set => SetValue(ValidationContextProperty, value);
        }

        public static readonly PropertyData ValidationContextProperty = RegisterProperty(nameof(ValidationContext), typeof(ValidationContext));
        #endregion

        #region Methods
        public override string ToString()
        {
            return $"{Name} - Is installed: {IsInstalled}";
        }
        #endregion
    }
}
