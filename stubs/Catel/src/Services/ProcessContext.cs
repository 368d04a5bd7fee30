// Stand-in for Catel's ProcessContext (Catel.Services), written for this project; holds only the
// members the project calls.
namespace Catel.Services
{
    public class ProcessContext
    {
        public string FileName { get; set; }

        public string Arguments { get; set; }

        public string WorkingDirectory { get; set; }

        public string Verb { get; set; }

        public bool UseShellExecute { get; set; } = true;
    }
}
