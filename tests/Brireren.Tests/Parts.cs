using System;
using System.Linq;
using Xunit;

// The parts share one default service locator, as in the program: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Brireren.Tests
{
    /// <summary>
    /// Starts parts the way the program does: each part's global ModuleInitializer, in the order given (each part after the parts it references).
    /// </summary>
    public static class Parts
    {
        private static readonly object Lock = new object();

        public static void Initialize(params Type[] typesOfParts)
        {
            lock (Lock)
            {
                foreach (var assembly in typesOfParts.Select(x => x.Assembly).Distinct())
                {
                    assembly.GetType("ModuleInitializer", true).GetMethod("Initialize").Invoke(null, null);
                }
            }
        }
    }
}
