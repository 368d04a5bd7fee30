// Stand-in for Orc.FilterBuilder's filter dialog view model, written for this project; holds only the members the project calls.
// Edits the title of the scheme; the title is written to the scheme only when the dialog is saved.
using System.Collections;
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.MVVM;

namespace Orc.FilterBuilder.ViewModels
{
    public class EditFilterViewModel : ViewModelBase
    {
        private readonly FilterSchemeEditInfo _filterSchemeEditInfo;

        public EditFilterViewModel(FilterSchemeEditInfo filterSchemeEditInfo)
        {
            Argument.IsNotNull(nameof(filterSchemeEditInfo), filterSchemeEditInfo);

            _filterSchemeEditInfo = filterSchemeEditInfo;

            Title = "Edit filter";
            FilterSchemeTitle = filterSchemeEditInfo.FilterScheme.Title;
        }

        public FilterScheme FilterScheme => _filterSchemeEditInfo.FilterScheme;

        public IEnumerable RawCollection => _filterSchemeEditInfo.RawCollection;

        public string FilterSchemeTitle
        {
            get { return GetValue<string>(FilterSchemeTitleProperty); }
            set { SetValue(FilterSchemeTitleProperty, value); }
        }

        public static readonly PropertyData FilterSchemeTitleProperty = RegisterProperty(nameof(FilterSchemeTitle), typeof(string));

        protected override Task<bool> SaveAsync()
        {
            if (string.IsNullOrWhiteSpace(FilterSchemeTitle))
            {
                return Task.FromResult(false);
            }

            FilterScheme.Title = FilterSchemeTitle.Trim();

            return Task.FromResult(true);
        }
    }
}
