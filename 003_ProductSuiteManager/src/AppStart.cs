/*
 * The start steps of App that need no WPF: the log listeners the program reads, then each part's
 * ModuleInitializer, each part after the parts it references.
 */
namespace ProductSuiteManager
{
    using System;
    using Catel.Logging;
    using Orc.Controls;

    public static class AppStart
    {
        /// <summary>
        /// One type of each part, in reference order: 001, 002, 008, 005, 007, 004, 006, 003.
        /// </summary>
        public static readonly Type[] Parts =
        {
            typeof(Brireren.DataValidation.IDataSource), typeof(Brireren.Licensing.LicenseInfo), typeof(Brireren.DataValidation.Validator),
            typeof(Brireren.DocumentationUrls), typeof(Brireren.Printing.PrintContext), typeof(Brireren.ShellActivatedActionQueue),
            typeof(Brireren.Services.IRibbonInteractionService), typeof(AppStart)
        };

        public static void Run()
        {
            LogManager.AddListener(new FileLogListener(Catel.IO.Path.Combine(Catel.IO.Path.GetApplicationDataDirectory(), "ProductSuiteManager.log")));
            LogManager.AddListener(new RollingInMemoryLogListener());
            LogManager.AddListener(new LogViewerLogListener());

            // ModuleInitializer is a global class in every part, so each is reached through its assembly.
            foreach (var typeOfPart in Parts)
            {
                typeOfPart.Assembly.GetType("ModuleInitializer", true).GetMethod("Initialize").Invoke(null, null);
            }
        }
    }
}
