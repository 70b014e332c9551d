/*
 * Presents a report filter in the property grid. Its expression and operator are edited on the
 * filter itself, and its values through a FilterValuesDesigner with its own collection editor.
 * FilterCollection wraps a list of filters.
 */
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	[TypeConverter(typeof(OrderedExpandableObjectConverter))]
	internal sealed class FilterDesigner : ItemDesignerBase, IItemDesigner<Filter>
	{
		public FilterDesigner(Filter filter)
		{
			Component = filter;
			// A null filter fails here, because its FilterValues is read before anything else.
			FilterValues = new FilterValuesDesigner(filter.FilterValues);

			#region Data

			AddProperty(
				filter, x => x.FilterExpression, Categories.Data,
				new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)),
				new DisplayNameAttribute(CommonResources.PropertyFilterExpression),
				new OrderIndexAttribute(0));

			AddProperty(
				filter, x => x.Operator, Categories.Data,
				new DisplayNameAttribute(CommonResources.PropertyFilterOperator),
				new OrderIndexAttribute(1));

			// This is registered on the designer rather than the filter, so the grid edits the
			// wrapping collection; order indices 0 to 2 cover expression, operator and values.
			AddProperty(
				this, x => x.FilterValues, Categories.Data,
				new EditorAttribute(typeof(FilterValuesCollectionEditor), typeof(UITypeEditor)),
				new DisplayNameAttribute(CommonResources.PropertyFilterValues),
				new OrderIndexAttribute(2));

			#endregion
		}

		public Filter Component { get; private set; }

		public FilterValuesDesigner FilterValues { get; private set; }
	}

	internal sealed class FilterCollection : DesignCollection<Filter, FilterDesigner>
	{
		public FilterCollection(System.Collections.Generic.IList<Filter> filters)
		{
			Initialize(filters);
		}
	}
}
