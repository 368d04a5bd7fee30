/*
 * Loads one entity from a data source into memory and serves configured fields by name. LoadData
 * checks that the entity exists and reports an error only if it is mandatory. It then reads every
 * row, mapping each field to a column from the first row's headers, and keeps only the configured
 * fields with the reader's row number. Count and the getters read that stored list, so LoadData
 * must run first; before that the list is null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Catel;
using Catel.Data;
using Catel.Logging;

namespace Brireren.DataValidation
{
    public class DataTable : IDataTable
    {
        #region Constructors
        /// <summary>
        /// The order of fields in the context fixes each field's position in every stored row. A
        /// null field array gives a table with no fields.
        /// </summary>
        public DataTable(IDataSource dataSource, DataTableContext context)
        {
            Argument.IsNotNull(nameof(dataSource), dataSource);
            Argument.IsNotNull(nameof(context), context);

            _dataSource = dataSource;
            Name = context.Name;
            Location = context.Source;
            IsOptional = context.IsOptional;
            Culture = context.Culture;
            _delimiter = context.Delimiter;

            _fields = new List<InnerFieldReference>();

            if (context.Fields != null)
            {
                _fields.AddRange(context.Fields);
            }
        }
        #endregion

        #region Properties
        public string Name { get; private set; }

        public string Location { get; private set; }

        public bool IsOptional { get; set; }

        public CultureInfo Culture { get; private set; }
        #endregion

        private static readonly ILog Log = LogManager.GetLogger(typeof(DataTable));
        private List<LineValues> _data;
        private readonly IDataSource _dataSource;
        private readonly string _delimiter;
        private readonly List<InnerFieldReference> _fields;

        #region IDataTable Members
        void IDataTable.LoadData(string source, IValidationContext validationContext)
        {
            // Reset first, so a missing entity or a read that throws leaves Count at zero instead
            // of keeping earlier rows.
            _data = new List<LineValues>();

            var entityPath = Location;

            if (!_dataSource.Contains(entityPath))
            {
                // An optional entity that is absent is skipped without adding any validation
                // result.
                if (!IsOptional)
                {
                    var result = BusinessRuleValidationResult.CreateError("Data source doesn't contains the '{0}' entity path", entityPath);
                    result.Tag = "Entity path is defined as mandatory in VXML file but does not exist";
                    validationContext.AddValidationResults(result);
                }

                return;
            }

            // Helper list to store the difference issues in 
            var validationResults = new List<IValidationResult>();

            var data = new List<LineValues>();

            var timer = Stopwatch.StartNew();

            var context = new DataSourceContext
            {
                Culture = Culture,
                Source = entityPath,
                Delimiter = _delimiter
            };

            int headersCount = 0;
            using (var dataReader = _dataSource.CreateReader(context))
            {
              
                var firstLine = true;
                var indices = new int[_fields.Count];

                while (dataReader.Read())
                {
                    // Headers are read only after the first Read, so column lookup and its errors
                    // happen once, here. An entity with no rows gets no column check at all.
                    if (firstLine)
                    {
                        headersCount = dataReader.FieldHeaders.Length;

                        GetColumnIndices(entityPath, dataReader, validationResults, indices);

                        firstLine = false;

                        validationContext.AddValidationResults(validationResults.ToArray());
                    }

                    var lineValues = new LineValues(dataReader.Row, new List<string>(_fields.Count));
                    foreach (var index in indices)
                    {
                        string content = null;

                        // An index of -1 marks a column that was not found, and its value is
                        // stored as null.
                        if (index >= 0)
                        {
                            content = dataReader.GetField(index);
                        }

                        lineValues.Values.Add(content);
                    }

                    data.Add(lineValues);
                }                
            }

            timer.Stop();

            // The format arguments fill {0} with the location, {1} with the elapsed milliseconds,
            // {2} with the row count and {3} with the header count.
            Log.Info("Reading '{0}' ({3} columns, {2} rows). Finished in {1} ms", Location, timer.ElapsedMilliseconds, data.Count, headersCount);
            _data = data;
        }

        /// <summary>
        /// Fills indices in field order. An explicit ColumnIndex is used as it is; otherwise the
        /// header is found by exact, case-sensitive match. Example: for headers Id, Name, Price and
        /// fields Name, Price (index 2) and Qty, indices become [1, 2, -1] and one "Missing
        /// columns" error is added.
        /// </summary>
        private void GetColumnIndices(string path, IDataReader reader, ICollection<IValidationResult> validationResults, int[] indices)
        {
            for (var i = 0; i < _fields.Count; i++)
            {
                var field = _fields[i];
                if (!field.ColumnIndex.HasValue)
                {
                    var columnIndex = Array.IndexOf(reader.FieldHeaders, field.ColumnName);
                    if (columnIndex < 0)
                    {
                        var result = BusinessRuleValidationResult.CreateError($"Unable to find column '{field.ColumnName}' in '{path}'");
                        result.Tag = "Missing columns";
                        validationResults.Add(result);
                    }

                    indices[i] = columnIndex;
                }
                else
                {
                    indices[i] = field.ColumnIndex.Value;
                }
            }
        }

        /// <summary>
        /// The field index is resolved now, so an unknown name throws at call time. Rows are
        /// projected lazily from the list held at the moment of the call.
        /// </summary>
        public IEnumerable<LineValue> GetFieldValues(string fieldName)
        {
            var index = GetFieldIndex(fieldName);
            return _data.Select(x => new LineValue(x.Line, x.Values[index]));
        }

        public IEnumerable<LineValues> GetFieldsValues(params string[] fields)
        {
            var indices = fields.Select(GetFieldIndex).ToArray();
            // Values follow the order of the requested names. For example, ("Price", "Name") on
            // fields Name, Price gives [Price, Name] for each row.
            return _data.Select(x => new LineValues(x.Line, indices.Select(index => x.Values[index]).ToList()));
        }

        public int Count
        {
            get { return _data.Count; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Linear search by exact field name, where the first match wins. The match's position in
        /// the configured list is the index into each row's values.
        /// </summary>
        private int GetFieldIndex(string fieldName)
        {
            for (int i = 0; i < _fields.Count; i++)
            {
                var field = _fields[i];
                if (field.FieldName == fieldName)
                {
                    return i;
                }
            }

            throw Log.ErrorAndCreateException<Exception>($"Invalid field name: {fieldName}");
        }

        #endregion
    }
}
