/*
 * Resolves a "name" or "name:format" spec to a string-typed field definition when the trimmed name
 * maps to a string field info, and keeps any text after the first colon as the format. The base
 * class dispatch tries this parser first, so string fields are matched before any other type.
 */
using System;
using System.Collections.Generic;

namespace DataVisualization.models
{
	class _StringFieldDefinition : _FieldDefinition
	{
        public _StringFieldDefinition(_FieldInfo field, String format) : base(field, format)
		{
		}

		public static _StringFieldDefinition _parse(String fieldWithFormat, Dictionary<String, _FieldInfo> fields)
		{
            if (!String.IsNullOrEmpty(fieldWithFormat))
            {
                int index = fieldWithFormat.IndexOf(":");
                // "Name:upper" splits into the key "Name" and the format "upper". "Name" alone
                // gives a null format, which in equality does not match an empty format.
                if (index < 0)
                {
                    if (fields.ContainsKey(fieldWithFormat.Trim()))
                    {
                        _FieldInfo field = fields[fieldWithFormat.Trim()];
                        if (field != null && field is _StringFieldInfo)
                        {
                            return new _StringFieldDefinition(field, null);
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
                            if (field != null && field is _StringFieldInfo)
                            {
                                return new _StringFieldDefinition(field, fieldWithFormat.Substring(index + 1).Trim());
                            }
                        }
                    }
                }
            }
            return null;
		}

		public override _FieldInfo _field()
		{
			return base._field() as _StringFieldInfo;
		}

        public override bool _equals(_FieldDefinition obj)
        {
            if (this == obj) return true;
            // The type check stops a string definition from matching a definition of another type
            // that has the same field and format.
            return obj is _StringFieldDefinition && base._equals(obj);
        }
    }
}
