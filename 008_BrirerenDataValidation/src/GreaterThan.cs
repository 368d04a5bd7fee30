/*
 * A Condition preset to GreaterThan; each value must exceed its target.
 */
namespace Brireren.DataValidation
{
    public class GreaterThan : Condition
    {
        public GreaterThan()
        {
            Comparer = Comparer.GreaterThan;
        }
    }
}
