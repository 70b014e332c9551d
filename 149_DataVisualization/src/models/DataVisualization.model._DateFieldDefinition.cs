/*
 * Builds a date-typed field definition from a "name" or "name:format" spec. It succeeds only when
 * the name maps to a date field info in the given dictionary. The stored field is exposed as a
 * date field info, and equality requires the other definition to be a date definition with the
 * same field and format.
 */
using System;
using System.Collections.Generic;


namespace DataVisualization.models
{
    class _DateFieldDefinition : _FieldDefinition
    {
        public _DateFieldDefinition(_FieldInfo field, String format) : base(field, format)
        {
        }

        public static _DateFieldDefinition _parse(String fieldWithFormat, Dictionary<String, _FieldInfo> fields)
        {
            if (!String.IsNullOrEmpty(fieldWithFormat))
            {
                // Only the first colon separates name from format, so "Ordered:HH:mm" yields the
                // name "Ordered" and the format "HH:mm".
                int index = fieldWithFormat.IndexOf(":");
                if (index < 0)
                {
                    if (fields.ContainsKey(fieldWithFormat.Trim()))
                    {
                        _FieldInfo field = fields[fieldWithFormat.Trim()];
                        // A name that exists but holds another field type yields null, which lets
                        // the dispatcher in the base class try the next definition type.
                        if (field != null && field is _DateFieldInfo)
                        {
                            return new _DateFieldDefinition(field, null);
                        }
                    }
                }
                else
                {
                    String name = fieldWithFormat.Substring(0, index)?.Trim();
                    if (!String.IsNullOrEmpty(name))
                    {
                        if (fields.ContainsKey(name))
                        {
                            _FieldInfo field = fields[name];
                            if (field != null && field is _DateFieldInfo)
                            {
                                // "Ordered: yyyy-MM" trims to the format "yyyy-MM", while
                                // "Ordered:" gives an empty format rather than null.
                                return new _DateFieldDefinition(field, fieldWithFormat.Substring(index + 1).Trim());
                            }
                        }
                    }
                }
            }
            return null;
        }

        public override _FieldInfo _field()
        {
            return base._field() as _DateFieldInfo;
        }

        public _DateFieldInfo Field()
        {
            return base._field() as _DateFieldInfo;
        }

        public override bool _equals(_FieldDefinition obj)
        {
            if (this == obj) return true;
            return obj is _DateFieldDefinition && base._equals(obj);
        }
    }
}
