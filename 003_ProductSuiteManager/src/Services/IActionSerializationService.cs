/*
 * Writes a list of actions to a stream and reads one back. Reading also takes the list of
 * products.
 */
namespace ProductSuiteManager.Services
{
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    public interface IActionSerializationService
    {
        Task<List<IReleaseChannelAction>> DeserializeAsync(Stream stream, List<Product> products);

        Task SerializeAsync(Stream stream, List<IReleaseChannelAction> actions);
    }
}
