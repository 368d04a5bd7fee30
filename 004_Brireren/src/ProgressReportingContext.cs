namespace Brireren
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Catel;

    /// <summary>
    /// Bundles a titled asynchronous job with an optional cancellation source. The job is given a
    /// progress sink to report ProgressReport values through.
    /// </summary>
    public class ProgressReportingContext
    {
        public ProgressReportingContext(Func<IProgress<ProgressReport>, Task> executingTask)
        {
            // The job delegate is required and cannot be replaced after construction. Title and
            // the cancellation source may stay null.
            Argument.IsNotNull(() => executingTask);

            ExecutingTask = executingTask;
        }

        public string Title { get; set; }

        public Func<IProgress<ProgressReport>, Task> ExecutingTask { get; }

        public CancellationTokenSource CancellationTokenSource { get; set; }
    }
}
