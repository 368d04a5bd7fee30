/*
 * Chooses whether a refresh starts by excluding everything or by including everything.
 */
namespace Brireren;

public enum RefreshMode
{
    ExcludeAll,
    IncludeAll
}
