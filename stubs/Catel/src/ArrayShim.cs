// Stand-in for Catel's ArrayShim (Catel), written for this project; holds only the members the project calls.
using System;

namespace Catel
{
    public static class ArrayShim
    {
        public static T[] Empty<T>() => Array.Empty<T>();
    }
}
