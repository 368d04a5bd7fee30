/*
 * Base for commands that export data to an Excel stream; it fixes the order of steps and
 * subclasses supply the parts. ExecuteAsync asks DetermineStreamAsync for a target stream, and a
 * null stream quietly cancels. It then shows a busy indicator while ExportToExcelAsync writes into
 * the stream with a new ExcelExportContext, and disposes the stream afterwards. Any failure,
 * including one from DetermineStreamAsync, is logged and shown as a notification instead of being
 * thrown on.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.MVVM;
using Catel.Services;
using Brireren.ViewModels;
using Orc.Csv;
using Orc.Notifications;

namespace Brireren;

public abstract class DataExportToExcelCommandContainerBase : CommandContainerBase
{
    private static readonly ILog Log = LogManager.GetLogger(typeof(DataExportToExcelCommandContainerBase));

    protected readonly INotificationService _notificationService;
    protected readonly IPleaseWaitService _pleaseWaitService;

    public DataExportToExcelCommandContainerBase(string commandName, ICommandManager commandManager,
        INotificationService notificationService, IPleaseWaitService pleaseWaitService)
        : base(commandName, commandManager)
    {
        Argument.IsNotNull(nameof(notificationService), notificationService);
        Argument.IsNotNull(nameof(pleaseWaitService), pleaseWaitService);

        _notificationService = notificationService;
        _pleaseWaitService = pleaseWaitService;
    }

    protected override async Task ExecuteAsync(object parameter)
    {
        try
        {
            using (var stream = await DetermineStreamAsync())
            {
                if (stream is null)
                {
                    Log.Debug("Export stream is null, canceling export to Excel");
                    return;
                }

                // Started before the please-wait scope, so the reported time also covers creating
                // the export context.
                var stopwatch = Stopwatch.StartNew();

                var exportContext = new ExcelExportContext();

                using (_pleaseWaitService.PushInScope())
                {
                    Log.Info("Exporting data to Excel");

                    await ExportToExcelAsync(stream, exportContext);

                    stopwatch.Stop();

                    // The elapsed time is cut to whole seconds, so 2.9 seconds is shown as 2.
                    _notificationService.ShowNotification("Exported data to Excel", $"Exporting the data took {(int)stopwatch.Elapsed.TotalSeconds} seconds");
                }

                Log.Debug("Finished exporting data to Excel");
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to export data to Excel");

            _notificationService.ShowNotification("Failed to export data to Excel", "Exporting the data failed, please check the log for details.");
        }
    }

    /// <summary>
    /// Return null to cancel the export; ExecuteAsync disposes the stream that is returned.
    /// </summary>
    protected abstract Task<Stream> DetermineStreamAsync();
    protected abstract Task ExportToExcelAsync(Stream exportStream, ExcelExportContext excelExportContext);
}
