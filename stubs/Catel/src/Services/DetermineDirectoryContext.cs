// Stand-in for Catel's DetermineDirectoryContext (Catel.Services), written for this project; holds only the members the project calls.
namespace Catel.Services
{
    public class DetermineDirectoryContext
    {
        public string Title { get; set; }

        public string InitialDirectory { get; set; }
    }
}
