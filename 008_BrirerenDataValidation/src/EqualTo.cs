/*
 * A Condition preset to EqualTo; each value must equal its target.
 */
namespace Brireren.DataValidation
{
    public class EqualTo : Condition
    {
        public EqualTo()
        {
            Comparer = Comparer.EqualTo;
        }
    }

}
