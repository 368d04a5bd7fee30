/*
 * Feedback control that exposes a bindable Text property.
 */
namespace Brireren.Views
{
    using System.Windows;
    using Catel.Windows.Controls;

    using Catel.Windows.Markup;

    public sealed partial class FeedbackView : UserControl
    {
        /// <summary>
        /// Defaults to "Provide feedback" when no text is set.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(FeedbackView), new PropertyMetadata("Provide feedback"));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public FeedbackView()
        {
            InitializeComponent();
        }

    }
}
