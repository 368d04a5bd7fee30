/*
 * Holds the one currently highlighted object and raises HighlightedObjectChanged only when the
 * stored reference changes.
 */
using System;

namespace Brireren.Services
{
    public class HighlightingService : IHighlightingService
    {
        #region Properties
        private object? _highlightedObject;
        public object? HighlightedObject
        {
            get
            {
                return _highlightedObject;
            }
            set
            {
                // For object this is a reference comparison, so assigning a distinct but equal
                // object still raises the event.
                if (_highlightedObject != value)
                {
                    _highlightedObject = value;
                    HighlightedObjectChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }
        #endregion

        #region Events
        public event EventHandler<EventArgs>? HighlightedObjectChanged;
        #endregion
    }
}
