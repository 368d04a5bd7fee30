/*
 * Describes the file association page with fixed titles and an empty version; it takes no services
 * and does not override the summary.
 */
using Orc.Wizard;

namespace Brireren.Wizards.Welcome.Models
{
    public class FileAssociationWizardPage : WizardPageBase, IWizardPageWithVersion
    {
        public FileAssociationWizardPage()
        {
            Title = "File Association";
            BreadcrumbTitle = "File Association";
            Description = "Configure this application as default for supported file types.";
        }

        public string Version
        {
            get { return ""; }
        }
    }
}
