/*
 * EULA contract: an acceptance flag, an optional acceptance date, the EULA text for an optional
 * assembly, and accept and decline calls, each with its own event.
 */
namespace Brireren.Services
{
    using System;
    using System.Reflection;

    public interface IEulaService
    {
        bool IsEulaAccepted { get; }
        DateTime? AcceptanceDate { get; }

#pragma warning disable 67
        event EventHandler<EventArgs> EulaAccepted;
#pragma warning restore 67

        string GetEula(Assembly? assembly = null);
        void AcceptEula();

#pragma warning disable 67
        event EventHandler<EventArgs> EulaNotAccepted;
#pragma warning restore 67

        void DontAcceptEula();
    }
}
