// Stand-in for Orchestra's changelog item, written for this project; holds only the members the project calls.
namespace Orchestra.Changelog
{
    public enum ChangelogType
    {
        Added,
        Changed,
        Fixed,
        Removed
    }

    public class ChangelogItem
    {
        public string Group { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public ChangelogType Type { get; set; }
    }
}
