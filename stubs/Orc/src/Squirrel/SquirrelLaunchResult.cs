// Stand-in for Orc.Squirrel's launch result, written for this project; holds only the members the project calls.
namespace Orc.Squirrel
{
    public enum SquirrelLaunchResult
    {
        Unhandled,
        Shutdown
    }
}
