/*
 * Exposes a list definition as a renderable list body that also serves as a group. It counts as
 * grouped only when its grouping has group expressions. In that case the data element name and
 * output, the page breaks and the label come from the grouping instead of the list. Child items
 * are built through the rendering context in the item's data scope on every access, and the list
 * always reports that it keeps together.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Core.Rendering.Interactivity;
using Trace = System.Diagnostics.Trace;
namespace GrapeCity.QuaveRen.Rendering.Components
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", MessageId="GrapeCity.QuaveRen.Rendering.ReportItemAdapters.ListContent")]
	internal sealed class ListContent : ReportItemBase, IListContent, IGroup
	{
		internal ListContent(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope)
			: base(program, dataScope)
		{
		}
		/// <summary>
		/// Reading this always throws, so nothing may ask a list body for its style.
		/// </summary>
		public override IStyle Style
		{
			get
			{
				throw new InvalidOperationException("The 'Style' property of IListContent should not be used");
			}
		}
		public override bool Hidden
		{
			get
			{
				var visibility = ReportItemDefinition.Visibility;
                // Only a non-constant Hidden expression is evaluated through the program; a
                // missing visibility or a constant one reports the list as visible.
                if (visibility?.Hidden.IsConstant == false)
				{
					return Program.Hidden(DataScope);
				}
				return false;
			}
		}
		private List Definition => (List)ReportItemDefinition;
		public override string DataElementName
		{
			get
			{
				// A grouped list is named after its grouping's data element name, falling back to
				// the group name. For example, an empty DataElementName with group "G1" gives
				// "G1". An ungrouped list uses its own name, or "Item" when that is empty.
				if (Definition.Grouping.GroupExpressions.Count > 0)
				{
					var dataElementName = Definition.Grouping.DataElementName;
                    if (string.IsNullOrEmpty(dataElementName))
					{
						dataElementName = Definition.Grouping.Name;
					}
					return dataElementName;
				}
				var elementName = Definition.DataElementName;
				return string.IsNullOrEmpty(elementName) ? "Item" : elementName;
			}
		}
		public override DataElementOutput DataElementOutput =>
			Definition.Grouping.GroupExpressions.Count > 0
				? RenderTools.ConvertRdlDataElementOutput(Definition.Grouping.DataElementOutput, Definition)
				: RenderTools.ConvertRdlDataElementOutput(Definition.DataElementOutput, Definition);

		/// <summary>
		/// A missing grouping or expression list gives null, and null compared with 0 is false, so
		/// this never throws.
		/// </summary>
		private bool IsGrouping => Definition.Grouping?.GroupExpressions?.Count > 0;

		public override bool KeepTogether => true;

		public override IEnumerable<IRenderComponent> RenderComponents => ReportItems.Cast<IRenderComponent>();

		public IEnumerable<IReportItem> ReportItems => RenderingContext.CreateReportItems(Definition.ReportItems, DataScope);

		public bool PageBreakAtStart => IsGrouping && Definition.Grouping.PageBreakAtStart;

		public bool PageBreakAtEnd => IsGrouping && Definition.Grouping.PageBreakAtEnd;

		string IGroup.DataCollectionName
		{
			get
			{
				Trace.TraceWarning("Not yet implemented");
				return "ListContent";
			}
		}

		/// <summary>
		/// Evaluated from the grouping's Label expression in the current scope; an ungrouped list
		/// has no label.
		/// </summary>
		public override string Label => IsGrouping ? DataScope.Evaluate<string>(Definition.Grouping.Label) : null;

		string IGroup.Name => IsGrouping ? Definition.Grouping.Name : string.Empty;

		object IGroup.LabelValue => Label;

		string IGroup.Custom => Definition.Grouping.Custom.InnerXML;

		CustomPropertyCollection IGroup.CustomProperties => null;

		public bool ConsumeWhiteSpace => Definition.ConsumeWhiteSpace;

		public bool NewSection => Definition.Grouping.NewSection;
	}
}
