/*
 * Keeps the print view model in step with the ribbon backstage that contains this view. On load it
 * finds the nearest Backstage in the logical tree and listens for its open state. Opening triggers
 * an async lookup of the print context, and closing resets it.
 */
namespace Brireren.Views
{
    using System;
    using System.Windows;
    using Catel.Windows;
    using Catel.Windows.Controls;
    using Fluent;
    using PrintCenterViewModel = Brireren.ViewModels.PrintCenterViewModel;

    /// <summary>
    /// Interaction logic for PrintCenterView.xaml
    /// </summary>
    public partial class PrintCenterView : UserControl
    {
        /// <summary>
        /// Stays null when no Backstage ancestor exists, and then no handler is attached.
        /// </summary>
        private Backstage _parentRibbonBackstage;

        /// <summary>
        /// Starts false, matching a closed backstage, so a first "closed" notification is ignored.
        /// </summary>
        private bool _lastKnownIsOpenState;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrintCenterView" /> class.
        /// </summary>
        public PrintCenterView()
        {
            InitializeComponent();
        }

        protected override void OnLoaded(EventArgs e)
        {
            base.OnLoaded(e);

            // The lookup waits until load because the logical parent chain is complete only then.
            _parentRibbonBackstage = this.FindLogicalAncestorByType<Backstage>();
            if (_parentRibbonBackstage is not null)
            {
                _parentRibbonBackstage.IsOpenChanged += OnBackstageIsOpenChanged;
            }
        }

        protected override void OnUnloaded(EventArgs e)
        {
            if (_parentRibbonBackstage is not null)
            {
                _parentRibbonBackstage.IsOpenChanged -= OnBackstageIsOpenChanged;
            }

            base.OnUnloaded(e);
        }

        /// <summary>
        /// Reads IsOpen from the stored backstage rather than the event args. For example, open
        /// then close calls DeterminePrintContextAsync and then ResetPrintContext.
        /// </summary>
        private async void OnBackstageIsOpenChanged(object? sender, DependencyPropertyChangedEventArgs e)
        {
            if (ViewModel is not PrintCenterViewModel viewModel)
            {
                return;
            }

            var isOpen = _parentRibbonBackstage.IsOpen;

            // Repeated notifications with an unchanged state do nothing.
            if (isOpen == _lastKnownIsOpenState)
            {
                return;
            }

            _lastKnownIsOpenState = isOpen;

            if (isOpen)
            {
                await viewModel.DeterminePrintContextAsync();
            }
            else
            {
                viewModel.ResetPrintContext();
            }
        }
    }
}
