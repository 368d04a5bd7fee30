// Stand-in for Orc.Extensibility's plugin event arguments, written for this project; holds only the members the project calls.
using System;

namespace Orc.Extensibility
{
    public class PluginEventArgs : EventArgs
    {
        public PluginEventArgs(IPluginInfo plugin)
        {
            Plugin = plugin;
        }

        public IPluginInfo Plugin { get; }
    }
}
