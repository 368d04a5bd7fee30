/*
 * Holds a single bindable flag for the project-opening options, telling the view whether to show
 * its open-in-explorer buttons. It has no commands and no logic of its own.
 */
namespace Brireren.ViewModels
{
    using Catel;
    using Catel.Data;
    using Catel.MVVM;

    public class OpenProjectViewModel : ViewModelBase
    {
        public OpenProjectViewModel()
        {
        }

        /// <summary>
        /// Gets or sets the show open in explorer buttons.
        /// </summary>
        /// <value>The show open in explorer buttons.</value>
        public bool ShowOpenInExplorerButtons
        {
            get { return GetValue<bool>(ShowOpenInExplorerButtonsProperty); }
            set { SetValue(ShowOpenInExplorerButtonsProperty, value); }
        }

        /// <summary>
        /// Register the ShowOpenInExplorerButtons property so it is known in the class.
        /// </summary>
        public static readonly PropertyData ShowOpenInExplorerButtonsProperty = RegisterProperty("ShowOpenInExplorerButtons", typeof(bool));
    }
}
