/*
 * One row's reader row number and its values, listed in configured-field order or in the order
 * requested from GetFieldsValues.
 */
using System.Collections.Generic;

namespace Brireren.DataValidation
{
    public class LineValues
    {
        #region Constructors
        public LineValues(int line, List<string> values)
        {
            Line = line;
            Values = values;
        }
        #endregion

        #region Properties
        public int Line { get; private set; }

        public List<string> Values { get; private set; }
        #endregion
    }
}
