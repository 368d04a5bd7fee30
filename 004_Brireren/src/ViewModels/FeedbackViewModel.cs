/*
 * Exposes one command that asks the feedback service to collect feedback. The command is available
 * only while the service has a URL that is not blank.
 */
namespace Brireren.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.MVVM;
    using Orc.Feedback;

    /// <summary>
    /// UserControl view model.
    /// </summary>
    public class FeedbackViewModel : ViewModelBase
    {
        #region Constructors
        private readonly IFeedbackService _feedbackService;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeedbackViewModel" /> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">The <paramref name="feedbackService"/> is <c>null</c>.</exception>
        public FeedbackViewModel(IFeedbackService feedbackService)
        {
            Argument.IsNotNull(() => feedbackService);

            _feedbackService = feedbackService;

            Execute = new TaskCommand(OnExecuteExecuteAsync, OnExecuteCanExecute);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the Execute command.
        /// </summary>
        public TaskCommand Execute { get; private set; }
        #endregion

        #region Methods
        private bool OnExecuteCanExecute()
        {
            // The command is disabled when the service's Url is null, empty or only whitespace.
            return !string.IsNullOrWhiteSpace(_feedbackService.Url);
        }

        private Task OnExecuteExecuteAsync()
        {
            // Returns the service's task as is, so the command's execution lasts as long as the
            // feedback operation.
            return _feedbackService.ProvideFeedbackAsync();
        }
        #endregion
    }
}
