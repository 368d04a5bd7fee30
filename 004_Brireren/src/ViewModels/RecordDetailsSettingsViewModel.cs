// ReSharper disable CheckNamespace

namespace Brireren.ViewModels
{
    using System.Collections.Generic;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;

    /// <summary>
    /// Carries per-item detail settings and a list of category names for a settings view. It has no
    /// logic of its own, so whatever assigns ItemsSettings and Categories decides their contents.
    /// </summary>
    public class RecordDetailsSettingsViewModel : ViewModelBase
    {
        #region Constants

        /// <summary>
        /// Declared for this type but not used by any of its shown code.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(RecordDetailsSettingsViewModel));

        #endregion

        #region Fields
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the ItemsSettings value.
        /// </summary>
        public List<RecordDetailItemSettings> ItemsSettings
        {
            get { return GetValue<List<RecordDetailItemSettings>>(ItemsSettingsProperty); }
            // The setter is public and stores the list as given. Assigning a new list raises a
            // change, but editing items inside the current list does not go through SetValue.
            set { SetValue(ItemsSettingsProperty, value); }
        }

        /// <summary>
        /// Register the ItemsSettings property so it is known in the class.
        /// </summary>
        public static readonly PropertyData ItemsSettingsProperty = RegisterProperty("ItemsSettings", typeof(List<RecordDetailItemSettings>));

        /// <summary>
        /// Gets or sets the Categories value.
        /// </summary>
        public IList<string> Categories
        {
            // Null until something assigns it, since neither the registration nor any constructor
            // supplies a default list.
            get { return GetValue<IList<string>>(CategoriesProperty); }
            set { SetValue(CategoriesProperty, value); }
        }

        /// <summary>
        /// Register the Categories property so it is known in the class.
        /// </summary>
        public static readonly PropertyData CategoriesProperty = RegisterProperty("Categories", typeof(IList<string>));

        #endregion

        #region Constructors
        #endregion

        #region Methods
        #endregion
    }
}
