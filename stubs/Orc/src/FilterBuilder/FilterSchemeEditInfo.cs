// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
using System.Collections;
using Catel;

namespace Orc.FilterBuilder
{
    /// <summary>
    /// What the filter dialog edits: the scheme and the items it filters.
    /// </summary>
    public class FilterSchemeEditInfo
    {
        public FilterSchemeEditInfo(FilterScheme filterScheme, IEnumerable rawCollection, bool allowLivePreview, bool enableAutoCompletion)
        {
            Argument.IsNotNull(nameof(filterScheme), filterScheme);

            FilterScheme = filterScheme;
            RawCollection = rawCollection;
            AllowLivePreview = allowLivePreview;
            EnableAutoCompletion = enableAutoCompletion;
        }

        public FilterScheme FilterScheme { get; }

        public IEnumerable RawCollection { get; }

        public bool AllowLivePreview { get; }

        public bool EnableAutoCompletion { get; }
    }
}
