/*
 * Holds a Sorting value as a bindable property for its markup to display and has no logic of its
 * own beyond loading that markup.
 */
namespace Brireren.Controls
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for SortingStatus.xaml
    /// </summary>
    public partial class SortingStatus : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Defaults to null until a caller sets it, with no change callback.
        /// </summary>
        public static readonly DependencyProperty SortingProperty = DependencyProperty.Register(nameof(Sorting), typeof(Sorting), 
            typeof(SortingStatus), new PropertyMetadata(null));

        public SortingStatus()
        {
            InitializeComponent();
        }

        public Sorting Sorting
        {
            get { return (Sorting)GetValue(SortingProperty); }
            set { SetValue(SortingProperty, value); }
        }
    }
}
