// Stand-in for Orc.Memento, written for this project; holds only the members the project calls.
using System;

namespace Orc.Memento
{
    public interface IMementoService
    {
        bool CanUndo { get; }

        bool CanRedo { get; }

        event EventHandler<EventArgs> Updated;

        void Add(IMementoSupport operation);

        bool Undo();

        bool Redo();
    }
}
