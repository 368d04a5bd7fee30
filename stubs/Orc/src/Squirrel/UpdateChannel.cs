// Stand-in for Orc.Squirrel's update channel, written for this project; holds only the members the project calls.
namespace Orc.Squirrel
{
    public class UpdateChannel
    {
        public UpdateChannel(string name, string defaultUrl)
        {
            Name = name;
            DefaultUrl = defaultUrl;
        }

        public string Name { get; }

        public string DefaultUrl { get; }

        public string Description { get; set; }

        public override string ToString() => Name;
    }
}
