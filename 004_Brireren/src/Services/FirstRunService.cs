/*
 * Builds the first-run welcome wizard through the type factory, so its constructor dependencies
 * are filled in. It then hands the wizard to CustomizeWizard, an empty virtual hook, before
 * returning it. Subclasses can override that hook to change the wizard, or override CreateWizard
 * to replace it.
 */
namespace Brireren.Services
{
    using Catel;
    using Catel.Configuration;
    using Catel.IoC;
    using Catel.Services;
    using Brireren.Wizards.Welcome.Models;
    using Orc.Wizard;

    public class FirstRunService : IFirstRunService
    {
        private readonly IConfigurationService _configurationService;
        private readonly ITypeFactory _typeFactory;

        public FirstRunService(IConfigurationService configurationService, ITypeFactory typeFactory)
        {
            Argument.IsNotNull(() => configurationService);
            Argument.IsNotNull(() => typeFactory);

            _configurationService = configurationService;
            _typeFactory = typeFactory;
        }

        public virtual IWizard CreateWizard()
        {
            // The type factory creates the wizard and resolves its constructor dependencies, so
            // callers do not create it themselves.
            var wizard = _typeFactory.CreateInstance<WelcomeWizard>();
            CustomizeWizard(wizard);
            return wizard;
        }

        protected virtual void CustomizeWizard(IWizard wizard)
        {
        }
    }
}
