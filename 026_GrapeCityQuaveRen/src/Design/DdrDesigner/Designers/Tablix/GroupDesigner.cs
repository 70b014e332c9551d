/*
 * Builds the property-grid view of a tablix row or column group. Name, data element name and
 * output, label, new section and parent are edited on the grouping directly. Group expressions,
 * filters and page break are edited through child designers built from the grouping's own objects.
 * PrintFooterAtBottom is added only for row groups and is tagged with FplOnlyAttribute.
 * GroupCollectionEditor supplies the captions in the group-expression list.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class GroupDesigner : ItemDesignerBase<Grouping>
	{
		/// <summary>
		/// isFpl is passed to the base designer as a callback rather than a fixed value; isRow only
		/// decides whether PrintFooterAtBottom is registered.
		/// </summary>
		public GroupDesigner(Grouping grouping, bool isRow, Func<bool> isFpl)
			: base(grouping, isFpl)
		{
			NameProperty = AddProperty(grouping, x => x.Name);
			// The wrapper holds grouping.GroupExpressions itself, so expression edits write back
			// into that collection.
			GroupExpressions = new DesignExpressionCollection(grouping.GroupExpressions);
			PageBreak = new PageBreakDesigner(grouping.PageBreak);
			Filters = new FilterCollection(grouping.Filters);

			#region Data

			AddProperty(grouping, x => x.DataElementName, Categories.Data,
				new DisplayNameAttribute(CommonResources.PropertyDataElementName),
				new DescriptionAttribute(CommonResources.PropertyDataElementNameDescription)
			);
			AddProperty(grouping, x => x.DataElementOutput, Categories.Data,
				new DisplayNameAttribute(CommonResources.PropertyDataElementOutput),
				new DescriptionAttribute(CommonResources.PropertyDataElementOutputDescription)
			);
			// GroupCollectionEditor supplies captions for this list; the Filters property below
			// gets no editor attribute of its own.
			AddProperty(
				this, x => x.GroupExpressions, Categories.Data,
				new DisplayNameAttribute(CommonResources.PropertyGroupExpressions),
				new EditorAttribute(typeof (GroupCollectionEditor), typeof (UITypeEditor)),
				new DescriptionAttribute(CommonResources.PropertyGroupExpressionsDescription)
			);

			AddProperty(
				this, x => x.Filters, Categories.Data,
				new DisplayNameAttribute(CommonResources.PropertyFilters),
				new DescriptionAttribute(CommonResources.PropertyFiltersDescription)
			);

			#endregion
			#region Layout

			AddProperty(this, x=>x.PageBreak, Categories.Layout, 
				new DisplayNameAttribute(CommonResources.PropertyPageBreak),
				new DescriptionAttribute(CommonResources.PropertyPageBreakDescription)
			);

			#endregion
			#region Misc

			AddProperty(grouping, x=>x.Label, Categories.Misc,
				new DisplayNameAttribute(CommonResources.PropertyLabel),
				new DescriptionAttribute(CommonResources.PropertyLabelDescription)
			);

			AddProperty(grouping, x => x.NewSection, Categories.Data,
				new DisplayNameAttribute(CommonResources.PropertyNewSection),
				new DescriptionAttribute(CommonResources.PropertyNewSectionDescription)
			);

			AddProperty (grouping, x => x.Parent, Categories.Misc,
				new DisplayNameAttribute(CommonResources.PropertyParent),
				new DescriptionAttribute(CommonResources.PropertyParentDescription)
			);

			// Only row groups get this property, so column groups never show it.
			if (isRow)
				AddProperty(grouping, x => x.PrintFooterAtBottom, Categories.Misc,
					new DisplayNameAttribute(CommonResources.PropertyPrintFooterAtBottom),
					new DescriptionAttribute(CommonResources.PropertyPrintAtBottomDescription),
					new FplOnlyAttribute()
				);

			#endregion
		}

		public DesignExpressionCollection GroupExpressions { get; private set; }
		public readonly PropertyDescriptor NameProperty;

		public PageBreakDesigner PageBreak { get; private set; }

		public FilterCollection Filters { get; private set; }
	}

	internal sealed class GroupCollectionEditor : GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.CollectionTypeEditor
	{
		public GroupCollectionEditor(Type type)
			: base(type) {}

		protected override string GetDisplayText(object value)
		{
			// Designers built without a number have a null Name, so the base caption is used
			// instead; a value that is not an ExpressionDesigner throws on the cast.
			var expression = ((ExpressionDesigner) value).Name;
			return expression ?? base.GetDisplayText(value);
		}
	}
}
