/*
 * Fixes the two support URLs in the constructor. SupportServer stays null until a caller or the
 * InitializeAutomaticSupport hook sets it.
 */
namespace Brireren
{
    public class AutomaticSupportInfo
    {
        #region Constructors
        public AutomaticSupportInfo()
        {
            SupportUrl = "https://downloads.vendor.example/fixit/fixit.exe";
            WebSupportUrl = "https://servicedesk.example/jira/servicedesk/projects/DEMO";
        }
        #endregion

        #region Properties
        public string SupportUrl { get; set; }
        public string WebSupportUrl { get; set; }
        public string SupportServer { get; set; }
        #endregion
    }
}
