/*
 * Builds property-grid designers for a plot's category encoding and its detail encodings.
 * CategoryEncodingDesigner and DetailEncodingDesigner each wrap one model encoding and attach
 * attributes to its sorting and grouping members. Each also exposes the field's expression list as
 * a Values property edited with NamedCollectionTypeEditor. DetailEncodingCollection holds one
 * DetailEncodingDesigner per detail and passes the shared parent report item down to each. New
 * detail items get a default name from the existing names, and a stacking group from the subtype
 * given at construction.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using CategoryEncoding = GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.CategoryEncoding;
using DetailEncoding = GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.DetailEncoding;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	internal class CategoryEncodingDesigner : ItemDesignerBase<CategoryEncoding>, IReportItemChild
	{
		public ReportItem Parent { get; }

		public CategoryEncodingDesigner(CategoryEncoding component, ReportItem parent) : base(component)
		{
			Parent = parent;
			// The field-list converter applies to the sort field. Sort defaults to None, so a plot
			// with no sort is reported as at its default value.
			ComponentProperty(x => x.SortingField, new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)));
			ComponentProperty(x => x.Sort, new DefaultValueAttribute(SortType.None));
			// Values is built over the field's own expression collection, using the "Category"
			// label and the parent item.
			Values = new DesignExpressionCollection(component.Field.Value, Parent, "Category");
			this.AddProperty(this, x => x.Values, new EditorAttribute(typeof(NamedCollectionTypeEditor), typeof(UITypeEditor)),
				new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartCategoryValuesDescription)));
		}

		public DesignExpressionCollection Values { get; }

		public override string ToString()
		{
			// An empty field list gives an empty string instead of calling DisplayName, so an
			// unset category shows blank.
			if (Component.Field.Value.Count > 0)
			{
				return Component.Field.Value.DisplayName();
			}
			return string.Empty;
		}
	}

	internal sealed class DetailEncodingCollection : DesignCollection<DetailEncoding, DetailEncodingDesigner>
	{
		private readonly ReportItem _parent;

		/// <summary>
		/// The subtype is fixed at construction and decides the Group of every item that CreateItem
		/// makes.
		/// </summary>
		private readonly PlotChartSubtype _plotChartSubType;

		public DetailEncodingCollection(Collection<DetailEncoding> details, ReportItem parent, PlotChartSubtype plotChartSubType) : base("Detail")
		{
			_parent = parent;
			_plotChartSubType = plotChartSubType;
			Initialize(details);
		}

		public override DetailEncodingDesigner CreateDesigner(DetailEncoding item)
		{
			return new DetailEncodingDesigner(item, _parent);
		}

		/// <summary>
		/// Gathers every expression from all current detail designers and picks the next free
		/// "DetailN" name: if Detail1 and Detail3 exist, the result is Detail4. It returns a detail
		/// whose field holds only that expression. Group is Stack for a stacked subtype and None
		/// for any other. The type argument is not read.
		/// </summary>
		protected override DetailEncoding CreateItem(System.Type type)
		{
			var allNames = this.SelectMany(designer => designer.Values?.Select(exprDesigner => exprDesigner.Expression));
			var name = PlotEncodingsDesigner.GetNextItemName("Detail", allNames);
			return new DetailEncoding
			{
				Field = new SimpleField
				{
					Value = new ExpressionInfoCollection
					{
						(ExpressionInfo)name
					}
				},
				Group = _plotChartSubType == PlotChartSubtype.Stacked ? DetailEncoding.GroupType.Stack : DetailEncoding.GroupType.None
			};
		}
	}

	internal class DetailEncodingDesigner : ItemDesignerBase<DetailEncoding>, IReportItemChild
	{
		public ReportItem Parent { get; }

		public DesignExpressionCollection Values { get; }

		public DetailEncodingDesigner(DetailEncoding component, ReportItem parent) : base(component)
		{
			Parent = parent;
			// By default nulls are kept, and there is no grouping, no sort and no sorting
			// aggregate. The sorting field uses the same field-list converter as the category
			// designer.
			ComponentProperty(x => x.ExcludeNulls, new DefaultValueAttribute(false));
			ComponentProperty(x => x.Group, new DefaultValueAttribute(DetailEncoding.GroupType.None));
			ComponentProperty(x => x.SortingField, new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)));
			ComponentProperty(x => x.Sort, new DefaultValueAttribute(SortType.None));
			ComponentProperty(x => x.SortingAggregate, new DefaultValueAttribute(AggregateType.None));

			Values = new DesignExpressionCollection(component.Field.Value, Parent, "Detail");
			this.AddProperty(this, x => x.Values, new EditorAttribute(typeof(NamedCollectionTypeEditor), typeof(UITypeEditor)),
				new DescriptionAttribute(Resources.Ddr.Resources.GetString(Resources.Ddr.Resources.ResourceKey.PropertyDvChartDetailValuesDescription)));
		}

		public override string ToString()
		{
			return Component.Field.Value.DisplayName();
		}
	}
}
