// Stand-in for Orchestra's third-party notices service (Orchestra.Services), written for this project; holds only the members the project calls.
using System.Collections.Generic;

namespace Orchestra.Services
{
    public interface IThirdPartyNoticesService
    {
        void Add(ThirdPartyNotice thirdPartyNotice);

        IReadOnlyList<ThirdPartyNotice> GetThirdPartyNotices();
    }
}
