/*
 * Presents one chart plot in the designer. The constructor assembles sub-designers for the plot's
 * encodings, config, line style, labels and symbols, and adds their properties. It then removes
 * the properties that the plot's chart type does not use. The Name setter keeps plot names unique
 * within a parent Chart. It also rewrites the plot's name in every axis that lists it, so axis
 * references follow a rename. NameConverter, attached to Name, rejects empty names.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers.Converters;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
	[TypeConverter(typeof(PlotVisibilityConverter))]
	internal class PlotDesigner : ItemDesignerBase<Plot>, IReportItemChild
	{
		public PlotDesigner(Plot component, ReportItem parent)
			: base(component)
		{
			Parent = parent;
			this.AddProperty(component.Config.Tooltip, x => x.Template, Categories.Common, new EditorAttribute(typeof(DVExpressionUITypeEditor), typeof(UITypeEditor)),
				new TypeConverterAttribute(typeof(DvChartTemplateConverter)));
			this.AddProperty(this, x => x.Name, Categories.Common, new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartPlotNameDescription)),
				new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartPlotName)), new TypeConverterAttribute(typeof(NameConverter)));
			this.ComponentProperty(x => x.Type, Categories.Config, new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartPlotTypeDescription)),
				new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartPlotType)));
			// Encodings receives both the chart type and the subtype. These shape the field of new
			// values and the stacking group of new details.
			Encodings = new PlotEncodingsDesigner(component.Encodings, Parent, component.PlotChartType, component.PlotChartSubtype);
			GrabProperties(Encodings);
			Config = new PlotConfigDesigner(component.Config, parent);
			GrabProperties(Config);
			// Bubble and Scatter plots get no LineStyle designer, so LineStyle stays null for
			// them.
			if (Component.PlotChartType != PlotChartType.Bubble && Component.PlotChartType != PlotChartType.Scatter)
			{
				LineStyle = new LineStyleDesigner(component.Config.Style, true);
				this.AddProperty(this, x => x.LineStyle, Categories.Common);
			}
			Labels = new PlotLabelsDesigner(component.Config);
			this.AddProperty(this, x => x.Labels, Categories.Common);
			Symbols = new PlotSymbolsDesigner(component.Config);
			this.AddProperty(this, x => x.Symbols, Categories.Common);
			// Line plots drop background color. Bar and Column plots also drop the symbol
			// visibility property that PlotSymbolsDesigner adds for x.Symbols. Other types keep
			// everything. These returns only end the constructor.
			switch (Component.PlotChartType)
			{
				case PlotChartType.Line:
					RemoveProperty(Styles.BackgroundColor.ToString());
					return;
				case PlotChartType.Bar:
				case PlotChartType.Column:
					RemoveProperty(Styles.BackgroundColor.ToString());
					Symbols.RemoveProperty("Symbols");
					return;
			}
		}

		public PlotEncodingsDesigner Encodings { get; }

		public PlotConfigDesigner Config { get; }

		public LineStyleDesigner LineStyle { get; }

		public PlotSymbolsDesigner Symbols { get; }

		public PlotLabelsDesigner Labels { get; }

		public ReportItem Parent { get; }

		public string Name
		{
			get { return Component.Name; }
			set
			{
				// The uniqueness check and the axis update happen only when the parent is a Chart.
				// Under any other parent, the name is set without a check.
				var chart = Parent as Chart;
				if (chart != null)
				{
					// The uniqueness check runs before any axis is touched, so a rejected name
					// leaves both the axes and the plot unchanged. For example, with plots Plot1
					// and Plot2, renaming Plot2 to Plot1 throws.
					foreach (var ser in chart.Plots)
					{
						if (ser.Name == value)
							throw new Exception(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.NotUniquePlotName));
					}
					// In each axis that lists the old name, the first matching entry is replaced
					// in place. For example, renaming Plot2 to Sales turns an axis list of Plot1,
					// Plot2 into Plot1, Sales.
					foreach (var axis in chart.PlotArea.Axes.Where(x => x.Plots.Contains(Component.Name)))
					{
						int index = axis.Plots.IndexOf(Component.Name);
						if (index != -1)
							axis.Plots[index] = value;
					}
				}
				// The model name changes last, because the axes were matched on the old name.
				Component.Name = value;
			}
		}
	}

	internal class NameConverter : TypeConverter
	{
		/// <summary>
		/// Values that are not strings also fail, because "value as string" gives null for them. A
		/// valid string is returned unchanged.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			var newName = value as string;
			if (string.IsNullOrEmpty(value as string))
			{
				throw new ArgumentOutOfRangeException(string.Format(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.EmptyName)));
			}
			return newName;
		}

		/// <summary>
		/// Conversion is claimed from and to any type, yet ConvertFrom still throws for anything
		/// other than a non-empty string.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return true;
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return true;
		}
	}
}
