/*
 * Carries a single settable account id for the analytics section.
 */
namespace Brireren
{
    public class AnalyticsInfo
    {
        #region Properties
        public string AccountId { get; set; }
        #endregion
    }
}
