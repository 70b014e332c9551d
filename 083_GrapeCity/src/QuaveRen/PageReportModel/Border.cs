using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Border.
	/// </summary>
	[Serializable()]
	public class Border
	{
        /// <summary>
        /// Border width default value.
        /// </summary>
        public static readonly Length WidthDefaultValue = new Length("1pt");
        /// <summary>
        /// Border color default value.
        /// </summary>
        public static readonly ExpressionInfo ColorDefaultValue = ExpressionInfo.Parse("Black");
		private ExpressionInfo _style;
		private ExpressionInfo _width;

		/// <summary>
		/// Constructor.
		/// </summary>
		public Border()
		{
            // The constructor writes the fields directly, so "Inherit" never goes through the enum
            // and length checks in the setters.
            _style = "Inherit";
            _width = "Inherit";
            Color = "Inherit";
		}
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="style">Border style.</param>
        /// <param name="width">Border width.</param>
        /// <param name="color">Border color.</param>
        public Border( ExpressionInfo style, ExpressionInfo width, ExpressionInfo color )
        {
            // Fields are assigned directly, so these arguments skip the checks that the Style and
            // Width setters apply.
            _style = style;
            _width = width;
            this.Color = color; 
        }

		/// <summary>
		/// Border style.
		/// </summary>
		public ExpressionInfo Style
		{
			get 
			{ 
				return _style; 
			}
			set 
			{
                // Besides the BorderDrawingStyle names, "Transparent" is also accepted as a style
                // value.
                ValidationUtils.ValidateEnum(value, typeof(BorderDrawingStyle), new string[] { "Transparent" });
                _style = value; 
			}
		}

		/// <summary>
		/// Border color.
		/// </summary>
		public ExpressionInfo Color{ get; set;}

		/// <summary>
		/// Border width.
		/// </summary>
		public ExpressionInfo Width
		{
			get 
			{ 
				return _width; 
			}
			set 
			{
				// The width is checked as a length before it is stored; a rejected value leaves
				// the old width unchanged.
				ValidationUtils.ValidateLength( value );
				_width = value; 
			}
		}
	}
}
