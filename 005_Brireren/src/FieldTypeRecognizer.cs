/*
 * Works out which field type a column holds. It starts from every type description the service
 * offers and drops each one that rejects a sample value. The default type description is never
 * dropped, so samples alone cannot empty the candidate set. A type picked by the user overrides
 * detection as long as it stays a candidate, and a sample that eliminates it also clears the
 * choice. The TypeDescription property resolves the effective type, and IsDirty records when a
 * user choice changes that effective type.
 */
namespace Brireren
{
    using Catel;
    using Catel.Data;
    using Services;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Class that can recognize the type of a field based on given input. The possible field types are provided by the
    /// <see cref="ITypeDescriptionService"/>.
    /// </summary>
    public class FieldTypeRecognizer : ObservableObject, ICloneable
    {
        #region Fields
        /// <summary>
        /// Holds the candidate types that are still consistent with every sample seen. It starts as
        /// the full available set, and AddSampleValue only removes from it.
        /// </summary>
        private readonly HashSet<TypeDescription> _possibleTypeDescriptions;
        private readonly ITypeDescriptionService _typeDescriptionService;
        /// <summary>
        /// Holds the user's explicit choice; null means the type is detected from the candidates.
        /// DefineType and AddSampleValue keep it either null or a member of the candidate set.
        /// </summary>
        private TypeDescription _userDefinedType;
        private bool _isDirty;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldTypeRecognizer" /> class.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        /// <param name="typeDescriptionService">The service that resolves type descriptions</param>
        /// <exception cref="ArgumentNullException">The <paramref name="typeDescriptionService"/> is <c>null</c>.</exception>
        public FieldTypeRecognizer(string name, ITypeDescriptionService typeDescriptionService)
        {
            Argument.IsNotNull(() => typeDescriptionService);

            // The name must not be null; surrounding whitespace is removed.
            Name = name.Trim();
            _typeDescriptionService = typeDescriptionService;
            // The descriptions are copied into a new set, so removing candidates here leaves the
            // service's collection untouched.
            _possibleTypeDescriptions = new HashSet<TypeDescription>(_typeDescriptionService.GetAvailableTypeDescriptions());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FieldTypeRecognizer" /> class, which clones all
        /// internal properties into a new instance. This is used to create a clone of an instance without
        /// exposing anything.
        /// </summary>
        /// <param name="other">The other instance to clone.</param>
        protected FieldTypeRecognizer(FieldTypeRecognizer other)
        {
            _typeDescriptionService = other._typeDescriptionService;
            _userDefinedType = other._userDefinedType;
            // The set is copied but its TypeDescription objects are shared. Format patterns that
            // samples teach a date or yes/no type through one recognizer are therefore seen
            // through the clone too. IsDirty is not copied and starts false.
            _possibleTypeDescriptions = new HashSet<TypeDescription>(other.PossibleTypeDescriptions);
            Name = other.Name;
        }
        #endregion

        #region Properties
        public string Name { get; }

        public HashSet<TypeDescription> PossibleTypeDescriptions
        {
            get { return _possibleTypeDescriptions; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has defined or detected type.
        /// </summary>
        /// <value><c>true</c> if this instance has defined or detected type; otherwise, <c>false</c>.</value>
        public bool HasDefinedOrDetectedType
        {
            // Zero candidates also counts as detected, because the getter then falls back to the
            // service default.
            get { return _userDefinedType != null || _possibleTypeDescriptions.Count <= 1; }
        }

        /// <summary>
        /// Gets or sets the type description. If not set yet, this property will try to determine the best matching
        /// type description based on the possible type descriptions settings.
        /// </summary>
        /// <value>The type description.</value>
        public TypeDescription TypeDescription
        {
            get
            {
                // The type is resolved in this order: the user's choice, then the service default
                // when no candidates remain, then the single remaining candidate, then a
                // non-nullable candidate that is not the default, then any candidate. For example,
                // with candidates {int, int?, default}, int is returned. When several non-nullable
                // candidates remain, the winner depends on the HashSet's enumeration order.
                if (_userDefinedType != null)
                {
                    return _userDefinedType;
                }

                if (!_possibleTypeDescriptions.Any())
                {
                    return _typeDescriptionService.DefaultTypeDescription;
                }

                if (_possibleTypeDescriptions.Count == 1)
                {
                    return _possibleTypeDescriptions.Single();
                }

                // Otherwise just return a type description that is not nullable
                var type = _possibleTypeDescriptions.FirstOrDefault(x => !x.IsNullable && !Equals(x, _typeDescriptionService.DefaultTypeDescription));
                // This is reached only when every candidate is nullable or is the default, so the
                // first of those is returned.
                if (type is null)
                {
                    return _possibleTypeDescriptions.FirstOrDefault();
                }

                return type;
            }
            set
            {
                // Assigning a type that is not a candidate clears the user's choice instead of
                // throwing. The success flag from DefineType is discarded here.
                DefineType(value);
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                _isDirty = value;
                RaisePropertyChanged(() => IsDirty);
            }
        }
        #endregion

        #region IClonable
        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Defines the type of the field.
        /// </summary>
        /// <param name="typeDescription">The type description.</param>
        /// <returns><c>true</c> if the type is in the possible range and has been accepted; otherwise <c>false</c>.</returns>
        public bool DefineType(TypeDescription typeDescription)
        {
            // A null or eliminated type is rejected and also clears any earlier user choice, which
            // hands the result back to detection from the candidates.
            if (!_possibleTypeDescriptions.Contains(typeDescription))
            {
                SetUserDefinedType(null);
                return false;
            }

            SetUserDefinedType(typeDescription);
            return true;
        }

        private void SetUserDefinedType(TypeDescription newTypeDescription)
        {
            var usedFieldTypeDescription = _userDefinedType;
            if (Equals(usedFieldTypeDescription, newTypeDescription))
            {
                return;
            }

            // This is read before the field changes, so the previous effective type is compared,
            // not the previous user choice. Defining int when int was already the only candidate
            // leaves IsDirty untouched. Clearing a choice compares against null, so it marks the
            // recognizer dirty whenever a type was in effect.
            var typeDescriptionBeforeChange = TypeDescription;

            _userDefinedType = newTypeDescription;

            if (!Equals(typeDescriptionBeforeChange, newTypeDescription))
            {
                IsDirty = true;
            }

            // An empty property name tells listeners that every property may have changed, so
            // TypeDescription and HasDefinedOrDetectedType are read again.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Adds a sample value for the recognizer, which will try to determine if the <see cref="PossibleTypeDescriptions"/>
        /// do not match the given <paramref name="stringValue"/>.
        /// </summary>
        /// <param name="stringValue">The raw string value.</param>
        /// <param name="cultureInfo">The culture info to use for parsing the value.</param>
        public void AddSampleValue(string stringValue, CultureInfo cultureInfo)
        {
            // Removals are collected first because a HashSet cannot be modified while it is being
            // enumerated.
            var typesToRemove = new List<TypeDescription>();

            // Iterate through all possible types
            foreach (var possibleTypeDescription in _possibleTypeDescriptions)
            {
                // Never cleanup the default type (fallback type)
                if (Equals(possibleTypeDescription, _typeDescriptionService.DefaultTypeDescription))
                {
                    continue;
                }

                // IsMatch on some types also records a format pattern on the type description.
                // Sampling therefore changes how the surviving types format values later.
                if (!possibleTypeDescription.IsMatch(stringValue, cultureInfo))
                {
                    typesToRemove.Add(possibleTypeDescription);
                }
            }

            // Make sure these types are removed from the possible type names
            foreach (var typeToRemove in typesToRemove)
            {
                _possibleTypeDescriptions.Remove(typeToRemove);
            }

            // Make sure the user defined type is still valid
            if (_userDefinedType != null && !_possibleTypeDescriptions.Contains(_userDefinedType))
            {
                SetUserDefinedType(null);
            }
        }

        /// <summary>
        /// Clones this instance by creating a new instance and coping settings from this instance.
        /// </summary>
        /// <returns>New instance of this class.</returns>
        public virtual FieldTypeRecognizer Clone()
        {
            return new FieldTypeRecognizer(this);
        }
        #endregion
    }
}
