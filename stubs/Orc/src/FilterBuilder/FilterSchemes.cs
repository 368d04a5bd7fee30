// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
using System.Collections.ObjectModel;

namespace Orc.FilterBuilder
{
    public class FilterSchemes
    {
        public ObservableCollection<FilterScheme> Schemes { get; } = new ObservableCollection<FilterScheme>();
    }
}
