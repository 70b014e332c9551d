/*
 * Abstract base for the chart's JSON converters: subclasses say which values they accept and how
 * to write them, and they can use the shared helper to write any object as a JSON object. The
 * helper gets member names from _NativeExtension.properties and reads each value by name. It
 * filters each member through _isIgnoredMember and hands every kept value to the context's
 * serializer under its member name.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _BaseJsonSerializerConverter : IJsonSerializerConverter
    {
        public abstract bool _canConvert(object value);
        public abstract void _writeJson(IJsonWriter jsonWriter, object value, IJsonSerializerContext context);

        protected void _writeObjectMembers(IJsonWriter jsonWriter, object obj, IJsonSerializerContext context)
        {
            var serializer = context._getJsonSerializer();

            var settings = context._getJsonSerializerSettings();
            // Fields are listed only when the settings include them, and init-only fields are
            // dropped when the read-only-field setting is on.
            var fieldNames = settings._getIncludeFields()
                ? _NativeExtension.properties(obj, true, false, true, false, settings._getIgnoreReadOnlyFields())
                : new List<string>();
            var propertyNames = _NativeExtension.properties(obj, true, true, false, settings._getIgnoreReadOnlyProperties(), false);

            // All fields are written before any property, so field names come first in the output
            // object.
            jsonWriter._writeStartObject();
            foreach (var name in fieldNames)
            {
                var value = _NativeExtension.getPropertyValue(obj, name);
                if (!_isIgnoredMember(obj, name, value, settings))
                {
                    jsonWriter._writeName(name);
                    serializer._serialize(jsonWriter, value);
                }
            }
            foreach (var name in propertyNames)
            {
                var value = _NativeExtension.getPropertyValue(obj, name);
                if (!_isIgnoredMember(obj, name, value, settings))
                {
                    jsonWriter._writeName(name);
                    serializer._serialize(jsonWriter, value);
                }
            }
            jsonWriter._writeEndObject();
        }

        /// <summary>
        /// 检查属性是否过滤
        /// </summary>
        protected bool _isIgnoredMember(object obj, string memberName, object memberValue, IJsonSerializerSettings settings)
        {
            if (AttributeHelper.HasMemberAttribute(obj, memberName, typeof(JsonIgnoreAttribute)))
            {
                return true;
            }
            // The ignore attribute is checked first, so it wins even for non-null values; a null
            // value is dropped only when the settings say to ignore nulls.
            if (memberValue == null)
            {
                return settings._getIgnoreNullValues();
            }
            return false;
        }
    }
}
