/*
 * Describes one table of the source and checks it. Validator builds it from the scheme and then
 * initializes it once. During initialization the entity attaches its fields and adds the type
 * rule. Validation then runs every field rule over the table that LoadData stored under
 * EntityName. The results are tagged with their table, column and rule and added to the caller's
 * context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;
using Portable.Xaml.Markup;
using Catel.Data;
using Catel.Logging;


namespace Brireren.DataValidation
{
    [ContentProperty("Fields")]
    public class Entity
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(Entity));

        private const string DefaultCsvDelimiter = ",";
        
        private string _delimiter;

        private IList<Field> _fields;
        private bool _initialized;
        private int _similarResultCountLimit;
        private CultureInfo _culture;

        public Entity()
        {
            Delimiter = DefaultCsvDelimiter;
        }

        public Validator Validator { get; private set; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IList<Field> Fields
        {
            get { return _fields ?? (_fields = new List<Field>()); }
        }


        public string EntityName { get; set; }
        public string Path { get; set; }
        public bool IsOptional { get; set; }
        public bool CanBeEmpty { get; set; }
        /// <summary>
        /// An entity without its own culture inherits Validator.Culture. This needs InitializeAsync
        /// to have set Validator first.
        /// </summary>
        public CultureInfo Culture
        {
            get { return _culture ?? Validator.Culture; }
            set { _culture = value; }
        }

        /// <summary>
        /// Surrounding spaces are removed. "tab" in any case, or the two characters backslash and
        /// t, become a real tab character. For example, " TAB " becomes "\t".
        /// </summary>
        public string Delimiter
        {
            get { return _delimiter; }
            set
            {
                var finalString = value.Trim();
                if (finalString.ToLower() == "tab" || finalString == "\\t")
                {
                    finalString = "\t";
                }
                _delimiter = finalString;
            }
        }

        /// <summary>
        /// May be called several times in one run, from InitializeSchemeAsync and from
        /// ValidateSchemeAsync. Validator is refreshed on every call, but the rest runs only once.
        /// This keeps the FieldType and NotNull rules from being added again.
        /// </summary>
        public async Task InitializeAsync(Validator validator, IValidationContext validationContext)
        {
            Validator = validator;

            if (_initialized)
            {
                return;
            }

            _similarResultCountLimit = validator.SimilarResultCountLimit;

            // Without a name the entity stays uninitialized, so each later call reports this error
            // again. ValidateAsync would throw for such an entity.
            if (string.IsNullOrEmpty(EntityName))
            {
                var validationResult = BusinessRuleValidationResult.CreateError($"Please specify the name of '{Path}' entity");
                validationResult.Tag = "Missing entity names";

                validationContext.AddValidationResults(validationResult);
                return;
            }

            // Explicit binding for Field.Type attribute to FieldType validation rule
            var fieldTypeValidator = new FieldType();

            // Every field gets the same FieldType instance, appended after the rules written in
            // the scheme.
            foreach (var field in Fields)
            {
                field.ValidationRules.Add(fieldTypeValidator);
                await field.InitializeAsync(this);
            }

            _initialized = true;
        }

        /// <summary>
        /// Needs a finished InitializeAsync and a DataStorage filled by Validator.LoadData. A
        /// missing table is an error only for required entities. An empty table is an error unless
        /// CanBeEmpty is set. Either case stops the entity before any rule runs.
        /// </summary>
        public async Task ValidateAsync(DataStorage dataStorage, IValidationContext validationContext)
        {
            if (!_initialized)
            {
                throw Log.ErrorAndCreateException<Exception>("Validator is not initialized");
            }

            IDataTable dataTable;
            if (!dataStorage.TryGetValue(EntityName, out dataTable) && !IsOptional)
            {
                var businessRuleValidationMessage = new BusinessRuleValidationMessage(ValidationResultType.Error, $"Error: '{EntityName}' not found, but required");
                validationContext.Add(businessRuleValidationMessage);
                return;
            }

            // Reached when an optional entity has no loaded table; nothing is reported.
            if (dataTable == null)
            {
                return;
            }

            if (!CanBeEmpty && dataTable.Count == 0)
            {
                var businessRuleValidationMessage = new BusinessRuleValidationMessage(ValidationResultType.Error, $"Error: '{EntityName}' should contain at least one row of data");
                validationContext.Add(businessRuleValidationMessage);
                return;
            }

            foreach (var field in Fields)
            {
                foreach (var rule in field.ValidationRules)
                {
                    // A new context is built for each rule so it carries the current field. The
                    // result limit caps how many similar results one rule returns.
                    var ruleValidationContext = new RuleValidationContext
                    {
                        Culture = Culture,
                        Data = dataStorage,
                        DataTable = dataTable,
                        Entity = this,
                        Field = field,
                        MaximumValidationResults = _similarResultCountLimit,
            };

                    var validationResults = await rule.ValidateAsync(ruleValidationContext);
                    foreach (var validationMessage in validationResults)
                    {
                        // The tag groups a result by table, column and rule, for example
                        // "Orders.Amount : NotNull", together with its row and column position.
                        validationMessage.Tag = new { Name = $"{dataTable.Name}.{field.ColumnName} : {rule.Name}", validationMessage.Line, ColumnName = validationMessage.Field.Name, validationMessage.Field.ColumnIndex };
                        validationContext.Add(validationMessage);
                    }
                }
            }
        }

        /// <summary>
        /// Only forwards to the fields; the entity-level checks happen in InitializeAsync and
        /// Validator.CheckForDuplicates.
        /// </summary>
        public async Task ValidateSchemeAsync(IValidationContext validationContext)
        {
            foreach (var field in Fields)
            {
                await field.ValidateSchemeAsync(validationContext);
            }
        }
    }
}
