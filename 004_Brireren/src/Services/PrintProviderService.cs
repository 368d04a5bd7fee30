/*
 * Finds the print source for the currently selected tab. It subscribes to tab selection changes
 * when it is built, and GetProviderAsync returns the selected tab's view model when that view
 * model implements IPrintResourceProvider.
 */
namespace Brireren.Services
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Brireren.Printing;

    public class PrintProviderService : IPrintProviderService
    {
        private readonly ITabService _tabService;

        public PrintProviderService(ITabService tabService)
        {
            Argument.IsNotNull(() => tabService);

            _tabService = tabService;
            _tabService.SelectedTabChanged += OnTabServiceSelectedTabChanged;
        }

        public event EventHandler<EventArgs> ProviderChanged;

        /// <summary>
        /// Nothing is awaited here, so this completes synchronously. It returns null when no tab is
        /// selected, the tab has no view model, or the view model cannot print.
        /// </summary>
        public async Task<IPrintResourceProvider> GetProviderAsync()
        {
            var tab = _tabService.SelectedTab;
            var viewModel = tab?.ViewModel;

            return viewModel as IPrintResourceProvider;
        }

        private void OnTabServiceSelectedTabChanged(object sender, TabItemEventArgs e)
        {
        }
    }
}
