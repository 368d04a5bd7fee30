/*
 * Gives a plugin class its single name, which is set only through the constructor.
 */
namespace Brireren.Attributes;

using System;

[AttributeUsage(AttributeTargets.Class)]
public class PluginNameAttribute : Attribute
{
    public PluginNameAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; private set; }
}
