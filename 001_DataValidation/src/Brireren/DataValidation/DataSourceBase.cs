/*
 * Subclasses supply entity lookup and reader creation. Tables are always DataTable instances bound
 * back to this source, and they call Contains and CreateReader when they load.
 */
using Catel;
using Catel.Data;

namespace Brireren.DataValidation
{
    public abstract class DataSourceBase : IDataSource
    {
        #region IDataSource Members
        public abstract bool Contains(string entityPath);

        public abstract IDataReader CreateReader(DataSourceContext context);

        public IDataTable CreateDataTable(DataTableContext context)
        {
            Argument.IsNotNull(nameof(context), context);

            return new DataTable(this, context);
        }
        #endregion
    }
}
