// Stand-in for Catel's type factory extension methods (Catel.IoC), written for this project; holds only the members
// the project calls.
namespace Catel.IoC
{
    public static class TypeFactoryTagExtensions
    {
        /// <summary>
        /// A new instance whose dependencies come from the registrations under <paramref name="tag"/> where there are any.
        /// </summary>
        public static T CreateInstanceWithTag<T>(this ITypeFactory typeFactory, object tag)
            => (T)typeFactory.CreateInstanceWithTag(typeof(T), tag);
    }
}
