/*
 * Carries one color change for a user value. A null OldColor means the value had no entry before,
 * and a null NewColor means its entry was removed or cleared.
 */
using System;
using System.Windows.Media;

namespace Brireren.Providers;

/// <summary>
/// Arguments for when a user color changed event happens.
/// </summary>
public class UserColorChangedEventArgs
    : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="UserColorChangedEventArgs" /> class.
    /// </summary>
    /// <param name="value">The value of the user color.</param>
    /// <param name="oldColor">The old color.</param>
    /// <param name="newColor">The new color.</param>
    public UserColorChangedEventArgs(string value, Color? oldColor, Color? newColor)
    {
        Value = value;
        OldColor = oldColor;
        NewColor = newColor;
    }

    /// <summary>
    /// The value of the user color.
    /// </summary>
    public string Value { get; private set; }

    /// <summary>
    /// The old color.
    /// </summary>
    public Color? OldColor { get; private set; }

    /// <summary>
    /// The new color.
    /// </summary>
    public Color? NewColor { get; private set; }
}
