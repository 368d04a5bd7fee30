// Stand-in for Orc.Csv, written for this project; holds only the members the project calls.
using System.Collections.Generic;
using System.Threading.Tasks;
using CsvHelper.Configuration;

namespace Orc.Csv
{
    public interface ICsvWriterService
    {
        Task WriteRecordsAsync<TRecord, TMap>(IEnumerable<TRecord> records, string fileName)
            where TMap : ClassMap;
    }
}
