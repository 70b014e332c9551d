/*
 * Writes objects of T0 as JSON objects holding their public instance properties and fields, found
 * by reflection in GetEntries. It rebuilds them by passing the values it read to a constructor
 * instead of setting members. Write leaves out null members, empty-string expressions and empty
 * arrays or lists; with saveType it also writes a "$type" name. Read uses that name to pick the
 * concrete type and collects the members it recognises. CreateInstance then maps those values onto
 * constructor parameters by name or by type.
 */
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	internal class ObjectJsonConverter<T0> : JsonConverter<T0>
	{
		/// <summary>
		/// When true, Write adds "$type" so that Read can restore the runtime type instead of the
		/// declared one.
		/// </summary>
		private readonly bool saveType;

		public ObjectJsonConverter(bool saveType = false)
		{
			this.saveType = saveType;
		}

		public override bool CanConvert(Type typeToConvert)
		{
			return typeof(T0).IsAssignableFrom(typeToConvert);
		}

		/// <summary>
		/// Expects the reader on the object's StartObject and stops at its EndObject; nested values
		/// are consumed by Deserialize or Skip, so the first EndObject seen here is this object's
		/// own.
		/// </summary>
		public override T0 Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			List<PropertyEntry> values = new List<PropertyEntry>();
			Type type = typeToConvert;
			while (reader.Read())
			{
				if (reader.TokenType == JsonTokenType.EndObject)
				{
					break;
				}
				if (reader.TokenType != JsonTokenType.PropertyName)
				{
					continue;
				}
				string propertyName = reader.GetString();
				reader.Read();
				// "$type" changes the type that later properties are matched against, so members
				// that appear before it are matched against typeToConvert. A name that resolves to
				// no type, or to a type not assignable to T0, throws JsonException.
				if (propertyName == "$type")
				{
					string typeName = reader.GetString();
					type = TypeLookup.GetTypeFromName(typeName);
					if (type == null || !typeof(T0).IsAssignableFrom(type))
					{
						throw new JsonException(string.Format("Type '{0}' is not assignable to '{1}'.", typeName, typeof(T0).FullName));
					}
					continue;
				}
				// Entries are built without a target, so each starts with a null Value before the
				// deserialized one is stored. A property name with no matching member has its
				// whole value skipped.
				PropertyEntry[] entries = GetEntries(type, null);
				bool matched = false;
				for (int i = 0; i < entries.Length; i++)
				{
					PropertyEntry entry = entries[i];
					if (entry.Name != propertyName)
					{
						continue;
					}
					entry.Value = JsonSerializer.Deserialize(ref reader, entry.Type, options);
					values.Add(entry);
					matched = true;
					break;
				}
				if (!matched)
				{
					reader.Skip();
				}
			}
			return this.CreateInstance(type, values);
		}

		private T0 CreateInstance(Type type, List<PropertyEntry> values)
		{
			T0 t0;
			// TypeLookup picks the constructor from the number of values read. If it finds none,
			// the result is default(T0), which is null for reference types.
			ConstructorInfo constructor = TypeLookup.GetConstructor(type, values.Count);
			if (constructor == null)
			{
				return default(T0);
			}
			List<ParameterInfo> list = constructor.GetParameters().ToList<ParameterInfo>();
			object[] objArray = new object[list.Count];
			foreach (PropertyEntry value in values)
			{
				// A value goes to the parameter with the same name ignoring case, for example
				// property Name to parameter name. Failing that, it goes to the first parameter
				// whose type accepts the value; otherwise it is dropped. Parameters left unfilled
				// are passed as null.
				int num = list.FindIndex((ParameterInfo parameter) => string.Equals(parameter.Name, value.Name, StringComparison.CurrentCultureIgnoreCase));
				if (num == -1)
				{
					num = list.FindIndex((ParameterInfo parameter) => parameter.ParameterType.IsInstanceOfType(value.Value));
				}
				if (num == -1)
				{
					continue;
				}
				// A read-only list comes back as the library's list type; an array parameter takes its items.
				Type parameterType = list[num].ParameterType;
				// This applies only when the value is not already of the array type. For example,
				// a three-item list for a string[] parameter becomes a new string[3] holding the
				// same items.
				if (parameterType.IsArray && value.Value is System.Collections.IEnumerable items && !parameterType.IsInstanceOfType(value.Value))
				{
					object[] itemArray = items.Cast<object>().ToArray();
					Array array = Array.CreateInstance(parameterType.GetElementType(), itemArray.Length);
					Array.Copy(itemArray, array, itemArray.Length);
					value.Value = array;
				}
				objArray[num] = value.Value;
			}
			t0 = (T0)(constructor.Invoke(System.Linq.Enumerable.ToArray<Object>(objArray)));
			return t0;
		}

		public override void Write(Utf8JsonWriter writer, T0 value, JsonSerializerOptions options)
		{
			// Reflecting on the runtime type means that members declared on derived types are
			// written too.
			PropertyEntry[] entries = GetEntries(value.GetType(), value);
			writer.WriteStartObject();
			if (this.saveType)
			{
				writer.WriteString("$type", TypeLookup.GetTypeName(value.GetType()));
			}
			for (int i = 0; i < entries.Length; i++)
			{
				PropertyEntry entry = entries[i];
				if (entry.Value != null)
				{
					ExpressionInfo expression = entry.Value as ExpressionInfo;
					if (expression == null || !expression.IsEmptyString)
					{
						// An array member is measured by Length and a member declared as the
						// library's IReadOnlyList<T> by Count; a count of zero leaves the member
						// out, the same as null.
						if (!entry.Type.IsArray || (int)GetPropertyValue(entry.Value, "Length") != 0)
						{
							if (!entry.Type.IsGenericType || !typeof(GrapeCity.Enterprise.Data.DataEngine.Collections.IReadOnlyList<>).IsAssignableFrom(entry.Type.GetGenericTypeDefinition()) || (int)GetPropertyValue(entry.Value, "Count") != 0)
							{
								writer.WritePropertyName(entry.Name);
								// Serialized by the member's declared type, not by the runtime
								// type of its value.
								JsonSerializer.Serialize(writer, entry.Value, entry.Type, options);
							}
						}
					}
				}
			}
			writer.WriteEndObject();
		}

		private static PropertyEntry[] GetEntries(Type type, object target = null)
		{
			BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public;
			// Members marked IgnoreDataMember are left out in both directions. Properties come
			// before fields, and values are read only when a target is given.
			IEnumerable<PropertyEntry> properties = type.GetProperties(bindingFlags)
				.Where((PropertyInfo m) => !m.GetCustomAttributes().Any<Attribute>((Attribute a) => a is IgnoreDataMemberAttribute))
				.Select((PropertyInfo p) => new PropertyEntry(p.Name, p.PropertyType, GetPropertyValue(target, p.Name)));
			IEnumerable<PropertyEntry> fields = type.GetFields(bindingFlags)
				.Where((FieldInfo m) => !m.GetCustomAttributes().Any<Attribute>((Attribute a) => a is IgnoreDataMemberAttribute))
				.Select((FieldInfo p) => new PropertyEntry(p.Name, p.FieldType, GetFieldValue(target, p.Name)));
			return properties.Concat(fields).ToArray();
		}

		/// <summary>
		/// Looks the member up by name on the target's runtime type; a null target or a missing
		/// member gives null instead of throwing.
		/// </summary>
		private static object GetPropertyValue(object target, string propertyName)
		{
			if (target == null)
			{
				return null;
			}
			PropertyInfo property = target.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public);
			if (property == null)
			{
				return null;
			}
			return property.GetValue(target);
		}

		private static object GetFieldValue(object target, string propertyName)
		{
			if (target == null)
			{
				return null;
			}
			FieldInfo field = target.GetType().GetField(propertyName, BindingFlags.Instance | BindingFlags.Public);
			if (field == null)
			{
				return null;
			}
			return field.GetValue(target);
		}

		/// <summary>
		/// Name and Type come from the reflected member. Value holds the current value during Write
		/// and the deserialized value during Read.
		/// </summary>
		private class PropertyEntry
		{
			public readonly string Name;
			public readonly Type Type;
			public object Value;

			public PropertyEntry(string name, Type type, object value = null)
			{
				this.Name = name;
				this.Type = type;
				this.Value = value;
			}
		}
	}
}
