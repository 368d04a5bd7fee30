/*
 * Lets the user pick one of a product's installed release channels. The list is built from the
 * product's channels when the view model initializes, and choosing an entry through the
 * SelectRelease command sets SelectedRelease, which saves and closes the view model.
 */
namespace ProductSuiteManager.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Catel;
    using Catel.Data;
    using Catel.MVVM;
    using Brireren.Deployments;
    using ProductSuiteManager.Services;

    public class SelectReleaseChannelViewModel : ViewModelBase
    {
        #region Constructors
        public SelectReleaseChannelViewModel(Product product)
        {
            Argument.IsNotNull(() => product);

            Product = product;

            // The command parameter is the chosen channel; the handler only assigns it to
            // SelectedRelease.
            SelectRelease = new Command<ReleaseChannel>(OnSelectReleaseExecute);
        }
        #endregion

        #region Properties
        public override string Title => "Select release";
        public Product Product { get; }
        public List<ReleaseChannel> AvailableReleases { get; private set; }

        /// <summary>
        /// Gets or sets the selected release.
        /// </summary>
        public ReleaseChannel SelectedRelease { get; set { field = value; RaisePropertyChanged(nameof(SelectedRelease)); OnSelectedReleaseChanged(); } }

        /// <summary>
        /// A non-null release saves and closes the view model at once; a null value leaves it open.
        /// </summary>
        private async void OnSelectedReleaseChanged()
        {
            if (SelectedRelease is not null)
            {
                await this.SaveAndCloseViewModelAsync();
            }
        }

        public Command<ReleaseChannel> SelectRelease { get; private set; }
        #endregion

        #region Methods
        private void OnSelectReleaseExecute(ReleaseChannel parameter)
        {
            SelectedRelease = parameter;
        }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            Update();
        }

        protected override async Task CloseAsync()
        {
            await base.CloseAsync();
        }

        private void Update()
        {
            // AvailableReleases stays null until InitializeAsync runs; it keeps only installed
            // channels, ordered by their Channel value.
            AvailableReleases = (from x in Product.Channels where x.IsInstalled orderby x.Channel select x).ToList();
            RaisePropertyChanged(nameof(AvailableReleases));
        }
        #endregion
    }
}
