/*
 * The values that a scheme's attributes take: a field's type and trimming, a condition's comparer
 * and what a condition compares with.
 */
namespace Brireren.DataValidation
{
    public enum FieldTypeEnum
    {
        String,
        DateTime,
        Decimal,
        Integer,
        TimeSpan
    }

    public enum FieldTrimEnum
    {
        Start,
        End
    }

    public enum Comparer
    {
        EqualTo,
        NotEqualTo,
        LessThan,
        LessThanOrEqualTo,
        GreaterThan,
        GreaterThanOrEqualTo
    }

    public enum ConditionTargetType
    {
        Value,
        Reference
    }
}
