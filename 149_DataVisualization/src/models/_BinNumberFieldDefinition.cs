/*
 * Parses and holds a reference to a binned-number field together with an optional display format,
 * resolved by name from a field dictionary. It mirrors the binned-date definition. _parse enforces
 * the _BinNumberFieldInfo type, _field() recasts the base field to it, and _equals accepts only
 * another binned-number definition before deferring to the base comparison.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    internal class _BinNumberFieldDefinition : _FieldDefinition
    {
        public _BinNumberFieldDefinition(_FieldInfo field, string format) : base(field, format)
        {

        }
        /// <summary>
        /// Null and empty text return null at once. Only the first colon separates name and format,
        /// so " Size : 0.00 " gives field "Size" and format "0.00". An unknown or blank name, or a
        /// field of another kind, also gives null.
        /// </summary>
        public static _BinNumberFieldDefinition _parse(string fieldWithFormat, Dictionary<string, _FieldInfo> fields)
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
                            if (field is _BinNumberFieldInfo)
                            {
                                return new _BinNumberFieldDefinition(field, null);
                            }
                        }
                    }
                }
                else
                {
                    var fieldName = fieldWithFormat.Substring(0, fmtIndex)?.Trim();
                    if (!string.IsNullOrEmpty(fieldName))
                    {
                        if (fields.ContainsKey(fieldName) && fields[fieldName] is _BinNumberFieldInfo bFieldInfo)
                        {
                            return new _BinNumberFieldDefinition(bFieldInfo, fieldWithFormat.Substring(fmtIndex + 1).Trim());
                        }
                    }
                }
            }
            return null;
        }
        public override _FieldInfo _field()
        {
            return base._field() as _BinNumberFieldInfo;
        }
        /// <summary>
        /// Calling with no arguments reads the label, and passing values stores the first one, so
        /// getting and setting share this method.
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
        public override bool _equals(_FieldDefinition obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj is _BinNumberFieldDefinition)
            {
                return base._equals(obj);
            }
            return false;
        }
    }
}
