/*
 * Holds a feedback address as a plain string, which stays null until set.
 */
namespace Brireren
{
    public class FeedbackInfo
    {
        public FeedbackInfo()
        {
        }

        public string FeedbackUrl { get; set; }
    }
}
