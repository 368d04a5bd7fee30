/*
 * A folder of delimited text files. An entity path is a file name relative to the folder.
 */
using System.IO;
using Catel;

namespace Brireren.DataValidation
{
    public class DelimitedFileDataSource : DataSourceBase
    {
        private readonly string _directory;

        public DelimitedFileDataSource(string directory)
        {
            Argument.IsNotNullOrWhitespace(nameof(directory), directory);

            _directory = directory;
        }

        public override bool Contains(string entityPath)
        {
            return !string.IsNullOrWhiteSpace(entityPath) && File.Exists(Path.Combine(_directory, entityPath));
        }

        public override IDataReader CreateReader(DataSourceContext context)
        {
            return new DelimitedFileDataReader(Path.Combine(_directory, context.Source), context);
        }
    }
}
