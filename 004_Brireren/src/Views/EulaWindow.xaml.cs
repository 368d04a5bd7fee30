namespace Brireren.Views
{
    using Catel.Configuration;
    using Catel.IoC;
    using Catel.Windows;

    public sealed partial class EulaWindow
    {
        #region Constructors
        public EulaWindow()
            : base(DataWindowMode.Custom)
        {
            // The configuration service is taken from the default service locator, since the
            // window is built without constructor arguments.
            var dependencyResolver = ServiceLocator.Default;
            var configurationService = dependencyResolver.ResolveType<IConfigurationService>();

            // Read from roaming configuration. Each button's second argument names the command it
            // calls.
            var agreedBefore = configurationService.GetRoamingValue<bool>("Eula.AcceptedEula");
            if (agreedBefore)
            {
                AddCustomButton(new DataWindowButton("Print", "Print"));
                AddCustomButton(new DataWindowButton("Close", "CloseWindow"));
            }
            else
            {
                AddCustomButton(new DataWindowButton("Print", "Print"));
                AddCustomButton(new DataWindowButton("I agree", "Agree"));
                AddCustomButton(new DataWindowButton("I don't agree", "DontAgree"));
            }

            InitializeComponent();
        }
        #endregion
    }
}
