// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
// The project loaded at start is the one the registered initial project location service names.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Orc.ProjectManagement
{
    public class DefaultProjectInitializer : IProjectInitializer
    {
        private readonly IInitialProjectLocationService _initialProjectLocationService;

        public DefaultProjectInitializer(IInitialProjectLocationService initialProjectLocationService)
        {
            _initialProjectLocationService = initialProjectLocationService;
        }

        public async Task<IEnumerable<string>> GetInitialLocationsAsync()
        {
            var location = await _initialProjectLocationService.GetInitialProjectLocationAsync();
            return string.IsNullOrWhiteSpace(location) ? Array.Empty<string>() : new[] { location };
        }
    }
}
