/*
 * The provider for a folder of delimited text files: the source is the folder, and each entity's
 * path names a file in it.
 */
using System.IO;

namespace Brireren.DataValidation.Services
{
    public class DelimitedFileDataSourceFactory : DataSourceFactoryBase
    {
        public override bool IsSupported(string source)
        {
            return !string.IsNullOrWhiteSpace(source) && Directory.Exists(source);
        }

        protected override IDataSource CreateDataSource(string source)
        {
            return new DelimitedFileDataSource(source);
        }
    }
}
