// Stand-in for Orc.Memento, written for this project; holds only the members the project calls.
// An undo stack and a redo stack: adding a change clears the redo stack; undoing moves the change to
// the redo stack and redoing moves it back. Every change of the stacks raises Updated.
using System;
using System.Collections.Generic;
using Catel;

namespace Orc.Memento
{
    public class MementoService : IMementoService
    {
        private readonly Stack<IMementoSupport> _undoStack = new Stack<IMementoSupport>();
        private readonly Stack<IMementoSupport> _redoStack = new Stack<IMementoSupport>();
        private readonly object _lock = new object();

        public bool CanUndo
        {
            get
            {
                lock (_lock)
                {
                    return _undoStack.Count > 0;
                }
            }
        }

        public bool CanRedo
        {
            get
            {
                lock (_lock)
                {
                    return _redoStack.Count > 0;
                }
            }
        }

        public event EventHandler<EventArgs> Updated;

        public void Add(IMementoSupport operation)
        {
            Argument.IsNotNull(nameof(operation), operation);

            lock (_lock)
            {
                _undoStack.Push(operation);
                _redoStack.Clear();
            }

            Updated?.Invoke(this, EventArgs.Empty);
        }

        public bool Undo()
        {
            IMementoSupport operation;
            lock (_lock)
            {
                if (_undoStack.Count == 0)
                {
                    return false;
                }

                operation = _undoStack.Pop();
            }

            operation.Undo();

            lock (_lock)
            {
                _redoStack.Push(operation);
            }

            Updated?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public bool Redo()
        {
            IMementoSupport operation;
            lock (_lock)
            {
                if (_redoStack.Count == 0)
                {
                    return false;
                }

                operation = _redoStack.Pop();
            }

            operation.Redo();

            lock (_lock)
            {
                _undoStack.Push(operation);
            }

            Updated?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }
}
