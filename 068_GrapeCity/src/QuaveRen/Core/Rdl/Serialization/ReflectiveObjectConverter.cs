using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using Border = GrapeCity.QuaveRen.PageReportModel.Border;

	/// <summary>
	/// Reads and writes any T through its public instance properties; on write it leaves out
	/// excluded names, obsolete and buffered types, defaults and empty values.
	/// </summary>
	internal class ReflectiveJsonConverter<T> : JsonConverter<T>
	{
        public override bool CanConvert(Type typeToConvert)
        {
            return typeof(T).IsAssignableFrom(typeToConvert);
        }

        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var properties = new List<PropertyEntry>();
            var type = typeToConvert;
            // Read matches JSON names against the declared type's properties, not a runtime
            // subtype; a name with no match is skipped without reading its value.
            var candidates = GetSerializableProperties(type);
            while (reader.Read() && reader.TokenType != JsonTokenType.EndObject)
            {
                if (reader.TokenType != JsonTokenType.PropertyName)
                    continue;
                var propertyName = reader.GetString();

                foreach (var jsonProperty in candidates.Where(p => p.Name == propertyName))
                {
                    try
                    {
                        // Each property value is deserialized with the same options, so nested
                        // objects go back through the registered converters.
                        jsonProperty.Value = JsonSerializer.Deserialize(ref reader, jsonProperty.Type, options);
                    }
                    catch
                    {
                        // A failed value is swallowed only for generic or value-type properties,
                        // which are then still recorded with whatever Value held; other failures
                        // propagate.
                        if (!jsonProperty.Type.IsGenericType && !jsonProperty.Type.IsValueType)
                            throw;
                    }

                    properties.Add(jsonProperty);
                    // Only the first property with a matching name takes the value; a repeated
                    // JSON name adds a second entry for the same property.
                    break;
                }
            }

            return (T)CreateInstance(type, properties);
        }

        /// <summary>
        /// Returns null when the type has neither a registered constructor nor a parameterless one,
        /// so Read then yields default(T).
        /// </summary>
        protected object CreateInstance(Type type, List<PropertyEntry> values)
        {
            var lctor = GetJsonCtor(type);
            object result = null;
            if (lctor != null)
            {
                var arguments = lctor.GetParameters().ToList();
                if (arguments.Count > 0)
                {
                    var parameters = new object[arguments.Count];
                    foreach (var value in values)
                    {
                        // Arguments bind by case-insensitive name under the current culture, then
                        // fall back to the first parameter whose type fits the value; a slot
                        // already filled is never overwritten.
                        var i = arguments.FindIndex(parameter => string.Equals(parameter.Name, value.Name, StringComparison.CurrentCultureIgnoreCase));
                        if (i == -1)
                        {
                            i = arguments.FindIndex(parameter => parameter.ParameterType.IsInstanceOfType(value.Value));
                        }
                        if (i != -1 && parameters[i] == null)
                        {
                            parameters[i] = value.Value;
                        }
                    }
                    result = lctor.Invoke(parameters.ToArray());
                }
                else
                    result = lctor.Invoke(null);

                // Every read value is also applied through its property after construction, so
                // constructor arguments are set a second time when the property is writable.
                foreach (PropertyEntry jsonProperty in values)
                {
                    if (jsonProperty.Property.CanWrite)
                    {
                        jsonProperty.Property.SetValue(result, jsonProperty.Value);
                    }
                    else
                    {
                        object value = jsonProperty.Property.GetValue(result);
                        if (value != null)
                        {
                            // A read-only ExpressionInfoCollection is filled in place, since the
                            // property cannot be replaced.
                            var target = value as ExpressionInfoCollection;
                            if (target != null)
                            {
                                var source = jsonProperty.Value as ExpressionInfoCollection;
                                target.AddRange(source);
                            }
                        }

                        // A read-only property is also stored into a field whose name contains the
                        // property name (case-insensitive) and whose type matches exactly; the
                        // first such field wins.
                        var field = GetJsonFieldForSerialization(type, jsonProperty.Property.Name, jsonProperty.Type);
                        field?.SetValue(result, jsonProperty.Value);
                    }
                }
            }

            return result;
        }

        public override void Write(
            Utf8JsonWriter writer,
            T value,
            JsonSerializerOptions options)
        {
            var targetType = value.GetType();
            // Write uses the runtime type, so subtype properties are included.
            var jsonProperties = GetSerializableProperties(targetType, value);
            writer.WriteStartObject();
            foreach (var property in jsonProperties)
            {
                writer.WritePropertyName(property.Name);
                JsonSerializer.Serialize(writer, property.Value, property.Type, options);
            }

            writer.WriteEndObject();
        }

        protected List<PropertyEntry> GetSerializableProperties(Type type, object target = null)
        {
            var properties = from p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    select new PropertyEntry(p, GetPropertyValue(target, p.Name));
            // With no target every public property is returned unfiltered, as Read needs the full
            // candidate list.
            if (target != null)
                properties = properties.Where(property => CanSerialize(property, type));

            return properties.ToList();
        }
        private FieldInfo GetJsonFieldForSerialization(Type type, string fieldName, Type fieldType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            return type.GetFields(flags).FirstOrDefault(f => f.Name.ToLower().Contains(fieldName.ToLower()) && f.FieldType == fieldType);
        }

		private bool CanSerialize(PropertyEntry property, Type type)
		{
			if (this._excludedProps.Contains(property.Name))
				return false;

			// Obsolete properties and buffered component types are never written.
			if (BufferedTypes.Contains(property.Type) || property.Property.GetCustomAttributes(typeof(ObsoleteAttribute), true).Any())
				return false;

			var backgroundImage = property.Value as BackgroundImage;
			// An inherited background image is left out, as it carries nothing of its own.
			if (backgroundImage != null && backgroundImage.Source == ImageSource.Inherited)
			{
				return false;
			}

			// A DefaultValue attribute wins over the per-type defaults table; both compare as
			// invariant-culture strings, e.g. Columns 1 is written only when its text differs from
			// "1".
			var defaultAttr = (DefaultValueAttribute)property.Property.GetCustomAttributes(typeof(DefaultValueAttribute), true).FirstOrDefault();
			string defaultVal = null;
			if (defaultAttr != null)
				defaultVal = Convert.ToString(defaultAttr.Value, CultureInfo.InvariantCulture);
			else
			{
				IDictionary<string, object> dictionary;
				// The table is keyed by the exact owning type, so a subtype of ReportItem does not
				// pick up ReportItem's defaults.
				if (typeDefaults.TryGetValue(type, out dictionary))
				{
					object obj;
					if (dictionary.TryGetValue(property.Property.Name, out obj))
						defaultVal = Convert.ToString(obj, CultureInfo.InvariantCulture);
				}
			}

			bool isNullable = property.Type.IsGenericType &&
				property.Type.GetGenericTypeDefinition() == typeof(Nullable<>) && IsPrimitiveType(property.Type.GetGenericArguments()[0]);

			if (IsPrimitiveType(property.Type) || isNullable)
			{
				var value = property.Value;
				if (isNullable && value == null)
					return false;

				var val = Convert.ToString(value, CultureInfo.InvariantCulture);
				// Empty strings count as unset and are dropped even without a default.
				if (property.Type == typeof(string) && string.IsNullOrEmpty(val))
					return false;

				return defaultVal == null || !string.Equals(val, defaultVal, StringComparison.InvariantCulture);
			}

			if (property.Type == typeof(ExpressionInfo))
			{
				// On style types an expression is written only when it is set and not inherited.
				if (StyleTypes.Contains(type))
				{
					return IsExpressionDefined((ExpressionInfo)property.Value);
				}

				if (property.Type == typeof(CustomPropertyDefinition))
					return true;

				var val = (ExpressionInfo)property.Value;
				if (val.IsNullOrEmpty())
				{
					if (property.Type == typeof(TextItem))
						return true;

					if (property.Property.GetCustomAttributes(typeof(DefaultsMarkerAttribute), false).Any())
						return true;

					return false;
				}

				// A constant expression equal to the default, ignoring case, is left out.
				if (!string.IsNullOrEmpty(defaultVal) && val.IsConstant)
					return !string.Equals(val.EvalConstString(), defaultVal, StringComparison.OrdinalIgnoreCase);
			}

			if (property.Type == typeof(Length))
			{
				var length = (Length)property.Value;
				return length.IsValid;
			}

			if (property.Type == typeof(Length?))
			{
				var length = (Length?)property.Value ?? Length.Empty;
				return length.IsValid;
			}

			if (typeof(IEnumerable).IsAssignableFrom(property.Type))
			{
				// Collections whose type carries the marker attribute are always written, even
				// when empty; other collections only when they hold an item.
				if (property.Type.GetCustomAttributes(typeof(DefaultsMarkerAttribute), true).Any())
					return true;

				return ((IEnumerable) property.Value)?.Cast<object>().Any() ?? false;
			}

			if (property.Value == null)
				return false;

            // An object is written when at least one of its own properties would be written, which
            // recurses through the object graph.
            if (GetSerializableProperties(property.Type, property.Value).Any(p => CanSerialize(p, property.Value.GetType())))
                return true;

            // A Style is kept even when every member is at its default.
            return property.Type == typeof(Style);
		}

		protected void IgnoreProperties(params string[] properties)
		{
			_excludedProps.AddRange(properties);
		}

		private static ConstructorInfo GetJsonCtor(Type type)
		{
			if (_jsonConstructors.TryGetValue(type, out var lctor))
				return lctor;

			// Types not in the registered table fall back to their parameterless constructor.
			return type.GetConstructors().FirstOrDefault(p => p.GetParameters().Length == 0);
		}

        private static object GetPropertyValue(object target, string propertyName)
        {
            // The loop body always returns, so this reads a single public instance property by
            // name or gives null.
            while (target != null)
            {
                var propertyInfo = target.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
                if (propertyInfo == null)
                    return null;

                return propertyInfo.GetValue(target);
            }

            return null;
        }

        private static bool IsPrimitiveType(Type type)
        {
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean:
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.Char:
                case TypeCode.Decimal:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.DateTime:
                case TypeCode.String:
                    return true;
                default:
                    return false;
            }
        }

		private static bool IsExpressionDefined(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo e)
		{
			return !e.IsNullOrEmpty() && !e.IsInheritedValue();
		}

        /// <summary>
        /// Back-links and scope links are skipped so the tree is written without cycles.
        /// </summary>
        private readonly HashSet<string> _excludedProps = new HashSet<string>
			{
                "Parent",
				"ParentStyle",
				"Site",
				"Container",
				"ScopeName",
				"ParentScope",
				"ChildScopes",
				"ReportItemsInScope"
			};

		private static readonly IDictionary<Type, IDictionary<string, object>> typeDefaults = new Dictionary<Type, IDictionary<string, object>>
			{
				{
					typeof(GrapeCity.QuaveRen.Rdl.Json.Design.Report),
					new Dictionary<string, object> { { "DataElementStyle", DataElementStyle.AttributeNormal } }
				},
				{
					typeof(GrapeCity.QuaveRen.Rdl.Json.Design.Page),
					new Dictionary<string, object> { { "Columns", 1 }, { "ColumnSpacing", Length.Zero } }
				},
				{
					typeof(TextItem),
					new Dictionary<string, object> { { "DataElementStyle", DataElementStyle.Auto }, { "DataElementOutput", DataElementOutput.Auto } }
				},
				{
					typeof(ReportItem),
					new Dictionary<string, object> { { "DataElementStyle", DataElementStyle.Auto }, { "DataElementOutput", DataElementOutput.Auto } }
				},
				{
					typeof(Visibility),
					new Dictionary<string, object> { { "Hidden", false } }
				},
				{
					typeof(ToggleImage),
					new Dictionary<string, object> { { "InitialState", false } }
				}
			};

		/// <summary>
		/// Properties of exactly these types are never written.
		/// </summary>
		private static readonly HashSet<Type> BufferedTypes = new HashSet<Type>
			{
				typeof(IReportComponent),
				typeof(ReportComponentCollection),
				typeof(StyleType)
			};

		private static readonly HashSet<Type> StyleTypes = new HashSet<Type>
			{
				typeof(Style),
				typeof(Border),
				typeof(BorderColor),
				typeof(BorderWidth),
				typeof(BorderStyle),
				typeof(BackgroundImage)
			};

		/// <summary>
		/// These types are built through a specific constructor found by parameter count; a missing
		/// one makes the type initializer throw.
		/// </summary>
		private static readonly Dictionary<Type, ConstructorInfo> _jsonConstructors = new Dictionary<Type, ConstructorInfo>
			{
				{
					typeof(CustomPropertyDefinition),
					typeof(CustomPropertyDefinition).GetConstructors().First(x => x.GetParameters().Length == 2)
				},
				{
					typeof(GrapeCity.QuaveRen.Rdl.Json.Design.ReportItemStub),
					typeof(GrapeCity.QuaveRen.Rdl.Json.Design.ReportItemStub).GetConstructors().First(x => x.GetParameters().Length == 1)
				},
				{
					typeof(GrapeCity.QuaveRen.Rdl.Json.Design.TablixHierarchy),
					typeof(GrapeCity.QuaveRen.Rdl.Json.Design.TablixHierarchy).GetConstructors().First(x => x.GetParameters().Length == 2)
				},
				{
					typeof(GrapeCity.QuaveRen.Rdl.Json.Design.TablixBody),
					typeof(GrapeCity.QuaveRen.Rdl.Json.Design.TablixBody).GetConstructors().First(x => x.GetParameters().Length == 2)
				}
			};

		/// <summary>
		/// Pairs a property with the value read from JSON or taken from the object being written.
		/// </summary>
		protected class PropertyEntry
		{
			public object Value;
			public readonly PropertyInfo Property;

			public string Name
			{
				get { return Property.Name; }
			}

			public Type Type
			{
				get { return Property.PropertyType; }
			}

			public PropertyEntry(PropertyInfo property, object value = null)
			{
				Property = property;
				Value = value;
			}
		}
	}
}
