// Stand-in for Orc.Extensibility's loaded plugin service, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;

namespace Orc.Extensibility
{
    public interface ILoadedPluginService
    {
        event EventHandler<PluginEventArgs> PluginLoaded;

        List<IPluginInfo> GetLoadedPlugins();

        void AddPlugin(IPluginInfo pluginInfo);
    }
}
