/*
 * Resolves a boolean field by name from a field dictionary, with an optional format after the
 * first colon, and wraps it in a field definition. Unlike the binned definitions, it keeps the
 * inherited label handling. _field() returns null through its cast if the definition was built
 * with a non-boolean field, which _parse rules out.
 */
using System;
using System.Collections.Generic;

namespace DataVisualization.models
{
    internal class _BooleanFieldDefinition : _FieldDefinition
    {
        public _BooleanFieldDefinition(_FieldInfo field, string format) : base(field, format)
        {

        }
        /// <summary>
        /// Returns null for null or empty text, an unknown name, a blank name before the colon, or
        /// a field that is not a _BooleanFieldInfo. Text after the first colon is trimmed and kept
        /// as the format.
        /// </summary>
        public static _BooleanFieldDefinition _parse(string fieldWithFormat, Dictionary<string, _FieldInfo> fields)
        {
            if (!string.IsNullOrEmpty(fieldWithFormat))
            {
                var fmtIndex = fieldWithFormat.IndexOf(":");
                if (fmtIndex < 0)
                {
                    if (fields.ContainsKey(fieldWithFormat.Trim()))
                    {
                        var field = fields[fieldWithFormat.Trim()];
                        if (field != null)
                        {
                            if (field is _BooleanFieldInfo)
                            {
                                return new _BooleanFieldDefinition(field, null);
                            }
                        }
                    }
                }
                else
                {
                    var fieldName = fieldWithFormat.Substring(0, fmtIndex)?.Trim();
                    if (!string.IsNullOrEmpty(fieldName))
                    {
                        if (fields.ContainsKey(fieldName) && fields[fieldName] is _BooleanFieldInfo bFieldInfo)
                        {
                            return new _BooleanFieldDefinition(bFieldInfo, fieldWithFormat.Substring(fmtIndex + 1).Trim());
                        }
                    }
                }
            }
            return null;
        }
        public override _FieldInfo _field()
        {
            return base._field() as _BooleanFieldInfo;
        }

        /// <summary>
        /// Reference identity short-circuits. Otherwise both must be boolean definitions and match
        /// under the base comparison.
        /// </summary>
        public override bool _equals(_FieldDefinition obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj is _BooleanFieldDefinition)
            {
                return base._equals(obj);
            }
            return false;
        }
    }
}
