/*
 * Gives a plugin class extra alias names; a class may carry several, one per alias.
 */
namespace Brireren.Attributes;

using System;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class PluginAliasAttribute : Attribute
{
    public PluginAliasAttribute(string alias)
    {
        Alias = alias;
    }

    public string Alias { get; private set; }
}
