/*
 * Releases the app's single-instance hold and then closes the app. The static constructor resolves
 * the instance-name and instance services once from the default service locator.
 * ReleaseAndCloseAsync disables the instance name, unlocks the instance and only then asks the
 * close service to close.
 */
namespace Brireren.Services
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading.Tasks;
    using Catel;
    using Catel.Configuration;
    using Catel.IO;
    using Catel.IoC;
    using Catel.Services;
    using Orchestra.Services;

    public static class ICloseApplicationServiceExtensions
    {
        #region Fields
        private static readonly IApplicationInstanceNameService ApplicationInstanceNameService;
        private static readonly IApplicationInstanceService ApplicationInstanceService;
        #endregion

        #region Constructors
        /// <summary>
        /// Runs once, before the first call to ReleaseAndCloseAsync, so every call shares the same
        /// two resolved services.
        /// </summary>
        static ICloseApplicationServiceExtensions()
        {
            var serviceLocator = ServiceLocator.Default;
            ApplicationInstanceNameService = serviceLocator.ResolveType<IApplicationInstanceNameService>();
            ApplicationInstanceService = serviceLocator.ResolveType<IApplicationInstanceService>();
        }
        #endregion

        public static async Task ReleaseAndCloseAsync(this ICloseApplicationService closeApplicationService)
        {
            Argument.IsNotNull(() => closeApplicationService);

            // Each service is skipped if it is null, so closing still goes ahead without them.
            if (ApplicationInstanceNameService is not null)
            {
                await ApplicationInstanceNameService.DisableAsync().ConfigureAwait(false);
            }

            ApplicationInstanceService?.Unlock();

            // Closing is the last step, after both releases have finished.
            await closeApplicationService.CloseAsync();
        }
    }
}
