/*
 * Attaches a description string; with no AttributeUsage, any target is allowed.
 */
namespace Brireren.Attributes;

using System;

public class PluginDescriptionAttribute : Attribute
{
    public PluginDescriptionAttribute(string description)
    {
        Description = description;
    }

    public string Description { get; }
}
