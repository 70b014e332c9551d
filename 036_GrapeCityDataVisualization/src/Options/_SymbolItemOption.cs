/*
 * Holds one symbol item setting for a chart: a data value, a shape option and an item type, each
 * kept in a private field behind a property. The constructor sets every field to its default
 * before any JSON reaches the option loader, so values in the JSON override the defaults and
 * absent ones keep them.
 */
using System;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
    public class _SymbolItemOption : _Option, ISymbolItemOption
    {
        private DataValueType _data;
        private ISymbolShapeOption _shape;
        private SymbolItemType _type;

        public _SymbolItemOption(JsonElement? option = default, bool? strictMode = default) : base(null, strictMode)
        {
            _data = null;
            _shape = null;
            _type = SymbolItemType.Index;
            if (option.HasValue)
            {
                _OptionLoader.load<_SymbolItemOption>(this, option, strictMode);
            }
        }

        [_JsonDeserializerConverter(typeof(_DataValueTypeConverter), false)]
        public DataValueType data
        {
            set
            {
                if (_data != value)
                {
                    _data = value;
                }
            }
            get => _data;
        }

        public ISymbolShapeOption shape
        {
            set
            {
                if (_shape != value)
                {
                    _shape = value;
                }
            }
            get => _shape;
        }

        /// <summary>
        /// Index is the field's starting value and is also the default given to the enum converter,
        /// so both paths agree when no type is supplied.
        /// </summary>
        [_JsonDeserializerConverter(typeof(_EnumConverter), true, typeof(SymbolItemType), SymbolItemType.Index)]
        public SymbolItemType type
        {
            set
            {
                if (_type != value)
                {
                    _type = value;
                }
            }
            get => _type;
        }
    }
}
