/*
 * Manages contexts keyed by a tag object: Initialize creates one, IsInContext checks it, Release
 * ends it, and each step raises its own event.
 */
namespace Brireren.Services;

using System;

public interface ILogicContextService
{
    void Initialize(object tag);
    bool IsInContext(object tag);
    void Release(object tag);

    event EventHandler<LogicContextEventArgs> ContextCreated;
    event EventHandler<LogicContextEventArgs> ContextReleased;
}
