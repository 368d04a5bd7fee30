/*
 * Record sort orders; the tool-tip sorting setting defaults to None by name.
 */
namespace Brireren
{
    public enum RecordSortingOrder
    {
        None,
        Ascending,
        Descending
    }
}
