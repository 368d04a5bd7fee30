/*
 * Returns a type's description, the default description, or every description available.
 */
namespace Brireren.Services
{
    using System;

    public interface ITypeDescriptionService
    {
        TypeDescription DefaultTypeDescription { get; }

        TypeDescription GetTypeDescription(Type type);

        TypeDescription[] GetAvailableTypeDescriptions();
    }
}
