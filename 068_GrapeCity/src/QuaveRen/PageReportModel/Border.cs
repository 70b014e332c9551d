using System;
using System.Drawing.Design;

using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Specifies the default border of the report body.
	/// </summary>
	/// <exclude/>
	[Serializable]
	public class Border
	{
		private ExpressionInfo _style;
		private ExpressionInfo _width;

		/// <summary>
		/// These defaults are not applied by the constructors, which set the literal "Inherit"
		/// instead.
		/// </summary>
		public static readonly Length WidthDefaultValue = new Length("1pt");
		public static readonly ExpressionInfo ColorDefaultValue = ExpressionInfo.Parse("Black");

		/// <summary>
		/// Creates a new border instance.
		/// </summary>
		public Border()
		{
			// These fields are set directly, skipping the style and width checks in the setters,
			// so "Inherit" is not validated.
			_style = "Inherit";
			_width = "Inherit";
			Color = "Inherit";
		}

		/// <summary>
		/// Creates a new border instance.
		/// </summary>
		/// <param name="style">Border style of type BorderDrawingStyle.</param>
		/// <param name="width">Width of the border.</param>
		/// <param name="color">Color of the border.</param>
		public Border(ExpressionInfo style, ExpressionInfo width, ExpressionInfo color)
		{
			_style = style;
			_width = width;
			Color = color;
		}

		/// <summary>
		/// Gets or sets the border style as defined by BorderDrawingStyle.
		/// </summary>
		public ExpressionInfo Style
		{
			get { return _style; }
			set
			{
				// Must be a BorderDrawingStyle value, and "Transparent" is also accepted.
				Validator2.ValidateEnum(value, typeof(BorderDrawingStyle), new string[] { "Transparent" });
				_style = value;
			}
		}

		/// <summary>
		/// Gets or sets the color of the border.
		/// </summary>
		public ExpressionInfo Color { get; set; }

		/// <summary>
		/// Gets or sets the width of the border.
		/// </summary>
		public ExpressionInfo Width
		{
			get { return _width; }
			set
			{
				// The width is checked as a length expression before it is stored.
				Validator2.ValidateLength(value);
				_width = value;
			}
		}
	}
}
