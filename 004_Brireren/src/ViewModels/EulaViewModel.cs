/*
 * Shows the licence text and lets the user accept, decline or print it. InitializeAsync subscribes
 * to the service's acceptance events and calls Update, which loads the text, copies the acceptance
 * state and enables validation. Agree records acceptance through the service and then saves and
 * closes; the saving path records acceptance too if it has not happened yet. CloseAsync removes
 * the event handlers, so they must be added and removed in pairs. Command availability follows
 * _loadedEula and AcceptedEula.
 */
using Brireren.Services;

namespace Brireren.ViewModels
{
    using System;
    using System.Collections.Generic;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Threading;

    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    /// <summary>
    /// End user license agreement view model.
    /// </summary>
    public class EulaViewModel : ViewModelBase
    {
        public static readonly PropertyData EulaProperty = RegisterProperty(nameof(Eula), typeof(string), null);

        public static readonly PropertyData AcceptedEulaProperty = RegisterProperty(nameof(AcceptedEula), typeof(bool), null);

        public static readonly PropertyData AcceptedDateTimeProperty = RegisterProperty(nameof(AcceptedDateTime), typeof(DateTime?), null);

        private readonly IEulaService _eulaService;

        /// <summary>
        /// Becomes true once non-blank text is loaded and is never reset; it controls Print, Agree
        /// and validation.
        /// </summary>
        private bool _loadedEula;

        /// <summary>
        /// Keeps validation quiet until the first Update has run, so errors do not show before the
        /// text has been loaded.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Initializes a new instance of the <see cref="EulaViewModel" /> class.
        /// </summary>
        public EulaViewModel(IEulaService eulaService)
        {
            Argument.IsNotNull(() => eulaService);

            _eulaService = eulaService;

            // The can-execute checks read fields that Update changes, so the buttons reflect the
            // loaded state and acceptance.
            Agree = new TaskCommand(OnAgreeExecuteAsync, OnAgreeCanExecute);
            DontAgree = new TaskCommand(OnDontAgreeExecuteAsync, OnDontAgreeCanExecute);
            Print = new Command(OnPrintExecute, OnPrintCanExecute);
            CloseWindow = new Command(CloseWindowExecute);

            Title = "End User License Agreement";
        }

        /// <summary>
        /// Gets the eula.
        /// </summary>
        public string Eula
        {
            get { return GetValue<string>(EulaProperty); }
            private set { SetValue(EulaProperty, value); }
        }

        /// <summary>
        /// Gets the accepted eula.
        /// </summary>
        public bool AcceptedEula
        {
            get { return GetValue<bool>(AcceptedEulaProperty); }
            private set { SetValue(AcceptedEulaProperty, value); }
        }

        public DateTime? AcceptedDateTime
        {
            get { return GetValue<DateTime?>(AcceptedDateTimeProperty); }
            private set { SetValue(AcceptedDateTimeProperty, value); }
        }

        public Command CloseWindow { get; private set; }

        private void CloseWindowExecute()
        {
            // Passes null as the result, so this close does not choose save or cancel, unlike
            // Agree and DontAgree.
            CloseViewModelAsync(null);
        }

        public Command Print { get; private set; }

        /// <summary>
        /// Ensures Eula holds non-blank text before OnPrintExecute splits it.
        /// </summary>
        private bool OnPrintCanExecute()
        {
            return _loadedEula;
        }

        private void OnPrintExecute()
        {
            var printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                // Create a FlowDocument dynamically.  
                var doc = new FlowDocument();

                // Each newline-separated line becomes its own paragraph with a small margin, so
                // the printed page keeps the line breaks of the text.
                foreach (var line in Eula.Split('\n'))
                {
                    // Create a new paragraph
                    var para = new Paragraph
                    {
                        Margin = new Thickness(1),
                    };

                    // Add text to the paragraph
                    para.Inlines.Add(new Run(line));

                    // Add paragraph to the FlowDocument page
                    doc.Blocks.Add(para);
                }

                // Get a paginator from the document
                var paginator = ((IDocumentPaginatorSource) doc).DocumentPaginator;

                // Print
                printDialog.PrintDocument(paginator, string.Empty);
            }
        }

        /// <summary>
        /// Gets the Agree command.
        /// </summary>
        public TaskCommand Agree { get; private set; }

        private bool OnAgreeCanExecute()
        {
            // Available only once text has loaded and only while the licence is still unaccepted.
            return _loadedEula && !AcceptedEula;
        }

        /// <summary>
        /// Method to invoke when the Agree command is executed.
        /// </summary>
        private Task OnAgreeExecuteAsync()
        {
            // Skipped if acceptance has already been recorded, so the service is not asked to
            // accept twice.
            if (!AcceptedEula)
            {
                _eulaService.AcceptEula();
            }

            // The close goes through the save path, whose override below returns true.
            return SaveAndCloseViewModelAsync();
        }

        /// <summary>
        /// Gets the DontAgree command.
        /// </summary>
        public TaskCommand DontAgree { get; private set; }

        private bool OnDontAgreeCanExecute()
        {
            // Declining is offered only while the licence is still unaccepted.
            return !AcceptedEula;
        }

        /// <summary>
        /// Method to invoke when the DontAgree command is executed.
        /// </summary>
        private Task OnDontAgreeExecuteAsync()
        {
            return CancelAndCloseViewModelAsync();
        }

        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // The same handler serves both events, since either one means the acceptance state
            // should be read again.
            _eulaService.EulaAccepted += OnEulaServiceEulaAcceptanceChanged;
            _eulaService.EulaNotAccepted += OnEulaServiceEulaAcceptanceChanged;

            Update();
        }

        protected override async Task CloseAsync()
        {
            _eulaService.EulaAccepted -= OnEulaServiceEulaAcceptanceChanged;
            _eulaService.EulaNotAccepted -= OnEulaServiceEulaAcceptanceChanged;

            await base.CloseAsync();
        }

        private void OnEulaServiceEulaAcceptanceChanged(object sender, EventArgs e)
        {
            Update();
        }

        protected override void ValidateBusinessRules(List<IBusinessRuleValidationResult> validationResults)
        {
            base.ValidateBusinessRules(validationResults);

            // Before the first Update nothing has been loaded, so both errors would appear even
            // though no decision has been made.
            if (!_isInitialized)
            {
                return;
            }

            if (!_loadedEula)
            {
                validationResults.Add(BusinessRuleValidationResult.CreateError("Eula was not loaded correctly, please contact support"));
            }

            if (!AcceptedEula)
            {
                validationResults.Add(BusinessRuleValidationResult.CreateError("In order to use this software, you must accept the End User License Agreement (EULA)"));
            }
        }

#pragma warning disable AvoidAsyncSuffix // Avoid Async suffix
        /// <summary>
        /// Records acceptance if needed and reports success without calling the base save.
        /// </summary>
        protected override Task<bool> SaveAsync()
#pragma warning restore AvoidAsyncSuffix // Avoid Async suffix
        {
            if (!AcceptedEula)
            {
                _eulaService.AcceptEula();
            }

            // Returns a finished task, since no asynchronous work is done.
            return TaskHelper<bool>.FromResult(true);
        }

        private void Update()
        {
            try
            {
                var eula = _eulaService.GetEula(GetType().Assembly);
                // Blank or null text leaves Eula and _loadedEula as they were, so Print and Agree
                // stay disabled and validation reports the loading error.
                if (!string.IsNullOrWhiteSpace(eula))
                {
                    _loadedEula = true;
                    Eula = eula;
                }

                // Read on every Update, so acceptance or withdrawal reported through the service
                // events updates the properties and commands.
                AcceptedEula = _eulaService.IsEulaAccepted;
                AcceptedDateTime = _eulaService.AcceptanceDate;
            }
            finally
            {
                // In a finally block, so validation starts even if loading the text throws.
                _isInitialized = true;
            }
        }
    }
}
