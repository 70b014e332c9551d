/*
 * Resolves a "name" or "name:format" spec to a number-typed field definition, returning null
 * unless the trimmed name is a key whose field info is a number field info. The trimmed text after
 * the first colon becomes the format. Equality also demands that the other side be a number
 * definition.
 */
using System;
using System.Collections.Generic;

namespace DataVisualization.models
{
	class _NumberFieldDefinition : _FieldDefinition
	{
        public _NumberFieldDefinition(_FieldInfo field, String format) : base(field, format)
		{
		}

        public static _NumberFieldDefinition _parse(String fieldWithFormat, Dictionary<String, _FieldInfo> fields)
        {
            // Null or empty input returns null without touching the dictionary.
            if (!String.IsNullOrEmpty(fieldWithFormat))
            {
                int index = fieldWithFormat.IndexOf(":");
                if (index < 0)
                {
                    // Without a colon the whole spec, trimmed, is the key, so " Sales " looks up
                    // "Sales" and gets a null format.
                    if (fields.ContainsKey(fieldWithFormat.Trim()))
                    {
                        _FieldInfo field = fields[fieldWithFormat.Trim()];
                        if (field != null && field is _NumberFieldInfo)
                        {
                            return new _NumberFieldDefinition(field, null);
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
                            if (field != null && field is _NumberFieldInfo)
                            {
                                return new _NumberFieldDefinition(field, fieldWithFormat.Substring(index + 1).Trim());
                            }
                        }
                    }
                }
            }
            return null;
        }

        public override _FieldInfo _field()
        {
            return base._field() as _NumberFieldInfo;
        }

        public override bool _equals(_FieldDefinition obj)
        {
            if (this == obj) return true;
            // Labels play no part in equality; only the type, field and format do.
            return obj is _NumberFieldDefinition && base._equals(obj);
        }
	}
}
