/*
 * Maps each deployment channel to an optional string, with reset and update calls that take update
 * info.
 */
namespace Brireren.Services
{
    public interface IAutomaticUpdatesChannelService
    {
        string? this[DeploymentChannel channel] { get; set; }

        void Reset(AutomaticUpdatesInfo updatesInfo);
        void UpdateChannels(AutomaticUpdatesInfo updatesInfo);
    }
}
