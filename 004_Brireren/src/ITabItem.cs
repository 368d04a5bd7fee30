/*
 * A tab that TabService places in the tab control: its title, the scope its services belong to,
 * the tab group it is shown in, and a Closed event that makes the service remove it.
 */
namespace Brireren
{
    using System;

    public interface ITabItem
    {
        string Title { get; }
        string Scope { get; }
        string TabGroupName { get; }
        bool CanClose { get; }
        object Tag { get; }
        object ViewModel { get; }

        event EventHandler<EventArgs> Closed;
    }
}
