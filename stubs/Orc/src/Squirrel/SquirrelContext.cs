// Stand-in for Orc.Squirrel's update context, written for this project; holds only the members the project calls.
namespace Orc.Squirrel
{
    public class SquirrelContext
    {
    }
}
