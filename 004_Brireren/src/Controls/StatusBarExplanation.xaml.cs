/*
 * Exposes a bindable DataTemplate for its markup to use when rendering status bar entries and has
 * no other logic.
 */
namespace Brireren.Controls
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for StatusBarExplanation.xaml
    /// </summary>
    public partial class StatusBarExplanation : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Defaults to null and has no change callback, so a new template takes effect only through
        /// whatever binds to this property.
        /// </summary>
        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register(nameof(ItemTemplate), typeof(DataTemplate), 
            typeof(StatusBarExplanation), new PropertyMetadata(null));

        public StatusBarExplanation()
        {
            InitializeComponent();
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }
    }
}
