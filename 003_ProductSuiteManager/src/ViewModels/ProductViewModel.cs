/*
 * Shows one product and what can be done with it. The constructor builds a tooltip from the
 * installed release channels and fixes the channel order. InitializeAsync then validates the
 * product through the fixer service, gets its available actions and runs Update, which works out
 * the pending-action and scheduling flags. After that, action-manager events run Update again so
 * these flags follow the shared action list. Fixer-service events only re-raise ValidationContext
 * so the view reads it again. Update does nothing until AvailableActions is set.
 */
#pragma warning disable 1591

namespace ProductSuiteManager.ViewModels
{
    using ProductSuiteManager.Services;
    using Catel.Data;
    using Catel.IoC;
    using Catel.MVVM;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows.Media.Imaging;
	using ProductSuiteManager.Managers;
    using Catel.Logging;
	using Catel;

	public class ProductViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(ProductViewModel));

        private readonly IActionManager _productActionManager;
        private readonly IFixerService _fixerService;
		private readonly IActionService _actionService;

        public ProductViewModel(Product product, IActionManager productActionManager, IFixerService fixerService, IActionService actionService)
        {
            Argument.IsNotNull(() => product);
            Argument.IsNotNull(() => productActionManager);
            Argument.IsNotNull(() => fixerService);
            Argument.IsNotNull(() => actionService);

            Product = product;
            _productActionManager = productActionManager;
            _fixerService = fixerService;
			_actionService = actionService;

			// Each installed channel adds a line with its version and how it was installed, plus
			// an update note when one is available. The "\n" in the note plus AppendLine leaves a
			// blank line before it. Channels that are not installed are skipped, so a product with
			// none installed gets an empty tooltip.
			var sb = new StringBuilder();
            foreach(var releaseChannel in product.Channels)
            {
                if(releaseChannel.IsInstalled)
                {
                    // The first entry gets no leading line break. Each later entry gets an extra
                    // one that separates it from the previous channel.
                    if (sb.Length > 0)
                    {
                        sb.AppendLine();
                    }

                    sb.AppendLine($"{releaseChannel.InstalledVersion.ToHumanizedSemanticVersion()}, installed using {releaseChannel.InstallationType}");

                    if (releaseChannel.IsUpdateAvailable)
                    {
                        sb.AppendLine($"\nUpdate is available on '{releaseChannel.Channel}' channel");
                    }
                }
            }
            ToolTip = sb.ToString();

            AlphaChannel = Product.AlphaChannel;
            BetaChannel = Product.BetaChannel;
            StableChannel = Product.StableChannel;
            // The order is always alpha, beta, stable, whatever order product.Channels has.
            SortedChannels = new List<ReleaseChannel>() { AlphaChannel, BetaChannel, StableChannel };
        }

        /// <summary>
        /// With IEditableObject support turned off, Catel does not call BeginEdit or CancelEdit on
        /// the product. Edits made through the mapped properties go straight to it.
        /// </summary>
        [Model(SupportIEditableObject = false)]
        public Product Product { get; private set; }

        /// <summary>
        /// Each ViewModelToModel property reads and writes the same-named property of Product.
        /// </summary>
        [ViewModelToModel("Product")]
        public BitmapSource Icon { get; set { field = value; RaisePropertyChanged(nameof(Icon)); } }

        [ViewModelToModel("Product")]
        public string Name { get; set { field = value; RaisePropertyChanged(nameof(Name)); } }

        [ViewModelToModel("Product")]
        public string Description { get; set { field = value; RaisePropertyChanged(nameof(Description)); } }

        [ViewModelToModel("Product")]
        public string Website { get; set; }

        [ViewModelToModel("Product")]
        public bool IsInstalled { get; set { field = value; RaisePropertyChanged(nameof(IsInstalled)); } }

        [ViewModelToModel("Product")]
        public bool IsFree { get; set; }

        [ViewModelToModel("Product")]
        public bool IsUpdateAvailable { get; set; }

        [ViewModelToModel("Product")]
        public ValidationContext ValidationContext { get; set { field = value; RaisePropertyChanged(nameof(ValidationContext)); } }
               
        public string ToolTip { get; private set; }

        public List<IReleaseChannelAction> AvailableActions { get; private set { field = value; RaisePropertyChanged(nameof(AvailableActions)); } }

        /// <summary>
        /// True only when at least one action is available and none is pending for this product.
        /// </summary>
        public bool CanScheduleActions { get; private set; }

        /// <summary>
        /// Set only when exactly one action is available and it is not a ReleaseChannelActionGroup.
        /// </summary>
        public IReleaseChannelAction SingleAction { get; private set; }
              
        public bool IsProductValidating { get; private set; }

        public bool HasProductWarningsOrErrors { get; private set; }

        public bool HasPendingActions { get; private set { field = value; RaisePropertyChanged(nameof(HasPendingActions)); } }

        public ReleaseChannel AlphaChannel { get; private set; }

        public ReleaseChannel BetaChannel { get; private set; }

        public ReleaseChannel StableChannel { get; private set; }

        public List<ReleaseChannel> SortedChannels { get; private set; }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            _productActionManager.ActionAdded += OnProductActionManagerActionAdded;
            _productActionManager.ActionRemoved += OnProductActionManagerActionRemoved;
            _productActionManager.Cleared += OnProductActionManagerCleared;

            _fixerService.ProductFixing += OnFixerServiceProductFixing;
            _fixerService.ProductFixed += OnFixerServiceProductFixed;
            _fixerService.ProductValidating += OnFixerServiceProductValidating;
            _fixerService.ProductValidated += OnFixerServiceProductValidated;

            // Validation finishes before the actions are fetched. Action-manager events that
            // arrive meanwhile find no AvailableActions and change nothing, so Update runs here.
            await ValidateProductAsync();

            AvailableActions = _actionService.GetAvailableActions(Product);

            Update();
        }

        protected override async Task CloseAsync()
        {
            // Unsubscribing stops the injected services from calling into this view model after it
            // closes.
            _productActionManager.ActionAdded -= OnProductActionManagerActionAdded;
            _productActionManager.ActionRemoved -= OnProductActionManagerActionRemoved;
            _productActionManager.Cleared -= OnProductActionManagerCleared;

            _fixerService.ProductFixing -= OnFixerServiceProductFixing;
            _fixerService.ProductFixed -= OnFixerServiceProductFixed;
            _fixerService.ProductValidating -= OnFixerServiceProductValidating;
            _fixerService.ProductValidated -= OnFixerServiceProductValidated;

            await base.CloseAsync();
        }
               
        /// <summary>
        /// Add, remove and clear all re-evaluate the full action list, because a change for any
        /// product may change this product's pending state.
        /// </summary>
        private void OnProductActionManagerActionAdded(object sender, ActionEventArgs e)
        {
            Update();
        }

        private void OnProductActionManagerActionRemoved(object sender, ActionEventArgs e)
        {
            Update();
        }

        private void OnProductActionManagerCleared(object sender, EventArgs e)
        {
            Update();
        }

        private void OnFixerServiceProductFixing(object sender, ProductSuiteManager.Services.ProductEventArgs e)
        {
            // ValidateProductAsync updates the product's existing context and never reassigns it,
            // so the change has to be raised by hand. None of these handlers check which product
            // the event is for.
            RaisePropertyChanged(nameof(ValidationContext));
        }

        private void OnFixerServiceProductFixed(object sender, ProductSuiteManager.Services.ProductEventArgs e)
        {
            RaisePropertyChanged(nameof(ValidationContext));
        }

        private void OnFixerServiceProductValidating(object sender, ProductSuiteManager.Services.ProductEventArgs e)
        {
            RaisePropertyChanged(nameof(ValidationContext));
        }

        private void OnFixerServiceProductValidated(object sender, ProductSuiteManager.Services.ProductValidatedEventArgs e)
        {
            RaisePropertyChanged(nameof(ValidationContext));
        }

        private async Task ValidateProductAsync()
        {
            var product = Product;
            // Products that are not installed are not validated, so HasProductWarningsOrErrors and
            // IsProductValidating stay false for them.
            if (!product.IsInstalled)
            {
                return;
            }

            try
            {
                IsProductValidating = true;

                var validationContext = await _fixerService.ValidateAsync(product);
                product.ValidationContext.SynchronizeWithContext(validationContext);

                HasProductWarningsOrErrors = product.ValidationContext.HasWarningsOrErrors();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so InitializeAsync goes on to load
                // actions. HasProductWarningsOrErrors keeps its previous value.
                Log.Error(ex, $"Failed to validate '{product}'");
            }
            finally
            {
                // Resetting in finally clears the busy flag even when validation throws.
                IsProductValidating = false;
            }
        }

        private void Update()
        {
            if (AvailableActions is null)
            {
                return;
            }

            // An action counts as pending for this product when its abbreviation matches the
            // product's, ignoring case. Actions for other products are ignored.
            var hasPendingActions = _productActionManager.GetActions().Any(x => x.ProductAbbreviation.EqualsIgnoreCase(Product.Abbreviation));
            var canScheduleActions = AvailableActions.Count > 0 && !hasPendingActions;

            HasPendingActions = hasPendingActions;
            CanScheduleActions = canScheduleActions;

            // For example, two actions or a single group both leave SingleAction null. One plain
            // action is exposed directly.
            var singleAction = AvailableActions.Count == 1 ? AvailableActions.First() : null;
            SingleAction = singleAction is not null && singleAction is not ReleaseChannelActionGroup
                ? singleAction
                : null;

            RaisePropertyChanged(string.Empty);
        }
    }
}
