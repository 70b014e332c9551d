/*
 * Groups a plot's encoding designers and supplies names for newly added encoding items.
 * PlotEncodingsDesigner builds one designer or collection per encoding slot: values, category,
 * details, color, shape and size. All of them share the parent report item, and each is listed
 * under the Encoding category. The value and detail collections use GetNextItemName to pick a
 * default name whose number is above those already used. ValueAggregateEncodingCollection keeps
 * the chart type so that the value fields it creates match that type.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	internal class PlotEncodingsDesigner : ItemDesignerBase<PlotEncodings>, IReportItemChild
	{
		public ReportItem Parent { get; }

		public ValueAggregateEncodingCollection Values { get; }

		public CategoryEncodingDesigner Category { get; }

		public DetailEncodingCollection Details { get; }

		public AggregateEncodingDesigner Color { get; }

		public AggregateEncodingDesigner Shape { get; }

		public AggregateEncodingDesigner Size { get; }

		public PlotEncodingsDesigner(PlotEncodings component, ReportItem parent, PlotChartType plotChartType, PlotChartSubtype plotChartSubType)
			: base(component)
		{
			Parent = parent;
			// The chart type goes to the values collection and the subtype to the details
			// collection. The category and aggregate designers need neither.
			Values = new ValueAggregateEncodingCollection(component.Values, Parent, plotChartType);
			Category = new CategoryEncodingDesigner(component.Category, Parent);
			Details = new DetailEncodingCollection(component.Details, Parent, plotChartSubType);
			// Color uses ColorEncodingDesigner. Shape and Size share AggregateEncodingDesigner and
			// differ only by their string argument.
			Color = new ColorEncodingDesigner(component.Color, Parent);
			Shape = new AggregateEncodingDesigner(component.Shape, Parent, "Shape");
			Size = new AggregateEncodingDesigner(component.Size, Parent, "Size");

			this.AddProperty(this, x => x.Category, Categories.Encoding);
			this.AddProperty(this, x => x.Values, Categories.Encoding, new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartValuesDescription)),
				new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartValues)));
			this.AddProperty(this, x => x.Details, Categories.Encoding, new EditorAttribute(typeof(NamedCollectionTypeEditor), typeof(UITypeEditor)),
				new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartDetailsDescription)),
				new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartDetails)));
			this.AddProperty(this, x => x.Color, Categories.Encoding, new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartColorDescription)),
				new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartColor)));
			this.AddProperty(this, x => x.Shape, Categories.Encoding);
			this.AddProperty(this, x => x.Size, Categories.Encoding, new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartSizeDescription)),
				new DisplayNameAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartSize)));
		}

		/// <summary>
		/// Each expression maps to its number when its text is exactly the prefix followed by
		/// digits, and to 0 otherwise. The result is the prefix plus one more than the largest
		/// number. With prefix Value, the expressions Value2, Value5 and =Sum(x) give 2, 5 and 0,
		/// so the result is Value6. No expressions give Value0, and only non-matching expressions
		/// give Value1. Regex.Escape makes the prefix match literally.
		/// </summary>
		public static string GetNextItemName(string prefix, IEnumerable<ExpressionInfo> expressions)
		{
			var allNames = expressions
				.Select(info =>
				{
					return Regex.IsMatch(info.Expression, "^" + Regex.Escape(prefix) + "\\d+$") ? int.Parse(info.Expression.Substring(prefix.Length)) : 0;
				})
				.ToList();
			int last = allNames.Any() ? allNames.Max() + 1 : 0;
			return prefix + last;
		}
	}

	internal sealed class ValueAggregateEncodingCollection : DesignCollection<ValueAggregateEncoding, ValueAggregateEncodingDesigner>
	{
		private readonly PlotChartType _plotChartType;

		private readonly ReportItem _parent;

		public ValueAggregateEncodingCollection(Collection<ValueAggregateEncoding> values, ReportItem parent, PlotChartType plotChartType) : base("Value")
		{
			_parent = parent;
			_plotChartType = plotChartType;
			Initialize(values);
		}

		public override ValueAggregateEncodingDesigner CreateDesigner(ValueAggregateEncoding item)
		{
			return new ValueAggregateEncodingDesigner(item, _parent);
		}

		protected override ValueAggregateEncoding CreateItem(System.Type type)
		{
			// Each designer contributes its Value expressions, or its Subfields' expressions when
			// Value is null. Names in either form therefore count toward the next number.
			var allNames = this.SelectMany(designer => designer.Value?.Select(val => val.Expression)  ?? designer.Subfields.Select(wrapper=> wrapper.Expression));
			string name = PlotEncodingsDesigner.GetNextItemName("Value", allNames);
			// The field's shape comes from CreateEncodingField, given the chart type, the new name
			// and the current item count.
			return new ValueAggregateEncoding
			{
				Field = EncodingFieldExtensions.CreateEncodingField(_plotChartType, (ExpressionInfo)name, Count),
			};
		}
	}
}
