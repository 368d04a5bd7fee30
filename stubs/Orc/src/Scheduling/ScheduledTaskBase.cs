// Stand-in for Orc.Scheduling, written for this project; holds only the members the project calls.
using System;
using System.Threading.Tasks;

namespace Orc.Scheduling
{
    public abstract class ScheduledTaskBase : IScheduledTask
    {
        public string Name { get; set; }

        public DateTime Start { get; set; }

        public TimeSpan? Recurring { get; set; }

        public abstract Task InvokeAsync();

        public abstract IScheduledTask Clone();

        public override string ToString() => Name;
    }
}
