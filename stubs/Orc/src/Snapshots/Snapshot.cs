// Stand-in for Orc.Snapshots, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Orc.Snapshots
{
    public class Snapshot : ISnapshot
    {
        private readonly Dictionary<string, byte[]> _data = new Dictionary<string, byte[]>(StringComparer.Ordinal);

        public Snapshot()
        {
            Created = DateTime.Now;
        }

        public string Title { get; set; }

        public string Category { get; set; }

        public DateTime Created { get; set; }

        public IEnumerable<string> Keys
        {
            get
            {
                lock (_data)
                {
                    return _data.Keys.ToList();
                }
            }
        }

        public byte[] GetData(string key)
        {
            lock (_data)
            {
                return _data.TryGetValue(key, out var data) ? data : null;
            }
        }

        public void SetData(string key, byte[] data)
        {
            lock (_data)
            {
                _data[key] = data ?? Array.Empty<byte>();
            }
        }

        public void ClearData()
        {
            lock (_data)
            {
                _data.Clear();
            }
        }

        public override string ToString() => Title;
    }
}
