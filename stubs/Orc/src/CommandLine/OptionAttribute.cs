// Stand-in for Orc.CommandLine, written for this project; holds only the members the project calls.
using System;

namespace Orc.CommandLine
{
    [AttributeUsage(AttributeTargets.Property)]
    public class OptionAttribute : Attribute
    {
        public OptionAttribute(string shortName, string longName)
        {
            ShortName = shortName ?? string.Empty;
            LongName = longName ?? string.Empty;
        }

        public string ShortName { get; }

        public string LongName { get; }

        public string HelpText { get; set; }

        public bool AcceptsValue { get; set; } = true;

        public bool TrimQuotes { get; set; }

        public bool TrimWhiteSpace { get; set; }
    }
}
