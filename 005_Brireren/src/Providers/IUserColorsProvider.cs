/*
 * A dictionary of user colours keyed by string, which raises an event whenever a colour changes.
 */
namespace Brireren.Providers
{
    using System;
    using System.Collections.Generic;
    using Brireren.Coloring;

    public interface IUserColorsProvider : IDictionary<string, UserColor>
    {
        event EventHandler<UserColorChangedEventArgs> UserColorChanged;
    }
}
