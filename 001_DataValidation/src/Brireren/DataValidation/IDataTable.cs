/*
 * One entity table. LoadData fills it and reports problems to the validation context; after that,
 * Count and the field getters read the stored rows by field name.
 */
using System.Collections.Generic;
using Catel.Data;

namespace Brireren.DataValidation
{
    public interface IDataTable
    {
        #region Properties
        string Name { get; }

        string Location { get; }

        int Count { get; }
        #endregion

        #region Methods
        void LoadData(string source, IValidationContext validationContext);

        IEnumerable<LineValue> GetFieldValues(string fieldName);

        IEnumerable<LineValues> GetFieldsValues(params string[] fields);
        #endregion
    }
}
