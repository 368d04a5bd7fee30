/*
 * Holds the one object currently highlighted and raises an event when it changes.
 */
namespace Brireren.Services;

using System;

public interface IHighlightingService
{
    object HighlightedObject { get; set; }

    event EventHandler<EventArgs> HighlightedObjectChanged;
}
