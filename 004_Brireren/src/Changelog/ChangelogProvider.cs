/*
 * Supplies a fixed single-entry changelog to the Orchestra changelog feature. The async method
 * awaits nothing and returns the hard-coded array, so it completes synchronously.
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
            return new[]
            {
                new ChangelogItem
                {
                    Group = "Callouts",
                    Name = "Callout positioning",
                    Description = "Fixed callout positions on PCs with touchpad",
                    Type = ChangelogType.Fixed
                }
            };
        }
    }
}
