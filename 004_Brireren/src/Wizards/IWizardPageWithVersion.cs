/*
 * A wizard page whose shown-state is remembered per version: a new non-blank Version makes the
 * page count as not shown again (see WizardExtensions).
 */
namespace Brireren.Wizards
{
    public interface IWizardPageWithVersion
    {
        string Version { get; }
    }
}
