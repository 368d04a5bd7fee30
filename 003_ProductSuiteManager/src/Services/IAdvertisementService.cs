/*
 * Fetches the advertisements to show, asynchronously, as a list.
 */
namespace ProductSuiteManager.Services
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IAdvertisementService
    {
        Task<List<Advertisement>> GetAdvertisementsAsync();
    }
}
