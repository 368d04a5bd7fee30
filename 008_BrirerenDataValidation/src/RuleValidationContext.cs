/*
 * Carries the inputs of one rule run: the loaded data, the table, the entity and field being
 * checked, an optional culture, and MaximumValidationResults.
 */
using System.Globalization;

namespace Brireren.DataValidation
{
    public class RuleValidationContext
    {
        public RuleValidationContext()
        {
            // Defaults to int.MaxValue, so there is no practical cap until a caller sets a lower
            // one.
            MaximumValidationResults = int.MaxValue;
        }
        public CultureInfo Culture { get; set; }
        public DataStorage Data { get; set; }
        public IDataTable DataTable { get; set; }
        /// <summary>
        /// Derived from Entity, so it is null while Entity is not set.
        /// </summary>
        public string EntityName => Entity?.EntityName;
        public Entity Entity { get; set; }
        public Field Field { get; set; }
        public int MaximumValidationResults { get; set; }
    }
}
