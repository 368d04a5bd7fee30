/*
 * Keeps a HasProducts flag in step with whether a product collection supplied by the caller has
 * any entries. The flag is computed once when the view model is initialized and recomputed on
 * every change to the collection after that. The change handler is attached in InitializeAsync and
 * detached in CloseAsync, so the flag only tracks the collection between those two calls.
 */
#pragma warning disable 1591

namespace ProductSuiteManager.ViewModels
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Collections;
    using Catel.Data;
    using Catel.MVVM;

    public class ProductsViewModel : ViewModelBase
    {
        #region Constructors
        public ProductsViewModel(ObservableCollection<Product> products)
        {
            Argument.IsNotNull(() => products);

            Products = products;
        }
        #endregion

        #region Properties
        public bool HasProducts { get; private set; }

        public ObservableCollection<Product> Products { get; private set; }
        #endregion

        #region Methods
        public void UpdateTitle(string title)
        {
            Title = title;
        }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            Products.CollectionChanged += OnProductsCollectionChanged;

            // This runs after subscribing, so a change that arrives between the two steps is still
            // caught by the handler.
            HasProducts = Products.Any();
        }

        protected override async Task CloseAsync()
        {
            // The collection comes from outside, so without this its event would keep referencing
            // this view model after it closes.
            Products.CollectionChanged -= OnProductsCollectionChanged;

            await base.CloseAsync();
        }

        private void OnProductsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Rechecks the whole collection instead of reading the event's items, so Add, Remove
            // and Reset all give the right value.
            HasProducts = Products.Any();
        }
        #endregion
    }
}
