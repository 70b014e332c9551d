/*
 * Builds a field definition that ties a binned-date field info to an optional display format. It
 * is parsed from text of the form "name" or "name:format" and checked against a name-to-field
 * dictionary. _parse is the only place that checks the field is a _BinDateFieldInfo. The
 * constructor accepts any _FieldInfo, so _field() yields null through its cast when the definition
 * is built directly with another kind of field.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _BinDateFieldDefinition : _FieldDefinition
    {
        public _BinDateFieldDefinition(_FieldInfo field, string format) : base(field, format)
        {

        }
        /// <summary>
        /// Splits at the first colon only, so "Date:HH:mm" gives field "Date" and format "HH:mm",
        /// and both parts are trimmed. Returns null for null input, an unknown name, a blank name
        /// before the colon, or a field that is not binned-date.
        /// </summary>
        public static _BinDateFieldDefinition _parse(string fieldWithFormat, Dictionary<string, _FieldInfo> fields)
        {
            if (fieldWithFormat != null)
            {
                var fmtIndex = fieldWithFormat.IndexOf(":");
                if (fmtIndex < 0)
                {
                    if (fields.ContainsKey(fieldWithFormat.Trim()))
                    {
                        var field = fields[fieldWithFormat.Trim()];
                        if (field != null)
                        {
                            if (field is _BinDateFieldInfo)
                            {
                                return new _BinDateFieldDefinition(field, null);
                            }
                        }
                    }
                }
                else
                {
                    var fieldName = fieldWithFormat.Substring(0, fmtIndex)?.Trim();
                    if (!string.IsNullOrEmpty(fieldName))
                    {
                        if (fields.ContainsKey(fieldName) && fields[fieldName] is _BinDateFieldInfo bFieldInfo)
                        {
                            return new _BinDateFieldDefinition(bFieldInfo, fieldWithFormat.Substring(fmtIndex + 1).Trim());
                        }
                    }
                }
            }
            return null;
        }

        public override _FieldInfo _field()
        {
            return base._field() as _BinDateFieldInfo;
        }
        /// <summary>
        /// With no arguments this returns the stored label. Otherwise it stores and returns the
        /// first argument, and a null array sets the label to null.
        /// </summary>
        public override string _label(params string[] value)
        {
            if (value != null && value.Length == 0)
            {
                return __label;
            }
            __label = value?.FirstOrDefault();
            return __label;
        }
        /// <summary>
        /// Reference identity wins first. Otherwise both must be binned-date definitions, and the
        /// base comparison decides.
        /// </summary>
        public override bool _equals(_FieldDefinition obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj is _BinDateFieldDefinition)
            {
                return base._equals(obj);
            }
            return false;
        }
    }
}
