/*
 * Configures field types for a file path with the given recognizers, asynchronously returning a
 * bool.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    using Orc.ProjectManagement;

    public interface IFieldTypesService
    {
        Task<bool> ConfigureFieldTypesAsync(string filePath, FieldTypeRecognizer[] fieldTypeRecognizers);
    }
}
