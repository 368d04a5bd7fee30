/*
 * Lets an action that would drop a project's unsaved changes go ahead only after the user chose:
 * Yes saves the project (and goes ahead only if the save worked), No goes ahead without saving,
 * Cancel stops. A project without changes goes ahead at once.
 */
namespace Brireren.Services
{
    using System.Threading.Tasks;
    using Catel;
    using Catel.Logging;
    using Catel.Services;
    using Orc.ProjectManagement;

    public class SaveProjectChangesService : ISaveProjectChangesService
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(SaveProjectChangesService));

        private readonly IProjectManager _projectManager;
        private readonly IMessageService _messageService;

        public SaveProjectChangesService(IProjectManager projectManager, IMessageService messageService)
        {
            Argument.IsNotNull(() => projectManager);
            Argument.IsNotNull(() => messageService);

            _projectManager = projectManager;
            _messageService = messageService;
        }

        public async Task<bool> EnsureChangesSavedAsync(ProjectBase project, SaveChangesReason reason)
        {
            Argument.IsNotNull(() => project);

            if (!project.IsDirty)
            {
                return true;
            }

            var action = reason == SaveChangesReason.Closing ? "closing" : "refreshing";
            var message = $"Project '{project.Location}' has unsaved changes. Save them before {action}?";

            var result = await _messageService.ShowAsync(message, "Unsaved changes", MessageButton.YesNoCancel, MessageImage.Question);
            switch (result)
            {
                case MessageResult.Cancel:
                    return false;

                case MessageResult.No:
                    Log.Info($"Discarding unsaved changes of project '{project.Location}'");
                    return true;

                default:
                    return await _projectManager.SaveAsync(project);
            }
        }
    }
}
