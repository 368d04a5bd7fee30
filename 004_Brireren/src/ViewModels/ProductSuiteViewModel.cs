/*
 * Builds the two product-suite lists. At initialization it asks every available app detector for
 * its application and keeps found suite apps that are not infrastructure apps. Those cached
 * results are then split into installed and not-installed lists, each sorted by name.
 * AvailableApps, a comma-separated list of abbreviations, limits which apps appear. Changing it
 * reruns Update over the cached results without running detection again. InitializeAsync awaits
 * detection before the first Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Catel.Collections;
using Catel.Configuration;
using Catel.Data;
using Catel.MVVM;
using Catel.Services;
using Brireren.Services;

namespace Brireren.ViewModels
{
    using Catel;
    using Catel.Configuration;
    using Catel.Data;


    public class ProductSuiteViewModel : ViewModelBase
    {
        #region Fields
        private readonly IAppDetectorService _appDetectorService;
        /// <summary>
        /// Detection results filled by FindInstalledAppsAsync and read by Update. The list is empty
        /// until initialization, so an AvailableApps change made before then produces empty lists.
        /// </summary>
        private readonly List<Application> _applications = new List<Application>();
        #endregion

        #region Constructors
        public ProductSuiteViewModel(IAppDetectorService appDetectorService)
        {
            Argument.IsNotNull("appDetectorService", appDetectorService);

            _appDetectorService = appDetectorService;

            InstalledApplications = new FastObservableCollection<Application>();
            NotInstalledApplications = new FastObservableCollection<Application>();
        }
        #endregion

        #region Properties
        public string? AvailableApps
        {
            get { return GetValue<string?>(AvailableAppsProperty); }
            set { SetValue(AvailableAppsProperty, value); }
        }

        public static readonly PropertyData AvailableAppsProperty = RegisterProperty(nameof(AvailableApps), typeof(string), null,
            (sender, e) => ((ProductSuiteViewModel)sender).OnAvailableAppsChanged());

        public FastObservableCollection<Application> InstalledApplications
        {
            get { return GetValue<FastObservableCollection<Application>>(InstalledApplicationsProperty); }
            private set { SetValue(InstalledApplicationsProperty, value); }
        }

        public static readonly PropertyData InstalledApplicationsProperty = RegisterProperty(nameof(InstalledApplications), typeof(FastObservableCollection<Application>), null);

        public FastObservableCollection<Application> NotInstalledApplications
        {
            get { return GetValue<FastObservableCollection<Application>>(NotInstalledApplicationsProperty); }
            private set { SetValue(NotInstalledApplicationsProperty, value); }
        }

        public static readonly PropertyData NotInstalledApplicationsProperty = RegisterProperty(nameof(NotInstalledApplications), typeof(FastObservableCollection<Application>), null);


        private void OnAvailableAppsChanged()
        {
            Update();
        }
        #endregion

        #region Overrides of ViewModelBase
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            await FindInstalledAppsAsync();

            Update();
        }

        /// <summary>
        /// Queries the detectors one by one and keeps only applications that are found.
        /// </summary>
        private async Task FindInstalledAppsAsync()
        {
            var appDetectors = _appDetectorService.GetAvailableAppDetectors();

            foreach (var appDetector in appDetectors)
            {
                if (appDetector.IsEltaRaApp() && !appDetector.IsInfrastructureApp())
                {
                    var application = appDetector.FindApplication();
                    if (application is not null)
                    {
                        _applications.Add(application);
                    }
                }
            }
        }
        #endregion

        #region Methods
        private void Update()
        {
            // A null filter is treated as empty. Entries are split on commas with empty entries
            // dropped, then trimmed and lower-cased. For example, " Abc, def,," gives "abc" and
            // "def".
            var availableApps = AvailableApps ?? string.Empty;
            var parts = availableApps.Split(new []{ ","}, StringSplitOptions.RemoveEmptyEntries);
            for (var i = 0; i < parts.Length; i++)
            {
                parts[i] = parts[i].Trim().ToLower();
            }

            var installed = new List<Application>();
            var notInstalled = new List<Application>();

            foreach (var application in _applications)
            {
                // An empty filter shows every cached application; otherwise the lower-cased
                // abbreviation must equal one of the entries exactly.
                if (parts.Length == 0 || parts.Contains(application.Abbreviation.ToLower()))
                {
                    if (application.IsInstalled)
                    {
                        installed.Add(application);
                    }
                    else
                    {
                        notInstalled.Add(application);
                    }
                }
            }

            // Suspending notifications around ReplaceRange lets the view see one batched change
            // instead of one per item.
            using (InstalledApplications.SuspendChangeNotifications())
            {
                InstalledApplications.ReplaceRange(installed.OrderBy(x => x.Name));
            }

            using (NotInstalledApplications.SuspendChangeNotifications())
            {
                NotInstalledApplications.ReplaceRange(notInstalled.OrderBy(x => x.Name));
            }


            // Raised for the properties as well, since the collection instances themselves are
            // never replaced.
            RaisePropertyChanged(nameof(InstalledApplications));
            RaisePropertyChanged(nameof(NotInstalledApplications));
        }
        #endregion
    }
}
