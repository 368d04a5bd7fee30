// Stand-in for Orc.Csv, written for this project; holds only the members the project calls.
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;

namespace Orc.Csv
{
    /// <summary>
    /// Base of the CsvHelper converters a class map names for a column.
    /// </summary>
    public abstract class TypeConverterBase : ITypeConverter
    {
        public abstract string ConvertToString(object value, IWriterRow row, MemberMapData memberMapData);

        public abstract object ConvertFromString(string text, IReaderRow row, MemberMapData memberMapData);
    }
}
