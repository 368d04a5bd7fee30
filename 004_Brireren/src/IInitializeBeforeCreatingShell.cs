/*
 * Marks an initializer that InitializationHelper runs at the "before creating shell" startup phase.
 */
namespace Brireren
{
    public interface IInitializeBeforeCreatingShell : IInitializer
    {
    }
}
