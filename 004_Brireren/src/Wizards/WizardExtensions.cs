/*
 * Records in roaming configuration which wizard pages a user has already seen, keyed per page type
 * and optional version, and strips those pages from a wizard before it runs. RemoveShownPages
 * drops pages whose flag is true, and StoreShownPages sets the flag for every page still in the
 * wizard. Calling the first before a run and the second after it keeps each page from coming back.
 * A summary page is always stored as not shown, so it is never removed.
 */
namespace Brireren.Wizards
{
    using System.Collections.Generic;
    using System.Linq;
    using Catel;
    using Catel.Configuration;
    using Catel.Logging;
    using Orc.Wizard;

    public static class WizardExtensions
    {
        #region Constants
        private const string PageShownConfigurationKey = "Wizard.HasShown.";
        #endregion

        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(WizardExtensions));
        #endregion

        #region Methods
        public static bool IsPageShown(this IWizardPage wizardPage, IConfigurationService configurationService)
        {
            Argument.IsNotNull(() => wizardPage);
            Argument.IsNotNull(() => configurationService);

            if (wizardPage is SummaryWizardPage)
            {
                return false;
            }

            var key = wizardPage.GetPageShownConfigurationKey();
            // A page with no stored value reads as false, that is, not shown.
            return configurationService.GetRoamingValue(key, false);
        }

        public static void MarkPageAsNotShown(this IWizardPage wizardPage, IConfigurationService configurationService)
        {
            Argument.IsNotNull(() => wizardPage);
            Argument.IsNotNull(() => configurationService);

            var key = wizardPage.GetPageShownConfigurationKey();
            configurationService.SetRoamingValue(key, false);
        }

        public static void MarkPageAsShown(this IWizardPage wizardPage, IConfigurationService configurationService)
        {
            Argument.IsNotNull(() => wizardPage);
            Argument.IsNotNull(() => configurationService);

            var shown = true;
            if (wizardPage is SummaryWizardPage)
            {
                shown = false;
            }

            var key = wizardPage.GetPageShownConfigurationKey();
            configurationService.SetRoamingValue(key, shown);
        }

        public static string GetPageShownConfigurationKey(this IWizardPage wizardPage)
        {
            Argument.IsNotNull(() => wizardPage);

            // For example an AccountWizardPage without a version uses
            // Wizard.HasShown.AccountWizardPage; a non-blank Version adds a dot and that version,
            // so changing the version makes the page count as unseen again.
            var key = $"{PageShownConfigurationKey}{wizardPage.GetType().Name}";
            if (wizardPage is IWizardPageWithVersion pageWithVersion)
            {
                var version = pageWithVersion.Version;
                if (!string.IsNullOrWhiteSpace(version))
                {
                    key = $"{key}.{version}";
                }
            }

            return key;
        }

        public static IWizardPage[] RemoveShownPages(this IWizard wizard, IConfigurationService configurationService)
        {
            var removedPages = new List<IWizardPage>();

            // Iterates over a copy because RemovePage changes wizard.Pages during the loop.
            var wizardPages = wizard.Pages.ToList();
            foreach (var wizardPage in wizardPages)
            {
                if (wizardPage.IsPageShown(configurationService))
                {
                    Log.Debug($"Page '{wizardPage.GetType().Name}' is already shown, removing from wizard");

                    wizard.RemovePage(wizardPage);

                    removedPages.Add(wizardPage);
                }
            }

            // Holds the removed pages in their wizard order; the array is empty when none had been
            // shown.
            return removedPages.ToArray();
        }

        public static void StoreShownPages(this IWizard wizard, IConfigurationService configurationService)
        {
            Argument.IsNotNull(() => wizard);
            Argument.IsNotNull(() => configurationService);

            foreach (var wizardPage in wizard.Pages)
            {
                wizardPage.MarkPageAsShown(configurationService);
            }
        }
        #endregion
    }
}
