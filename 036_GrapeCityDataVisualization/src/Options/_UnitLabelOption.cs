/*
 * Holds a unit label's text, its label style, its general style and an optional rotation angle.
 * The constructor creates default style objects, leaves text and angle null, and passes a supplied
 * JSON element to b.a only afterwards. The textStyle and style setters turn null into new default
 * objects, and labelAngle goes through a range validator before it is stored.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _UnitLabelOption : _Option, IUnitLabelOption, IOption
	{
		private string _text;

		private ILabelStyleOption _textStyle;

		private IStyleOption _style;

		private double? _labelAngle;

		/// <summary>
		/// Gets or sets label text.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_StringConverter), new object[] { true })]
		public string text
		{
			get
			{
				return _text;
			}
			set
			{
				if (_text != value)
				{
					_text = value;
				}
			}
		}

		[_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_LabelStyleOption" })]
		public ILabelStyleOption textStyle
		{
			get
			{
				return _textStyle;
			}
			set
			{
				if (_textStyle != value)
				{
					if (value == null)
					{
						value = new _LabelStyleOption();
					}
					_textStyle = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets label rotation angle in degrees.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_NumberConverter), new object[] { true })]
		[Validator(typeof(_NumberOrNullValidator), new object[] { false, -90, 90, true })]
		public double? labelAngle
		{
			get
			{
				return _labelAngle;
			}
			set
			{
				// The validator is built with bounds -90 and 90, and its result is what is
				// compared and stored.
				value = new _NumberOrNullValidator(true, -90.0, 90.0).validate(value, "labelAngle", this);
				double? num = _labelAngle;
				double? num2 = value;
				// Both value and presence are compared, so changing from null to 0 counts as a
				// change and stores 0.
				if (num.GetValueOrDefault() != num2.GetValueOrDefault() || num.HasValue != num2.HasValue)
				{
					_labelAngle = value;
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
					// A null argument becomes a new default style, so style is not left null by
					// this setter.
					if (value == null)
					{
						value = new _StyleOption();
					}
					_style = value;
				}
			}
		}

		public _UnitLabelOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null)
			: base(null, strictMode)
		{
			_textStyle = new _LabelStyleOption();
			_style = new _StyleOption();
			_text = null;
			_labelAngle = null;
			if (option.HasValue)
			{
				global::b.a<_UnitLabelOption>(this, option, strictMode);
			}
		}
	}
}
