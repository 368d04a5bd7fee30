/*
 * Code-behind for the print preview control, whose pages sit in an ItemsControl inside a
 * ScrollViewer. The static constructor has Catel detect which view properties to subscribe to. The
 * mouse wheel over the pages zooms them through the view model; Fit is given the pages' current space.
 */
namespace Brireren.Printing.Views
{
    using System.Windows;
    using System.Windows.Input;
    using Brireren.Printing.ViewModels;
    using Catel.MVVM.Views;
    using Catel.Windows.Controls;

    public partial class PrintPreviewView : UserControl
    {
        static PrintPreviewView()
        {
            typeof(PrintPreviewView).AutoDetectViewPropertiesToSubscribe();
        }
        
        public PrintPreviewView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The wheel zooms the preview through the view model's ZoomWithDelta instead of scrolling it.
        /// </summary>
        private void OnScrollViewerPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (ViewModel is PrintPreviewViewModel viewModel && viewModel.ZoomWithDelta.CanExecute(e))
            {
                viewModel.ZoomWithDelta.Execute(e);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Fit zooms the pages into the space the scroll viewer has now (RenderSize itself notifies no binding).
        /// </summary>
        private void OnScrollViewerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            fitButton.CommandParameter = e.NewSize;
        }
    }
}    
