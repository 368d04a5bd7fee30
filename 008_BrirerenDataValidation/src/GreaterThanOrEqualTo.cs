/*
 * A Condition preset to GreaterThanOrEqualTo; each value must be at least its target.
 */
namespace Brireren.DataValidation
{
    public class GreaterThanOrEqualTo : Condition
    {
        public GreaterThanOrEqualTo()
        {
            Comparer = Comparer.GreaterThanOrEqualTo;
        }
    }

}
