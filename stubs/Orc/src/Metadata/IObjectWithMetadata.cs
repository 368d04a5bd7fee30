// Stand-in for Orc.Metadata, written for this project; holds only the members the project calls.
using System.Collections.Generic;

namespace Orc.Metadata
{
    public interface IObjectWithMetadata
    {
        object Instance { get; }

        IEnumerable<IMetadata> Metadata { get; }
    }
}
