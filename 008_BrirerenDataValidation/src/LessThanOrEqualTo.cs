/*
 * A Condition preset to LessThanOrEqualTo; each value must be at most its target.
 */
namespace Brireren.DataValidation
{
    public class LessThanOrEqualTo : Condition
    {
        public LessThanOrEqualTo()
        {
            Comparer = Comparer.LessThanOrEqualTo;
        }
    }

}
