using System;
using GrapeCity.QuaveRen.Core.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;


namespace GrapeCity.QuaveRen.PageReportModel
{	
	/// <summary>
	/// Models the style of a border of an item.
	/// </summary>
	[Serializable]
	public class Border
	{
		/// <summary>
		/// Creates a new instance of the <see cref="Border" /> class.
		/// </summary>
		public Border()
		{
			// The parameterless form sets the backing fields directly, skipping the setter checks,
			// and makes all three parts inherit from the parent style.
			_style = (ExpressionInfo)"Inherit";
			_width = (ExpressionInfo)"Inherit";
			Color  = (ExpressionInfo)"Inherit";
		}

		/// <summary>
		/// Creates a new instance of the <see cref="Border" /> class.
		/// </summary>
		/// <param name="style">Border style.</param>
		/// <param name="width">Border width.</param>
		/// <param name="color">Border color.</param>
		public Border(
			ExpressionInfo style, 
			ExpressionInfo width, 
			ExpressionInfo color)
		{
			// Values are stored without validation, unlike the Style and Width setters.
			_style = style;
			_width = width;
			Color  = color;
		}

		private ExpressionInfo _style;

		/// <summary>
		/// A value from the <see cref="BorderDrawingStyle" /> enumeration representing border style.
		/// </summary>
		public ExpressionInfo Style
		{
			get
			{
				return _style;
			}
			set
			{
				// "Transparent" is accepted in addition to the BorderDrawingStyle names.
				Validator2.ValidateEnum(value, typeof(BorderDrawingStyle), new[] { "Transparent" });
				_style = value;
			}
		}

		/// <summary>
		/// An expression of Color type representing the border color.
		/// </summary>
		public ExpressionInfo Color { get; set; }

		/// <summary>
		/// default width for width.
		/// </summary>
		public readonly static Length WidthDefaultValue = new Length("1pt");

		/// <summary>
		/// default for color.
		/// </summary>
		public readonly static ExpressionInfo ColorDefaultValue = ExpressionInfo.Parse("Black");
		private ExpressionInfo _width;

		/// <summary>
		/// An expression of Length type specifying border width.
		/// </summary>
		public ExpressionInfo Width
		{
			get
			{
				return _width;
			}
			set
			{
				Validator2.ValidateLength(value);
				_width = value;
			}
		}
	}
}
