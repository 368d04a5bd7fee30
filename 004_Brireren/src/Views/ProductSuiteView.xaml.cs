/*
 * Catel user control for the suite launcher that takes an app list as a string and two commands
 * from its host. Each value reaches its view model through a ViewToViewModel mapping. The static
 * constructor has Catel detect these mapped properties so their changes are subscribed to, and the
 * instance constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Input;
using Catel.Windows.Controls;
using Catel.MVVM.Views;

namespace Brireren.Views
{
    public partial class ProductSuiteView : UserControl
    {
        /// <summary>
        /// Register the AvailableApps property.
        /// </summary>
        public static readonly DependencyProperty AvailableAppsProperty = DependencyProperty.Register(nameof(AvailableApps), typeof(string), typeof(ProductSuiteView), default);

        /// <summary>
        /// Register the ApplicationCommand property.
        /// </summary>
        public static readonly DependencyProperty ApplicationCommandProperty = DependencyProperty.Register(nameof(ApplicationCommand), typeof(ICommand), typeof(ProductSuiteView), default);

        /// <summary>
        /// Register the NotInstalledApplicationCommand property.
        /// </summary>
        public static readonly DependencyProperty NotInstalledApplicationCommandProperty = DependencyProperty.Register(nameof(NotInstalledApplicationCommand), typeof(ICommand), typeof(ProductSuiteView), default);

        static ProductSuiteView()
        {
            // Must run once per type, before any instance exists, or Catel does not pick up
            // changes to the three mapped properties below.
            ViewExtensions.AutoDetectViewPropertiesToSubscribe(typeof(ProductSuiteView));
        }

        public ProductSuiteView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Typed as a plain string, not a collection; whatever text the host binds is copied as is
        /// to the view model property of the same name, and it stays null until set.
        /// </summary>
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.ViewToViewModel)]
        public string AvailableApps
        {
            get { return (string)GetValue(AvailableAppsProperty); }
            set { SetValue(AvailableAppsProperty, value); }
        }

        /// <summary>
        /// Uses the same one-way mapping as AvailableApps, so a command the view model assigns to
        /// itself is never pushed back into the view.
        /// </summary>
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
    }
}
