/*
 * Generic mode service over an enum mode type, with a change event whose arguments carry that same
 * mode type.
 */
namespace Brireren.Services
{
    using System;

    public interface IModeService<TMode, TEventArgs>
        where TMode : struct, Enum
        where TEventArgs : ModeEventArgs<TMode>
    {
        TMode Mode { get; }

        event EventHandler<TEventArgs>? ModeChanged;

        void SetMode(TMode mode);
    }
}
