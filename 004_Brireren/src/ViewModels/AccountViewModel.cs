namespace Brireren.ViewModels
{
    using System;
    using System.Windows.Media.Imaging;
    using System.Threading.Tasks;
    using Orchestra.Services;
    using Orchestra.Models;
    using Catel;
    using Catel.Data;
    using Catel.MVVM;
    using Catel.Services;
    using Brireren.Services;

    public class AccountViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// The overridden Title is stored under this property instead of the base class's storage,
        /// and the constructor fills it with the application name.
        /// </summary>
        public static readonly PropertyData TitleProperty = RegisterProperty(nameof(Title), typeof(string), null);
        public static readonly PropertyData UriInfoProperty = RegisterProperty(nameof(UriInfo), typeof(UriInfo), null);
        public static readonly PropertyData CopyrightProperty = RegisterProperty(nameof(Copyright), typeof(string), null);
        public static readonly PropertyData CopyrightUrlProperty = RegisterProperty(nameof(CopyrightUrl), typeof(string), null);
        public static readonly PropertyData CompanyLogoUriProperty = RegisterProperty(nameof(CompanyLogoUri), typeof(Uri), null);
        public static readonly PropertyData ImageSourceUrlProperty = RegisterProperty(nameof(ImageSourceUrl), typeof(string), null);
        public static readonly PropertyData AppIconProperty = RegisterProperty(nameof(AppIcon), typeof(BitmapSource), null);
        public static readonly PropertyData AccountProperty = RegisterProperty(nameof(Account), typeof(Account), null);

        private readonly IAboutInfoService _aboutInfoService;
        private readonly IAccountService _accountService;
        private readonly IPleaseWaitService _pleaseWaitService;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AccountViewModel"/> class.
        /// </summary>
        /// <param name="aboutInfoService"></param>
        /// <param name="accountService"></param>
        /// <param name="pleaseWaitService"></param>
        public AccountViewModel(IAboutInfoService aboutInfoService, IAccountService accountService, IPleaseWaitService pleaseWaitService)
        {
            Argument.IsNotNull(() => aboutInfoService);
            Argument.IsNotNull(() => accountService);
            Argument.IsNotNull(() => pleaseWaitService);

            _aboutInfoService = aboutInfoService;
            _accountService = accountService;
            _pleaseWaitService = pleaseWaitService;

            var aboutInfo = _aboutInfoService.GetAboutInfo();

            Title = aboutInfo.Name;

            UriInfo = aboutInfo.UriInfo;

            Copyright = aboutInfo.Copyright;
            // The URI is kept as its string form, or as null when the about info has none, so the
            // view can bind to text.
            CopyrightUrl = aboutInfo.CopyrightUri is null ? null : aboutInfo.CopyrightUri.ToString();

            CompanyLogoUri = aboutInfo.CompanyLogoUri;

            ImageSourceUrl = aboutInfo.LogoImageSource;
            AppIcon = aboutInfo.AppIcon;

            // Both commands are created without a can-execute check, so they are always enabled,
            // whatever the current Account value.
            LogIn = new TaskCommand(OnLogInExecuteAsync);
            LogOut = new TaskCommand(OnLogOutExecuteAsync);
        }

        #region Properties
        /// <summary>
        /// Gets or sets the property value.
        /// </summary>
        public override string Title
        {
            get { return GetValue<string>(TitleProperty); }
            protected set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Gets the UriInfo value.
        /// </summary>
        public UriInfo UriInfo
        {
            get { return GetValue<UriInfo>(UriInfoProperty); }
            private set { SetValue(UriInfoProperty, value); }
        }

        /// <summary>
        /// Gets the Copyright value.
        /// </summary>
        public string Copyright
        {
            get { return GetValue<string>(CopyrightProperty); }
            private set { SetValue(CopyrightProperty, value); }
        }

        /// <summary>
        /// Gets the CopyrightUrl value.
        /// </summary>
        public string CopyrightUrl
        {
            get { return GetValue<string>(CopyrightUrlProperty); }
            private set { SetValue(CopyrightUrlProperty, value); }
        }

        /// <summary>
        /// Gets the CompanyLogoUri value.
        /// </summary>
        public Uri CompanyLogoUri
        {
            get { return GetValue<Uri>(CompanyLogoUriProperty); }
            private set { SetValue(CompanyLogoUriProperty, value); }
        }

        /// <summary>
        /// Gets the ImageSourceUrl value.
        /// </summary>
        public string ImageSourceUrl
        {
            get { return GetValue<string>(ImageSourceUrlProperty); }
            private set { SetValue(ImageSourceUrlProperty, value); }
        }

        /// <summary>
        /// Gets the AppIcon value.
        /// </summary>
        public BitmapSource AppIcon
        {
            get { return GetValue<BitmapSource>(AppIconProperty); }
            private set { SetValue(AppIconProperty, value); }
        }

        /// <summary>
        /// Gets the Account value.
        /// </summary>
        public Account Account
        {
            get { return GetValue<Account>(AccountProperty); }
            private set { SetValue(AccountProperty, value); }
        }

        /// <summary>
        /// Gets the LogIn command.
        /// </summary>
        public TaskCommand LogIn { get; private set; }

        private async Task OnLogInExecuteAsync()
        {
            // The busy indicator covers only the login call and is removed even if that call
            // throws. Logout below runs without it.
            using (_pleaseWaitService.PushInScope())
            {
                await _accountService.LoginAsync();
            }
        }

        /// <summary>
        /// Gets the LogOut command.
        /// </summary>
        public TaskCommand LogOut { get; private set; }

        private async Task OnLogOutExecuteAsync()
        {
            await _accountService.LogoutAsync();
        }
        #endregion

        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // The handler is attached before the first read, and CloseAsync detaches it so the
            // service no longer refers to this view model once it is closed.
            _accountService.AccountUpdated += OnAccountServiceAccountUpdated;

            // This reads the service's current account at once, so the property is filled even if
            // no AccountUpdated event ever arrives.
            UpdateAccountInfo();
        }

        protected override async Task CloseAsync()
        {
            _accountService.AccountUpdated -= OnAccountServiceAccountUpdated;

            await base.CloseAsync();
        }

        private void OnAccountServiceAccountUpdated(object sender, EventArgs e)
        {
            UpdateAccountInfo();
        }

        private void UpdateAccountInfo()
        {
            // Reads the service's current Account instead of anything from the event arguments, so
            // every update takes the latest value.
            Account = _accountService.Account;
        }
        #endregion
    }
}
