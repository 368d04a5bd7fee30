/*
 * Orders the tab groups by their Order, keeping the registration order for equal values.
 */
namespace Brireren.Services
{
    using System.Linq;
    using Catel;

    public static class ITabServiceExtensions
    {
        public static ITabGroup[] GetOrderedTabGroups(this ITabService tabService)
        {
            Argument.IsNotNull(() => tabService);

            return tabService.TabGroups.OrderBy(x => x.Order).ToArray();
        }
    }
}
