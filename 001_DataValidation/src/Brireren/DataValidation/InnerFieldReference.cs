/*
 * Maps a field name to a column, either by header name or by position. The first constructor
 * leaves ColumnIndex null, so DataTable looks up ColumnName in the headers. When ColumnIndex is
 * set, DataTable uses it and ignores ColumnName.
 */
namespace Brireren.DataValidation
{
    public class InnerFieldReference
    {
        #region Constructors
        public InnerFieldReference(string entityName, string fieldName, string columnName)
        {
            EntityName = entityName;
            FieldName = fieldName;
            ColumnName = columnName;
        }

        public InnerFieldReference(string entityName, string fieldName, int? columnIndex)
        {
            EntityName = entityName;
            FieldName = fieldName;
            ColumnIndex = columnIndex;
        }
        #endregion

        #region Properties
        public string EntityName { get; set; }

        public string FieldName { get; set; }

        public int? ColumnIndex { get; set; }

        public string ColumnName { get; set; }
        #endregion
    }
}
