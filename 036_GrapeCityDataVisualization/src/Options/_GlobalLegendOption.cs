/*
 * Holds the settings of a chart legend: enumerated orientation and positions, a wrapping flag,
 * nested style, padding and margin objects, item spacing and optional left and top numbers. The
 * constructor first resets every field to its default and only then, if a JSON element is
 * supplied, passes this instance, the element and strictMode to _optionReader.read. Attributes on
 * each property name the converter used for its JSON value, and some name a validator. The left,
 * top and itemSpace setters run that validator before storing, and the three style setters replace
 * null with an empty object.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.DataVisualization.Chart;
namespace GrapeCity.DataVisualization.Options
{
	/// <summary>
	/// Plain property holder: apart from the constructor's read call, every member only stores a
	/// value, so consumers see exactly what was assigned or read.
	/// </summary>
	public class _GlobalLegendOption : _Option
	,IGlobalLegendOption, IOption, ILegendsOption
	{
		/// <summary>
		/// The nullable fields start as null, except _labelPosition, which the constructor sets to
		/// Position.Right.
		/// </summary>
		private System.Nullable<GrapeCity.DataVisualization.Chart.Orientation> _orientation;
		private System.Nullable<LegendPosition> _position;
		private System.Nullable<Position> _titlePosition;
		private System.Nullable<System.Boolean> _wrapping;
		/// <summary>
		/// _style, _textStyle and _titleStyle get new empty objects in the constructor, and their
		/// setters never store null, so through these paths they stay non-null. _hoverStyle, the
		/// padding fields, _margin and _itemSpace may remain null.
		/// </summary>
		private ILegendStyleOption _style;
		private ITextStyleOption _textStyle;
		private ITextStyleOption _titleStyle;
		private ITextStyleOption _hoverStyle;
		private IPaddingOption _padding;
		private IPaddingOption _itemPadding;
		private System.Nullable<Position> _labelPosition;
		private System.Nullable<HAlign> _groupHAlign;
		private System.Nullable<VAlign> _groupVAlign;
		private System.Nullable<System.Double> _left;
		private System.Nullable<System.Double> _top;
		private System.Nullable<GrapeCity.DataVisualization.Chart.Orientation> _groupOrientation;
		private IPaddingOption _groupPadding;
		private IMarginOption _margin;
		private IValueOption _itemSpace;
		/// <summary>
		/// The option argument is not forwarded to the base constructor, which receives default
		/// instead. Only strictMode is passed on, and the element is handled below.
		/// </summary>
		public _GlobalLegendOption (System.Nullable<JsonElement> option = default(System.Nullable<JsonElement>), System.Nullable<System.Boolean> strictMode = default(System.Nullable<System.Boolean>)):base(default(System.Nullable<JsonElement>),strictMode)
		{
			this._orientation = default(System.Nullable<GrapeCity.DataVisualization.Chart.Orientation>);
			this._position = default(System.Nullable<LegendPosition>);
			this._titlePosition = default(System.Nullable<Position>);
			this._wrapping = default(System.Nullable<System.Boolean>);
			// Each style object is built from an empty element, so it carries only its own
			// defaults.
			this._style = new _LegendStyleOption(default(System.Nullable<JsonElement>),default(System.Nullable<System.Boolean>));
			this._textStyle = new _TextStyleOption(default(System.Nullable<JsonElement>),default(System.Nullable<System.Boolean>));
			this._titleStyle = new _TextStyleOption(default(System.Nullable<JsonElement>),default(System.Nullable<System.Boolean>));
			this._hoverStyle = default(ITextStyleOption);
			this._padding = default(IPaddingOption);
			this._itemPadding = default(IPaddingOption);
			// This default matches the Position.Right argument given to the labelPosition
			// converter attribute.
			this._labelPosition = new System.Nullable<Position>(Position.Right);
			this._groupHAlign = default(System.Nullable<HAlign>);
			this._groupVAlign = default(System.Nullable<VAlign>);
			this._left = default(System.Nullable<System.Double>);
			this._top = default(System.Nullable<System.Double>);
			this._groupOrientation = default(System.Nullable<GrapeCity.DataVisualization.Chart.Orientation>);
			this._groupPadding = default(IPaddingOption);
			this._margin = default(IMarginOption);
			this._itemSpace = default(IValueOption);
			// Reading runs after the defaults are assigned, so values taken from the element
			// overwrite them. Without an element the instance keeps exactly the defaults above.
			if (option.HasValue)
			{
				// The type argument tells the reader which type's properties and attributes to use
				// when filling this object.
				_optionReader.read<_GlobalLegendOption>(this,option,strictMode);
			}
		}
		[_JsonDeserializerConverter(typeof(_EnumConverter),new object[]{true,typeof(LegendPosition)})]
		public System.Nullable<LegendPosition> position
		{
			get
			{
				return this._position;
			}
			set
			{
				if (this._position != value)
				{
					this._position = value;
				}
			}
		}
		[_JsonDeserializerConverter(typeof(_EnumConverter),new object[]{true,typeof(GrapeCity.DataVisualization.Chart.Orientation)})]
		public System.Nullable<GrapeCity.DataVisualization.Chart.Orientation> orientation
		{
			get
			{
				return this._orientation;
			}
			set
			{
				if (this._orientation != value)
				{
					this._orientation = value;
				}
			}
		}
		[_JsonDeserializerConverter(typeof(_EnumConverter),new object[]{true,typeof(Position)})]
		public System.Nullable<Position> titlePosition
		{
			get
			{
				return this._titlePosition;
			}
			set
			{
				if (this._titlePosition != value)
				{
					this._titlePosition = value;
				}
			}
		}
		[_JsonDeserializerConverter(typeof(_BooleanConverter),new object[]{true})]
		public System.Nullable<System.Boolean> wrapping
		{
			get
			{
				return this._wrapping;
			}
			set
			{
				if (this._wrapping != value)
				{
					this._wrapping = value;
				}
			}
		}
		/// <summary>
		/// Unlike the textStyle and titleStyle attributes, this converter is given a first flag of
		/// true, two further false flags and ErrorCode.StyleRequired.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_OptionConverter),new object[]{true,"_LegendStyleOption",false,false,ErrorCode.StyleRequired})]
		public ILegendStyleOption style
		{
			get
			{
				return this._style;
			}
			set
			{
				if (this._style != value)
				{
					// Example: if style holds object X and null is assigned, null differs from X,
					// so a new empty _LegendStyleOption replaces X. Custom style settings are lost
					// rather than left as null.
					if (value == null)
					{
						value = new _LegendStyleOption(default(System.Nullable<JsonElement>));
					}
					this._style = value;
				}
			}
		}
		[_JsonDeserializerConverter(typeof(_OptionConverter),new object[]{false,"_TextStyleOption"})]
		public ITextStyleOption textStyle
		{
			get
			{
				return this._textStyle;
			}
			set
			{
				if (this._textStyle != value)
				{
					// Same substitution as style: assigning null yields a fresh empty
					// _TextStyleOption.
					if (value == null)
					{
						value = new _TextStyleOption(default(System.Nullable<JsonElement>));
					}
					this._textStyle = value;
				}
			}
		}
		[_JsonDeserializerConverter(typeof(_OptionConverter),new object[]{false,"_TextStyleOption"})]
		public ITextStyleOption titleStyle
		{
			get
			{
				return this._titleStyle;
			}
			set
			{
				if (this._titleStyle != value)
				{
					// titleStyle follows the same rule and gets its own new instance, not one
					// shared with textStyle.
					if (value == null)
					{
						value = new _TextStyleOption(default(System.Nullable<JsonElement>));
					}
					this._titleStyle = value;
				}
			}
		}
		/// <summary>
		/// No null substitution here: hoverStyle starts as null and may be set back to null.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_OptionConverter),new object[]{false,"_TextStyleOption"})]
		public ITextStyleOption hoverStyle
		{
			get
			{
				return this._hoverStyle;
			}
			set
			{
				if (this._hoverStyle != value)
				{
					this._hoverStyle = value;
				}
			}
		}
		/// <summary>
		/// padding, itemPadding and groupPadding share this converter with the same false argument
		/// and accept null without replacement.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_PaddingOptionConverter),new object[]{false})]
		public IPaddingOption padding
		{
			get
			{
				return this._padding;
			}
			set
			{
				if (this._padding != value)
				{
					this._padding = value;
				}
			}
		}
		[_JsonDeserializerConverter(typeof(_PaddingOptionConverter),new object[]{false})]
		public IPaddingOption itemPadding
		{
			get
			{
				return this._itemPadding;
			}
			set
			{
				if (this._itemPadding != value)
				{
					this._itemPadding = value;
				}
			}
		}
		/// <summary>
		/// The extra Position.Right argument passes the constructor's default to the converter as
		/// well.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_EnumConverter),new object[]{true,typeof(Position),Position.Right})]
		public System.Nullable<Position> labelPosition
		{
			get
			{
				return this._labelPosition;
			}
			set
			{
				if (this._labelPosition != value)
				{
					this._labelPosition = value;
				}
			}
		}
		/// <summary>
		/// groupHAlign and groupVAlign have no constructor default and stay null until set.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_EnumConverter),new object[]{true,typeof(HAlign)})]
		public System.Nullable<HAlign> groupHAlign
		{
			get
			{
				return this._groupHAlign;
			}
			set
			{
				if (this._groupHAlign != value)
				{
					this._groupHAlign = value;
				}
			}
		}
		[_JsonDeserializerConverter(typeof(_EnumConverter),new object[]{true,typeof(VAlign)})]
		public System.Nullable<VAlign> groupVAlign
		{
			get
			{
				return this._groupVAlign;
			}
			set
			{
				if (this._groupVAlign != value)
				{
					this._groupVAlign = value;
				}
			}
		}
		/// <summary>
		/// The attribute names the same validator that the setter constructs directly, both with
		/// the argument true.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_NumberConverter),new object[]{true})]
		[Validator(typeof(_UnitIntervalValidator),new object[]{true})]
		public System.Nullable<System.Double> left
		{
			get
			{
				return this._left;
			}
			set
			{
				// The validator's result, not the raw input, is compared and stored. An empty
				// string and this instance are passed along with the value.
				value = new _UnitIntervalValidator(true).validate(value,"",this);
				if (this._left != value)
				{
					this._left = value;
				}
			}
		}
		[_JsonDeserializerConverter(typeof(_NumberConverter),new object[]{true})]
		[Validator(typeof(_UnitIntervalValidator),new object[]{true})]
		public System.Nullable<System.Double> top
		{
			get
			{
				return this._top;
			}
			set
			{
				// top is validated exactly as left is.
				value = new _UnitIntervalValidator(true).validate(value,"",this);
				if (this._top != value)
				{
					this._top = value;
				}
			}
		}
		/// <summary>
		/// groupOrientation is a separate field from orientation, though both use the same enum and
		/// converter.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_EnumConverter),new object[]{true,typeof(GrapeCity.DataVisualization.Chart.Orientation)})]
		public System.Nullable<GrapeCity.DataVisualization.Chart.Orientation> groupOrientation
		{
			get
			{
				return this._groupOrientation;
			}
			set
			{
				if (this._groupOrientation != value)
				{
					this._groupOrientation = value;
				}
			}
		}
		[_JsonDeserializerConverter(typeof(_PaddingOptionConverter),new object[]{false})]
		public IPaddingOption groupPadding
		{
			get
			{
				return this._groupPadding;
			}
			set
			{
				if (this._groupPadding != value)
				{
					this._groupPadding = value;
				}
			}
		}
		/// <summary>
		/// margin uses its own converter and, like the padding properties, may be null.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_MarginOptionConverter),new object[]{false})]
		public IMarginOption margin
		{
			get
			{
				return this._margin;
			}
			set
			{
				if (this._margin != value)
				{
					this._margin = value;
				}
			}
		}
		/// <summary>
		/// itemSpace pairs a pixel-aware converter with a validator of the same family, each given
		/// false.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_ValueOptionWithPixelConverter),new object[]{false})]
		[Validator(typeof(_ValueOptionWithPixelValidator),new object[]{false})]
		public IValueOption itemSpace
		{
			get
			{
				return this._itemSpace;
			}
			set
			{
				// As with left and top, whatever the validator returns is what gets stored.
				value = new _ValueOptionWithPixelValidator(false).validate(value,"",this);
				if (this._itemSpace != value)
				{
					this._itemSpace = value;
				}
			}
		}
	}
}
