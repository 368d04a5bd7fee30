/*
 * Fetches the notes for every release once the view model initializes and flattens them into one
 * plain-text block for display. Each release becomes its version line, a rule line and a blank
 * line, then one line per note, then two blank lines. A busy message stays up during the fetch,
 * and the finished text replaces the placeholder set in the constructor.
 */
namespace Brireren.ViewModels
{
    using System;
    using System.Text;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Data;
    using Catel.Logging;
    using Catel.MVVM;
    using Catel.Services;
    using Catel.Text;
    using Brireren.Services;

    public class ReleaseNotesViewModel : ViewModelBase
    {
        #region Constants
        private static readonly ILog Log = LogManager.GetLogger(typeof(ReleaseNotesViewModel));
        #endregion

        #region Fields
        private readonly IReleaseNotesService _releaseNotesService;
        private readonly IPleaseWaitService _pleaseWaitService;
        #endregion

        #region Constructors
        public ReleaseNotesViewModel(IReleaseNotesService releaseNotesService, IPleaseWaitService pleaseWaitService)
        {
            Argument.IsNotNull(() => releaseNotesService);
            Argument.IsNotNull(() => pleaseWaitService);

            _releaseNotesService = releaseNotesService;
            _pleaseWaitService = pleaseWaitService;

            Title = "Release notes";
            // This placeholder stays visible until UpdateReleaseNotesAsync assigns the finished
            // text.
            ReleaseNotes = "Generating release notes...";
        }
        #endregion
        public static readonly PropertyData ReleaseNotesProperty = RegisterProperty("ReleaseNotes", typeof(string));
        #region Properties
        public string ReleaseNotes
        {
            get { return GetValue<string>(ReleaseNotesProperty); }
            private set { SetValue(ReleaseNotesProperty, value); }
        }
        #endregion

        #region Methods
        protected override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            await UpdateReleaseNotesAsync();
        }

        private async Task UpdateReleaseNotesAsync()
        {
            var releaseNotes = new StringBuilder();

            // Disposing the scope removes the busy message even when the fetch throws. In that
            // case ReleaseNotes keeps its placeholder, because the assignment after this block is
            // never reached.
            using (_pleaseWaitService.PushInScope("Fetching release notes..."))
            {
                var allReleaseNotes = await _releaseNotesService.GetAllReleaseNotesAsync();

                foreach (var release in allReleaseNotes)
                {
                    releaseNotes.AppendLine(release.Version);
                    releaseNotes.AppendLine("========================================================");
                    releaseNotes.AppendLine(string.Empty);

                    foreach (var releaseNote in release.ReleaseNotes)
                    {
                        // For example, a note with Id 12 and Title "Crash on save" becomes "[12]
                        // Crash on save (closed on <date>)", with the date in its default string
                        // form.
                        releaseNotes.AppendLine($"[{releaseNote.Id}] {releaseNote.Title} (closed on {releaseNote.ClosedDateTime})");
                    }

                    releaseNotes.AppendLine(string.Empty);
                    releaseNotes.AppendLine(string.Empty);
                }
            }

            // The text is assigned once, after the loop, so bindings see a single change rather
            // than partial text.
            ReleaseNotes = releaseNotes.ToString();
        }
        #endregion
    }
}
