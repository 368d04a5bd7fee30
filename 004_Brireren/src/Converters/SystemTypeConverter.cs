/*
 * Reads and writes field types in CSV as short names through CsvHelper. The constructor builds a
 * name-to-Type map from the types the type description service offers. It names them with the same
 * TypeToString used for writing, so a written name reads back to the same Type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Catel.IoC;
using Catel.Reflection;
using CsvHelper;
using CsvHelper.Configuration;
using Brireren.Services;
using Orc.Csv;

namespace Brireren.Converters
{
    public class SystemTypeConverter : TypeConverterBase
    {
        #region Fields
        private readonly Dictionary<string, Type> _supportedTypes = new();
        #endregion

        #region Constructors
        public SystemTypeConverter()
        {
            var typeDescriptionService = ServiceLocator.Default.ResolveType<ITypeDescriptionService>();

            var types = typeDescriptionService.GetAvailableTypeDescriptions().Select(x => x.Type).Distinct();
            foreach (var type in types)
            {
                // Two types with the same short name share a key, and the later one wins.
                _supportedTypes[TypeToString(type)] = type;
            }
        }
        #endregion

        #region Methods
        public override string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData)
        {
            return TypeToString(value as Type);
        }

        private static string TypeToString(Type? type)
        {
            if (type is null)
            {
                return string.Empty;
            }

            // Plain types use Name, so int gives Int32, while Nullable<int> gives Int32? from its
            // type argument.
            if (!type.IsNullableType() || !type.IsGenericType)
            {
                return type.Name;
            }

            var nested = type.GetGenericArguments();
            var baseType = nested.FirstOrDefault();
            return $"{baseType?.Name}?";
        }

        public override object? ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData)
        {
            text = text.Trim();

            // Any name not in the map, such as a type the service does not offer, reads back as
            // typeof(string) instead of failing.
            if (!_supportedTypes.TryGetValue(text, out var type))
            {
                return typeof(string);
            }

            return type;
        }
        #endregion
    }
}
