/*
 * Plain tab shown by the tab control: Content is what the tab displays. Close raises Closed, on
 * which TabService removes the tab.
 */
namespace Brireren
{
    using System;

    public class TabItem : ITabItem
    {
        public TabItem(object content)
        {
            Content = content;
            CanClose = true;
        }

        public object Content { get; }
        public string Title { get; set; }
        public string Scope { get; set; }
        public string TabGroupName { get; set; }
        public bool CanClose { get; set; }
        public object Tag { get; set; }

        /// <summary>
        /// The content's view model: the data context of a view, else the content itself.
        /// </summary>
        public object ViewModel => (Content as System.Windows.FrameworkElement)?.DataContext ?? Content;

        public event EventHandler<EventArgs> Closed;

        public void Close()
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return Title ?? string.Empty;
        }
    }
}
