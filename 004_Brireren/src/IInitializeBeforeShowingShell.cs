/*
 * Marks an initializer that InitializationHelper runs at the "before showing shell" startup phase.
 */
namespace Brireren
{
    public interface IInitializeBeforeShowingShell : IInitializer
    {
    }
}
