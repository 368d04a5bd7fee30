/*
 * Tracks whether the search service is indexing or searching, so the view can show a busy sign.
 * Handlers attached in InitializeAsync set IsIndexing on Updating and Updated, and IsSearching on
 * Searching and Searched; CloseAsync detaches them. IsIdle is computed from both flags, and
 * OnPropertyChanged raises its change whenever either flag changes.
 */
namespace Brireren.ViewModels
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.MVVM;
    using Orc.Search;

    public class SearchStatusViewModel : ViewModelBase
    {
        #region Fields
        private readonly ISearchService _searchService;
        #endregion

        #region Constructors
        public SearchStatusViewModel(ISearchService searchService)
        {
            Argument.IsNotNull(() => searchService);

            _searchService = searchService;
        }
        #endregion

        #region Properties
        /// <summary>
        /// IsIdle is not a registered property, so it raises no change event of its own;
        /// OnPropertyChanged raises one for it.
        /// </summary>
        public bool IsIdle
        {
            get { return !IsIndexing && !IsSearching; }
        }

        public bool IsIndexing
        {
            get { return GetValue<bool>(IsIndexingProperty); }
            private set { SetValue(IsIndexingProperty, value); }
        }

        public bool IsSearching
        {
            get { return GetValue<bool>(IsSearchingProperty); }
            private set { SetValue(IsSearchingProperty, value); }
        }
        #endregion

        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Handlers are attached here and removed in CloseAsync. Without the removal, the
            // service's events would keep referencing this view model after it closes.
            _searchService.Updating += OnUpdating;
            _searchService.Updated += OnUpdated;
            _searchService.Searching += OnSearching;
            _searchService.Searched += OnSearched;
        }

        protected override async Task CloseAsync()
        {
            // These are the same four handlers as in InitializeAsync, so every subscription is
            // paired with a removal.
            _searchService.Updating -= OnUpdating;
            _searchService.Updated -= OnUpdated;
            _searchService.Searching -= OnSearching;
            _searchService.Searched -= OnSearched;

            await base.CloseAsync();
        }

        private void OnUpdating(object sender, System.EventArgs e)
        {
            // Each flag is a plain boolean, not a counter, so one Updated event clears it
            // regardless of how many Updating events came before.
            IsIndexing = true;
        }

        private void OnUpdated(object sender, System.EventArgs e)
        {
            IsIndexing = false;
        }

        private void OnSearching(object sender, SearchEventArgs e)
        {
            IsSearching = true;
        }

        private void OnSearched(object sender, SearchEventArgs e)
        {
            IsSearching = false;
        }
        #endregion

        #region 
        public static readonly PropertyData IsIndexingProperty = RegisterProperty("IsIndexing", typeof(bool));

        public static readonly PropertyData IsSearchingProperty = RegisterProperty("IsSearching", typeof(bool));

        protected override void OnPropertyChanged(AdvancedPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // For example, IsSearching going from false to true while IsIndexing is false turns
            // IsIdle from true to false, so a change is raised for IsIdle.
            if (e.PropertyName.Equals(IsIndexingProperty.Name))
            {
                RaisePropertyChanged(nameof(IsIdle));
            }

            if (e.PropertyName.Equals(IsSearchingProperty.Name))
            {
                RaisePropertyChanged(nameof(IsIdle));
            }
        }
        #endregion
    }
}
