/*
 * Exposes the expert mode, a derived flag, a change event and a setter; the tab context menu
 * checks IsInExpertMode.
 */
namespace Brireren.Services
{
    using System;

    public interface IExpertModeService
    {
        ExpertModeMode Mode { get; }

        bool IsInExpertMode { get; }

        event EventHandler<ExpertModeEventArgs>? ModeChanged;

        void SetExpertMode(ExpertModeMode mode);
    }
}
