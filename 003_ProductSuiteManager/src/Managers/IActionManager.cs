/*
 * Holds the queue of pending release channel actions and returns it as an array. It raises events
 * when an action is added or removed and when the queue is cleared, so listeners can follow the
 * queue.
 */
namespace ProductSuiteManager.Managers
{
    using System;

    public interface IActionManager
    {
        event EventHandler<ActionEventArgs> ActionAdded;

        event EventHandler<ActionEventArgs> ActionRemoved;

        event EventHandler<EventArgs> Cleared;

        IReleaseChannelAction[] GetActions();

        bool AddAction(IReleaseChannelAction action);

        bool RemoveAction(IReleaseChannelAction action);

        void Clear();
    }
}
