/*
 * Holds the settings of a trendline overlay: the data fields it reads, its detail level and detail
 * key, an optional density, a label, a line style and a nested text option. The constructor
 * assigns defaults first, creating non-null style and text objects, and only then passes a
 * supplied JSON element with strictMode to b.a. The style and text setters swap a null argument
 * for a new default object, and detailLevel runs each value through a validator before storing it.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _TrendlineOverlayOption : _OverlayOption, ITrendlineOverlayOption, IOverlayOption, IOption
	{
		private IStyleOption _style;

		private string _label;

		private List<string> _field;

		private DetailLevel _detailLevel;

		private List<DataValueType> _detailKey;

		private double? _density;

		private ITrendlineTextOption _text;

		[_JsonDeserializerConverter(typeof(_FieldNameConverter), new object[] { true })]
		public List<string> field
		{
			get
			{
				return _field;
			}
			set
			{
				// Lists are compared by reference, so assigning a different list with the same
				// items still replaces the stored one.
				if (this._field != value)
				{
					this._field = value;
				}
			}
		}

		[_JsonDeserializerConverter(typeof(_EnumConverter), new object[] { true, typeof(DetailLevel), DetailLevel.Total })]
		[Validator(typeof(_ExcludeDetailLevelValueValidator), new object[] { false, DetailLevel.Total, DetailLevel.Trellis })]
		public DetailLevel detailLevel
		{
			get
			{
				return _detailLevel;
			}
			set
			{
				// The validator's return value, not the raw argument, is what gets compared and
				// stored.
				value = new _ExcludeDetailLevelValueValidator(false, DetailLevel.Total, DetailLevel.Trellis).validate(value, "detailLevel", this);
				if (_detailLevel != value)
				{
					_detailLevel = value;
				}
			}
		}

		[_JsonDeserializerConverter(typeof(_NumberConverter), new object[] { true })]
		public double? density
		{
			get
			{
				return _density;
			}
			set
			{
				double? num = _density;
				double? num2 = value;
				// Both the values and HasValue are compared, so null and 0 count as different:
				// with the field null and 0 assigned, GetValueOrDefault gives 0 for both, but
				// HasValue differs and 0 is stored.
				if (num.GetValueOrDefault() != num2.GetValueOrDefault() || num.HasValue != num2.HasValue)
				{
					_density = value;
				}
			}
		}

		[_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { true, "_StyleOption", false, false, ErrorCode.StyleRequired })]
		public IStyleOption style
		{
			get
			{
				return _style;
			}
			set
			{
				if (_style != value)
				{
					// A null argument becomes a new default style, so this setter never leaves
					// style null.
					if (value == null)
					{
						value = new _StyleOption();
					}
					_style = value;
				}
			}
		}

		[_JsonDeserializerConverter(typeof(_DataValueTypesConverter), new object[] { true })]
		public List<DataValueType> detailKey
		{
			get
			{
				return _detailKey;
			}
			set
			{
				if (_detailKey != value)
				{
					_detailKey = value;
				}
			}
		}

		[_JsonDeserializerConverter(typeof(_StringConverter), new object[] { true })]
		public string label
		{
			get
			{
				return _label;
			}
			set
			{
				if (this._label != value)
				{
					this._label = value;
				}
			}
		}

		[_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_TrendlineTextOption" })]
		public ITrendlineTextOption text
		{
			get
			{
				return _text;
			}
			set
			{
				if (_text != value)
				{
					if (value == null)
					{
						value = new _TrendlineTextOption();
					}
					_text = value;
				}
			}
		}

		public _TrendlineOverlayOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null)
			: base(null, strictMode)
		{
			_style = new _StyleOption();
			_detailKey = null;
			_label = null;
			_density = null;
			this._field = null;
			_text = new _TrendlineTextOption();
			// Total is also the default value named in the detailLevel enum converter attribute.
			_detailLevel = DetailLevel.Total;
			if (option.HasValue)
			{
				global::b.a<_TrendlineOverlayOption>(this, option, strictMode);
			}
		}
	}
}
