/*
 * Gathers the editable settings of a plot's data labels, all taken from component.Text. The text
 * style, the border and the connecting line each get their own designer. The style subset is added
 * directly to this designer, while Border and Line appear as nested properties. Style and Border
 * both edit component.Text.Style, so one style object backs both the text appearance and the
 * border.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	internal class PlotLabelsDesigner : ItemDesignerBase<PlotConfig>
	{
		public PlotLabelsDesigner(PlotConfig component)
			: base(component)
		{
			this.AddProperty(component.Text, x => x.Template, new EditorAttribute(typeof(DVExpressionUITypeEditor), typeof(UITypeEditor)),
				new TypeConverterAttribute(typeof(DvChartTemplateConverter)));
			// Only background color, color, font and text decoration are exposed from the label
			// style here. The border settings of the same style come through Border.
			Style = new StyleDesignerEx(component.Text.Style, Styles.BackgroundColor, Styles.Color, Styles.Font, Styles.TextDecoration);
			GrabProperties(Style);
			Border = new LineStyleDesigner(component.Text.Style, false);
			this.AddProperty(this, x => x.Border, new Attribute[] { });
			Line = new LineStyleDesigner(component.Text.ConnectingLine, false);
			// LinePosition lives on Text but is added to the Line designer, so it appears with the
			// connecting line's settings.
			Line.AddProperty(component.Text, x => x.LinePosition);
			this.AddProperty(this, x => x.Line, new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartLabelsConnectingLineDescription)),
				new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartLabelsConnectingLine)));
			this.AddProperty(component.Text, x => x.Offset, new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyPlotLabelOffestDescription)));
			this.AddProperty(component.Text, x => x.OverlappingLabels);
			this.AddProperty(component.Text, x => x.TextPosition);
		}

		public StyleDesignerEx Style { get; }

		public LineStyleDesigner Border { get; }

		public LineStyleDesigner Line { get; }
	}
}
