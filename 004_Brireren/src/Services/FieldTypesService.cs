/*
 * Shows the field-type dialog for one data file and, only when the user confirms it, passes the
 * recognizers to the user-defined field types service to be saved. The please-wait indicator is
 * hidden while the dialog is open so it does not cover it. The dialog is opened through the
 * dispatcher so that it runs on the UI thread.
 */
using Catel;
using Catel.IO;
using Catel.Logging;
using Catel.Services;
using Brireren.ViewModels;
using System;
using System.Threading.Tasks;

namespace Brireren.Services
{
    public class FieldTypesService : IFieldTypesService
    {
        private readonly IUIVisualizerService _uiVisualizerService;
        private readonly IDispatcherService _dispatcherService;
        private readonly IUserDefinedFieldTypesService _userDefinedFieldTypesService;
        private readonly IPleaseWaitService _pleaseWaitService;

        public FieldTypesService(IUIVisualizerService uiVisualizerService, IDispatcherService dispatcherService, IUserDefinedFieldTypesService userDefinedFieldTypesService, IPleaseWaitService pleaseWaitService)
        {
            Argument.IsNotNull(() => uiVisualizerService);
            Argument.IsNotNull(() => dispatcherService);
            Argument.IsNotNull(() => userDefinedFieldTypesService);
            Argument.IsNotNull(() => pleaseWaitService);

            _uiVisualizerService = uiVisualizerService;
            _dispatcherService = dispatcherService;
            _userDefinedFieldTypesService = userDefinedFieldTypesService;
            _pleaseWaitService = pleaseWaitService;
        }

        public async Task<bool> ConfigureFieldTypesAsync(string filePath, FieldTypeRecognizer[] fieldTypeRecognizers)
        {
            FieldTypesContext context;

            // The indicator stays hidden until this using block ends, so it comes back on both the
            // cancel return and normal exit, before the save starts.
            using (_pleaseWaitService.HideTemporarily())
            {
                // DataSource holds only the file name, e.g. "C:\data\sales.csv" gives "sales.csv";
                // the full path is still used as the key when saving.
                context = new FieldTypesContext
                {
                    Fields = fieldTypeRecognizers,
                    DataSource = Path.GetFileName(filePath)
                };

                // InvokeAsync returns a task that wraps the dialog's own task, so the double await
                // first waits for the dispatcher and then for the dialog to close.
                var result = await await _dispatcherService.InvokeAsync<Task<bool?>>(() => _uiVisualizerService.ShowDialogAsync<FieldTypesViewModel>(context));
                // A null result, from a dialog closed without a choice, counts as cancel just like
                // false, so nothing is saved.
                if (!(result ?? false))
                {
                    return false;
                }
            }

            // The array saved here is the same instance handed to the dialog through the context.
            await _userDefinedFieldTypesService.SaveTypesAsync(filePath, fieldTypeRecognizers);

            return true;
        }
    }
}
