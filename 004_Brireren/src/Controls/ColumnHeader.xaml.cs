/*
 * Holds a column title and a Sorting value for display inside a GridView column header. On load it
 * stretches the content alignment of the enclosing GridViewColumnHeader so this control spans the
 * full header width, not only its own desired width.
 */
namespace Brireren.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using Catel.Windows;

    /// <summary>
    /// Interaction logic for ColumnHeader.xaml
    /// </summary>
    public partial class ColumnHeader : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), 
            typeof(ColumnHeader), new PropertyMetadata(null));

        public static readonly DependencyProperty SortingProperty = DependencyProperty.Register(nameof(Sorting), typeof(Sorting), 
            typeof(ColumnHeader), new PropertyMetadata(null));

        public ColumnHeader()
        {
            InitializeComponent();

            Loaded += OnLoaded;
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public Sorting Sorting
        {
            get { return (Sorting)GetValue(SortingProperty); }
            set { SetValue(SortingProperty, value); }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Searches both logical and visual ancestors; outside a GridViewColumnHeader nothing
            // changes. SetCurrentValue leaves any existing binding on the alignment property in
            // place.
            var gridViewColumnHeader = this.FindLogicalOrVisualAncestorByType<GridViewColumnHeader>();
            if (gridViewColumnHeader is not null)
            {
                gridViewColumnHeader.SetCurrentValue(GridViewColumnHeader.HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch);                
            }
        }
    }
}
