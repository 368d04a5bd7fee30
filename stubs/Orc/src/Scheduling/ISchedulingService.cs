// Stand-in for Orc.Scheduling, written for this project; holds only the members the project calls.
namespace Orc.Scheduling
{
    public interface ISchedulingService
    {
        void Start();

        void Stop();

        void AddScheduledTask(IScheduledTask scheduledTask);

        string GetSummary();
    }
}
