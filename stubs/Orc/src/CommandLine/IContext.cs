// Stand-in for Orc.CommandLine, written for this project; holds only the members the project calls.
namespace Orc.CommandLine
{
    public interface IContext
    {
        string OriginalCommandLine { get; set; }
    }
}
