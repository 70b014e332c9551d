/*
 * Provides property-grid designers for the category and detail encodings of a chart, plus the
 * collection that creates detail encodings. Each designer registers sorting properties with
 * defaults. Each also exposes the encoding's field items as a Values expression collection with a
 * fixed prefix, "Category" or "Detail". DetailEncodingCollection makes one DetailEncodingDesigner
 * per DetailEncoding through CreateDesigner. When an item is added, CreateItem picks the next free
 * "Detail" name from the existing values and sets grouping from the plot subtype.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal class CategoryEncodingDesigner : ItemDesignerBase<CategoryEncoding>, IReportItemChild
    {
        public ReportItem Parent { get; }

        public DesignExpressionCollection Values { get; }

        public CategoryEncodingDesigner(CategoryEncoding component, ReportItem parent) : base(component)
        {
            Parent = parent;
            // The sorting field uses the fields-list converter, and the expression picker is given
            // the "Aggregate" and "Document Map" node names as its filter.
            ComponentProperty(x => x.SortingField, new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)), new ExpressionNodeFilterAttribute(new[] { "Aggregate", "Document Map" }));
            ComponentProperty(x => x.Sort, new DefaultValueAttribute(SortType.None));
            ComponentProperty(x => x.SortingAggregate, new DefaultValueAttribute(AggregateType.None));
            // The "Category" prefix is also used to label the items that the Values editor adds.
            Values = new DesignExpressionCollection(component.Field.Items, Parent, "Category");
            AddProperty(this, x => x.Values, new EditorAttribute(typeof(ExpressionCollectionListUITypeEditor), typeof(UITypeEditor)), new DescriptionAttribute(Resources.PropertyDvChartCategoryValuesDescription));
        }

        public override string ToString()
        {
            // An empty label when the category has no field items.
            return Component.Field.Items.Count <= 0 ? string.Empty : Component.Field.Items.DisplayName();
        }
    }

    internal sealed class DetailEncodingCollection : DesignCollection<DetailEncoding, DetailEncodingDesigner>
    {
        /// <summary>
        /// Handed to every designer this collection creates, so each detail's Values can reach the
        /// chart item.
        /// </summary>
        private readonly ReportItem _parent;
        /// <summary>
        /// Read only by CreateItem to choose the Group value of new details.
        /// </summary>
        private readonly PlotChartSubtype _plotChartSubType;

        public DetailEncodingCollection(Collection<DetailEncoding> details, ReportItem parent, PlotChartSubtype plotChartSubType) : base("Detail")
        {
            _parent = parent;
            _plotChartSubType = plotChartSubType;
            // Both fields are set before Initialize so they are already available to any designer
            // built from the given details.
            Initialize(details);
        }

        public override DetailEncodingDesigner CreateDesigner(DetailEncoding item)
        {
            return new DetailEncodingDesigner(item, _parent);
        }
        protected override DetailEncoding CreateItem(Type type)
        {
            // Collects the value expressions of every current detail so the generated name does
            // not repeat one of them.
            var existingNames = this.SelectMany(designer => designer.Values?.Select(exprDesigner => exprDesigner.Expression));
            var name = DvUtils.GetNextItemName("Detail", existingNames);
            // A new detail gets a single field item with the generated name. The BubbleSize
            // subtype starts it with Group, and every other subtype with None.
            return new DetailEncoding
            {
                Field = new SimpleField { Items = new Collection<FieldItem> { new FieldItem(name) } },
                Group = _plotChartSubType == PlotChartSubtype.BubbleSize ? DetailEncoding.GroupType.Group : DetailEncoding.GroupType.None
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
            var excludeNullsProp = ComponentProperty(x => x.ExcludeNulls, new DefaultValueAttribute(false));
            ComponentProperty(x => x.Group, new DefaultValueAttribute(DetailEncoding.GroupType.None));
            ComponentProperty(x => x.SortingField, new TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter)), new ExpressionNodeFilterAttribute(new[] { "Aggregate", "Document Map" }));
            ComponentProperty(x => x.Sort, new DefaultValueAttribute(SortType.None));
            ComponentProperty(x => x.SortingAggregate, new DefaultValueAttribute(AggregateType.None));
            // Same prefix as the collection's base name, so new values and new details share the
            // "Detail" naming.
            Values = new DesignExpressionCollection(component.Field.Items, Parent, "Detail");
            AddProperty(this, x => x.Values, new EditorAttribute(typeof(ExpressionCollectionListUITypeEditor), typeof(UITypeEditor)), new DescriptionAttribute(Resources.PropertyDvChartDetailValuesDescription));
        }

        public override string ToString()
        {
            // Unlike the category designer, DisplayName is called even when the item list is
            // empty.
            return Component.Field.Items.DisplayName();
        }
    }
}
