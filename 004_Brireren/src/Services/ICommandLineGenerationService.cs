/*
 * Builds the command line as a whole, the executable only, or the parameters only.
 */
namespace Brireren.Services
{
    public interface ICommandLineGenerationService
    {
        string Generate();

        string GenerateExecutableOnly();

        string GenerateParametersOnly();
    }
}
