/*
 * Configuration for one table, copied by the DataTable constructor. Source becomes the entity
 * path, IsOptional decides whether a missing entity is an error, and Fields fixes the column
 * mapping and the order of values.
 */
using System.Globalization;

namespace Brireren.DataValidation
{
    public class DataTableContext
    {
        #region Constructors
        public DataTableContext()
        {
            Culture = CultureInfo.CurrentCulture;
        }
        #endregion

        #region Properties
        public string Name { get; set; }

        public string Source { get; set; }

        public string Delimiter { get; set; }

        public bool IsOptional { get; set; }

        public CultureInfo Culture { get; set; }

        public InnerFieldReference[] Fields { get; set; }
        #endregion
    }
}
