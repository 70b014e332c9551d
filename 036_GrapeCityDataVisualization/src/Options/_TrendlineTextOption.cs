/*
 * Holds how a trendline's text is shown: whether the equation and the R-squared value appear, its
 * annotation position, its line placement and its text style. The constructor assigns every
 * default before any supplied JSON element is passed to b.a. The textStyle setter replaces null
 * with a new default text style, so the style object is not left null through this setter.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _TrendlineTextOption : _Option, ITrendlineTextOption, IOption
	{
		private bool _rSquaredValue;

		private bool _equation;

		private AnnotationPosition _position;

		private ITextStyleOption _textStyle;

		private LinePlacement _placement;

		[_JsonDeserializerConverter(typeof(_EnumConverter), new object[] { true, typeof(LinePlacement), LinePlacement.End })]
		public LinePlacement placement
		{
			get
			{
				return _placement;
			}
			set
			{
				if (this._placement != value)
				{
					this._placement = value;
				}
			}
		}

		[_JsonDeserializerConverter(typeof(_OptionConverter), new object[] { false, "_TextStyleOption" })]
		public ITextStyleOption textStyle
		{
			get
			{
				return _textStyle;
			}
			set
			{
				// The comparison runs before the null substitution, so assigning null while a
				// style is set always installs a fresh _TextStyleOption.
				if (_textStyle != value)
				{
					if (value == null)
					{
						value = new _TextStyleOption();
					}
					_textStyle = value;
				}
			}
		}

		[_JsonDeserializerConverter(typeof(_EnumConverter), new object[] { true, typeof(AnnotationPosition), AnnotationPosition.Center })]
		public AnnotationPosition position
		{
			get
			{
				return _position;
			}
			set
			{
				if (this._position != value)
				{
					this._position = value;
				}
			}
		}

		[_JsonDeserializerConverter(typeof(_BooleanConverter), new object[] { true, false })]
		public bool equation
		{
			get
			{
				return _equation;
			}
			set
			{
				if (_equation != value)
				{
					_equation = value;
				}
			}
		}

		[_JsonDeserializerConverter(typeof(_BooleanConverter), new object[] { true, false })]
		public bool rSquaredValue
		{
			get
			{
				return _rSquaredValue;
			}
			set
			{
				if (_rSquaredValue != value)
				{
					_rSquaredValue = value;
				}
			}
		}

		public _TrendlineTextOption(System.Text.Json.JsonElement? option = null, bool? strictMode = null)
			: base(null, strictMode)
		{
			_equation = false;
			_rSquaredValue = false;
			// Center and End are the same values named as defaults in the position and placement
			// enum converter attributes.
			_position = AnnotationPosition.Center;
			_textStyle = new _TextStyleOption();
			_placement = LinePlacement.End;
			if (option.HasValue)
			{
				global::b.a<_TrendlineTextOption>(this, option, strictMode);
			}
		}
	}
}
