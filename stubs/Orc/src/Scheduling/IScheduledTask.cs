// Stand-in for Orc.Scheduling, written for this project; holds only the members the project calls.
using System;
using System.Threading.Tasks;

namespace Orc.Scheduling
{
    public interface IScheduledTask
    {
        string Name { get; }

        /// <summary>
        /// When the task runs.
        /// </summary>
        DateTime Start { get; }

        /// <summary>
        /// When set, the task's clone is scheduled after every run.
        /// </summary>
        TimeSpan? Recurring { get; }

        Task InvokeAsync();

        IScheduledTask Clone();
    }
}
