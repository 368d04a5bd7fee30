/*
 * Loads project settings for a project location, which may yield null, or deserializes them from a
 * stream given the project directory.
 */
namespace Brireren.ProjectManagement
{
    using System.IO;
    
    using System.Threading.Tasks;

    using Orc.ProjectManagement;

    public interface IProjectSettingsSerializationService
    {
        Task<ProjectSettings?> LoadProjectSettingsForLocationAsync(string projectLocation);
        Task<ProjectSettings> DeserializeProjectSettingsAsync(Stream stream, string projectDirectory);
    }
}
