/*
 * Contract for a mutable pair of strings, From and To.
 */
namespace Brireren.ProjectManagement
{
    public interface IMapping
    {
        string From { get; set; }
        string To { get; set; }
    }
}
