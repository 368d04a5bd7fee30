/*
 * Maps CLR types to column type descriptions through a static table of factories that is built
 * once in the static constructor. Known types get a new description on every call. The exception
 * is string, which always returns the one shared StringType instance that also serves as the
 * default. An unknown type gets a generic TypeDescription, and a factory for it is added to the
 * table. AvailableTypes sets which types are offered as column choices, and in what order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brireren.TypeDescriptions;

namespace Brireren.Services
{
    public class TypeDescriptionService : ITypeDescriptionService
    {
        #region Constructors
        static TypeDescriptionService()
        {
            AvailableTypes = new Type[]
            {
                typeof(int), typeof(int?), typeof(decimal), typeof(decimal?), typeof(bool), typeof(bool?),
                typeof(DateTime?), typeof(TimeSpan?), typeof(string), typeof(YesNoBoolean), typeof(YesNoBoolean?),
            };

            // This one instance is returned both for string and as DefaultTypeDescription, so
            // changes to it show up everywhere.
            StringTypeDescription = new StringType();

            TypeDescriptionFactories = new Dictionary<Type, Func<TypeDescription>>
            {
                { typeof(int), () => new IntegerType(false) },
                { typeof(int?), () => new IntegerType(true) },
                { typeof(decimal), () => new NumericType(false) },
                { typeof(decimal?), () => new NumericType(true) },
                { typeof(DateTime), () => new DateTimeType(false) },
                { typeof(DateTime?), () => new DateTimeType(true) },
                { typeof(bool), () => new BooleanType(false) },
                { typeof(bool?), () => new BooleanType(true) },
                { typeof(TimeSpan), () => new TimeSpanType(false) },
                { typeof(TimeSpan?), () => new TimeSpanType(true) },
                { typeof(string), () => StringTypeDescription },
                { typeof(YesNoBoolean), () => new YesNoBooleanType(false) },
                { typeof(YesNoBoolean?), () => new YesNoBooleanType(true) },
            };
        }
        #endregion

        #region Methods

        #region ITypeDescriptionService members.
        public TypeDescription DefaultTypeDescription => StringTypeDescription;

        public TypeDescription GetTypeDescription(Type type)
        {
            if (TypeDescriptionFactories.TryGetValue(type, out var typeDescriptionFactory))
            {
                // The factory runs on each call, so callers get their own instance for every type
                // except string.
                return typeDescriptionFactory();
            }

            Func<TypeDescription> newTypeDescriptionFactory = () => new TypeDescription(type);
            // The table is static and shared by all instances, so an unknown type is registered
            // once for the whole process.
            TypeDescriptionFactories[type] = newTypeDescriptionFactory;

            return newTypeDescriptionFactory();
        }

        public TypeDescription[] GetAvailableTypeDescriptions()
        {
            // The result follows the order of AvailableTypes, and each element is created fresh by
            // GetTypeDescription.
            return (from type in AvailableTypes
                    select GetTypeDescription(type)).ToArray();
        }
        #endregion
        #endregion

        #region Fields
        private static readonly TypeDescription StringTypeDescription;
        /// <summary>
        /// Descriptions of some basic type factories.
        /// </summary>
        private static readonly Dictionary<Type, Func<TypeDescription>> TypeDescriptionFactories;
        /// <summary>
        /// Mapping of possible column types.
        /// </summary>
        private static readonly Type[] AvailableTypes;
        #endregion
    }
}
