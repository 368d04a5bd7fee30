/*
 * A Condition preset to LessThan; each value must be below its target.
 */
namespace Brireren.DataValidation
{
    public class LessThan : Condition
    {
        public LessThan()
        {
            Comparer = Comparer.LessThan;
        }
    }

}
