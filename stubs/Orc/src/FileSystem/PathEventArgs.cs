// Stand-in for Orc.FileSystem, written for this project; holds only the members the project calls.
using System;

namespace Orc.FileSystem
{
    public class PathEventArgs : EventArgs
    {
        public PathEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
