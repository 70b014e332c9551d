/*
 * Builds a null-typed field definition from a "name" or "name:format" spec when the name resolves
 * to a null field info, and narrows the stored field to that type. Equality requires another null
 * definition with the same field and format.
 */
using System;
using System.Collections.Generic;

namespace DataVisualization.models
{
    class _NullFieldDefinition : _FieldDefinition
    {
        public _NullFieldDefinition(_FieldInfo field, String format) : base(field, format)
        {
        }

        public static _NullFieldDefinition _parse(String fieldWithFormat, Dictionary<String, _FieldInfo> fields)
        {
            // Only null input is rejected here, so an empty string goes on to the lookup like any
            // other name, whereas the sibling parsers reject empty input up front.
            if (fieldWithFormat != null)
            {
                int index = fieldWithFormat.IndexOf(":");
                if (index < 0)
                {
                    if (fields.ContainsKey(fieldWithFormat.Trim()))
                    {
                        _FieldInfo field = fields[fieldWithFormat.Trim()];
                        if (field != null && field is _NullFieldInfo)
                        {
                            return new _NullFieldDefinition(field, null);
                        }
                    }
                }
                else
                {
                    String name = fieldWithFormat.Substring(0, index)?.Trim();
                    // The text before the colon must not be blank, so ":x" or "  :x" returns null.
                    if (!String.IsNullOrEmpty(name))
                    {
                        if (fields.ContainsKey(name))
                        {
                            _FieldInfo field = fields[name];
                            if (field != null && field is _NullFieldInfo)
                            {
                                return new _NullFieldDefinition(field, fieldWithFormat.Substring(index + 1).Trim());
                            }
                        }
                    }
                }
            }
            return null;
        }

        public override _FieldInfo _field()
        {
            // The as-cast gives null if the stored field is not a null field info; the parser's
            // type check rules that out for parsed instances.
            return base._field() as _NullFieldInfo;
        }

        public override bool _equals(_FieldDefinition obj)
        {
            if (this == obj) return true;
            return obj is _NullFieldDefinition && base._equals(obj);
        }
    }
}
