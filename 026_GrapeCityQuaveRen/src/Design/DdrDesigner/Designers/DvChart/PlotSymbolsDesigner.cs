/*
 * Shows a plot's symbol settings: border line, background color, visibility and shape, taken from
 * PlotConfig and its SymbolStyle. RemoveProperty is made public so that PlotDesigner can remove
 * the visibility entry for bar and column plots.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	internal class PlotSymbolsDesigner: ItemDesignerBase<PlotConfig>
	{
		public PlotSymbolsDesigner(PlotConfig component)
			: base(component)
		{
			// The border width and border style defaults are written into the model before the
			// line designer is built over SymbolStyle.
			component.SymbolStyle.BorderWidth.Default = ExpressionInfo.FromString("1pt");
			component.SymbolStyle.BorderStyle.Default = ExpressionInfo.FromString("None");
			Line = new LineStyleDesigner(component.SymbolStyle, false);
			GrabProperties(Line);
			GrabProperties(new StyleDesignerEx(component.SymbolStyle, Styles.BackgroundColor));
			// The x.Symbols property is shown as "Visible". Its registered name is the one that
			// PlotDesigner removes for bar and column plots.
			this.AddProperty(component, x => x.Symbols, Categories.Symbols, new DisplayNameAttribute("Visible"));
			this.AddProperty(component, x => x.SymbolShape, Categories.Symbols, new DisplayNameAttribute("Shape"), new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyPlotSymbolShapeDescription)));
		}

		public new void RemoveProperty(string propertyName)
		{
			base.RemoveProperty(propertyName);
		}

		public LineStyleDesigner Line { get; }
	}
}
