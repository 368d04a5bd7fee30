// Stand-in for Orc.FeatureToggles' toggled event arguments, written for this project; holds only the members the project calls.
using System;

namespace Orc.FeatureToggles
{
    public class ToggledEventArgs : EventArgs
    {
        public ToggledEventArgs(FeatureToggle toggle, bool oldValue, bool newValue)
        {
            Toggle = toggle;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public FeatureToggle Toggle { get; }

        public bool OldValue { get; }

        public bool NewValue { get; }
    }
}
