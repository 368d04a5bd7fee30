// Stand-in for Orc.Metadata, written for this project; holds only the members the project calls.
using System;
using System.ComponentModel;
using System.Reflection;
using Catel;

namespace Orc.Metadata
{
    /// <summary>
    /// Metadata of a public property; the display name comes from [DisplayName] when there is one.
    /// </summary>
    public class PropertyMetadata : IMetadata
    {
        private readonly PropertyInfo _propertyInfo;

        public PropertyMetadata(PropertyInfo propertyInfo)
        {
            Argument.IsNotNull(nameof(propertyInfo), propertyInfo);

            _propertyInfo = propertyInfo;

            DisplayName = propertyInfo.GetCustomAttribute<DisplayNameAttribute>()?.DisplayName ?? propertyInfo.Name;
        }

        public string Name => _propertyInfo.Name;

        public string DisplayName { get; }

        public Type Type => _propertyInfo.PropertyType;

        public object GetValue(object instance) => instance is null ? null : _propertyInfo.GetValue(instance);

        public override string ToString() => Name;
    }
}
