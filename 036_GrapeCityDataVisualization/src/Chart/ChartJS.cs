/*
 * Serializes values to JSON through an ordered list of converters with a catch-all fallback.
 * _JsonSerializer gives each value to the first custom converter whose _canConvert accepts it, or
 * else to the shared default converter. The default converter writes null and primitive values
 * directly. It sends array elements and dictionary entries back through the context's serializer
 * and passes any other object to _writeObjectMembers. The context links the serializer to its
 * settings, so nested values pass through the same converter list.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
	public class _DefaultJsonSerializerConverter : _BaseJsonSerializerConverter
	{
		/// <summary>
		/// Accepts every value, which suits the final fallback. If it were placed in the custom
		/// converter list, no converter after it would ever be chosen.
		/// </summary>
		public override bool _canConvert(object value)
		{
			return true;
		}

		public override void _writeJson(IJsonWriter jsonWriter, object value, IJsonSerializerContext context)
		{
			// Null is handled first because _isPrimitive returns false for null.
			if (value == null)
			{
				jsonWriter._writeValue(value);
			}
			else if (_ToJsonUtility._isPrimitive(value))
			{
				jsonWriter._writeValue(value);
			}
			else if (TypeScript.Array.isArray(value))
			{
				// Elements are serialized through the context's serializer, not this converter, so
				// custom converters also apply to nested values.
				var serializer = context._getJsonSerializer();
				var array = value.asArray<object>();
				jsonWriter._writeStartArray();
				foreach (var v in array)
				{
					serializer._serialize(jsonWriter, v);
				}
				jsonWriter._writeEndArray();
			}
			else if (_ToJsonUtility._isDictionary(value))
			{
				var serializer = context._getJsonSerializer();
				jsonWriter._writeStartObject();
				// Each key is written as a property name, followed by its value serialized
				// recursively.
				foreach (var member in _NativeExtension.properties(value, true, true, true, false, false))
				{
					jsonWriter._writeName(member);
					serializer._serialize(jsonWriter, _NativeExtension.getPropertyValue(value, member));
				}
				jsonWriter._writeEndObject();
			}
			else
			{
				// Any other object goes to the base class member writer, together with the
				// context.
				_writeObjectMembers(jsonWriter, value, context);
			}
		}

		/// <summary>
		/// A shared instance with no state, used by _JsonSerializer when no custom converter
		/// matches.
		/// </summary>
		public static readonly _DefaultJsonSerializerConverter _defaultConverter = new _DefaultJsonSerializerConverter();
	}
	
	public class _JsonSerializer : IJsonSerializer
	{
		private readonly List<IJsonSerializerConverter> jsonSerializerConverters;
		private readonly IJsonSerializerContext jsonSerializerContext;

		public _JsonSerializer(
			IJsonSerializerSettings settings,
			List<IJsonSerializerConverter> customConverters
		)
		{
			// The list is stored by reference, so converters added to it later are still
			// consulted. A null list makes Find in _serialize throw.
			jsonSerializerConverters = customConverters;
			// The context holds a reference back to this serializer, which converters use to
			// serialize nested values.
			jsonSerializerContext = new _JsonSerializerContext(this, settings);
		}

		public void _serialize(IJsonWriter jsonWriter, object value)
		{
			// Find returns the first match in list order, so the order of the list sets
			// precedence.
			IJsonSerializerConverter selectedConverter = jsonSerializerConverters.Find((x) => x._canConvert(value));
			if (selectedConverter != null)
			{
				selectedConverter._writeJson(jsonWriter, value, jsonSerializerContext);
				return;
			}

			_DefaultJsonSerializerConverter._defaultConverter._writeJson(jsonWriter, value, jsonSerializerContext);
		}
	}
	
	public class _JsonSerializerContext : IJsonSerializerContext
	{
		private readonly IJsonSerializer serializer;
		private readonly IJsonSerializerSettings settings;
		public _JsonSerializerContext(IJsonSerializer serializer, IJsonSerializerSettings settings)
		{
			this.serializer = serializer;
			this.settings = settings;
		}

		public IJsonSerializer _getJsonSerializer()
		{
			return serializer;
		}

		public IJsonSerializerSettings _getJsonSerializerSettings()
		{
			return settings;
		}
	}
	
	public class _JsonSerializerSettings : IJsonSerializerSettings
	{
		private readonly bool includeFields;
		private readonly bool ignoreNullValues;
		private readonly bool ignoreReadonlyProperties;
		private readonly bool ignoreReadonlyFields;

		/// <summary>
		/// By default, fields are excluded, null values are skipped and read-only members are kept.
		/// </summary>
		public _JsonSerializerSettings(
			bool includeFields = default(bool),
			bool ignoreNullValues = true,
			bool ignoreReadonlyProperties = false,
			bool ignoreReadonlyFields = false
		)
		{
			this.includeFields = includeFields;
			this.ignoreNullValues = ignoreNullValues;
			this.ignoreReadonlyProperties = ignoreReadonlyProperties;
			this.ignoreReadonlyFields = ignoreReadonlyFields;
		}

		public bool _getIgnoreNullValues()
		{
			return ignoreNullValues;
		}

		public bool _getIgnoreReadOnlyProperties()
		{
			return ignoreReadonlyProperties;
		}

		public bool _getIgnoreReadOnlyFields()
		{
			return ignoreReadonlyFields;
		}

		public bool _getIncludeFields()
		{
			return includeFields;
		}
	}
}
