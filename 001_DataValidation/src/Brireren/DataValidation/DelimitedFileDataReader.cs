/*
 * Reads one delimited text file whose first row holds the headers. Row is the file's line number
 * of the current record, so the first data row is row 2.
 */
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace Brireren.DataValidation
{
    /// <summary>
    /// Wraps a CsvHelper CsvReader behind IDataReader. The constructor builds the parser settings
    /// from the context, and Read consumes the header row lazily on its first call, after which
    /// GetField and Row refer to the current data record. FieldHeaders stays null until that first
    /// Read has run. The reader holds the file open until Dispose is called.
    /// </summary>
    public class DelimitedFileDataReader : IDataReader
    {
        private readonly CsvReader _csvReader;
        private bool _headerRead;

        public DelimitedFileDataReader(string fileName, DataSourceContext context)
        {
            // Missing fields, bad data and rows with a different column count are all accepted
            // without raising errors, so a ragged row still reads; an empty or null delimiter in
            // the context falls back to a comma.
            var configuration = new CsvConfiguration(context.Culture)
            {
                Delimiter = string.IsNullOrEmpty(context.Delimiter) ? "," : context.Delimiter,
                HasHeaderRecord = true,
                MissingFieldFound = null,
                BadDataFound = null,
                DetectColumnCountChanges = false
            };

            _csvReader = new CsvReader(new StreamReader(fileName), configuration);
        }

        public string[] FieldHeaders => _csvReader.HeaderRecord;

        public int Row => _csvReader.Parser.Row;

        public bool Read()
        {
            // The first call reads the header row and then the first data row; for an empty file
            // it returns false, and any later call goes straight to CsvReader.Read.
            if (!_headerRead)
            {
                _headerRead = true;
                if (!_csvReader.Read())
                {
                    return false;
                }

                _csvReader.ReadHeader();
            }

            return _csvReader.Read();
        }

        public string GetField(int fieldIndex)
        {
            return _csvReader.GetField(fieldIndex);
        }

        public void Dispose()
        {
            _csvReader.Dispose();
        }
    }
}
