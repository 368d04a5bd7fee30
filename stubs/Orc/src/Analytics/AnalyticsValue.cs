// Stand-in for Orc.Analytics' analytics value, written for this project; holds only the members the project calls.
namespace Orc.Analytics
{
    public class AnalyticsValue
    {
        public string Category { get; set; }

        public string Key { get; set; }

        public object Value { get; set; }
    }
}
