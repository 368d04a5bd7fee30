/*
 * Carries two flags that decide whether the project ribbon shows its refresh and save buttons, and
 * it has no logic beyond storing them.
 */
namespace Brireren.ViewModels
{
    using Catel.Data;
    using Catel.MVVM;

    public class ProjectRibbonViewModel : ViewModelBase
    {
        #region Constructors
        /// <summary>
        /// Does nothing beyond the base ViewModelBase setup.
        /// </summary>
        public ProjectRibbonViewModel()
        {
        }
        #endregion

        #region Properties
        public bool ShowRefresh
        {
            get { return GetValue<bool>(ShowRefreshProperty); }
            set { SetValue(ShowRefreshProperty, value); }
        }

        public static readonly PropertyData ShowRefreshProperty = RegisterProperty(nameof(ShowRefresh), typeof(bool), null);

        public bool ShowSave
        {
            get { return GetValue<bool>(ShowSaveProperty); }
            set { SetValue(ShowSaveProperty, value); }
        }

        public static readonly PropertyData ShowSaveProperty = RegisterProperty(nameof(ShowSave), typeof(bool), null);
        #endregion
    }
}
