/*
 * Gives the width and height of legend symbols as optional numbers, each run through
 * _NumberOrNullValidator when it is assigned. Both begin as null, and a supplied JSON element is
 * applied afterwards by _setFromJson.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _SjsLegendSymbolSizeOption : _Option, ISjsLegendSymbolSizeOption{
		private double? __width;

		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		[Validator(typeof(_NumberOrNullValidator), true, 0)]
		public double? width
		{
			get
			{
				return this.__width;
			}
			set
			{
				// Whatever the validator returns is what gets stored. The leading arguments of
				// this call match the Validator attribute above, so a change to one should be
				// mirrored in the other.
				value = new _NumberOrNullValidator(true, 0, null, false, false, false, false).validate(value,"width",this);
				if (this.__width == null || this.__width != value)
				{
					this.__width = value;
				}
			}
		}

		private double? __height;

		[_JsonDeserializerConverter(typeof(_NumberConverter), true)]
		[Validator(typeof(_NumberOrNullValidator), true, 0)]
		public double? height
		{
			get
			{
				return this.__height;
			}
			set
			{
				value = new _NumberOrNullValidator(true, 0, null, false, false, false, false).validate(value,"height",this);
				if (this.__height == null || this.__height != value)
				{
					this.__height = value;
				}
			}
		}

		public _SjsLegendSymbolSizeOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
		{
			this.__width = null;
			this.__height = null;
			if (option.HasValue)
			{
				base._setFromJson(this, option.Value, strictMode);
			}
		}
	}
}
