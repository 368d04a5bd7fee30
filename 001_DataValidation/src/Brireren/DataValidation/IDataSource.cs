/*
 * A source of named entities. DataTable checks Contains before it asks for a reader.
 */
namespace Brireren.DataValidation
{
    public interface IDataSource
    {
        #region Methods
        bool Contains(string entityPath);

        IDataTable CreateDataTable(DataTableContext context);

        IDataReader CreateReader(DataSourceContext context);
        #endregion
    }
}
