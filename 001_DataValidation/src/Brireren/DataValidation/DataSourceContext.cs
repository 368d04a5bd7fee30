/*
 * Settings handed to a reader: culture, entity path and delimiter. Culture defaults to the current
 * culture, and DataTable sets all three before it reads.
 */
using System.Globalization;

namespace Brireren.DataValidation
{
    public class DataSourceContext
    {
        #region Constructors
        public DataSourceContext()
        {
            Culture = CultureInfo.CurrentCulture;
        }
        #endregion

        #region Properties
        public CultureInfo Culture { get; set; }

        public string Source { get; set; }

        public string Delimiter { get; set; }
        #endregion
    }
}
