/*
 * Supplies the changelog and always returns an empty array, so callers get no items.
 */
namespace Brireren.Changelog
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Orchestra.Changelog;

    public class ChangelogProvider : ChangelogProviderBase
    {
        public override async Task<IEnumerable<ChangelogItem>> GetChangelogAsync()
        {
            return new ChangelogItem[] { };
        }
    }
}
