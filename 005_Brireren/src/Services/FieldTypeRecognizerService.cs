/*
 * Caches field type recognizers by name and file, creating each one through the type factory on
 * first request. The cache is static, so every instance of the service shares it, and ClearCache
 * empties it for all of them.
 */
using System;
using System.Collections.Generic;
using Catel;
using Catel.IoC;
using Catel.Logging;

namespace Brireren.Services
{
    public class FieldTypeRecognizerService : IFieldTypeRecognizerService
    {
        #region Constructors
        private static readonly ILog Log = LogManager.GetLogger(typeof(FieldTypeRecognizerService));

        public FieldTypeRecognizerService(ITypeFactory typeFactory)
        {
            Argument.IsNotNull(nameof(typeFactory), typeFactory);

            _typeFactory = typeFactory;
        }
        #endregion

        #region Methods

        #region Implementation of IFieldTypeRecognizerService
        public FieldTypeRecognizer GetFieldTypeRecognizer(string filePath, string name)
        {
            // The key is the name as given plus the lower-cased path. For example, "Id" and
            // "C:\Data\a.csv" give "Id_c:\data\a.csv", so path case is ignored but name case is
            // not.
            var key = name + "_" + filePath.ToLowerInvariant();

            if (!FieldTypeRecognizers.TryGetValue(key, out FieldTypeRecognizer? fieldTypeRecognizer))
            {
                // If creation fails this returns null and nothing is cached, so the next call for
                // the same key tries again.
                fieldTypeRecognizer = AddFieldTypeRecognizer(key, name);
            }

            return fieldTypeRecognizer;
        }

        public void ClearCache()
        {
            FieldTypeRecognizers.Clear();
        }
        #endregion

        #region Other methods
        private FieldTypeRecognizer? AddFieldTypeRecognizer(string key, string name)
        {
            FieldTypeRecognizer? type = null;

            try
            {
                // The name is supplied as a constructor argument, and the factory fills any
                // remaining constructor parameters from its dependency resolver.
                type = _typeFactory.CreateInstanceWithParametersAndAutoCompletion<FieldTypeRecognizer>(name);

                FieldTypeRecognizers[key] = type;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so callers see only the null result.
                Log.Error($"Failed to add type to type recognizer dictionary; key = \"{key}\"; name = \"{name}\": " + $"\n{ex}");
            }

            return type;
        }
        #endregion
        #endregion

        #region Fields
        private static readonly Dictionary<string, FieldTypeRecognizer> FieldTypeRecognizers = new Dictionary<string, FieldTypeRecognizer>();

        private readonly ITypeFactory _typeFactory;
        #endregion
    }
}
