/*
 * Describes one queued change to a product's release channel. CanAddAsync decides whether the
 * action may enter the queue. IReleaseChannelActionRunner later receives the whole action for its
 * download and execute steps. Id, Name, Description and ProductAbbreviation provide identity and
 * display text, and RequiresElevatedPermissions flags actions that need higher rights.
 */
namespace ProductSuiteManager
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Brireren;

    public interface IReleaseChannelAction
    {
        /// <summary>
        /// Gets the unique id of this action
        /// </summary>
        string Id { get; }

        /// <summary>
        /// The release channel that should be installed
        /// </summary>
        ReleaseChannel ReleaseChannel { get; }

        /// <summary>
        /// Gets the channel that should be installed
        /// </summary>
        DeploymentChannel DeploymentChannel { get; }

        /// <summary>
        /// Gets the name of the release channel action
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the product abbreviation
        /// </summary>
        string ProductAbbreviation { get; }

        /// <summary>
        /// Gets the description of the release channel action
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets a value indicating whether the action requires elevated permissions
        /// </summary>
        bool RequiresElevatedPermissions { get; }

        /// <summary>
        /// Determines whether the current action can be added to the action queue.
        /// </summary>
        /// <returns><c>true</c> if the action can be added; otherwise <c>false</c>.</returns>
        Task<bool> CanAddAsync();

        /// <summary>
        /// Gets the downloads required by the installation.
        /// </summary>
        List<DownloadInfo> GetDownloads();
    }
}
