/*
 * Time units in ascending span with implicit values 0 to 9, so comparing values compares sizes.
 */
namespace Brireren.Data
{
    public enum UnitOfTime
    {
        Second,
        Minute,
        Hour,
        Day,
        Week,
        Month,
        Quarter,
        Year,
        Decade,
        Century
    }
}
