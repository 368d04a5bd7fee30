// Stand-in for Orc.Feedback's feedback service, written for this project; holds only the members the project calls.
using System.Threading.Tasks;

namespace Orc.Feedback
{
    public interface IFeedbackService
    {
        string Url { get; set; }

        Task ProvideFeedbackAsync();
    }
}
