// Stand-in for Orc.Snapshots, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;

namespace Orc.Snapshots
{
    /// <summary>
    /// A titled, dated state; its content is a set of named data parts.
    /// </summary>
    public interface ISnapshot
    {
        string Title { get; set; }

        string Category { get; set; }

        DateTime Created { get; set; }

        IEnumerable<string> Keys { get; }

        byte[] GetData(string key);

        void SetData(string key, byte[] data);

        void ClearData();
    }
}
