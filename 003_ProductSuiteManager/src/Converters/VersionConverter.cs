/*
 * Displays a semantic version as text through the ToHumanizedSemanticVersion extension method.
 */
namespace ProductSuiteManager.Converters
{
    using System;
    using Catel.MVVM.Converters;
    using SemVersion;

    public class VersionConverter : ValueConverterBase<SemanticVersion>
    {
        protected override object Convert(SemanticVersion value, Type targetType, object parameter)
        {
            return value.ToHumanizedSemanticVersion();
        }
    }
}
