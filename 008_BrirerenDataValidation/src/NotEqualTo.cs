/*
 * A Condition preset to NotEqualTo; a value fails only when it equals its target.
 */
namespace Brireren.DataValidation
{
    public class NotEqualTo : Condition
    {
        public NotEqualTo()
        {
            Comparer = Comparer.NotEqualTo;
        }
    }
}
