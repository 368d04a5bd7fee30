/*
 * Supplies every app detector that is available, for callers to enumerate.
 */
namespace Brireren.Services
{
    using System.Collections.Generic;

    public interface IAppDetectorService
    {
        IEnumerable<IAppDetector> GetAvailableAppDetectors();
    }
}
