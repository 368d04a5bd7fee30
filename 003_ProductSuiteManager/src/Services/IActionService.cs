/*
 * Lists the actions that can be offered for a whole product or for a single release channel.
 */
namespace ProductSuiteManager.Services
{
    using System.Collections.Generic;

    public interface IActionService
    {
        List<IReleaseChannelAction> GetAvailableActions(Product product);

        List<IReleaseChannelAction> GetAvailableActions(ReleaseChannel releaseChannel);
    }
}
