/*
 * Passes the view's Title dependency property on to its ProductsViewModel. A change of Title and a
 * change of view model both call UpdateTitle, so the view model gets the title whichever of the
 * two is set last.
 */
using System.Windows;
using Catel.Windows;
using Orc.Controls;
using ProductSuiteManager.ViewModels;

namespace ProductSuiteManager.Views
{
    public partial class ProductsView
    {
        #region Dependency properties
        /// <summary>
        /// Defaults to an empty string, and the callback runs on every change of value.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(ProductsView),
                new PropertyMetadata("", (sender, e) => ((ProductsView)sender).OnTitleChanged()));

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        #endregion


        public ProductsView()
        {
            InitializeComponent();
        }

        private void OnTitleChanged()
        {
            UpdateTitle();
        }

        protected override void OnViewModelChanged()
        {
            base.OnViewModelChanged();

            UpdateTitle();
        }

        private void UpdateTitle()
        {
            // With no view model yet, or one of another type, nothing is passed on, and
            // OnViewModelChanged repeats the call later.
            if (ViewModel is ProductsViewModel viewModel)
            {
                viewModel.UpdateTitle(Title);
            }
        }
    }
}
