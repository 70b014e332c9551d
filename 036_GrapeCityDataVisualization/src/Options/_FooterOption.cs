/*
 * Holds the footer settings of a chart: title text, height, maximum height, padding, alignment,
 * box and text styles, and width. The height, max height and width setters pass each incoming
 * value through a validator and store what it returns. The style and text style setters replace
 * null with a fresh default object. The constructor sets all defaults in __Initialize before
 * applying any JsonElement through __init.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	/** @ignore */
	public partial class _FooterOption : _Option, IFooterOption
	{
		private string _title;

		[_JsonDeserializerConverter(typeof(Chart._StringConverter), true)]
		public string title
		{
			get { return _title; }
			set
			{
				if (_title != value)
				{
					_title = value;
				}
			}
		}

		/// <summary>
		/// Null after construction, meaning no height has been given.
		/// </summary>
		private IValueOption _height;

		[_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
		[Validator(typeof(Chart._ValueOptionWithPixelPercentageValidator), false, 0, 1)]
		public IValueOption height
		{
			get { return _height; }
			set
			{
				// Validation happens before the equality check, so both the comparison and the
				// stored field use the validator's result rather than the raw input. The validator
				// receives the property name and this owner, and its constructor arguments begin
				// with those in the Validator attribute above.
				value = ((Chart._BaseValidator<IValueOption>)new Chart._ValueOptionWithPixelPercentageValidator(false, 0, 1, false, false)).validate(value, "height", this);
				if (_height != value)
				{
					_height = value;
				}
			}
		}

		private IValueOption _maxHeight;

		[_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
		[Validator(typeof(Chart._ValueOptionWithPixelPercentageValidator), false, 0, 1)]
		public IValueOption maxHeight
		{
			get { return _maxHeight; }
			set
			{
				// Same validation as height, reported under the name maxHeight; the two are
				// checked independently, so nothing here keeps maxHeight at or above height.
				value = ((Chart._BaseValidator<IValueOption>)new Chart._ValueOptionWithPixelPercentageValidator(false, 0, 1, false, false)).validate(value, "maxHeight", this);
				if (_maxHeight != value)
				{
					_maxHeight = value;
				}
			}
		}

		private IPaddingOption _padding;

		[_JsonDeserializerConverter(typeof(_PaddingOptionConverter), false)]
		public IPaddingOption padding
		{
			get { return _padding; }
			set
			{
				if (_padding != value)
				{
					_padding = value;
				}
			}
		}

		private HAlign _hAlign;

		[_JsonDeserializerConverter(typeof(Chart._EnumConverter), true, typeof(HAlign), HAlign.Center)]
		public HAlign hAlign
		{
			get { return _hAlign; }
			set
			{
				if (_hAlign != value)
				{
					_hAlign = value;
				}
			}
		}

		private VAlign _vAlign;

		[_JsonDeserializerConverter(typeof(Chart._EnumConverter), true, typeof(VAlign), VAlign.Middle)]
		public VAlign vAlign
		{
			get { return _vAlign; }
			set
			{
				if (_vAlign != value)
				{
					_vAlign = value;
				}
			}
		}

		private IStyleOption _style;

		[_JsonDeserializerConverter(typeof(Chart._OptionConverter), true, "_StyleOption", false, false, Chart.ErrorCode.StyleRequired)]
		public IStyleOption style
		{
			get { return _style; }
			set
			{
				if (_style != value)
				{
					// Null becomes a new default _StyleOption, so style stays non-null when set
					// through this property; text style does the same with _TextStyleOption.
					if (value == null)
						value = new _StyleOption(null);
					_style = value;
				}
			}
		}

		private ITextStyleOption _textStyle;

		[_JsonDeserializerConverter(typeof(Chart._OptionConverter), false, "_TextStyleOption")]
		public ITextStyleOption textStyle
		{
			get { return _textStyle; }
			set
			{
				if (_textStyle != value)
				{
					if (value == null)
						value = new _TextStyleOption(null);
					_textStyle = value;
				}
			}
		}

		private IValueOption _width;

		[_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageAutoOrNullConverter), false, 0, 1, true, false)]
		[Validator(typeof(Chart._ValueOptionWithPixelPercentageAutoValidator), false)]
		public IValueOption width
		{
			get { return _width; }
			set
			{
				// Width uses the auto-capable validator instead of the one used for the heights,
				// and its result is what gets compared and stored.
				value = ((Chart._BaseValidator<IValueOption>)new Chart._ValueOptionWithPixelPercentageAutoValidator(false)).validate(value, "width", this);
				if (_width != value)
				{
					_width = value;
				}
			}
		}

		/// <summary>
		/// Title, sizes, padding and width start null, and both styles start as new default
		/// objects. Alignment starts at Center and Middle, the defaults named in the alignment
		/// converter attributes.
		/// </summary>
		private void __Initialize(Chart._Void @void = null)
		{
			this._title = null;
			this._height = null;
			this._maxHeight = null;
			this._padding = null;
			this._style = new _StyleOption(null);
			this._textStyle = new _TextStyleOption(null);
			this._width = null;
			this._hAlign = HAlign.Center;
			this._vAlign = VAlign.Middle;
		}

		public _FooterOption(JsonElement? option = default, bool? strictMode = default) : base(null, strictMode)
		{
			__Initialize();
			if (option != null)
				this.__init(option, strictMode);
		}
	}
}
