/*
 * Code-behind for the settings center. It holds a two-way switch for the extension settings, plus
 * an optional data template for presenting the settings. The template is not mapped to the view
 * model, so it stays a view-only setting.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Catel.MVVM.Views;
    using Catel.Windows.Controls;

    /// <summary>
    /// Interaction logic for SettingsCenterView.xaml
    /// </summary>
    public sealed partial class SettingsCenterView : UserControl
    {
        #region Fields
        /// <summary>
        /// Defaults to true, and it is synced both ways with the view model with the view winning.
        /// </summary>
        public static readonly DependencyProperty ShowExtensionsSettingsProperty = DependencyProperty.Register(
            nameof(ShowExtensionsSettings), typeof(bool), typeof(SettingsCenterView),
            new PropertyMetadata(true));

        /// <summary>
        /// Null by default, so no custom template applies unless one is supplied.
        /// </summary>
        public static readonly DependencyProperty SettingsDataTemplateProperty = DependencyProperty.Register(
            nameof(SettingsDataTemplate), typeof(DataTemplate), typeof(SettingsCenterView),
            new PropertyMetadata(null));
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsCenterView" /> class.
        /// </summary>
        public SettingsCenterView()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        [ViewToViewModel(MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public bool ShowExtensionsSettings
        {
            get { return (bool)GetValue(ShowExtensionsSettingsProperty); }
            set { SetValue(ShowExtensionsSettingsProperty, value); }
        }
        
        /// <summary>
        /// Has no ViewToViewModel attribute, so the view model never sees this value.
        /// </summary>
        public DataTemplate SettingsDataTemplate
        {
            get { return (DataTemplate)GetValue(SettingsDataTemplateProperty); }
            set { SetValue(SettingsDataTemplateProperty, value); }
        }
        #endregion
    }
}
