// Stand-in for Orc.Csv, written for this project; holds only the members the project calls.
// Reads a CSV file with a header row through CsvHelper, columns mapped by the given class map.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Catel;
using CsvHelper;
using CsvHelper.Configuration;

namespace Orc.Csv
{
    public class CsvReaderService : ICsvReaderService
    {
        public async Task<IEnumerable<TRecord>> ReadRecordsAsync<TRecord, TMap>(string fileName)
            where TMap : ClassMap
        {
            Argument.IsNotNullOrWhitespace(nameof(fileName), fileName);

            var records = new List<TRecord>();

            using (var streamReader = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            using (var csvReader = new CsvReader(streamReader, CultureInfo.InvariantCulture))
            {
                csvReader.Context.RegisterClassMap<TMap>();

                await foreach (var record in csvReader.GetRecordsAsync<TRecord>())
                {
                    records.Add(record);
                }
            }

            return records;
        }
    }
}
