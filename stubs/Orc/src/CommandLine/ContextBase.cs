// Stand-in for Orc.CommandLine, written for this project; holds only the members the project calls.
namespace Orc.CommandLine
{
    public abstract class ContextBase : IContext
    {
        public string OriginalCommandLine { get; set; }
    }
}
