/*
 * Uploads a support package file.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;

    public interface ISupportPackageUploadService
    {
        Task UploadAsync(string filePath);
    }
}
