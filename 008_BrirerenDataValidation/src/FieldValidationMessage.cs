/*
 * A result about one field of one table, optionally on one row, that formats itself with a
 * location prefix. The location uses the field's column index when it has one and its name
 * otherwise.
 */
using Catel.Data;

namespace Brireren.DataValidation
{
    public class FieldValidationMessage : FieldValidationResult
    {
        /// <summary>
        /// The base result is keyed by field.Name, which falls back to the column name.
        /// </summary>
        public FieldValidationMessage(ValidationResultType validationResultType, string ruleName, IDataTable dataTable, Field field, int? line, string messageFormat, params object[] args)
            : base(field.Name, validationResultType, messageFormat, args)
        {
            DataTable = dataTable;
            Field = field;
            Line = line;
            RuleName = ruleName;
        }

        public IDataTable DataTable { get; private set; }
        public Field Field { get; }
        public int? Line { get; }
        public string RuleName { get; private set; }

        /// <summary>
        /// Row 5 gives ".Row5". With no row the text is empty, so table-wide messages carry no row
        /// part.
        /// </summary>
        public string LineNumber
        {
            get
            {
                if (Line.HasValue)
                {
                    return $".Row{Line}";
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// For example, "[Orders.(3).Row5]" for column index 3, or "[Orders.Amount.Row5]" for a
        /// named field. This reads Field.Entity, so the field must have been initialized.
        /// </summary>
        private string FieldFullIdentifier
        {
            get
            {
                if (Field.ColumnIndex.HasValue)
                {
                    return $"[{Field.Entity.EntityName}.({Field.ColumnIndex}){LineNumber}]";
                }
                return $"[{Field.Entity.EntityName}.{Field.Name}{LineNumber}]";
            }
        }

        /// <summary>
        /// Results of other types get no "Warning:" or "Error:" prefix.
        /// </summary>
        public override string ToString()
        {
            switch (ValidationResultType)
            {
                case ValidationResultType.Warning:
                    return $"Warning: {FieldFullIdentifier}: {Message}";
                case ValidationResultType.Error:
                    return $"Error: {FieldFullIdentifier}: {Message}";
            }

            return $"{FieldFullIdentifier}: {Message}";
        }
    }
}
