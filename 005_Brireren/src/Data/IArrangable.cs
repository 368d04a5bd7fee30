/*
 * An item ordered by a settable Position that can also produce a copy of itself.
 */
namespace Brireren.Data
{
    using System;

    public interface IArrangable : ICloneable
    {
        int Position { get; set; }
    }
}
