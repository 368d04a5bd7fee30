/*
 * Lists release channels starting at 1, so a default zero value matches no named channel.
 */
namespace Brireren
{
    public enum DeploymentChannel
    {
        Alpha = 1,
        Beta,
        Stable
    }
}
