/*
 * Base for typed field definitions, pairing a field info with an optional format string and a
 * settable display label. Its static _parse resolves a "name" or "name:format" spec by trying each
 * typed parser in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.models
{
    abstract class _FieldDefinition
    {
        private _FieldInfo ___field;
        private String ___format;
        protected String __label;

        public _FieldDefinition(_FieldInfo field, String format)
        {
            this.___field = field;
            this.___format = format;
        }

        public static _FieldDefinition _parse(String fieldWithFormat, Dictionary<String, _FieldInfo> fields)
        {
            _FieldDefinition fieldInfo = null;

            // The first non-null result wins, in the order string, number, date, boolean, binned
            // number, binned date, null. Null comes back only when every parser rejects the spec,
            // as with an unknown name.
            fieldInfo = _StringFieldDefinition._parse(fieldWithFormat, fields);
            if (fieldInfo != null) return fieldInfo;

            fieldInfo = _NumberFieldDefinition._parse(fieldWithFormat, fields);
            if (fieldInfo != null) return fieldInfo;

            fieldInfo = _DateFieldDefinition._parse(fieldWithFormat, fields);
            if (fieldInfo != null) return fieldInfo;

            fieldInfo = _BooleanFieldDefinition._parse(fieldWithFormat, fields);
            if (fieldInfo != null) return fieldInfo;
            fieldInfo = _BinNumberFieldDefinition._parse(fieldWithFormat, fields);
            if (fieldInfo != null) return fieldInfo;
            fieldInfo = _BinDateFieldDefinition._parse(fieldWithFormat, fields);
            if (fieldInfo != null) return fieldInfo;
            fieldInfo = _NullFieldDefinition._parse(fieldWithFormat, fields);
            return fieldInfo;
        }

        public virtual _FieldInfo _field()
        {
            return this.___field;
        }

        public String _format()
        {
            return this.___format;
        }

        public String _name()
        {
            return this.___field._name;
        }

        /// <summary>
        /// With no arguments, params supplies an empty array, so the stored label is returned or,
        /// if none is set, the field name. With one string, that string is stored; a null string
        /// clears the label, so later reads fall back to the name.
        /// </summary>
        public virtual String _label(params String[] value)
        {
            if (value != null && value.Length == 0)
            {
                if (this.__label != null) return this.__label;
                return this._name();
            }
            __label = value?.FirstOrDefault();
            return this.__label;
        }

        public virtual bool _equals(_FieldDefinition obj)
        {
            if (this == obj) return true;
            return this._field()._equals(obj._field()) && this._format() == obj._format();
        }
    }
}
