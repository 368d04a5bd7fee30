/*
 * Holds the settings for one download: the source Url, the relative file name, and a flag that
 * forces the download.
 */
namespace ProductSuiteManager
{
    public class DownloadInfo
    {
        #region Constructors
        #endregion

        #region Properties
        public string Url { get; set; }
        public bool ForceDownload { get; set; }
        public string RelativeFileName { get; set; }
        #endregion

        #region Methods
        #endregion
    }
}
