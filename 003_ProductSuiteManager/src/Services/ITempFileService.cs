/*
 * Builds paths for temporary files inside a temp directory, which it also exposes.
 */
namespace ProductSuiteManager.Services
{
    public interface ITempFileService
    {
        /// <summary>
        /// Get the temp file name in the temp directory.
        /// </summary>
        /// <param name="relativeFileName">The file name of the temp file.</param>
        /// <returns>Path to temporary file name.</returns>
        string GetTempFileName(string relativeFileName);

        string TempDirectory { get; }
    }
}
