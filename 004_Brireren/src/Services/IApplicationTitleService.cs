/*
 * Holds an optional default title and recomputes the application title on request.
 */
namespace Brireren.Services
{
    public interface IApplicationTitleService
    {
        string? DefaultTitle { get; }
        void UpdateTitle();
    }
}
