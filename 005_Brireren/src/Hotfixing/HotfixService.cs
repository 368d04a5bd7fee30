/*
 * Discovers every concrete class implementing IHotfix, builds each through the type factory and
 * awaits its ApplyHotfixAsync one after another. Full type names of successful hotfixes are
 * remembered per service instance, so later calls skip them unless AllowMultipleRuns is set.
 * Discovery and hotfix failures are logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Catel;
using Catel.IoC;
using Catel.Logging;
using Catel.Reflection;
using MethodTimer;

namespace Brireren.Hotfixing
{
    public class HotfixService : IHotfixService
    {
        private readonly ITypeFactory _typeFactory;
        private static readonly ILog Log = LogManager.GetLogger(typeof(HotfixService));

        /// <summary>
        /// A name is added only after its hotfix completes, so a hotfix that threw is tried again
        /// on the next call.
        /// </summary>
        private readonly HashSet<string> _appliedHotfixes = new HashSet<string>();

        public HotfixService(ITypeFactory typeFactory)
        {
            Argument.IsNotNull("typeFactory", typeFactory);

            _typeFactory = typeFactory;
        }

        [Time]
        public async Task ApplyHotfixesAsync(string reason)
        {
            Log.Info($"Applying hotfixes: {reason}");
            try
            {
                var hotfixTypes = TypeCache.GetTypes(x => !x.IsAbstractEx() && x.IsClassEx() && x.ImplementsInterfaceEx<IHotfix>(), true);
                foreach (var hotfixType in hotfixTypes)
                {
                    // Awaited in turn, so hotfixes never overlap, and one failure does not stop
                    // the rest.
                    await ApplyHotfixAsync(hotfixType);
                }
            }
            catch (System.Exception ex)
            {
                // Only discovery errors reach here; per-hotfix errors are caught below.
                Log.Error(ex, "Failed to apply any hotfixes");
            }
        }

        [Time("{hotfixType}")]
        private async Task ApplyHotfixAsync(Type hotfixType)
        {
            var hotfixTypeName = hotfixType.FullName;
            var hotfixName = hotfixType.Name;

            try
            {
                Log.Debug($"Constructing hotfix '{hotfixName}'");

                // Built before the repeat check because AllowMultipleRuns is read from the
                // instance, so its constructor runs even when skipped.
                var hotfix = (IHotfix)_typeFactory.CreateInstance(hotfixType);

                if (_appliedHotfixes.Contains(hotfixTypeName))
                {
                    if (!hotfix.AllowMultipleRuns)
                    {
                        Log.Debug("Hotfix has already been run, don't allow multiple executions");
                        return;
                    }

                    Log.Debug("Hotfix has already been run, but multiple executions are allowed");
                }

                Log.Debug($"Applying hotfix '{hotfixName}'");

                await hotfix.ApplyHotfixAsync();

                Log.Debug($"Applied hotfix '{hotfixName}'");

                _appliedHotfixes.Add(hotfixTypeName);
            }
            catch (System.Exception ex)
            {
                Log.Error(ex, $"Failed to apply hotfix '{hotfixName}'");
            }
        }
    }
}
