/*
 * Holds the data for the product-suite area of the ribbon: a text listing the available apps, a
 * command for launching apps and a command for apps that are not installed. Other code sets all
 * three, and this class has no logic of its own.
 */
namespace Brireren.ViewModels
{
    using System.Windows.Input;
    using Catel.Data;
    using Catel.MVVM;

    public class ProductSuiteRibbonViewModel : ViewModelBase
    { 
        #region Properties
        public string AvailableApps
        {
            get { return GetValue<string>(AvailableAppsProperty); }
            set { SetValue(AvailableAppsProperty, value); }
        }

        /// <summary>
        /// Registered as Catel properties, so each assignment raises change notification for
        /// bindings; every property starts as null.
        /// </summary>
        public static readonly PropertyData AvailableAppsProperty = RegisterProperty(nameof(AvailableApps), typeof(string), null);

        public ICommand ApplicationCommand
        {
            get { return GetValue<ICommand>(ApplicationCommandProperty); }
            set { SetValue(ApplicationCommandProperty, value); }
        }

        public static readonly PropertyData ApplicationCommandProperty = RegisterProperty(nameof(ApplicationCommand), typeof(ICommand), null);

        public ICommand NotInstalledApplicationCommand
        {
            get { return GetValue<ICommand>(NotInstalledApplicationCommandProperty); }
            set { SetValue(NotInstalledApplicationCommandProperty, value); }
        }

        public static readonly PropertyData NotInstalledApplicationCommandProperty = RegisterProperty(nameof(NotInstalledApplicationCommand), typeof(ICommand), null);
        #endregion
    }
}
