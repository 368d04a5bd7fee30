/*
 * Holds the command string "activate" for application activation.
 */
namespace Brireren
{
    public static class ApplicationActivation
    {
        public const string ActivateCommand = "activate";
    }
}
