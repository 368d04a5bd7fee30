/*
 * Orders semantic versions by major, minor and patch, then by prerelease, with a null version
 * below any other. A null numeric part sorts below a present one. For prerelease labels, an empty
 * label or "*" ranks above any real label. Labels are compared by dot-separated identifiers:
 * numerically when both parse as int, numeric before alphanumeric, otherwise ordinally ignoring
 * case, and a shorter list first when the shared part is equal.
 */
namespace ProductSuiteManager
{
    using System;
    using System.Collections.Generic;
    using SemVersion;

    public sealed class CustomVersionComparer : IEqualityComparer<SemanticVersion>, IComparer<SemanticVersion>
    {
        /// <summary>
        /// Equality follows Compare, so versions differing only in prerelease letter case, such as
        /// "1.0.0-Alpha" and "1.0.0-alpha", are equal.
        /// </summary>
        public bool Equals(SemanticVersion left, SemanticVersion right)
        {
            return Compare(left, right) == 0;
        }

        /// <summary>
        /// Example: 1.2.3-beta vs 1.2.3 ties on major, minor and patch, then the prerelease step
        /// returns -1 because an empty label ranks higher.
        /// </summary>
        public int Compare(SemanticVersion left, SemanticVersion right)
        {
            // lower limit
            if (left is null)
            {
                if (!(right is null))
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }

            // upper limit
            if (right is null)
            {
                return 1;
            }

            // version
            var res = left.Major.CompareToBoxed(right.Major);

            if (res == 0)
            {
                res = left.Minor.CompareToBoxed(right.Minor);

                if (res == 0)
                {
                    res = left.Patch.CompareToBoxed(right.Patch);

                    // pre-release
                    if (res == 0)
                    {
                        res = left.Prerelease.CompareComponent(right.Prerelease);
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// The hash comes from the version itself rather than from the fields Compare looks at.
        /// </summary>
        public int GetHashCode(SemanticVersion obj)
        {
            return obj.GetHashCode();
        }
    }

    internal static class Utilities
    {
        /// <summary>
        /// Two nulls compare equal and a null is below any value, so null vs 0 gives -1.
        /// </summary>
        public static int CompareToBoxed(this int? left, int? right)
        {
            if (left == null)
            {
                if (right != null)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
            else if (right == null)
            {
                return 1;
            }
            else
            {
                return left.Value.CompareTo(right.Value);
            }
        }
    }

    internal static class SemanticVersionStringExtensions
    {
        internal static int CompareComponent(this string component, string other)
        {
            bool leftHandEmpty = string.IsNullOrWhiteSpace(component);
            bool rightHandEmpty = string.IsNullOrWhiteSpace(other);

            // && binds tighter than ||: equal when both labels are blank, or both are exactly "*".
            if (leftHandEmpty && rightHandEmpty || (component == "*" && other == "*"))
            {
                return 0;
            }

            // The left side is checked first, so a blank or "*" left label ranks above whatever
            // real label is on the right.
            if (leftHandEmpty || component == "*")
            {
                return 1;
            }

            if (rightHandEmpty || other == "*")
            {
                return -1;
            }

            // RemoveEmptyEntries drops empty identifiers, so "alpha..1" yields "alpha" and "1".
            string[] leftPreRelease = component.Split(new char[]
            {
                '.'
            }, StringSplitOptions.RemoveEmptyEntries);

            string[] rightPreRelease = other.Split(new char[]
            {
                '.'
            }, StringSplitOptions.RemoveEmptyEntries);

            // Only identifiers present on both sides are compared here; extra trailing identifiers
            // are settled by the length check at the end.
            var maxLength = Math.Min(leftPreRelease.Length, rightPreRelease.Length);

            for (var i = 0; i < maxLength; i++)
            {
                string left = leftPreRelease[i];
                string right = rightPreRelease[i];

                // Identifiers outside the int range fail to parse and are compared as text
                // instead.
                bool leftIsNumeric = int.TryParse(left, out int leftNumeric);
                bool rightIsNumeric = int.TryParse(right, out int rightNumeric);

                if (leftIsNumeric && rightIsNumeric)
                {
                    // Numeric comparison puts "2" before "10"; equal numbers move on to the next
                    // identifier.
                    if (leftNumeric.CompareTo(rightNumeric) != 0)
                    {
                        return leftNumeric.CompareTo(rightNumeric);
                    }
                }
                else
                {
                    // A numeric identifier ranks below an alphanumeric one: "1" vs "alpha" gives
                    // -1.
                    if (leftIsNumeric)
                    {
                        return -1;
                    }

                    if (rightIsNumeric)
                    {
                        return 1;
                    }

                    // Ordinal and case-insensitive: "Beta" vs "beta" ties and the loop continues.
                    var comp = string.Compare(left, right, StringComparison.OrdinalIgnoreCase);
                    if (comp != 0)
                    {
                        return comp;
                    }
                }
            }

            // All shared identifiers tied, so the shorter list ranks lower: "alpha" vs "alpha.1"
            // gives -1.
            return leftPreRelease.Length.CompareTo(rightPreRelease.Length);
        }
    }
}
