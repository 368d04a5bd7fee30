namespace Brireren;

public interface IAppDetector
{
    string Name { get; }

    string Description { get; }

    string Company { get; }

    string ExecutableName { get; }

    string DirectoryName { get; }

    string Abbreviation { get; }

    string Website { get; }
    string CopyrightUrl { get; set; }
    string Documentation { get; set; }

    Application FindApplication();
}
