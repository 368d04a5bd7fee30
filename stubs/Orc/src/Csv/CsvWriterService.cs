// Stand-in for Orc.Csv, written for this project; holds only the members the project calls.
// Writes records to a CSV file with a header row through CsvHelper, columns mapped by the given class map.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Catel;
using CsvHelper;
using CsvHelper.Configuration;

namespace Orc.Csv
{
    public class CsvWriterService : ICsvWriterService
    {
        public async Task WriteRecordsAsync<TRecord, TMap>(IEnumerable<TRecord> records, string fileName)
            where TMap : ClassMap
        {
            Argument.IsNotNullOrWhitespace(nameof(fileName), fileName);

            var directory = Path.GetDirectoryName(Path.GetFullPath(fileName));
            Directory.CreateDirectory(directory);

            using (var streamWriter = new StreamWriter(fileName, false))
            using (var csvWriter = new CsvWriter(streamWriter, CultureInfo.InvariantCulture))
            {
                csvWriter.Context.RegisterClassMap<TMap>();

                await csvWriter.WriteRecordsAsync(records ?? new List<TRecord>());
            }
        }
    }
}
