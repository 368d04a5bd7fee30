// Stand-in for Orc.Controls' callout manager, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.Linq;
using Catel.Logging;

namespace Orc.Controls
{
    public class CalloutManager : ICalloutManager
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(CalloutManager));

        private readonly List<Callout> _callouts = new List<Callout>();

        public void Register(Callout callout)
        {
            if (!_callouts.Contains(callout))
            {
                _callouts.Add(callout);
            }
        }

        public void Unregister(Callout callout) => _callouts.Remove(callout);

        public void ShowCallout(string name)
        {
            var callouts = _callouts.Where(x => x.CalloutName == name).ToList();
            if (callouts.Count == 0)
            {
                Log.Debug("No callout named '{0}' to show", name);
            }

            foreach (var callout in callouts)
            {
                callout.Show();
            }
        }

        public void HideCallout(string name)
        {
            foreach (var callout in _callouts.Where(x => x.CalloutName == name).ToList())
            {
                callout.Hide();
            }
        }
    }
}
