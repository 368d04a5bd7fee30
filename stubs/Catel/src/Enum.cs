// Stand-in for Catel's generic enum helper (Catel.Enum<TEnum>), written for this project; holds only
// the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Catel
{
    public static class Enum<TEnum>
        where TEnum : struct, Enum
    {
        public static List<TEnum> GetValues() => System.Enum.GetValues(typeof(TEnum)).Cast<TEnum>().ToList();

        public static TEnum Parse(string input, bool ignoreCase = true) => (TEnum)System.Enum.Parse(typeof(TEnum), input, ignoreCase);

        public static bool TryParse(string input, out TEnum result) => System.Enum.TryParse(input, false, out result);

        public static bool TryParse(string input, bool ignoreCase, out TEnum result) => System.Enum.TryParse(input, ignoreCase, out result);
    }
}
