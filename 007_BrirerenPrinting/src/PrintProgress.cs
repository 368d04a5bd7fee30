/*
 * Tracks one print job's progress with page counters that notify on change. The job finishes one
 * way only, through Complete or Cancel, and Completed is raised at most once. The PrintContext
 * supplies the title used in log messages.
 */
using System;
using Catel;
using Catel.Data;
using Catel.Logging;

namespace Brireren.Printing
{
    public class PrintProgress : ObservableObject
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(PrintProgress));

        private int _currentPage;
        private int _totalPages;
        private bool _isCompleted;
        private bool _isCanceled;

        /// <summary>
        /// Argument.IsNotNull throws on a null context, so the log calls can always read its Title.
        /// </summary>
        public PrintProgress(PrintContext printContext)
        {
            Argument.IsNotNull(() => printContext);
            PrintContext = printContext;
        }

        public event EventHandler<EventArgs> Completed;

        public DrawingDocumentPaginator DocumentPaginator { get; }

        public PrintContext PrintContext { get; }

        /// <summary>
        /// CurrentPage and TotalPages accept any value; nothing here keeps CurrentPage within
        /// TotalPages.
        /// </summary>
        public int CurrentPage
        {
            get { return _currentPage; }
            set
            {
                _currentPage = value;
                RaisePropertyChanged("CurrentPage");
            }
        }

        public int TotalPages
        {
            get { return _totalPages; }
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }

        public bool IsCompleted
        {
            get { return _isCompleted; }
            private set
            {
                _isCompleted = value;
                RaisePropertyChanged("IsCompleted");
            }
        }

        public bool IsCanceled
        {
            get { return _isCanceled; }
            private set
            {
                _isCanceled = value;
                RaisePropertyChanged("IsCanceled");
            }
        }

        /// <summary>
        /// Returns false without logging or raising Completed if the job has already finished,
        /// whether through Complete or Cancel, so repeated calls have no effect.
        /// </summary>
        public bool Complete()
        {
            if (IsCompleted)
            {
                return false;
            }

            Log.Debug("Completing print job '{0}'", PrintContext.Title);

            IsCompleted = true;
            Completed?.Invoke(this, EventArgs.Empty);

            return true;
        }

        /// <summary>
        /// Sets IsCanceled before IsCompleted, so Completed handlers see both flags true. Once the
        /// job is completed, a later Cancel returns false and IsCanceled stays false.
        /// </summary>
        public bool Cancel()
        {
            if (IsCompleted)
            {
                return false;
            }

            Log.Debug("Cancelling print job '{0}'", PrintContext.Title);

            IsCanceled = true;
            IsCompleted = true;
            Completed?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }
}
