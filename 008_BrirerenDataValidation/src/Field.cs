/*
 * Describes one column of an entity and the rules that apply to it. A column is found either by
 * name or by position. Entity.InitializeAsync binds the field to its entity, adds NotNull for
 * non-nullable fields and initializes every rule. Scheme validation then checks how the column is
 * identified and asks each rule for its own scheme errors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Portable.Xaml.Markup;
using Catel.Data;
using Brireren.DataValidation.Converters;

namespace Brireren.DataValidation
{
    [ContentProperty("ValidationRules")]
    public class Field
    {
        private string _name;
        private IList<ValidationRule> _validationRules;

        /// <summary>
        /// A blank Name falls back to ColumnName. A field given only ColumnName="Amount" is
        /// therefore reported as "Amount".
        /// </summary>
        public string Name
        {
            get
            {
                if (string.IsNullOrWhiteSpace(_name))
                {
                    return ColumnName;
                }

                return _name;
            }
            set { _name = value; }
        }
        public int? ColumnIndex { get; set; }
        public string ColumnName { get; set; }
        public bool IsNullable { get; set; }

        [TypeConverter(typeof(FieldTrimEnumConverter))]
        public FieldTrimEnum[] Trim { get; set; }

        [TypeConverter(typeof(FieldTypeEnumConverter))]
        public FieldTypeEnum Type { get; set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IList<ValidationRule> ValidationRules
        {
            get { return _validationRules ?? (_validationRules = new List<ValidationRule>(4)); }
        }

        /// <summary>
        /// Set only by InitializeAsync. Messages that print Entity.EntityName need this to have
        /// run.
        /// </summary>
        internal Entity Entity { get; private set; }

        /// <summary>
        /// Runs once per field, because the entity guards against repeated initialization. Rules
        /// are initialized after NotNull is added, so NotNull is initialized as well.
        /// </summary>
        public async Task InitializeAsync(Entity parentEntity)
        {
            Entity = parentEntity;

            if (!IsNullable)
            {
                ValidationRules.Add(new NotNull());
            }

            foreach (var rule in ValidationRules)
            {
                await rule.InitializeAsync(this);
            }
        }

        /// <summary>
        /// A position-based field may not also have a column name, and it must have an explicit
        /// Name, since there is no column name to fall back on. Such a field returns early, so its
        /// name symbols and its rules' scheme checks are not examined.
        /// </summary>
        public async Task ValidateSchemeAsync(IValidationContext validationContext)
        {
            if (ColumnIndex.HasValue)
            {
                if (!string.IsNullOrWhiteSpace(ColumnName))
                {
                    validationContext.Add(new BusinessRuleValidationMessage(ValidationResultType.Error,
                        $"Error: {Entity.EntityName}.[{ColumnIndex}]. A field cannot have a ColumnIndex and a ColumnName defined simultaneously"));
                    return;
                }

                if (string.IsNullOrWhiteSpace(Name))
                {
                    validationContext.Add(new BusinessRuleValidationMessage(ValidationResultType.Error,
                        $"Error: {Entity.EntityName}.[{ColumnIndex}]. Field ({ColumnIndex}) must have the 'Name' attribute specified."));
                }

                return;
            }

            await ValidateFieldNameAsync(validationContext);

            foreach (var rule in ValidationRules)
            {
                var results = await rule.ValidateSchemeAsync();
                validationContext.AddValidationResults(results.ToArray());
            }
        }

        /// <summary>
        /// Dots and spaces are refused in names. For example, ColumnName "Order Date" with no Name
        /// gives the name "Order Date", which fails until a Name without a space is set.
        /// </summary>
        private async Task ValidateFieldNameAsync(IValidationContext validationContext)
        {
            var fieldName = Name;
            if (fieldName == null)
            {
                validationContext.Add(new BusinessRuleValidationMessage(ValidationResultType.Error, $"Error: {Entity.EntityName}. A field must have the 'ColumnName' or 'ColumnIndex' attribute specified."));
                return;
            }

            if (fieldName.Contains(".") || fieldName.Contains(" "))
            {
                validationContext.Add(new BusinessRuleValidationMessage(ValidationResultType.Error, $"Error: {Entity.EntityName}.[{fieldName}]. Field '{fieldName}' contains invalid symbols and cannot be used as field name. Consider specify correct field name explicitly"));
            }
        }
    }
}
