/*
 * Saves the ribbon's minimized state into a workspace and restores it from one, under the key
 * Ribbon.IsMinimized. Both directions go through RibbonIsMinimalized, which moves reads and writes
 * onto the ribbon's dispatcher thread, so workspace calls may come from any thread.
 */
namespace Brireren.WorkspaceManagement
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.IoC;
    using Catel.Windows.Controls;
    using Orc.WorkspaceManagement;
    using Ribbon = Fluent.Ribbon;

    public class RibbonWorkspaceProvider : WorkspaceProviderBase
    {
        #region Constants
        private const string RibbonIsMinimized = "Ribbon.IsMinimized";
        #endregion

        #region Fields
        private readonly Ribbon _ribbon;
        #endregion

        #region Constructors
        public RibbonWorkspaceProvider(Ribbon ribbon, IWorkspaceManager workspaceManager, IServiceLocator serviceLocator)
            : base(workspaceManager, serviceLocator)
        {
            Argument.IsNotNull(() => ribbon);

            _ribbon = ribbon;
        }
        #endregion

        #region Properties
        public bool RibbonIsMinimalized
        {
            get
            {
                var isMinimalized = true;

                // Off the UI thread, Dispatcher.Invoke blocks until the ribbon's value is read, so
                // the returned value is current.
                if (_ribbon.Dispatcher.CheckAccess())
                {
                    isMinimalized = _ribbon.IsMinimized;
                }
                else
                {
                    _ribbon.Dispatcher.Invoke(() =>
                    {
                        isMinimalized = _ribbon.IsMinimized;
                    });
                }

                return isMinimalized;
            }

            set
            {
                if (_ribbon.Dispatcher.CheckAccess())
                {
                    // SetCurrentValue keeps any binding on IsMinimized in place instead of
                    // replacing it with a local value.
                    _ribbon.SetCurrentValue(Ribbon.IsMinimizedProperty, value);
                }
                else
                {
                    _ribbon.Dispatcher.Invoke(() =>
                    {
                        _ribbon.SetCurrentValue(Ribbon.IsMinimizedProperty, value);
                    });
                }
            }
        }
        #endregion

        #region Methods
        public override async Task ProvideInformationAsync(IWorkspace workspace)
        {
            workspace.SetWorkspaceValue(RibbonIsMinimized, RibbonIsMinimalized);
        }

        public override async Task ApplyWorkspaceAsync(IWorkspace workspace)
        {
            if (workspace is not null)
            {
                // A workspace saved without the key restores an expanded ribbon, since the default
                // is false; a null workspace leaves the ribbon unchanged.
                RibbonIsMinimalized = workspace.GetWorkspaceValue(RibbonIsMinimized, false);
            }
        }
        #endregion
    }
}
