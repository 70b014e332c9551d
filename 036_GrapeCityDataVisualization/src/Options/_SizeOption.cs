/*
 * Holds a width and a height, each an IValueOption that passes through a pixel-or-percentage
 * validator on every assignment. Both start as null, and any given JSON element is applied by
 * _setFromJson after that reset.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Options
{
	public class _SizeOption : _Option, ISizeOption{
		private IValueOption __width;

		[_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
		[Validator(typeof(_ValueOptionWithPixelPercentageValidator), false, 0, 1, true, false)]
		public IValueOption width
		{
			get
			{
				return this.__width;
			}
			set
			{
				// A new validator is built for each assignment, and the value it returns replaces
				// the input before it is stored. Its arguments repeat those on the converter and
				// Validator attributes, so keep all three in step.
				value = new _ValueOptionWithPixelPercentageValidator(false, 0, 1, true, false).validate(value,"width",this);
				if (this.__width != value)
				{
					this.__width = value;
				}
			}
		}

		private IValueOption __height;

		[_JsonDeserializerConverter(typeof(_ValueOptionWithPixelPercentageConverter), false, 0, 1, true, false)]
		[Validator(typeof(_ValueOptionWithPixelPercentageValidator), false, 0, 1, true, false)]
		public IValueOption height
		{
			get
			{
				return this.__height;
			}
			set
			{
				value = new _ValueOptionWithPixelPercentageValidator(false, 0, 1, true, false).validate(value,"height",this);
				if (this.__height != value)
				{
					this.__height = value;
				}
			}
		}

		public _SizeOption(JsonElement? option = null, bool? strictMode = null) : base(null, strictMode)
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
