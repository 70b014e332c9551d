/*
 * Holds the gradient type and two color expressions that GradientPanel's editors bind to by
 * property name. The attributes supply each property's converter and drop-down editor.
 */
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Chart.Graphics;
using static GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers
{
	internal class GradientWrapper
	{
		private GradientType _gradientType;
		private ExpressionInfo _color1;
		private ExpressionInfo _color2;

		/// <summary>
		/// The defaults are Vertical, White and Black; these colors match the preview's fallback
		/// colors.
		/// </summary>
		internal GradientWrapper()
		{
			_gradientType = GradientType.Vertical;
			_color1 = ExpressionInfo.FromString("White");
			_color2 = ExpressionInfo.FromString("Black");
		}

		/// <summary>
		/// EnumNumericConverter makes converting an undefined enum value throw instead of returning
		/// it.
		/// </summary>
		[TypeConverter(typeof(EnumNumericConverter))]
		[Editor(typeof(GradientEditor), typeof(UITypeEditor))]
		public GradientType GradientType
		{
			get { return _gradientType; }
			set { _gradientType = value; }
		}

		[TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
		[Editor(typeof(ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
		public ExpressionInfo Color1
		{
			get { return _color1; }
			set { _color1 = value; }
		}

		[Editor(typeof(ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
		[TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
		public ExpressionInfo Color2
		{
			get { return _color2; }
			set { _color2 = value; }
		}
	}
}
