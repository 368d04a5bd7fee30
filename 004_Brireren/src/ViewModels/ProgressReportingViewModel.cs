/*
 * Runs the context's task in the background while showing its title, status message and progress,
 * and closes itself once the task ends. Initialization queues the start on the dispatcher.
 * Progress reports and the final close are both sent back through the dispatcher, so the bound
 * properties are only set there.
 */
using System;
using System.Threading.Tasks;
using Catel;
using Catel.Data;
using Catel.MVVM;
using Catel.Services;

namespace Brireren.ViewModels
{
    using System;
    using Catel;
    using Catel.Configuration;
    using Catel.Data;

    public class ProgressReportingViewModel : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Supplies the title and the task to run; that task receives an IProgress whose reports
        /// this view model displays.
        /// </summary>
        private readonly ProgressReportingContext _context;
        private readonly IDispatcherService _dispatcherService;
        #endregion

        #region Constructors
        public ProgressReportingViewModel(ProgressReportingContext context, IDispatcherService dispatcherService)

        {
            Argument.IsNotNull("context", context);
            Argument.IsNotNull("dispatcherService", dispatcherService);

            _context = context;
            _dispatcherService = dispatcherService;
        }
        #endregion

        #region Properties
        public override string Title => _context.Title;

        public double Progress
        {
            get { return GetValue<double>(ProgressProperty); }
            private set { SetValue(ProgressProperty, value); }
        }

        public static readonly PropertyData ProgressProperty = RegisterProperty(nameof(Progress), typeof(double), null);

        public bool ShowProgress
        {
            get { return GetValue<bool>(ShowProgressProperty); }
            private set { SetValue(ShowProgressProperty, value); }
        }

        public static readonly PropertyData ShowProgressProperty = RegisterProperty(nameof(ShowProgress), typeof(bool), null);

        public string Status
        {
            get { return GetValue<string>(StatusProperty); }
            private set { SetValue(StatusProperty, value); }
        }

        public static readonly PropertyData StatusProperty = RegisterProperty(nameof(Status), typeof(string), null);
        #endregion
        
        #region Overrides of ViewModelBase
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // Queued rather than called directly, so InitializeAsync returns before the task is
            // started.
            _dispatcherService.BeginInvoke(() => StartExecution());
        }

        protected override async Task CloseAsync()
        {
            await base.CloseAsync();
        }
        #endregion

        #region Methods
        private void StartExecution()
        {
            // Task.Run moves the context's task off the UI thread, so progress callbacks arrive on
            // pool threads and are forwarded to the dispatcher before any property is set.
            var task = Task.Run(async () =>
            {
                await _context.ExecutingTask(new Progress<ProgressReport>(x =>
                {
                    _dispatcherService.BeginInvoke(() =>
                    {
                        var progress = x.Progress;

                        Status = x.Message;
                        // A report without a progress value sets ShowProgress to false, and
                        // Progress falls back to 3.
                        ShowProgress = progress is not null;
                        Progress = progress ?? 3;
                    });
                    
                }));
            });

            // ContinueWith runs whether the task completes, faults or is cancelled, so the view
            // model is saved and closed in every case; the task's exception is not inspected here.
            _ = task.ContinueWith(x =>
            {
                _dispatcherService.BeginInvoke(() => this.SaveAndCloseViewModelAsync());
            });
        }
        #endregion
    }
}
