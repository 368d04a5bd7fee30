/*
 * Marks an assembly with the name of the customer it is built for.
 */
namespace Brireren.Attributes;

using System;

[AttributeUsage(AttributeTargets.Assembly)]
public class CustomerAttribute : Attribute
{
    public CustomerAttribute(string customerName)
    {
        CustomerName = customerName;
    }

    public string CustomerName { get; }
}
