/*
 * Gives the welcome view's model a fixed title and nothing else; it holds no state and runs no
 * logic.
 */
namespace ProductSuiteManager.ViewModels
{
    using Catel.Data;
    using Catel.MVVM;

    /// <summary>
    /// WelcomeView view model.
    /// </summary>
    public class WelcomeViewModel : ViewModelBase
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="WelcomeViewModel" /> class.
        /// </summary>
        public WelcomeViewModel()
        {
            Title = "Welcome!";
        }
        #endregion
   }
}
