/*
 * Code-behind for the product suite launcher in the ribbon. It exposes the list of available apps
 * and two commands as dependency properties, all null by default. Each is mapped one way from view
 * to view model, so values set by the host flow into the view model, but view-model changes are
 * not pushed back.
 */
namespace Brireren.Views
{
    using System.Windows;
    using System.Windows.Input;
    using Catel.MVVM.Views;

    /// <summary>
    /// Interaction logic for ProductSuiteRibbonView.xaml
    /// </summary>
    public partial class ProductSuiteRibbonView
    {
        #region Fields
        /// <summary>
        /// Typed as a string rather than a collection. It is passed through to the view model as
        /// is.
        /// </summary>
        public static readonly DependencyProperty AvailableAppsProperty = DependencyProperty.Register(
            nameof(AvailableApps), typeof(string), typeof(ProductSuiteRibbonView),
            new PropertyMetadata(null));

        /// <summary>
        /// This command and the next one are separate, so installed and not-installed apps can be
        /// handled differently.
        /// </summary>
        public static readonly DependencyProperty ApplicationCommandProperty = DependencyProperty.Register(
            nameof(ApplicationCommand), typeof(ICommand), typeof(ProductSuiteRibbonView),
            new PropertyMetadata(null));

        public static readonly DependencyProperty NotInstalledApplicationCommandProperty = DependencyProperty.Register(
            nameof(NotInstalledApplicationCommand), typeof(ICommand), typeof(ProductSuiteRibbonView),
            new PropertyMetadata(null));
        #endregion

        #region Constructors
        public ProductSuiteRibbonView()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        /// <summary>
        /// ViewToViewModel copies view changes into the view model only.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.ViewToViewModel)]
        public string AvailableApps
        {
            get { return (string)GetValue(AvailableAppsProperty); }
            set { SetValue(AvailableAppsProperty, value); }
        }

        [ViewToViewModel(MappingType = ViewToViewModelMappingType.ViewToViewModel)]
        public ICommand ApplicationCommand
        {
            get { return (ICommand)GetValue(ApplicationCommandProperty); }
            set { SetValue(ApplicationCommandProperty, value); }
        }

        [ViewToViewModel(MappingType = ViewToViewModelMappingType.ViewToViewModel)]
        public ICommand NotInstalledApplicationCommand
        {
            get { return (ICommand)GetValue(NotInstalledApplicationCommandProperty); }
            set { SetValue(NotInstalledApplicationCommandProperty, value); }
        }
        #endregion
    }
}
