// Stand-in for Orchestra's third-party notices service (Orchestra.Services), written for this project; holds only the members the project calls.
// Keeps the notices in the order added.
using System.Collections.Generic;
using Catel;

namespace Orchestra.Services
{
    public class ThirdPartyNoticesService : IThirdPartyNoticesService
    {
        private readonly List<ThirdPartyNotice> _thirdPartyNotices = new List<ThirdPartyNotice>();

        public void Add(ThirdPartyNotice thirdPartyNotice)
        {
            Argument.IsNotNull(nameof(thirdPartyNotice), thirdPartyNotice);

            lock (_thirdPartyNotices)
            {
                _thirdPartyNotices.Add(thirdPartyNotice);
            }
        }

        public IReadOnlyList<ThirdPartyNotice> GetThirdPartyNotices()
        {
            lock (_thirdPartyNotices)
            {
                return _thirdPartyNotices.ToArray();
            }
        }
    }
}
