/*
 * Marks an initializer that InitializationHelper runs at the "after showing shell" startup phase.
 */
namespace Brireren
{
    public interface IInitializeAfterShowingShell : IInitializer
    {
    }
}
