/*
 * Ways to group records; AppSettings stores the chosen name, None by default.
 */
using System;

namespace Brireren
{
    public enum RecordGrouping
    {
        None,
        Type,
        Category
    }
}
