// Stand-in for Orc.Controls' validation context control, written for this project; holds only the members the project calls.
// A plain list of the errors and warnings of the given validation context. Its view model, a ValidationContextViewModel
// built for the context, becomes a child of the view model of the enclosing view, which forwards Open and Copy to it.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;

namespace Orc.Controls
{
    public class ValidationContextControl : Catel.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty ValidationContextProperty = DependencyProperty.Register(nameof(ValidationContext), typeof(IValidationContext),
            typeof(ValidationContextControl), new PropertyMetadata(null, (sender, e) => ((ValidationContextControl)sender).OnValidationContextChanged()));

        public ValidationContextControl()
        {
            var type = new FrameworkElementFactory(typeof(TextBlock));
            type.SetBinding(TextBlock.TextProperty, new Binding("ValidationResultType"));
            type.SetValue(MarginProperty, new Thickness(0, 0, 6, 0));
            var message = new FrameworkElementFactory(typeof(TextBlock));
            message.SetBinding(TextBlock.TextProperty, new Binding("Message"));
            var result = new FrameworkElementFactory(typeof(StackPanel));
            result.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            result.AppendChild(type);
            result.AppendChild(message);

            var results = new ListBox { ItemTemplate = new DataTemplate { VisualTree = result } };
            results.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(ValidationContextViewModel.ValidationResults)));
            Content = results;

            // Until a context is given, the list shows nothing of the enclosing view's data context.
            DataContext = null;
        }

        public IValidationContext ValidationContext
        {
            get { return (IValidationContext)GetValue(ValidationContextProperty); }
            set { SetValue(ValidationContextProperty, value); }
        }

        private void OnValidationContextChanged()
        {
            // The view model is this control's data context, so the enclosing view's view model takes it as a child.
            if (DataContext is ValidationContextViewModel { IsClosed: false } previous)
            {
                _ = previous.CloseViewModelAsync(null);
            }

            DataContext = ValidationContext is null
                ? null
                : ServiceLocator.Default.ResolveType<IViewModelFactory>().CreateViewModel(typeof(ValidationContextViewModel), ValidationContext);
        }
    }
}
