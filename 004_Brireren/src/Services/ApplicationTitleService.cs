/*
 * Builds the main window's title from the product name, an optional extension part and the active
 * project's location, and applies it through a ShellActivatedActionQueue. Subclasses can override
 * GetExtensionInfo and GetProjectInfo to change the middle and last parts of the title.
 */
namespace Brireren.Services
{
    using System.Windows;
    using Catel;
    using Catel.MVVM;
    using Catel.Reflection;
    using Orc.ProjectManagement;
    using Orchestra.Services;

    public class ApplicationTitleService : IApplicationTitleService
    {
        #region Fields
        protected readonly IProjectManager _projectManager;
        protected readonly IAboutInfoService _aboutInfoService;
        private readonly ShellActivatedActionQueue _shellActivatedActionQueue;
        #endregion

        #region Constructors
        public ApplicationTitleService(IProjectManager projectManager, IAboutInfoService aboutInfoService)
        {
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => aboutInfoService);

            _projectManager = projectManager;
            _aboutInfoService = aboutInfoService;

            _shellActivatedActionQueue = new ShellActivatedActionQueue();

            DefaultTitle = AssemblyHelper.GetEntryAssembly().Title();
        }
        #endregion

        #region Properties
        public string DefaultTitle { get; set; }
        #endregion

        #region Methods
        public void UpdateTitle()
        {
            // The update is queued, not applied at once; when the action runs,
            // Application.Current.MainWindow must exist. SetCurrentValue sets the title without
            // removing a binding on Title.
            _shellActivatedActionQueue.EnqueueAction(() =>
            {
                var app = Application.Current;

                var title = GetTitle();
                app.MainWindow.SetCurrentValue(Window.TitleProperty, title);
            });
        }

        public virtual string GetTitle()
        {
            var aboutInfo = _aboutInfoService.GetAboutInfo();
            // Parts are joined with " - " and skipped when blank: product P, no extension and a
            // dirty project at location L give "P - L *", and with no active project the title is
            // just "P". A null product name with a project gives " - L".
            string title = aboutInfo.ProductName ?? "";

            string extensionInfo = GetExtensionInfo();
            if (!string.IsNullOrWhiteSpace(extensionInfo))
            {
                title = $"{title} - {extensionInfo}";
            }

            var projectInfo = GetProjectInfo();
            if (!string.IsNullOrWhiteSpace(projectInfo))
            {
                title = $"{title} - {projectInfo}";
            }

            return title;
        }

        protected virtual string GetExtensionInfo()
        {
            return null;
        }

        protected virtual string GetProjectInfo()
        {
            // Empty when no project is active, which makes GetTitle leave the project part out.
            var projectInfo = string.Empty;

            var project = _projectManager.ActiveProject;
            if (project != null)
            {
                projectInfo += project.Location;
                if (project.IsDirty)
                {
                    projectInfo += " *";
                }
            }

            return projectInfo;
        }
        #endregion
    }
}
