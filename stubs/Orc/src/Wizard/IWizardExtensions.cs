// Stand-in for Orc.Wizard's wizard extensions, written for this project; holds only the members the project calls.
using System.Linq;
using Catel.IoC;

namespace Orc.Wizard
{
    public static class IWizardExtensions
    {
        public static TWizardPage AddPage<TWizardPage>(this IWizard wizard)
            where TWizardPage : IWizardPage
        {
            var page = ServiceLocator.Default.ResolveType<ITypeFactory>().CreateInstance<TWizardPage>();
            wizard.InsertPage(wizard.Pages.Count(), page);
            return page;
        }

        public static TWizardPage FindPageByType<TWizardPage>(this IWizard wizard)
            where TWizardPage : IWizardPage
        {
            return wizard.Pages.OfType<TWizardPage>().FirstOrDefault();
        }
    }
}
