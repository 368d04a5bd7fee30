/*
 * Classifies semantic versions by release channel and converts them to and from a padded string
 * form. IsAlpha, IsBeta and IsStable look only at the prerelease label.
 * ToComparableSemanticVersion pads the number after the first dot to four digits so that plain
 * string sorting orders prereleases correctly, and ToHumanizedSemanticVersion strips that padding
 * again for display. Every member returns false or null for a null version instead of throwing.
 */
using SemVersion;

namespace ProductSuiteManager
{
    using Catel;

    internal static class SemanticVersionExtensions
    {
        public static bool IsAlpha(this SemanticVersion version)
        {
            if (version is null)
            {
                return false;
            }

            // Case-insensitive substring match, so any label containing the word, such as
            // 'Alpha.3', counts.
            return version.Prerelease.ContainsIgnoreCase("alpha");
        }

        public static bool IsBeta(this SemanticVersion version)
        {
            if (version is null)
            {
                return false;
            }

            return version.Prerelease.ContainsIgnoreCase("beta");
        }

        public static bool IsStable(this SemanticVersion version)
        {
            if (version is null)
            {
                return false;
            }

            // A version with no prerelease label, or only whitespace, counts as stable; build
            // metadata is not looked at.
            return string.IsNullOrWhiteSpace(version.Prerelease);
        }

        public static string ToComparableSemanticVersion(this SemanticVersion version)
        {
            if (version is null)
            {
                return null;
            }


            // 0.0.1-alpha shows as higher version than 0.0.2 in Squirrel, however if we do a "pad left to four" we
            // get the correct sorting.

            var semanticVersionAsString = $"{version.Major}.{version.Minor}.{version.Patch}";

            var prereleaseVersion = version.Prerelease;
            if (!string.IsNullOrWhiteSpace(prereleaseVersion))
            {
                var parsedPrereleaseVersion = "-";

                // Only the first dot splits the label: 'beta.5' becomes the prefix 'beta' plus '5'
                // padded to '0005', giving '1.2.3-beta0005'. A label without a dot, like 'alpha',
                // is appended unchanged.
                var dotIndex = prereleaseVersion.IndexOf('.');
                if (dotIndex < 0)
                {
                    parsedPrereleaseVersion += prereleaseVersion;
                }
                else
                {
                    // Not so fancy code below, but it will do its job
                    parsedPrereleaseVersion += prereleaseVersion.Substring(0, dotIndex);
                    var dotContent = prereleaseVersion.Substring(dotIndex + 1);
                    // Pads with leading zeros up to four characters; longer content is kept as it
                    // is, and any further dots stay inside it.
                    while (dotContent.Length < 4)
                    {
                        dotContent = $"0{dotContent}";
                    }

                    parsedPrereleaseVersion += dotContent;
                }

                semanticVersionAsString += parsedPrereleaseVersion;
            }

            return semanticVersionAsString;
        }

        public static string ToHumanizedSemanticVersion(this SemanticVersion version)
        {
            if (version is null)
            {
                return null;
            }

            var comparableSemanticVersion = $"{version.Major}.{version.Minor}.{version.Patch}";

            var prereleaseVersion = version.Prerelease;
            if (!string.IsNullOrWhiteSpace(prereleaseVersion))
            {
                var parsedPrereleaseVersion = "-";

                var hasStartedNumbers = false;

                for (var i = 0; i < prereleaseVersion.Length; i++)
                {
                    var c = prereleaseVersion[i];

                    // Leading zeros of the first digit run are dropped, and a dot is inserted
                    // before its first non-zero digit. So 'beta0005' becomes '-beta.5', while
                    // 'beta0010' becomes '-beta.10' because zeros after that point are kept.
                    if (char.IsDigit(c) && !hasStartedNumbers)
                    {
                        if (c == '0')
                        {
                            continue;
                        }

                        parsedPrereleaseVersion += ".";
                        hasStartedNumbers = true;
                    }

                    parsedPrereleaseVersion += c;
                }

                // A label that already had a dot, like 'beta.5', comes out of the loop as
                // '-beta..5'; this collapses it back to '-beta.5'.
                parsedPrereleaseVersion = parsedPrereleaseVersion.Replace("..", ".");

                comparableSemanticVersion += parsedPrereleaseVersion;
            }

            return comparableSemanticVersion;
        }
    }
}
