/*
 * Holds a data point's style settings: opacities, colors, stroke width and dash pattern, symbol
 * shape, size and stroke, and border radius, each in a nullable field. Values arrive either
 * through the public properties or through the paired _get/_set methods. Several property setters
 * first run a validator built with the same arguments as the property's Validator attribute and
 * store what it returns. The _get/_set methods read and write the fields directly. The constructor
 * resets every field to null and then, if JSON is supplied, hands it to the conversion helper to
 * fill them.
 */
namespace GrapeCity.DataVisualization.Options {
	using System;
	using System.Text.Json;
	using System.Text.Json.Serialization;
	using GrapeCity.DataVisualization.Chart;

	public class _DataPointStyleOption : _Option, IDataPointStyleOption, IInternalDataPointStyleOption {
		/// <summary>
		/// Backing field for fillOpacity. The property setter validates before writing here, while
		/// _setFillOpacity writes without any check.
		/// </summary>
		private double? _fillOpacity;
		
		/// <summary>
		/// Names the converter used to read this property from JSON. The Validator attribute
		/// records the same rule that the setter below applies by hand.
		/// </summary>
		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		[Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
		public double? fillOpacity
		{
			get
			{
				return _fillOpacity;
			}
			set
			{
				// The validator's return value replaces value before the comparison, so whatever
				// the validator yields is what gets stored. Its arguments repeat those on the
				// attribute, and the string is this property's option path.
				value = new _NumberOrNullValidator( false, 0, 1, true, false, false, false).validate(value, "Chart.plotOptions.pictorial.dataPointStyle.fillOpacity", this);
				// For double? the != test is false when both sides are null, so assigning null
				// over null changes nothing.
				if (_fillOpacity != value)
				{
					_fillOpacity = value;
				}
			}
		}

		private double? _strokeOpacity;
		
		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		[Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
		public double? strokeOpacity
		{
			get
			{
				return _strokeOpacity;
			}
			set
			{
				// Same validate-then-compare pattern as fillOpacity, with the strokeOpacity path
				// string.
				value = new _NumberOrNullValidator( false, 0, 1, true, false, false, false).validate(value, "Chart.plotOptions.pictorial.dataPointStyle.strokeOpacity", this);
				if (_strokeOpacity != value)
				{
					_strokeOpacity = value;
				}
			}
		}

		private IColorOption _fill;
		
		[_JsonDeserializerConverter(typeof(_ColorOptionConverter), true)]
		public IColorOption fill
		{
			get
			{
				return _fill;
			}
			set
			{
				// When _fill is null the assignment happens unconditionally. Otherwise != compares
				// the interface references, so either way _fill ends up holding value.
				if (_fill == null || _fill != value)
				{
					_fill = value;
				}
			}
		}

		private IColorOption _backgroundColor;
		
		[_JsonDeserializerConverter(typeof(_ColorOptionConverter), true)]
		public IColorOption backgroundColor
		{
			get
			{
				return _backgroundColor;
			}
			set
			{
				// Same null-or-different assignment as fill.
				if (_backgroundColor == null || _backgroundColor != value)
				{
					_backgroundColor = value;
				}
			}
		}

		private IColorOption _stroke;
		
		[_JsonDeserializerConverter(typeof(_ColorOptionConverter), true)]
		public IColorOption stroke
		{
			get
			{
				return _stroke;
			}
			set
			{
				// Same null-or-different assignment as fill.
				if (_stroke == null || _stroke != value)
				{
					_stroke = value;
				}
			}
		}

		private IStrokeWidthOption _strokeWidth;
		
		[_JsonDeserializerConverter(typeof(_StrokeWidthOptionConverter), false)]
		public IStrokeWidthOption strokeWidth
		{
			get
			{
				return _strokeWidth;
			}
			set
			{
				// No validator runs here. The stroke width option object is stored as given, and
				// null is accepted.
				if (_strokeWidth != value)
				{
					_strokeWidth = value;
				}
			}
		}

		private String _strokeDasharray;
		
		[_JsonDeserializerConverter(typeof(_StringConverter), true)]
		[Validator(typeof(_StrokeDasharrayValidator), false)]
		public String strokeDasharray
		{
			get
			{
				return _strokeDasharray;
			}
			set
			{
				// The dash pattern string is replaced by the validator's result before storing.
				// String != compares contents, so an equal string with a different reference is
				// not reassigned.
				value = new _StrokeDasharrayValidator( false).validate(value, "Chart.plotOptions.pictorial.dataPointStyle.strokeDasharray", this);
				if (_strokeDasharray != value)
				{
					_strokeDasharray = value;
				}
			}
		}

		private String _symbolShape;
		
		[_JsonDeserializerConverter(typeof(_StringConverter), true)]
		public String symbolShape
		{
			get
			{
				return _symbolShape;
			}
			set
			{
				// symbolShape has no validator, so any string, including null or empty, is stored
				// as given.
				if (_symbolShape != value)
				{
					_symbolShape = value;
				}
			}
		}

		private double? _symbolOpacity;
		
		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		[Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
		public double? symbolOpacity
		{
			get
			{
				return _symbolOpacity;
			}
			set
			{
				// Validated with the same arguments as the other opacity properties, under the
				// symbolOpacity path.
				value = new _NumberOrNullValidator( false, 0, 1, true, false, false, false).validate(value, "Chart.plotOptions.pictorial.dataPointStyle.symbolOpacity", this);
				if (_symbolOpacity != value)
				{
					_symbolOpacity = value;
				}
			}
		}

		private double? _symbolStrokeOpacity;
		
		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		[Validator(typeof(_NumberOrNullValidator), false, 0, 1, true)]
		public double? symbolStrokeOpacity
		{
			get
			{
				return _symbolStrokeOpacity;
			}
			set
			{
				// Same validation as symbolOpacity, under the symbolStrokeOpacity path.
				value = new _NumberOrNullValidator( false, 0, 1, true, false, false, false).validate(value, "Chart.plotOptions.pictorial.dataPointStyle.symbolStrokeOpacity", this);
				if (_symbolStrokeOpacity != value)
				{
					_symbolStrokeOpacity = value;
				}
			}
		}

		private IColorOption _symbolFill;
		
		[_JsonDeserializerConverter(typeof(_ColorOptionConverter), true)]
		public IColorOption symbolFill
		{
			get
			{
				return _symbolFill;
			}
			set
			{
				// Same null-or-different assignment as fill.
				if (_symbolFill == null || _symbolFill != value)
				{
					_symbolFill = value;
				}
			}
		}

		private IColorOption _symbolStroke;
		
		[_JsonDeserializerConverter(typeof(_ColorOptionConverter), true)]
		public IColorOption symbolStroke
		{
			get
			{
				return _symbolStroke;
			}
			set
			{
				// Same null-or-different assignment as fill.
				if (_symbolStroke == null || _symbolStroke != value)
				{
					_symbolStroke = value;
				}
			}
		}

		private double? _symbolStrokeWidth;
		
		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		[Validator(typeof(_NumberOrNullValidator), false, 0, null, true)]
		public double? symbolStrokeWidth
		{
			get
			{
				return _symbolStrokeWidth;
			}
			set
			{
				// Unlike the opacity setters, the validator's third argument is null instead of 1,
				// matching the Validator attribute on this property.
				value = new _NumberOrNullValidator( false, 0, null, true, false, false, false).validate(value, "Chart.plotOptions.pictorial.dataPointStyle.symbolStrokeWidth", this);
				if (_symbolStrokeWidth != value)
				{
					_symbolStrokeWidth = value;
				}
			}
		}

		private String _symbolStrokeDasharray;
		
		[_JsonDeserializerConverter(typeof(_StringConverter), true)]
		[Validator(typeof(_StrokeDasharrayValidator), false)]
		public String symbolStrokeDasharray
		{
			get
			{
				return _symbolStrokeDasharray;
			}
			set
			{
				// Same dash pattern validation as strokeDasharray, under the symbolStrokeDasharray
				// path.
				value = new _StrokeDasharrayValidator( false).validate(value, "Chart.plotOptions.pictorial.dataPointStyle.symbolStrokeDasharray", this);
				if (_symbolStrokeDasharray != value)
				{
					_symbolStrokeDasharray = value;
				}
			}
		}

		private double? _symbolSize;
		
		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		[Validator(typeof(_NumberOrNullValidator), false, 0, null, true)]
		public double? symbolSize
		{
			get
			{
				return _symbolSize;
			}
			set
			{
				// Built with the same null third argument as symbolStrokeWidth, not the 1 used by
				// the opacity setters.
				value = new _NumberOrNullValidator( false, 0, null, true, false, false, false).validate(value, "Chart.plotOptions.pictorial.dataPointStyle.symbolSize", this);
				if (_symbolSize != value)
				{
					_symbolSize = value;
				}
			}
		}

		private IBorderRadiusOption _borderRadius;
		
		[_JsonDeserializerConverter(typeof(_BorderRadiusOptionConverter), false)]
		public IBorderRadiusOption borderRadius
		{
			get
			{
				return _borderRadius;
			}
			set
			{
				// Like strokeWidth, the border radius option object is stored without validation.
				if (_borderRadius != value)
				{
					_borderRadius = value;
				}
			}
		}

		/// <summary>
		/// These accessor pairs skip both the validators and the change checks in the property
		/// setters. A value stored through a _set method, such as a fill opacity, is therefore
		/// never validated.
		/// </summary>
		public double? _getFillOpacity()
		{
			return _fillOpacity;
		}
		/// <summary>
		/// Writes the field even when the value is unchanged or null.
		/// </summary>
		public void _setFillOpacity(double? value)
		{
			_fillOpacity = value;
		}
		public double? _getStrokeOpacity()
		{
			return _strokeOpacity;
		}
		public void _setStrokeOpacity(double? value)
		{
			_strokeOpacity = value;
		}
		public IColorOption _getFill()
		{
			return _fill;
		}
		public void _setFill(IColorOption value)
		{
			_fill = value;
		}
		public IColorOption _getBackgroundColor()
		{
			return _backgroundColor;
		}
		public void _setBackgroundColor(IColorOption value)
		{
			_backgroundColor = value;
		}
		public IColorOption _getStroke()
		{
			return _stroke;
		}
		public void _setStroke(IColorOption value)
		{
			_stroke = value;
		}
		public IStrokeWidthOption _getStrokeWidth()
		{
			return _strokeWidth;
		}
		public void _setStrokeWidth(IStrokeWidthOption value)
		{
			_strokeWidth = value;
		}
		public String _getStrokeDasharray()
		{
			return _strokeDasharray;
		}
		public void _setStrokeDasharray(String value)
		{
			_strokeDasharray = value;
		}
		public String _getSymbolShape()
		{
			return _symbolShape;
		}
		public void _setSymbolShape(String value)
		{
			_symbolShape = value;
		}
		public double? _getSymbolOpacity()
		{
			return _symbolOpacity;
		}
		public void _setSymbolOpacity(double? value)
		{
			_symbolOpacity = value;
		}
		public double? _getSymbolStrokeOpacity()
		{
			return _symbolStrokeOpacity;
		}
		public void _setSymbolStrokeOpacity(double? value)
		{
			_symbolStrokeOpacity = value;
		}
		public IColorOption _getSymbolFill()
		{
			return _symbolFill;
		}
		public void _setSymbolFill(IColorOption value)
		{
			_symbolFill = value;
		}
		public IColorOption _getSymbolStroke()
		{
			return _symbolStroke;
		}
		public void _setSymbolStroke(IColorOption value)
		{
			_symbolStroke = value;
		}
		public double? _getSymbolStrokeWidth()
		{
			return _symbolStrokeWidth;
		}
		public void _setSymbolStrokeWidth(double? value)
		{
			_symbolStrokeWidth = value;
		}
		public String _getSymbolStrokeDasharray()
		{
			return _symbolStrokeDasharray;
		}
		public void _setSymbolStrokeDasharray(String value)
		{
			_symbolStrokeDasharray = value;
		}
		public double? _getSymbolSize()
		{
			return _symbolSize;
		}
		public void _setSymbolSize(double? value)
		{
			_symbolSize = value;
		}
		public IBorderRadiusOption _getBorderRadius()
		{
			return _borderRadius;
		}
		public void _setBorderRadius(IBorderRadiusOption value)
		{
			_borderRadius = value;
		}
		/// <summary>
		/// The base constructor receives null instead of option, so the JSON is applied only below,
		/// after every field has been reset.
		/// </summary>
		public _DataPointStyleOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
		{
			// All sixteen fields start as null before any JSON is applied.
			_fillOpacity = null;
			_strokeOpacity = null;
			_fill = null;
			_backgroundColor = null;
			_stroke = null;
			_strokeWidth = null;
			_strokeDasharray = null;
			_symbolShape = null;
			_symbolOpacity = null;
			_symbolStrokeOpacity = null;
			_symbolFill = null;
			_symbolStroke = null;
			_symbolStrokeWidth = null;
			_symbolStrokeDasharray = null;
			_symbolSize = null;
			_borderRadius = null;
			// With a null option every field stays null. Otherwise the conversion helper fills
			// this instance, and strictMode is passed through as given, possibly null.
			if (option != null)
			{
				_conversionHelper.applyJson<_DataPointStyleOption>(this, option, strictMode);
			}
		}
	}
}
