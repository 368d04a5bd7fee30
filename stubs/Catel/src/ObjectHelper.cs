// Stand-in for Catel's ObjectHelper (Catel), written for this project; holds only the members the
// project calls.
namespace Catel
{
    public static class ObjectHelper
    {
        public static bool AreEqual(object object1, object object2)
        {
            if (object1 is null || object2 is null)
            {
                return object1 is null && object2 is null;
            }

            return object1.Equals(object2);
        }
    }
}
