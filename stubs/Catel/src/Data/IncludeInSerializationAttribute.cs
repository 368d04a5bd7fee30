// Stand-in for Catel's IncludeInSerializationAttribute (Catel.Data), written for this
// project; holds only the members the project calls. Marks a plain property for the XML serializer.
using System;

namespace Catel.Data
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class IncludeInSerializationAttribute : Attribute
    {
    }
}
