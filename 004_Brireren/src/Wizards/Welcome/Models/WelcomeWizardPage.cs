/*
 * Sets the welcome page's title from the application's name, along with a fixed breadcrumb and
 * description.
 */
namespace Brireren.Wizards.Welcome.Models
{
    using Catel;
    using Orc.Wizard;

    public class WelcomeWizardPage : WizardPageBase
    {
        public WelcomeWizardPage(ApplicationInfo applicationInfo)
        {
            Argument.IsNotNull(() => applicationInfo);

            Title = $"Welcome to {applicationInfo.General.Name}";
            BreadcrumbTitle = "Welcome";
            Description = "This wizard will guide you through the first steps.";
        }
    }
}
