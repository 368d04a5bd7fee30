// Stand-in for Orc.ProjectManagement, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;

namespace Orc.ProjectManagement
{
    public class EmptyProjectInitializer : IProjectInitializer
    {
        public IEnumerable<string> GetInitialLocations() => Array.Empty<string>();
    }
}
