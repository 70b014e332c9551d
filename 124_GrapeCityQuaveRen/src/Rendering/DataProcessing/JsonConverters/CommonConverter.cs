/*
 * Serializes a type to JSON by reflecting over its public instance properties and fields, and
 * rebuilds it through a constructor rather than through setters. Write emits each non-empty member
 * under its own name, optionally preceded by a "$type" alias. Read collects the values of JSON
 * properties that match members, then CommonConverterSettings picks a constructor and
 * CreateInstance maps the values onto its parameters. Members that Write leaves out arrive as null
 * constructor arguments on Read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Collections;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.JsonConverters
{
    internal class CommonConverter<T> : JsonConverter<T>
    {
        /// <summary>
        /// When true, Write adds "$type" so Read can rebuild the runtime type; that type must have
        /// an alias in CommonConverterSettings or GetTypeName throws.
        /// </summary>
        private readonly bool _saveType;
        private class MemberData
        {
            public readonly string Name;
            public readonly Type Type;
            public object Value;

			public MemberData(string name, Type type, object value = null)
            {
                Name = name;
                Type = type;
                Value = value;
            }
        }

        public CommonConverter(bool saveType = false)
        {
            _saveType = saveType;
        }

        public override bool CanConvert(Type typeToConvert)
        {
            // Raise on all types that based on given
            return typeof(T).IsAssignableFrom(typeToConvert);
        }

        /// <summary>
        /// Expects the reader on the StartObject token and consumes the object up to its matching
        /// EndObject.
        /// </summary>
        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var values = new List<MemberData>();
            var type = typeToConvert;
            while (reader.Read())
            {
                if (reader.TokenType == JsonTokenType.EndObject)
                    break;
                if (reader.TokenType != JsonTokenType.PropertyName)
                    continue;
                var propertyName = reader.GetString();
                reader.Read();

                // "$type" switches the type used for member lookup and construction from here on;
                // properties read before it were matched against the requested type, which is why
                // Write emits it first.
                if (propertyName == "$type")
                {
                    type = CommonConverterSettings.GetTypeFromName(reader.GetString());
                    continue;
                }

                // Properties that match no member have their whole value skipped, including any
                // nested objects or arrays.
                var members = GetMembers(type);
                // GetMembers builds fresh MemberData on each call, so setting Value here does not
                // leak into later lookups. Names are matched case-sensitively.
                var matched = false;
                foreach (var memberData in members)
                {
                    if (memberData.Name != propertyName)
                        continue;
                    memberData.Value = JsonSerializer.Deserialize(ref reader, memberData.Type, options);
                    values.Add(memberData);
                    matched = true;
                    break;
                }
                if (!matched)
                    reader.Skip();
            }

            return CreateInstance(type, values);
        }

        private T CreateInstance(Type type, List<MemberData> values)
        {
            // The constructor is chosen by the number of values read; GetConstructor caches its
            // choice per type. With no constructor the result is default(T).
            var constructorInfo = CommonConverterSettings.GetConstructor(type, values.Count);

            if (constructorInfo == null)
                return default;
            var parameters = constructorInfo.GetParameters().ToList();
            var arguments = new object[parameters.Count];
            foreach (var value in values)
            {
                // Parameters are matched first by name ignoring case, e.g. property "Items" to
                // parameter "items"; failing that, the value goes to the first parameter whose
                // type accepts it. Any parameter left unmatched receives null.
                var index = parameters.FindIndex(parameter => string.Equals(parameter.Name, value.Name, StringComparison.CurrentCultureIgnoreCase));
                if (index == -1)
                    index = parameters.FindIndex(parameter => parameter.ParameterType.IsInstanceOfType(value.Value));
                if (index != -1)
                    arguments[index] = value.Value;
            }
            return (T)constructorInfo.Invoke(arguments.ToArray());
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            var type = value.GetType();
            var members = GetMembers(type, value);
            writer.WriteStartObject();

            if (_saveType)
                writer.WriteString("$type", CommonConverterSettings.GetTypeName(type));
            if (members.Length != 0)
            {
                foreach (var member in members)
                {
                    var memberValue = member.Value;
                    if(memberValue == null)
                        continue;
                    // Empty values are skipped: nulls, empty-string expressions, zero-length
                    // arrays and empty read-only lists.
                    if(memberValue is ExpressionInfo ei && ei.IsEmptyString)
                        continue;
                    if(member.Type.IsArray && (int)GetPropertyValue(member.Value, nameof(Array.Length)) == 0)
                        continue;
					// The generic check compares type definitions, so it catches only members
					// declared as the DataEngine IReadOnlyList<> interface itself.
					if(member.Type.IsGenericType && typeof(GrapeCity.Enterprise.Data.DataEngine.Collections.IReadOnlyList<>).IsAssignableFrom(member.Type.GetGenericTypeDefinition()) && (int)GetPropertyValue(member.Value, nameof(GrapeCity.Enterprise.Data.DataEngine.Collections.IReadOnlyList<object>.Count)) == 0)
                        continue;
					writer.WritePropertyName(member.Name);
                    // Serialized with the declared member type, so the options' converters for
                    // that type apply.
                    JsonSerializer.Serialize(writer, member.Value, member.Type, options);
                }
            }

            writer.WriteEndObject();
        }

		/// <summary>
		/// Properties come before fields, which fixes the order of JSON properties. Without a
		/// target, as in Read, every Value is null.
		/// </summary>
		private static MemberData[] GetMembers(Type type, object target = null)
        {
            const BindingFlags memberFlags = BindingFlags.Instance | BindingFlags.Public;
            var properties = type.GetProperties(memberFlags)
                .Where(m =>
                {
                    foreach (var a in m.GetCustomAttributes())
                    {
                        if (!(a is IgnoreDataMemberAttribute))
                            continue;
                        return false;
                    }

                    return true;
                }).Select(p => new MemberData(p.Name, p.PropertyType, GetPropertyValue(target, p.Name)));

            var fields = type.GetFields(memberFlags)
                .Where(m =>
                {
                    foreach (var a in m.GetCustomAttributes())
                    {
                        if (!(a is IgnoreDataMemberAttribute))
                            continue;
                        return false;
                    }

                    return true;
                }).Select(p => new MemberData(p.Name, p.FieldType, GetFieldValue(target, p.Name)));

            return properties.Concat(fields).ToArray();
        }

        private static object GetPropertyValue(object target, string propertyName)
        {
            try
            {
                // A null target or a missing property gives null; any getter failure is rethrown
                // with the type and property name in the message.
                return target?.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public)?.GetValue(target);
            }
            catch (Exception e)
            {
                throw new Exception(
                    $"Cannot get value of {target?.GetType().Name ?? "null"}.{propertyName}", e);
            }
        }

        private static object GetFieldValue(object target, string propertyName)
        {
            return target?.GetType().GetField(propertyName, BindingFlags.Instance | BindingFlags.Public)?.GetValue(target);
        }
    }
}
