// Stand-in for Orc.SystemInfo, written for this project; holds only the members the project calls.
namespace Orc.SystemInfo
{
    public class SystemInfoElement
    {
        public SystemInfoElement(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public string Value { get; }

        public override string ToString() => $"{Name}: {Value}";
    }
}
