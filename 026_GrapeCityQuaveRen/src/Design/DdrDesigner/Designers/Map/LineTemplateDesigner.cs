/*
 * Extends the spatial element template designer with line-only settings: label placement, width
 * and a line style, plus the style groups a line uses.
 */
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class LineTemplateDesigner : SpatialElementTemplateDesigner
	{
		public LineTemplateDesigner(MapLineTemplate lineTemplate)
		  : base(lineTemplate)
		{
			LabelPlacementProperty = AddProperty(lineTemplate, t => t.LabelPlacement, Categories.Appearance);
			WidthProperty = AddProperty(lineTemplate, t => t.Width, Categories.Appearance);
			LineStyleProperty = AddProperty(this, t => t.LineStyle, Categories.Appearance, new ExpressionBaseTypeAttribute(typeof(BorderDrawingStyle2008)), new DefaultValueAttribute(typeof(ExpressionInfo), nameof(BorderDrawingStyle2008.Solid)));
			Style.SetBordersNotExpandableTypeConverters();
			Style.SetRdl2008();
			RegisterStyles(this, Style, Styles.Color, Styles.BackgroundColor, Styles.BackgroundGradientEndColor, Styles.BackgroundGradientType, Styles.BorderColor, Styles.BorderWidth, Styles.Font, Styles.ShadowOffset, Styles.TextDecoration);
		}

		public PropertyDescriptor LabelPlacementProperty { get; private set; }
		public PropertyDescriptor WidthProperty { get; private set; }
		/// <summary>
		/// Line style has no model property of its own. It is read and written as the template
		/// style's default border style, and the descriptor above types it as
		/// BorderDrawingStyle2008 with Solid as the default.
		/// </summary>
		public ExpressionInfo LineStyle { get => RomStyle.BorderStyle.Default ; set => RomStyle.BorderStyle.Default = value; }
		public PropertyDescriptor LineStyleProperty { get; private set; }
	}
}
