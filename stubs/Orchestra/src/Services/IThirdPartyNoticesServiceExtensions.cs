// Stand-in for Orchestra's third-party notices extensions (Orchestra.Services), written for this project; holds only the members the project calls.
using System;
using Catel;
using Catel.Logging;

namespace Orchestra.Services
{
    public static class IThirdPartyNoticesServiceExtensions
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(IThirdPartyNoticesServiceExtensions));

        /// <summary>
        /// Creates the notice and adds it; a notice that cannot be created is left out and logged.
        /// </summary>
        public static void AddWithTryCatch(this IThirdPartyNoticesService thirdPartyNoticesService, Func<ThirdPartyNotice> thirdPartyNoticeFunc)
        {
            Argument.IsNotNull(nameof(thirdPartyNoticesService), thirdPartyNoticesService);
            Argument.IsNotNull(nameof(thirdPartyNoticeFunc), thirdPartyNoticeFunc);

            try
            {
                thirdPartyNoticesService.Add(thirdPartyNoticeFunc());
            }
            catch (Exception ex)
            {
                Log.Warning(ex, "Failed to add a third party notice");
            }
        }
    }
}
