// Stand-in for Orchestra's changelog provider base, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Orchestra.Changelog
{
    public abstract class ChangelogProviderBase
    {
        public abstract Task<IEnumerable<ChangelogItem>> GetChangelogAsync();
    }
}
