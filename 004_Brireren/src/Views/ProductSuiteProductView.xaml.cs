/*
 * Catel user control that exposes two command properties for its host to set, one for acting on an
 * installed app and one for a not-installed app. Each command is copied to the view model property
 * of the same name through a ViewToViewModel mapping. The static constructor registers the type so
 * Catel watches these mapped properties. Instances then only load the XAML.
 */
using System.Windows;
using System.Windows.Input;
using Catel.Windows.Controls;
using Catel.MVVM.Views;
using Orc.Controls;

namespace Brireren.Views
{
    public partial class ProductSuiteProductView : UserControl
    {
        /// <summary>
        /// Register the ApplicationCommand property.
        /// </summary>
        public static readonly DependencyProperty ApplicationCommandProperty = DependencyProperty.Register(nameof(ApplicationCommand), typeof(ICommand), typeof(ProductSuiteProductView), default);

        /// <summary>
        /// Register the NotInstalledApplicationCommand property.
        /// </summary>
        public static readonly DependencyProperty NotInstalledApplicationCommandProperty = DependencyProperty.Register(nameof(NotInstalledApplicationCommand), typeof(ICommand), typeof(ProductSuiteProductView), default);

        static ProductSuiteProductView()
        {
            // Runs once per type, before any instance exists, so Catel subscribes to changes of
            // the mapped properties; without it, values set on the view would not reach the view
            // model.
            ViewExtensions.AutoDetectViewPropertiesToSubscribe(typeof(ProductSuiteProductView));
        }
        
        public ProductSuiteProductView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The mapping is one-way from view to view model: a command set here is copied to the view
        /// model, and changes made in the view model are not written back to the view.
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
