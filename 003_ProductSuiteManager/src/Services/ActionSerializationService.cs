/*
 * Saves a list of release-channel actions as XML and loads it back, using Catel's XML serializer.
 * Loading matches each action's product abbreviation, ignoring case, against the products passed
 * in. It then looks up the named deployment channel on that product and attaches the live release
 * channel to the action. A missing product or channel aborts the whole load.
 */
namespace ProductSuiteManager.Services
{
#region Usings
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.Runtime.Serialization;
using Catel.Runtime.Serialization.Xml;
#endregion

    internal class ActionSerializationService : IActionSerializationService
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ActionSerializationService));

        private readonly IXmlSerializer _xmlSerializer;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ActionSerializationService"/> class.
        /// </summary>
        public ActionSerializationService(IXmlSerializer xmlSerializer)
        {
            Argument.IsNotNull(() => xmlSerializer);

            _xmlSerializer = xmlSerializer;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only the stream is checked. The write happens synchronously, and the returned task is
        /// already complete when it ends.
        /// </summary>
        public async Task SerializeAsync(Stream stream, List<IReleaseChannelAction> actions)
        {
            Argument.IsNotNull(() => stream);

            _xmlSerializer.Serialize(actions, stream);
        }

        public async Task<List<IReleaseChannelAction>> DeserializeAsync(Stream stream, List<Product> products)
        {
            Argument.IsNotNull(() => stream);
            Argument.IsNotNull(() => products);

            // Lookup ignores case, so an action saved as "abc" matches a product "ABC". Two
            // products whose abbreviations differ only by case make ToDictionary throw before
            // anything is read.
            var productsLookup = products.ToDictionary(x => x.Abbreviation, x => x, StringComparer.OrdinalIgnoreCase);

            // The stream must hold a list written by SerializeAsync; the result is cast straight
            // to the list type.
            var actions = (List<IReleaseChannelAction>) _xmlSerializer.Deserialize(typeof(List<IReleaseChannelAction>), stream)!;
            // The first unresolved action throws, so the caller gets either every action relinked
            // or an exception, never a partial list.
            foreach (var action in actions)
            {
                if (!productsLookup.TryGetValue(action.ProductAbbreviation, out var product))
                {
                    throw Log.ErrorAndCreateException<ProductSuiteManagerException>($"Expected product '{action.ProductAbbreviation}', but it's not available");
                }

                // The channel is looked up by the stored DeploymentChannel value on the product
                // found above.
                var releaseChannel = product.GetReleaseChannel(action.DeploymentChannel);
                if (releaseChannel is null)
                {
                    throw Log.ErrorAndCreateException<ProductSuiteManagerException>($"Expected release channel '{action.DeploymentChannel}' for product '{action.ProductAbbreviation}', but it's not available");
                }

                ((ReleaseChannelActionBase)action).ReleaseChannel = releaseChannel;
            }

            // The returned actions are the deserialized instances, each now pointing at a release
            // channel of the given products.
            return actions;
        }
        #endregion
    }
}
