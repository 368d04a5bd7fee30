/*
 * Brings the text of a scheme written for an earlier version up to the current one before it is
 * parsed.
 */
namespace Brireren.DataValidation.Services
{
    public interface IFileUpgradeService
    {
        bool IsUpgradeRequired(string content);

        string Upgrade(string content);
    }
}
