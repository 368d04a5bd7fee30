// Stand-in for Catel's FastDateTime (Catel), written for this project; holds only the members the project calls.
using System;

namespace Catel
{
    public static class FastDateTime
    {
        public static DateTime Now => DateTime.Now;

        public static DateTime UtcNow => DateTime.UtcNow;
    }
}
