/*
 * Snapshot category names; the default category is null, and automatic snapshots use Automatic.
 */
namespace Brireren
{
    public static class SnapshotCategories
    {
        public const string? Default = null;
        
        public const string Automatic = nameof(Automatic);
    }
}
