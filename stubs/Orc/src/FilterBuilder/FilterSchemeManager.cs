// Stand-in for Orc.FilterBuilder, written for this project; holds only the members the project calls.
using System;
using System.IO;
using System.Threading.Tasks;
using Catel;
using Catel.Collections;
using Catel.IoC;

namespace Orc.FilterBuilder
{
    public class FilterSchemeManager : IFilterSchemeManager
    {
        private readonly IFilterSerializationService _defaultFilterSerializationService;
        private readonly IServiceLocator _serviceLocator;
        private string _lastFileName;

        public FilterSchemeManager(IFilterSerializationService filterSerializationService, IServiceLocator serviceLocator)
        {
            Argument.IsNotNull(nameof(filterSerializationService), filterSerializationService);
            Argument.IsNotNull(nameof(serviceLocator), serviceLocator);

            _defaultFilterSerializationService = filterSerializationService;
            _serviceLocator = serviceLocator;
        }

        public object Scope { get; set; }

        public FilterSchemes FilterSchemes { get; } = new FilterSchemes();

        public event EventHandler<EventArgs> Loaded;

        public event EventHandler<EventArgs> Saved;

        public event EventHandler<EventArgs> Updated;

        public async Task LoadAsync(string fileName = null)
        {
            fileName = GetFileName(fileName);
            var filterSchemes = await GetSerializationService().LoadFiltersAsync(fileName);
            foreach (var scheme in filterSchemes.Schemes)
            {
                scheme.Scope = Scope;
            }

            FilterSchemes.Schemes.ReplaceRange(filterSchemes.Schemes);
            _lastFileName = fileName;
            Loaded?.Invoke(this, EventArgs.Empty);
        }

        public async Task SaveAsync(string fileName = null)
        {
            fileName = GetFileName(fileName);
            await GetSerializationService().SaveFiltersAsync(fileName, FilterSchemes);
            _lastFileName = fileName;
            Saved?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Saves the schemes (to the file they were last loaded from or saved to) and tells that they changed.
        /// </summary>
        public async Task UpdateFiltersAsync()
        {
            await SaveAsync();
            Updated?.Invoke(this, EventArgs.Empty);
        }

        // The serialization service registered for this manager's scope wins over the default one.
        private IFilterSerializationService GetSerializationService()
            => Scope is not null && _serviceLocator.IsTypeRegistered(typeof(IFilterSerializationService), Scope)
                ? (IFilterSerializationService)_serviceLocator.ResolveType(typeof(IFilterSerializationService), Scope)
                : _defaultFilterSerializationService;

        private string GetFileName(string fileName)
            => fileName ?? _lastFileName ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "FilterSchemes.xml");
    }
}
