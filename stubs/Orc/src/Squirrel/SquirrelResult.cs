// Stand-in for Orc.Squirrel's update result, written for this project; holds only the members the project calls.
namespace Orc.Squirrel
{
    public class SquirrelResult
    {
        public bool IsUpdateInstalledOrAvailable { get; set; }

        public string CurrentVersion { get; set; }

        public string NewVersion { get; set; }
    }
}
