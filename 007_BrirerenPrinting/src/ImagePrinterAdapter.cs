/*
 * Writes each page of a print context as a PNG file into a folder chosen through the directory
 * service, instead of sending it to a printer. The adapter always reports itself online, idle and
 * available, has no job to cancel and leaves printer defaults untouched. PrintAsync drives the
 * shared progress object by moving its current page forward and stopping early once that object is
 * marked canceled.
 */
using System.Collections.Generic;
using System.Printing;
using System.Threading.Tasks;
using Catel;
using Catel.Logging;
using Catel.Services;

namespace Brireren.Printing
{
    public class ImagePrinterAdapter : IPrinterAdapter
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ImagePrinterAdapter));

        /// <summary>
        /// Default and Normal both carry 300 by 300.
        /// </summary>
        public static readonly List<PageResolution> AvailableResolutions = new()
        {
            new PageResolution(300, 300, PageQualitativeResolution.Default), 
            new PageResolution(150, 150, PageQualitativeResolution.Draft), 
            new PageResolution(300, 300, PageQualitativeResolution.Normal), 
            new PageResolution(600, 600, PageQualitativeResolution.High), 
            new PageResolution(1200, 1200, PageQualitativeResolution.Other)
        };

        private readonly ISelectDirectoryService _selectDirectoryService;
        #endregion

        #region Constructors
        public ImagePrinterAdapter(ISelectDirectoryService selectDirectoryService)
        {
            Argument.IsNotNull(() => selectDirectoryService);

            _selectDirectoryService = selectDirectoryService;
        }
        #endregion

        #region Properties
        public string Name => $"Image printer";
        public bool IsOffline => false;
        public bool IsBusy => false;
        public bool IsAvailable => true;
        #endregion

        #region IPrinterAdapter Members
        public Task CancelPrintJobAsync(PrintContext printContext)
        {
            // Nothing to do
            return Task.CompletedTask;
        }

        public async Task PrintAsync(PrintContext printContext, PrintProgress printProgress)
        {
            var currentDirectory = await _selectDirectoryService.DetermineDirectoryAsync(new DetermineDirectoryContext());
            // A false result means the directory choice was dismissed; nothing is written and
            // progress is never completed.
            if (!currentDirectory.Result)
            {
                Log.Debug("User canceled the printing");
                return;
            }

            var directory = currentDirectory.DirectoryName;

            Log.Debug($"Exporting images to '{directory}'");

            var usedTitles = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

            for (var i = 0; i < printContext.Resources.Count; i++)
            {
                var resource = printContext.Resources[i];

                // The zero-based index is set before the cancel check, so canceling before the
                // third page (i = 2) leaves files for pages 0 and 1 and CurrentPage at 2; Complete
                // below still runs after the break.
                printProgress.CurrentPage = i;

                if (printProgress.IsCanceled)
                {
                    Log.Debug("Printing is canceled");
                    break;
                }

                using (var bitmap = await resource.GenerateImageAsync())
                {
                    // The title names the file; a repeated title gets a numeric suffix so each page
                    // keeps its own path.
                    var title = resource.Title;
                    for (var n = 2; !usedTitles.Add(title); n++)
                    {
                        title = $"{resource.Title} ({n})";
                    }

                    var fileName = System.IO.Path.Combine(directory, $"{title}.png");
                    bitmap.Save(fileName);

                    await Task.Delay(100);
                    // After the save the count moves to i + 1, so the last page ends with
                    // CurrentPage equal to the page count.
                    printProgress.CurrentPage = i + 1;
                }
            }

            printProgress.Complete();
        }

        public Task UpdateDefaultSettingsAsync(Printer printer)
        {
            return Task.CompletedTask;
        }
        #endregion
    }
}
