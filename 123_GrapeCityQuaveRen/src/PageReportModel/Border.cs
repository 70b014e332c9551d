namespace GrapeCity.QuaveRen.PageReportModel
{
using System;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

/// <summary>
	/// Border - used by TablixMember, ReportItems
	/// </summary>
	[Serializable]
	public class Border
	{
		#region private fields
		private ExpressionInfo _style;		// ExpressionBorderDrawingStyle
		private ExpressionInfo _width;      // string
		#endregion

		/// <summary>
		/// Initializes a border with values "Inherit", "Inherit", "Inherit"
		/// </summary>
		public Border()
		{
			// The default constructor sets all three parts to the expression "Inherit" directly,
			// skipping the Style and Width setter checks.
			_style = "Inherit";
			_width = "Inherit";
			Color = "Inherit";
		}

		/// <summary>
		/// Initializes a border with the specified values.
		/// </summary>
		/// <param name="style">Style of the border.</param>
		/// <param name="width">Width of the border.</param>
		/// <param name="color">Color of the border.</param>
		public Border(ExpressionInfo style, ExpressionInfo width, ExpressionInfo color)
		{
			// This constructor also assigns the fields directly, so its values skip the setter
			// checks.
			_style = style;
			_width = width;
			Color = color;
		}

		/// <summary>
		/// The default Width value
		/// </summary>
		public static readonly Length WidthDefaultValue = new Length("1pt");

		/// <summary>
		/// The default Color value
		/// </summary>
		public static readonly ExpressionInfo ColorDefaultValue = ExpressionInfo.Parse("Black");

		/// <summary>
		/// Style Expression
		/// 
		/// ExpressionInfo - one of:
		///		Dashed, Dotted, Double, Groove, Inset, Outset, Ridge, Solid or Transparent.
		/// </summary>
		public ExpressionInfo Style
		{
			get { return _style; }
			set
			{
				// The value must name a BorderDrawingStyle member; "Transparent" is passed as an
				// extra accepted value.
				ArgumentValidator.ValidateEnum(value, typeof (BorderDrawingStyle), new[] { "Transparent" });
				_style = value;
			}
		}

		/// <summary>
		/// Color Expression
		/// 
		/// The color of the border as a Web color name or a four or seven-digit value
		/// in the form: #rgb or #rrggbb.
		/// </summary>
		public ExpressionInfo Color { get; set; }

		/// <summary>
		/// Width Expression
		/// 
		/// The width of the border expressed in <see cref="Length" />.
		/// 
		/// Cannot be less than 0.
		/// </summary>
		public ExpressionInfo Width
		{
			get { return _width; }
			set
			{
				// The width expression is checked as a Length before it is stored.
				ArgumentValidator.ValidateLength(value);
				_width = value;
			}
		}
	}
}
