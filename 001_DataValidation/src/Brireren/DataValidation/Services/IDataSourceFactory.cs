/*
 * Builds an IDataSource from a directory, file or connection string that it supports.
 */
namespace Brireren.DataValidation.Services
{
    public interface IDataSourceFactory
    {
        IDataSource Create(string directoryOrFileOrConnectionString);
        bool IsSupported(string source);
    }
}
