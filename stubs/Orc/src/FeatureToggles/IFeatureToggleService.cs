// Stand-in for Orc.FeatureToggles' toggle service, written for this project; holds only the members the project calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Orc.FeatureToggles
{
    public interface IFeatureToggleService
    {
        event EventHandler<ToggledEventArgs> Toggled;

        Task InitializeAndLoadAsync();

        IEnumerable<FeatureToggle> GetToggles();

        bool GetValue(string name, bool defaultValue);

        void SetValue(string name, bool? value);
    }
}
