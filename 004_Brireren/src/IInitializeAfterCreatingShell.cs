/*
 * Marks an initializer that InitializationHelper runs at the "after creating shell" startup phase.
 */
namespace Brireren
{
    public interface IInitializeAfterCreatingShell : IInitializer
    {
    }
}
