/*
 * Expert mode off, on for the current session only, or on for all sessions.
 */
namespace Brireren
{
    public enum ExpertModeMode
    {
        Disabled,
        EnabledForCurrentSession,
        EnabledForAllSessions,
    }
}
