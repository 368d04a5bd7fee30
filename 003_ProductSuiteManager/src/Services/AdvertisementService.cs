/*
 * Builds a fixed, in-code list of banner entries for the vendor's other products and returns only
 * the ones that can be shown as image banners. Each entry pairs a display name and banner text
 * with a link target and, for most, an image address. Nothing is fetched, so the result depends
 * only on the literals below and the filter at the end.
 */
namespace ProductSuiteManager.Services
{
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class AdvertisementService : IAdvertisementService
    {
        /// <summary>
        /// Although declared async, nothing here is awaited, so the returned task is already
        /// complete. Each call builds a new list, so a caller that changes it affects no later
        /// call.
        /// </summary>
        public async Task<List<Advertisement>> GetAdvertisementsAsync()
        {
            var advertisements = new List<Advertisement>();

            // This entry sets no ImageUrl, so unless Advertisement supplies a default, the filter
            // below removes it and it never reaches the caller.
            advertisements.Add(new Advertisement
            {
                Name = "EltaRa",
                BannerText = "EltaRa software",
                Url = "https://www.vendor.example",
            });
            advertisements.Add(new Advertisement
            {
                Name = "CH",
                BannerText = "Chameleon",
                Url = "https://www.vendor.example/products/chameleon",
                ImageUrl = "https://www.vendor.example/user/pages/03.case-studies/01.Chameleon-Weather-Analysis/images/CH_WA_Scatter_Radar2.png",
            });
            advertisements.Add(new Advertisement
            {
                Name = "DV",
                BannerText = "Data Validator",
                Url = "https://www.vendor.example/products/data-validator",
                ImageUrl = "https://www.vendor.example/user/pages/02.products/02.DataValidator/images/DV_Log.png",
            });
            advertisements.Add(new Advertisement
            {
                Name = "FG",
                BannerText = "Flex Grid",
                Url = "https://www.vendor.example/products/flex-grid",
                ImageUrl = "https://www.vendor.example/user/pages/02.products/04.FlexGrid/images/fg_tothis.png",
            });
            advertisements.Add(new Advertisement
            {
                Name = "FS",
                BannerText = "Factory Sequencer",
                Url = "https://www.vendor.example/products/factory-sequencer",
                ImageUrl = "https://www.vendor.example/user/pages/02.products/03.FactorySequencer/images/FS-Beverages-DG.png",
            });
            advertisements.Add(new Advertisement
            {
                Name = "LE",
                BannerText = "Link Explorer",
                Url = "https://www.vendor.example/products/link-explorer",
                ImageUrl = "https://www.vendor.example/user/pages/02.products/07.LinkExplorer/images/LE_Early.png",
            });
            advertisements.Add(new Advertisement
            {
                Name = "RT",
                BannerText = "Rantt",
                Url = "https://www.vendor.example/products/rantt",
                ImageUrl = "https://www.vendor.example/user/pages/02.products/08.Rantt/images/RT_Schedule.png",
            });
            advertisements.Add(new Advertisement
            {
                Name = "SA",
                Url = "https://www.vendor.example/products/scheduling-assistant",
                BannerText = "Scheduling Assistant",
                ImageUrl = "https://www.vendor.example/user/pages/02.products/09.SchedulingAssistant/images/SA-glasses.png"
            });
            advertisements.Add(new Advertisement
            {
                Name = "SL",
                Url = "https://www.vendor.example/products/stock-levels",
                BannerText = "Stock Levels",
                ImageUrl = "https://www.vendor.example/user/pages/02.products/10.StockLevels/images/SL_Plots.png"
            });

            // Keeps only entries that have an image and no HtmlUrl, and ToList copies the
            // survivors into a fresh list. No entry above sets HtmlUrl, so if both properties
            // default to null, this keeps the eight of nine entries that set ImageUrl.
            advertisements = advertisements.Where(x => x.ImageUrl is not null && x.HtmlUrl is null).ToList();


            return advertisements;
        }
    }
}
