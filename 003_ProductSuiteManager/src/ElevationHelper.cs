/*
 * Reports whether the current Windows identity's owner SID is the built-in Administrators group,
 * reading the identity anew on every property access.
 */
namespace ProductSuiteManager
{
    using System.Security.Principal;

    internal static class ElevationHelper
    {
        #region Properties

        public static bool IsRunningElevated
        {
            get
            {
                using (var identity = WindowsIdentity.GetCurrent())
                {
                    var isRunningElevated = identity.Owner.IsWellKnown(WellKnownSidType.BuiltinAdministratorsSid);
                    return isRunningElevated;
                }
            }
        }

        #endregion
    }
}
