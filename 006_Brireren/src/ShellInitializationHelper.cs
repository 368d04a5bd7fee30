/*
 * Runs the shell's ribbon setup in two phases around shell creation. The before-shell phase is
 * empty. The after-shell phase resolves IRibbonInteractionService and calls its Initialize, so
 * that service must already be registered and the shell must exist. Each public entry point only
 * forwards through private ribbon-specific steps.
 */
namespace Brireren
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using Catel;
    using Catel.IoC;
    using Catel.Logging;
    using Catel.Windows;
    using Catel.Windows.Controls;
    using Fluent;
    using Brireren.Services;
    using Orc.Theming;
    using Orchestra;

    public static class ShellInitializationHelper
    {

        private static void RegisterRibbonInServiceLocator(IServiceLocator serviceLocator)
        {
            // The timing is logged in the finally block, so it is written even when Initialize
            // throws; the null tag adds no extra message.
            var stopwatch = Stopwatch.StartNew();
            string tag = null;
            try
            {
                var ribbonInteractionService = serviceLocator.ResolveType<IRibbonInteractionService>();
                ribbonInteractionService.Initialize();
            }
            finally
            {
                stopwatch.Stop();
                // Reflection finds this private static method by name and parameter type, so the
                // log line names it and uses this class's logger.
                MethodTimeLogger.Log(typeof(ShellInitializationHelper).GetMethod("RegisterRibbonInServiceLocator", BindingFlags.Static | BindingFlags.NonPublic, Type.DefaultBinder, new Type[] {typeof(IServiceLocator)}, null), stopwatch.ElapsedMilliseconds, tag);
            }
        }
        public static void InitializeBeforeCreatingShell(IServiceLocator serviceLocator)
        {
            InitializeRibbonShellBeforeCreatingShell(serviceLocator);
        }

        public static void InitializeAfterCreatingShell(IServiceLocator serviceLocator)
        {
            InitializeRibbonShellAfterCreatingShell(serviceLocator);
        }

        private static void InitializeRibbonShellBeforeCreatingShell(IServiceLocator serviceLocator)
        {
            InitializeRibbonFluentShellBeforeCreatingShell(serviceLocator);
        }

        private static void InitializeRibbonShellAfterCreatingShell(IServiceLocator serviceLocator)
        {
            InitializeRibbonFluentShellAfterCreatingShell(serviceLocator);
        }

        private static void InitializeRibbonFluentShellBeforeCreatingShell(IServiceLocator serviceLocator)
        {
        }

        private static void InitializeRibbonFluentShellAfterCreatingShell(IServiceLocator serviceLocator)
        {
            RegisterRibbonInServiceLocator(serviceLocator);
        }
    }
}
