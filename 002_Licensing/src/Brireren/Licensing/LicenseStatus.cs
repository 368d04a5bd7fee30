/*
 * The state of a licence, as the licence checks and the status views name it.
 */
namespace Brireren.Licensing
{
    public enum LicenseStatus
    {
        Valid,
        ExpiringSoon,
        DebugMode,
        Invalid,
        Expired,
        Active,
        OutOfCredits,
        UpgradePossible,
        NoLicenseFound
    }
}
