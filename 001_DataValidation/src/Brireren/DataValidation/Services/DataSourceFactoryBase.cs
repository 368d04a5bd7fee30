/*
 * Turns a directory, file or connection string into a data source. Create checks IsSupported and
 * only then calls the subclass's CreateDataSource.
 */
using System;
using Catel.Logging;

namespace Brireren.DataValidation.Services
{
    public abstract class DataSourceFactoryBase : IDataSourceFactory
    {
        #region Methods

        private static readonly ILog Log = LogManager.GetLogger(typeof(DataSourceFactoryBase));


        public abstract bool IsSupported(string source);

        protected abstract IDataSource CreateDataSource(string source);

        #endregion


        #region IDataSourceFactory Members
        public IDataSource Create(string directoryOrFileOrConnectionString)
        {
            // Unsupported input is logged as an error and raised as NotSupportedException, so it
            // never reaches CreateDataSource.
            if (!IsSupported(directoryOrFileOrConnectionString))
            {
                throw Log.ErrorAndCreateException<NotSupportedException>("Not supported datasource connection string format");
            }

            return CreateDataSource(directoryOrFileOrConnectionString);
        }
        #endregion
    }
}
