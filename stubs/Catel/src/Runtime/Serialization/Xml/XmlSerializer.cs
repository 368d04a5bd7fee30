// Stand-in for Catel's XmlSerializer (Catel.Runtime.Serialization.Xml), written for this project;
// holds only the members the project calls. Writes a model as XML: models (ModelBase) give their
// registered properties and the properties marked [IncludeInSerialization], other classes their public
// read/write properties; collections give one Item element per entry; simple values are invariant
// text. A "type" attribute names the runtime type wherever it differs from the declared one, so
// lists of interfaces read back. Serializer modifiers named on the model type see every member.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Catel.Data;
using Catel.IoC;

namespace Catel.Runtime.Serialization.Xml
{
    public class XmlSerializer : IXmlSerializer
    {
        private const string ItemElementName = "Item";
        private const string TypeAttributeName = "type";
        private const string NullAttributeName = "null";

        public void Serialize(object model, Stream stream)
        {
            Argument.IsNotNull(nameof(model), model);
            Argument.IsNotNull(nameof(stream), stream);

            var element = new XElement(GetElementName(model.GetType()));
            WriteValue(element, model, typeof(object));
            new XDocument(element).Save(stream);
        }

        public object Deserialize(Type modelType, Stream stream)
        {
            Argument.IsNotNull(nameof(modelType), modelType);
            Argument.IsNotNull(nameof(stream), stream);

            var document = XDocument.Load(stream);
            return ReadValue(document.Root, modelType);
        }

        /// <summary>
        /// Catel's own serializer remembers objects it has already written and writes a reference
        /// the next time it meets one. This stub writes an object again at every visit, so an
        /// object shared by two members reads back as two copies, and an object that reaches itself
        /// recurses without end.
        /// </summary>
        private void WriteValue(XElement element, object value, Type declaredType)
        {
            if (value is null)
            {
                element.SetAttributeValue(NullAttributeName, true);
                return;
            }

            var type = value.GetType();
            if (type != declaredType)
            {
                element.SetAttributeValue(TypeAttributeName, GetTypeName(type));
            }

            if (IsSimple(type))
            {
                element.Value = ObjectToStringHelper.ToString(value);
                return;
            }

            if (value is IEnumerable enumerable)
            {
                var itemType = GetItemType(type);
                foreach (var item in enumerable)
                {
                    var itemElement = new XElement(ItemElementName);
                    WriteValue(itemElement, item, itemType);
                    element.Add(itemElement);
                }

                return;
            }

            var context = new SerializationContext(value, type);
            var modifiers = GetModifiers(type);
            foreach (var member in GetMembers(type))
            {
                var memberValue = new MemberValue(type, member.Type, member.Name, member.GetValue(value));
                // This stub calls only SerializeMember on each modifier (and DeserializeMember
                // when reading). Catel's serializer also asks each modifier whether to ignore a
                // member, and calls it before and after the whole model.
                foreach (var modifier in modifiers)
                {
                    modifier.SerializeMember(context, memberValue);
                }

                var memberElement = new XElement(member.Name);
                WriteValue(memberElement, memberValue.Value, member.Type);
                element.Add(memberElement);
            }
        }

        private object ReadValue(XElement element, Type declaredType)
        {
            if ((bool?)element.Attribute(NullAttributeName) == true)
            {
                return null;
            }

            var typeName = (string)element.Attribute(TypeAttributeName);
            var type = typeName is null ? declaredType : ResolveType(typeName);

            if (IsSimple(type))
            {
                return StringToObjectHelper.ToRightType(type, element.Value);
            }

            if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                var itemType = GetItemType(type);
                var items = element.Elements(ItemElementName).Select(x => ReadValue(x, itemType)).ToList();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(itemType, items.Count);
                    for (var i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }

                    return array;
                }

                var collectionType = type.IsInterface ? typeof(List<>).MakeGenericType(itemType) : type;
                var collection = CreateInstance(collectionType);
                var addMethod = collectionType.GetMethod("Add", new[] { itemType }) ?? collectionType.GetMethod("Add");
                foreach (var item in items)
                {
                    addMethod.Invoke(collection, new[] { item });
                }

                return collection;
            }

            var model = CreateInstance(type);
            var context = new SerializationContext(model, type);
            var modifiers = GetModifiers(type);
            foreach (var member in GetMembers(type))
            {
                var memberElement = element.Element(member.Name);
                if (memberElement is null)
                {
                    continue;
                }

                var memberValue = new MemberValue(type, member.Type, member.Name, ReadValue(memberElement, member.Type));
                foreach (var modifier in modifiers)
                {
                    modifier.DeserializeMember(context, memberValue);
                }

                member.SetValue(model, memberValue.Value);
            }

            return model;
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) ||
                   type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid) || typeof(Type).IsAssignableFrom(type) ||
                   (!typeof(IEnumerable).IsAssignableFrom(type) && type != typeof(object) && !typeof(ModelBase).IsAssignableFrom(type) &&
                    TypeDescriptor.GetConverter(type) is { } converter && converter.GetType() != typeof(TypeConverter) &&
                    converter.CanConvertFrom(typeof(string)) && converter.CanConvertTo(typeof(string)));
        }

        private static Type GetItemType(Type collectionType)
        {
            if (collectionType.IsArray)
            {
                return collectionType.GetElementType();
            }

            var enumerableType = collectionType.IsGenericType && collectionType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? collectionType
                : collectionType.GetInterfaces().FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerableType?.GetGenericArguments()[0] ?? typeof(object);
        }

        private static List<ISerializerModifier> GetModifiers(Type type)
            => type.GetCustomAttributes<SerializerModifierAttribute>(true)
                   .Select(x => (ISerializerModifier)CreateInstance(x.Type))
                   .ToList();

        private static List<Member> GetMembers(Type type)
        {
            var members = new List<Member>();
            if (typeof(ModelBase).IsAssignableFrom(type))
            {
                members.AddRange(ModelBase.GetRegisteredProperties(type)
                    .Where(x => x.IncludeInSerialization)
                    .Select(x => new Member(x.Name, x.Type, model => ((ModelBase)model).GetValueForSerialization(x), (model, value) => ((ModelBase)model).SetValueForSerialization(x, value))));

                // Members here are properties only. Catel's serializer can also serialize fields
                // marked [IncludeInSerialization], which this stub never writes or reads.
                members.AddRange(type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(x => x.IsDefined(typeof(IncludeInSerializationAttribute), true) && x.CanWrite && x.GetIndexParameters().Length == 0)
                    .Where(x => members.All(m => m.Name != x.Name))
                    .Select(x => new Member(x.Name, x.PropertyType, x.GetValue, x.SetValue)));
            }
            else
            {
                members.AddRange(type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                    .Where(x => x.CanRead && x.CanWrite && x.GetIndexParameters().Length == 0)
                    .Select(x => new Member(x.Name, x.PropertyType, x.GetValue, x.SetValue)));
            }

            return members;
        }

        private static object CreateInstance(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is { } constructor)
            {
                return constructor.Invoke(null);
            }

            return TypeFactory.Default.CreateInstance(type);
        }

        private static string GetElementName(Type type)
        {
            var name = type.Name;
            var index = name.IndexOf('`');
            return index > 0 ? name.Substring(0, index) : name;
        }

        private static string GetTypeName(Type type) => $"{type.FullName}, {type.Assembly.GetName().Name}";

        private static Type ResolveType(string typeName)
        {
            var type = Type.GetType(typeName, false);
            if (type is null)
            {
                var fullName = typeName.Split(',')[0].Trim();
                type = AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(fullName, false)).FirstOrDefault(x => x is not null);
            }

            return type ?? throw new InvalidOperationException($"Cannot find type '{typeName}' to deserialize");
        }

        private sealed class Member
        {
            private readonly Func<object, object> _getValue;
            private readonly Action<object, object> _setValue;

            public Member(string name, Type type, Func<object, object> getValue, Action<object, object> setValue)
            {
                Name = name;
                Type = type;
                _getValue = getValue;
                _setValue = setValue;
            }

            public string Name { get; }

            public Type Type { get; }

            public object GetValue(object model) => _getValue(model);

            public void SetValue(object model, object value) => _setValue(model, value);
        }
    }
}
