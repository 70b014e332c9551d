/*
 * Represents one entry of a list region, bound to that entry's data scope. Its child items are
 * created from the list definition's ReportItems under this scope. Its naming, page-break and
 * label values come from the list's Grouping when that grouping has expressions, and otherwise
 * from the list itself or fixed defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Table;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
	internal sealed class ListContent : ReportItemRendererBase, IListContent, ISectionRegion
	{
		internal ListContent(IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope) : base(program, dataScope)
		{
		}

		/// <summary>
		/// Always throws, so callers must not read a style from a list entry.
		/// </summary>
		public override IStyle Style 
		{
			get { throw new InvalidOperationException("The 'Style' property of IListContent should not be used"); }
		}

		public override bool Hidden
		{
			// The Hidden program runs in this entry's scope only when the visibility expression is
			// non-constant; a missing Visibility or a constant expression gives false.
			get { return ReportItemDefinition.Visibility?.Hidden.IsConstant == false ? Program.Hidden.Invoke(DataScope) : false; }
		}

		private PageReportModel.List Definition
		{
			get { return (PageReportModel.List)ReportItemDefinition; }
		}

		public override string DataElementName
		{
			get
			{
				// Grouped lists use the grouping's DataElementName, or the grouping name if that
				// is empty; ungrouped lists use the list's DataElementName, or "Item" if that is
				// empty.
				if (Definition.Grouping.GroupExpressions.Count > 0)
				{
					string elementName = Definition.Grouping.DataElementName;
					if (string.IsNullOrEmpty(elementName))
						elementName = Definition.Grouping.Name;
					return elementName;
				}
				else
				{
					string elementName = Definition.DataElementName;
					if (string.IsNullOrEmpty(elementName))
						elementName = "Item";
					return elementName;
				}
			}

		}

		public override Extensibility.Rendering.Components.DataElementOutput DataElementOutput
		{
			get
			{
				if (Definition.Grouping.GroupExpressions.Count > 0)
					return RenderTools.ConvertRdlDataElementOutput(Definition.Grouping.DataElementOutput, Definition);
				else
					return RenderTools.ConvertRdlDataElementOutput(Definition.DataElementOutput, Definition);
			}
		}

		bool IsGrouping
		{
			// True only when Grouping exists and has at least one group expression; the
			// page-break, label and name members rely on this.
			get { return Definition.Grouping != null && Definition.Grouping.GroupExpressions != null && Definition.Grouping.GroupExpressions.Count > 0; }
		}

		#region IListContent Members

		public override bool KeepTogether
		{
			get
			{
				return true;
			}
		}

		public override IEnumerable<IRenderComponent> RenderComponents
		{
			get { return ReportItems.Cast<IRenderComponent>(); }
		}

		public IEnumerable<IReportItem> ReportItems
		{
			// New child items are created on every read, each bound to this entry's scope.
			get { return RenderingContext.CreateReportItems(Definition.ReportItems, DataScope); }
		}

		public bool PageBreakAtStart
		{
			// StartAndEnd counts for both ends, so it makes PageBreakAtStart and PageBreakAtEnd
			// both true; ungrouped lists never break.
			get { return IsGrouping ? Definition.Grouping.PageBreak.BreakLocation is PageReportModel.BreakLocation.Start or PageReportModel.BreakLocation.StartAndEnd : false; }
		}

		public bool PageBreakAtEnd
		{
			get { return IsGrouping ? Definition.Grouping.PageBreak.BreakLocation is PageReportModel.BreakLocation.End or PageReportModel.BreakLocation.StartAndEnd : false; }
		}

		#endregion // IListContent Members

		#region IGroup Members

		string IGroup.DataCollectionName
		{
			get
			{
				// Logs a trace warning on every read and returns a fixed name.
				System.Diagnostics.Trace.TraceWarning("Not yet implemented");
				return "ListContent";
			}
		}

		public override string Label
		{
			// Evaluated in each entry's own scope, so each group instance can get its own label.
			get { return IsGrouping ? DataScope.Evaluate<string>(Definition.Grouping.Label) : null; }
		}

		string IGroup.Name
		{
			get { return IsGrouping ? Definition.Grouping.Name : string.Empty; }
		}

		object IGroup.LabelValue
		{
			get { return Label; }
		}

		string IGroup.Custom
		{
			get { return Definition.Grouping.Custom.InnerXML; }
		}

		CustomPropertyCollection IGroup.CustomProperties
		{
			get { return null; }
		}

		#endregion // IGroup Members

		public bool ConsumeWhiteSpace
		{
			get { return Definition.ConsumeWhiteSpace; }
		}

		public bool NewSection
		{
			get { return Definition.Grouping.NewSection; }
		}
	}
}
