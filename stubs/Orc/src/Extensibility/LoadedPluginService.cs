// Stand-in for Orc.Extensibility's loaded plugin service, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using Catel.Logging;

namespace Orc.Extensibility
{
    public class LoadedPluginService : ILoadedPluginService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(LoadedPluginService));

        private readonly List<IPluginInfo> _plugins = new List<IPluginInfo>();

        public event EventHandler<PluginEventArgs> PluginLoaded;

        public List<IPluginInfo> GetLoadedPlugins() => new List<IPluginInfo>(_plugins);

        public void AddPlugin(IPluginInfo pluginInfo)
        {
            Log.Info("Plugin '{0}' loaded", pluginInfo.Name);

            _plugins.Add(pluginInfo);
            PluginLoaded?.Invoke(this, new PluginEventArgs(pluginInfo));
        }
    }
}
