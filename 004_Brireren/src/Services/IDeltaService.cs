/*
 * Computes a delta object between two given objects.
 */
namespace Brireren.Services
{
    public interface IDeltaService
    {
        object CalculateDelta(object a, object b);
    }
}
