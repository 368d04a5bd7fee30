/*
 * Lists the available project refresh modes.
 */
using System.Collections.Generic;

namespace Brireren.Services
{
    public interface IProjectRefreshModeService
    {
        IEnumerable<ProjectRefreshMode> GetProjectRefreshModes();
    }
}
