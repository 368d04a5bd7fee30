/*
 * Busy indicator control whose Title is kept in step with the view model's property of the same
 * name.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Catel.MVVM.Views;
    using Catel.Windows.Controls;

    public sealed partial class BusyIndicatorView : UserControl
    {
        /// <summary>
        /// Defaults to an empty string.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title), typeof(string), typeof(BusyIndicatorView), new PropertyMetadata(string.Empty));

        static BusyIndicatorView()
        {
            // Registers the ViewToViewModel attributes of this type, so that the mapping on Title
            // takes effect.
            typeof(BusyIndicatorView).AutoDetectViewPropertiesToSubscribe();
        }

        public BusyIndicatorView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Two-way mapping in which the view's value wins when the two sides differ.
        /// </summary>
        [ViewToViewModel("", MappingType = ViewToViewModelMappingType.TwoWayViewWins)]
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }
}
