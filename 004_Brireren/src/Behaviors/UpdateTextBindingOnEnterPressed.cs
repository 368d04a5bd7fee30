/*
 * Pushes a text box's bound Text to its source when Enter is pressed, without waiting for focus
 * loss. The key hook lives between load and unload.
 */
namespace Brireren.Behaviors
{
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using Catel.Windows.Interactivity;

    public class UpdateTextBindingOnEnterPressed : BehaviorBase<TextBox>
    {
        protected override void OnAssociatedObjectLoaded()
        {
            AssociatedObject.PreviewKeyDown += OnAssociatedObjectPreviewKeyDown;

            base.OnAssociatedObjectLoaded();
        }

        protected override void OnAssociatedObjectUnloaded()
        {
            AssociatedObject.PreviewKeyDown -= OnAssociatedObjectPreviewKeyDown;

            base.OnAssociatedObjectUnloaded();
        }

        void OnAssociatedObjectPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter triggers the push; the event is not marked handled, so the text box still
            // receives the key.
            if (e.Key == Key.Enter)
            {
                UpdateTextSource();
            }
        }

        void UpdateTextSource()
        {
            // Update the text source.
            var textProperty = TextBox.TextProperty;
            var textBinding = BindingOperations.GetBindingExpression(AssociatedObject, textProperty);

            // Without a Text binding, nothing happens.
            textBinding?.UpdateSource();
        }
    }
}
