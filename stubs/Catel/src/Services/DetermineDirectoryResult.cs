// Stand-in for Catel's DetermineDirectoryResult (Catel.Services), written for this project; holds only the members the project calls.
namespace Catel.Services
{
    public class DetermineDirectoryResult
    {
        /// <summary>
        /// False when the choice was dismissed.
        /// </summary>
        public bool Result { get; set; }

        public string DirectoryName { get; set; }
    }
}
