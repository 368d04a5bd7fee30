/*
 * The root of a parsed scheme, holding the entities and running a validation. ValidateAsync first
 * loads every table that the entities' fields refer to, using the first data source factory that
 * accepts the source. It then initializes the scheme and stops if loading or initialization
 * reported errors. Otherwise it validates each entity in turn. Each entity gets its own result
 * context, which is logged and then merged. The loaded tables live in _dataStorage for the life of
 * this instance. ValidatorRunner creates a new Validator for every run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Portable.Xaml.Markup;
using System.Xml.Serialization;
using Catel.Data;
using Catel.IoC;
using Catel.Logging;
using Brireren.DataValidation.Converters;
using Brireren.DataValidation.Services;

namespace Brireren.DataValidation
{
    [ContentProperty("Entities")]
    public class Validator
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof (Validator));

        private readonly DataStorage _dataStorage = new DataStorage();
        private IList<Entity> _entities;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IList<Entity> Entities => _entities ?? (_entities = new List<Entity>());

        /// <summary>
        /// How many error entries to log for a single validator.
        /// </summary>
        public int SimilarResultCountLimit { get; set; } = 10;


        [TypeConverter(typeof (LogLevelConverter))]
        public ValidationResultType DefaultLogLevel { get; set; } = ValidationResultType.Error;


        /// <summary>
        /// Used by entities that do not set their own culture, both when reading tables and when
        /// running rules.
        /// </summary>
        public CultureInfo Culture { get; set; } = CultureInfo.CurrentCulture;


        /// <summary>
        /// Set by ValidatorRunner after parsing. LoadData needs it to find the data source
        /// factories.
        /// </summary>
        [XmlIgnore]
        internal IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// The order matters. Data is loaded before the entities are initialized, and rules only
        /// run when neither step reported an error.
        /// </summary>
        public async Task<IValidationContext> ValidateAsync(string source)
        {
            Log.Info("Start importing data");
            Log.Info($"----------------------------------------------------------------{Environment.NewLine}");

            var validationContext = new ValidationContext();
            var sw = Stopwatch.StartNew();
            // A loading failure, such as an unsupported source, becomes an error result and ends
            // the run. The finally block still logs the elapsed time.
            try
            {
                LoadData(source, validationContext);
            }
            catch (Exception ex)
            {
                validationContext.Add(BusinessRuleValidationResult.CreateError(ex.Message));

                return validationContext;
            }

            finally
            {
                sw.Stop();
                Log.Info($"Finished importing all data in {sw.ElapsedMilliseconds} ms{Environment.NewLine}");
            }

            await InitializeSchemeAsync(validationContext);

            foreach (var error in validationContext.GetValidations())
            {
                if (error.ValidationResultType == ValidationResultType.Error)
                {
                    Log.ErrorWithData(error.Message, new LogData { { "Error", error } });
                }
                else
                {
                    Log.WarningWithData(error.Message, new LogData { { "Warning", error } });
                }
            }

            validationContext.SynchronizeWithContext(validationContext);

            // Rule validation would read tables that failed to load, so it is skipped here.
            if (validationContext.HasErrors)
            {
                Log.Error("Cannot perform the validation because there is an error in loaded data.");
                return validationContext;
            }

            await ValidateCoreAsync(validationContext);

            return validationContext;
        }

        /// <summary>
        /// Each entity validates into its own context, which is logged and then merged. A
        /// ValidationException stops all remaining entities and adds only its message.
        /// </summary>
        private async Task ValidateCoreAsync(ValidationContext validationContext)
        {
            var sw = Stopwatch.StartNew();
            Log.Info("Start validating data");
            Log.Info($"----------------------------------------------------------------{Environment.NewLine}");

            // Counts open indents, so that after an exception the final loop still removes the
            // indent left by the interrupted entity.
            var indentationCount = 0;
            try
            {
                foreach (var entity in Entities)
                {
                    Log.Info("Start validating '{0}'", entity.EntityName);

                    Log.Indent();
                    indentationCount++;
                    sw.Restart();
                    var entityContext = new ValidationContext();
                    await entity.ValidateAsync(_dataStorage, entityContext);
                    sw.Stop();
                    Log.Unindent();
                    indentationCount--;

                    var validationsCount = ComputeNumberOfValidations(entity);
                    var elapsedMilliseconds = sw.ElapsedMilliseconds;

                    foreach (var error in entityContext.GetValidations())
                    {
                        if (error.ValidationResultType == ValidationResultType.Error)
                        {
                            Log.ErrorWithData(error.ToString(), new LogData { { "Error", error } });
                        }
                        else
                        {
                            Log.WarningWithData(error.ToString(), new LogData { { "Warning", error } });
                        }
                    }

                    Log.Info(
                        $"Finished validating '{entity.EntityName}' in {elapsedMilliseconds} ms. Values checked: {validationsCount:N0}. Issues found: {entityContext.GetValidationCount()}{Environment.NewLine}");

                    validationContext.SynchronizeWithContext(entityContext);
                }
            }
            catch (ValidationException exception)
            {
                validationContext.Add(exception.FieldValidationMessage);
            }
            finally
            {
                for (var i = 0; i < indentationCount; i++)
                {
                    Log.Unindent();
                }
            }
        }

        /// <summary>
        /// Gives the number of rule checks for an entity: the sum of all its fields' rule counts
        /// times its row count. For example, fields with 2, 1 and 1 rules over 250 rows give 4 ×
        /// 250 = 1000. An entity with no loaded table gives 0.
        /// </summary>
        private int ComputeNumberOfValidations(Entity entity)
        {
            IDataTable dataTable;
            if (!_dataStorage.TryGetValue(entity.EntityName, out dataTable))
            {
                return 0;
            }

            var compexityPerRow = 0;
            foreach (var field in entity.Fields)
            {
                compexityPerRow += field.ValidationRules.Count;
            }

            var computedComplexity = compexityPerRow * dataTable.Count;
            return computedComplexity;
        }

        /// <summary>
        /// Works in two passes. The first pass creates one table per referenced entity whose Path
        /// exists in the source. The second pass loads the rows of every table. Entities that are
        /// missing from the source are left out of _dataStorage, and Entity.ValidateAsync then
        /// reports them.
        /// </summary>
        private void LoadData(string source, IValidationContext validationContext)
        {
            Log.Indent();
            try
            {
                // Preload all referenced data
                var referencesInfo = from r in GetInnerReferences()
                                     group r by r.EntityName
                                     into newGroup
                                     select new
                                     {
                                         Entity = newGroup.Key,
                                         Fields = (from r in newGroup select r).ToArray(),
                                     };

                var serviceLocator = this.ServiceLocator;
                var services = serviceLocator.ResolveTypes(typeof(IDataSourceFactory));
                // When several registered factories accept the source, the first one returned by the
                // service locator wins.
                var dataSourceFactory = services.OfType<IDataSourceFactory>()
                                                .FirstOrDefault(f => f.IsSupported(source));
                if (dataSourceFactory == null)
                {
                    throw Log.ErrorAndCreateException<NotSupportedException>($"The directory or file or connection string format is not supported");
                }

                var dataSource = dataSourceFactory.Create(source);
                foreach (var item in referencesInfo)
                {
                    var entityName = item.Entity;

                    // With duplicate entity names only the first entity's path, delimiter and culture
                    // are used. CheckForDuplicates reports the duplicates separately.
                    var entity = (from e in _entities where string.Equals(e.EntityName, entityName) select e).First();

                    var exisits = dataSource.Contains(entity.Path);
                    if (exisits)
                    {
                        var dataTableContext = new DataTableContext
                        {
                            Name = entityName,
                            Source = entity.Path,
                            Delimiter = entity.Delimiter,
                            IsOptional = entity.IsOptional,
                            Fields = item.Fields,
                            Culture = entity.Culture
                        };
                        IDataTable dataTable = dataSource.CreateDataTable(dataTableContext);
                        _dataStorage.Add(entityName, dataTable);
                    }
                }

                // Load actual data
                foreach (var entry in _dataStorage.Values)
                {
                    // The whole source is passed to every table; each table reads its own part using
                    // the context it was created with.
                    entry.LoadData(source, validationContext);
                }
            }
            finally
            {
                Log.Unindent();
            }
        }

        /// <summary>
        /// Yields one reference per field, by column name or by column index. The sequence is lazy,
        /// so it reflects the entities at the moment it is enumerated.
        /// </summary>
        private IEnumerable<InnerFieldReference> GetInnerReferences()
        {
            foreach (var entity in Entities)
            {
                foreach (var field in entity.Fields)
                {
                    if (!field.ColumnIndex.HasValue)
                    {
                        yield return new InnerFieldReference(entity.EntityName, field.Name, field.ColumnName);
                    }
                    else
                    {
                        yield return new InnerFieldReference(entity.EntityName, field.Name, field.ColumnIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Can safely be called more than once, because each entity initializes only once.
        /// </summary>
        public async Task InitializeSchemeAsync(IValidationContext validationContext)
        {
            foreach (var entity in Entities)
            {
                await entity.InitializeAsync(this, validationContext);
            }
        }


        /// <summary>
        /// Checks the scheme alone, without touching data. Once any error has been recorded, the
        /// remaining entities are still initialized but no longer scheme-checked. This stops one
        /// broken entity from producing a flood of follow-on errors.
        /// </summary>
        public async Task<IValidationContext> ValidateSchemeAsync()
        {
            var validationContext = new ValidationContext();

            CheckForDuplicates(validationContext);

            foreach (var entity in Entities)
            {
                await entity.InitializeAsync(this, validationContext);
                if (!validationContext.HasErrors)
                {
                    await entity.ValidateSchemeAsync(validationContext);
                }
            }

            if (validationContext.HasErrors)
            {
                Log.Error("Cannot perform the validation because there is an error in the validation scheme.");
            }

            foreach (var result in validationContext.GetBusinessRuleErrors())
            {
                Log.ErrorWithData(result.Message, new LogData { { "Error", result.Message } });
            }

            foreach (var result in validationContext.GetWarnings())
            {
                Log.WarningWithData(result.Message, new LogData { { "Warning", result.Message } });
            }
            return validationContext;
        }

        /// <summary>
        /// Reports all duplicate names in one message. For example, two "Orders" entities and two
        /// "Items" entities give "Detected duplicate entities: 'Orders', 'Items'".
        /// </summary>
        private void CheckForDuplicates(IValidationContext validationContext)
        {
            var names = (from e in Entities
                         group e by e.EntityName
                             into g
                             select new { Count = g.Count(), Name = g.Key })
                .Where(r => r.Count > 1)
                .Select(x => $"'{x.Name}'")
                .ToList();

            if (!names.Any())
            {
                return;
            }

            var errorMessage = string.Join(", ", names);
            var businessRuleValidationMessage = new BusinessRuleValidationMessage(ValidationResultType.Error, $"Error: Detected duplicate entities: {errorMessage}");
            validationContext.Add(businessRuleValidationMessage);
        }
    }
}
