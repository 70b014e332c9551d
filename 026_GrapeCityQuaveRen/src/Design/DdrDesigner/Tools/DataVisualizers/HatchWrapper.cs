/*
 * Holds the hatch style and two colors that the hatch panel's editors read and write by property
 * name. The attributes on each property choose the converter and the editor that the bound editor
 * uses. A new wrapper starts as a Cross pattern in White and Black.
 */
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using static GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataVisualizers
{
	internal class HatchWrapper
	{
		private System.Drawing.Drawing2D.HatchStyle _hatchStyle;
		private ExpressionInfo _color1;
		private ExpressionInfo _color2;

		/// <summary>
		/// These defaults give the preview something to draw before any expression is loaded.
		/// </summary>
		internal HatchWrapper()
		{
			_hatchStyle = System.Drawing.Drawing2D.HatchStyle.Cross;
			_color1 = ExpressionInfo.FromString("White");
			_color2 = ExpressionInfo.FromString("Black");
		}

		/// <summary>
		/// The converter and editor named here are what the bound style editor uses to show and
		/// pick values.
		/// </summary>
		[TypeConverter(typeof(EnumNumericConverter))]
		[Editor(typeof(PatternEditor), typeof(UITypeEditor))]
		public System.Drawing.Drawing2D.HatchStyle HatchStyle
		{
			get { return _hatchStyle; }
			set { _hatchStyle = value; }
		}

		/// <summary>
		/// Colors are kept as ExpressionInfo, so SetExpression can store a non-constant argument as
		/// it is.
		/// </summary>
		[TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
		[Editor(typeof(ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
		public ExpressionInfo Color1
		{
			get { return _color1; }
			set { _color1 = value; }
		}

		[TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
		[Editor(typeof(ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
		public ExpressionInfo Color2
		{
			get { return _color2; }
			set { _color2 = value; }
		}
	}
}
