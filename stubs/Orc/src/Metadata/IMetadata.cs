// Stand-in for Orc.Metadata, written for this project; holds only the members the project calls.
using System;

namespace Orc.Metadata
{
    /// <summary>
    /// Describes one value of an object: its name, the name to show and its type.
    /// </summary>
    public interface IMetadata
    {
        string Name { get; }

        string DisplayName { get; }

        Type Type { get; }

        object GetValue(object instance);
    }
}
