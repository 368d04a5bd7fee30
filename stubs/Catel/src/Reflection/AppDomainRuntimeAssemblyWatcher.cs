// Stand-in for Catel's runtime assembly watcher (Catel.Reflection), written for this project; holds only the members the
// project calls. The stand-in TypeCache looks through the loaded assemblies on every call, so assemblies loaded later
// (plugins) are found without more work; the watcher logs each one.
using System;
using Catel.Logging;

namespace Catel.Reflection
{
    public class AppDomainRuntimeAssemblyWatcher
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(AppDomainRuntimeAssemblyWatcher));

        private bool _isAttached;

        public void Attach()
        {
            if (_isAttached)
            {
                return;
            }

            _isAttached = true;
            AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;
        }

        private void OnAssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            Log.Debug("Assembly loaded at runtime: '{0}'", args.LoadedAssembly.FullName);
        }
    }
}
