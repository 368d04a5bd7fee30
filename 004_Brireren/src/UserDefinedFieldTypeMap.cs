/*
 * Tells CsvHelper how to read and write UserDefinedFieldType records, converting the Type column
 * through SystemTypeConverter.
 */
using System;
using CsvHelper.Configuration;
using Brireren.Converters;

namespace Brireren
{
    public class UserDefinedFieldTypeMap : ClassMap<UserDefinedFieldType>
    {
        public UserDefinedFieldTypeMap()
        {
            Map(x => x.FilePath, true);
            Map(x => x.FieldName, true);
            Map(x => x.Type, true).TypeConverter<SystemTypeConverter>();
        }
    }
}
