/*
 * Holds only a title for a busy indicator. The title lives in a property registered here, and its
 * private setter means code outside the class cannot assign it.
 */
namespace Brireren.ViewModels
{
    using Catel.Data;
    using Catel.MVVM;

    /// <summary>
    /// Busy indicator view model.
    /// </summary>
    public class BusyIndicatorViewModel : ViewModelBase
    {
        public static readonly PropertyData TitleProperty = RegisterProperty(nameof(Title), typeof(string), null);

        public BusyIndicatorViewModel()
        {

        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Title
        {
            get { return GetValue<string>(TitleProperty); }
            private set { SetValue(TitleProperty, value); }
        }
    }
}
