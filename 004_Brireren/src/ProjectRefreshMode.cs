/*
 * Describes one selectable project refresh mode: the value that is stored, the name that is shown
 * and a description.
 */
using Catel.Data;

namespace Brireren
{
    /// <summary>
    /// Each value is stored through Catel's registered property data rather than a backing field,
    /// so setting a value raises change notification. Each registered name string must equal its
    /// property name.
    /// </summary>
    public class ProjectRefreshMode : ModelBase
    {
        public static readonly PropertyData SettingValueProperty = RegisterProperty("SettingValue", typeof(string));
        public string SettingValue
        {
            get { return GetValue<string>(SettingValueProperty); }
            set { SetValue(SettingValueProperty, value); }
        }

        public static readonly PropertyData DisplayNameProperty = RegisterProperty("DisplayName", typeof(string));
        public string DisplayName
        {
            get { return GetValue<string>(DisplayNameProperty); }
            set { SetValue(DisplayNameProperty, value); }
        }

        public static readonly PropertyData DescriptionProperty = RegisterProperty("Description", typeof(string));
        public string Description
        {
            get { return GetValue<string>(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }
    }
}
