/*
 * Supplies the app detectors that its base class finds for the IAppDetector interface.
 */
namespace Brireren.Services
{
    using System.Collections.Generic;

    public class AppDetectorService : InterfaceFinderServiceBase<IAppDetector>, IAppDetectorService
    {
        public IEnumerable<IAppDetector> GetAvailableAppDetectors()
        {
            return GetAvailableItems();
        }
    }
}
