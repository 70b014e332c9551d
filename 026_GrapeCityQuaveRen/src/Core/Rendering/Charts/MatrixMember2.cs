/*
 * Wraps one row or column header member of a rendered matrix. It pairs the member's layout
 * definition with the data scope it renders in, and from these it derives header spans, hidden
 * state, page breaks and data-element output. The constructor builds child members through a
 * supplied factory. It marks the member as a total when its own definition or any ancestor is a
 * subtotal. When the header item has a toggle item, it registers a toggle map in the rendering
 * context. Hidden later uses the context's toggle map and toggle states to decide whether the
 * evaluated visibility is inverted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using DataElementOutput = GrapeCity.QuaveRen.Extensibility.Rendering.Components.DataElementOutput;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class MatrixMember2 : NamedItemBase, IMatrixMember
	{
		public MatrixMember2(GrapeCity.QuaveRen.Rendering.Components.Matrix.Matrix matrix, MatrixMember definition, TablixMemberScope dataMember, IMatrixMember parent, Func<MatrixMember2, IEnumerable<IMatrixMember>> makeChildren) : base(definition.GroupName)
		{
			if (matrix == null)
				throw new ArgumentNullException(nameof(matrix));
			if (definition == null)
				throw new ArgumentNullException(nameof(definition));
			if (dataMember == null)
				throw new ArgumentNullException(nameof(dataMember));

			Matrix = matrix;
			Definition = definition;
			DataMember = dataMember;
			Parent = parent;
			// Total state passes downward, so a child of a subtotal member counts as a total even
			// when its own definition is not a subtotal.
			IsTotal = definition.IsSubtotal || Parent != null && Parent.IsTotal;
			// Children are created only after Parent and IsTotal are set, so the factory receives
			// a member whose total state is already known. AllChildren shares the same collection.
			Children = makeChildren(this).ToItemCollection();
			AllChildren = Children;

			if (ReportItem != null && !string.IsNullOrEmpty(ReportItem.ToggleItem))
			{
				var item = new ReportItemKey(((IDataScopeInternal)ReportItem).Scope.Id, ReportItem.Name, Matrix.RenderingContext.ReportInternalName);
				var parentsItemKeys = new List<ReportItemKey>();
				IMatrixMember current = Parent;
				// Walks up through MatrixMember2 ancestors, nearest first. For each ancestor whose
				// header item has a toggle item, it collects the key of that ancestor's parent
				// header item.
				while (current is MatrixMember2 matrixMember)
				{
					if (!string.IsNullOrEmpty(matrixMember.ReportItem.ToggleItem) && current.Parent is MatrixMember2 parentMember)
						parentsItemKeys.Add(new ReportItemKey(((IDataScopeInternal)parentMember.ReportItem).Scope.Id,
							parentMember.ReportItem.Name, Matrix.RenderingContext.ReportInternalName));
					current = current.Parent;
				}
				Matrix.RenderingContext.Interactivity.ToggleStates.CreateToggleMap(item, parentsItemKeys);
			}
		}

		public MatrixMember Definition { get; private set; }

		public bool NewSection => Grouping != null && Grouping.NewSection;

		public int GroupingIndex => Definition.GroupingIndex;

		public GrapeCity.QuaveRen.Rendering.Components.Matrix.Matrix Matrix { get; private set; }

		public TablixMemberScope DataMember { get; private set; }

		public int StaticIndex => Definition.StaticIndex;

		public bool IsLeaf => Children.Count == 0;

		/// <summary>
		/// Row members carry their own header width. Column members take the width of the body
		/// column at their BodyIndex. Height mirrors this.
		/// </summary>
		public GrapeCity.QuaveRen.PageReportModel.Length Width => Definition.IsRowMember
			? Definition.Size
			: Matrix.CellWidths[Definition.BodyIndex];

		public GrapeCity.QuaveRen.PageReportModel.Length Height => Definition.IsRowMember
			? Matrix.CellHeights[Definition.BodyIndex]
			: Definition.Size;

		public IMatrixMember Parent { get; private set; }

		public IItemCollection<IMatrixMember> Children { get; private set; }

		public IItemCollection<IMatrixMember> AllChildren { get; private set; }

		public int DataMemberId => DataMember.Data.Id;

		public bool IsStatic => StaticIndex >= 0;

		public bool IsTotal { get; private set; }

		public Subtotal SubtotalDefinition => Definition.Subtotal;

		public int MemberCellIndex => DataMember.Data.Id;

		/// <summary>
		/// A column header spans rows and a row header spans columns. In the other direction the
		/// span is always 1.
		/// </summary>
		public int RowSpan =>
			Definition.IsColumnMember ? ComputeRemainingCellsRowSpan() : 1;

		public int ColumnSpan =>
			Definition.IsColumnMember ? 1 : ComputeRemainingCellsRowSpan();


		/// <summary>
		/// Example: with 3 column groupings, a member at GroupingIndex 1 starts at 2. Its only
		/// child, at index 2 with no children, has span 3-2-0=1. That gives childRowsCount 1+0=1,
		/// so the member spans 1.
		/// </summary>
		int ComputeRemainingCellsRowSpan()
		{
			var totalRowSpan = (Definition.IsColumnMember
				? Matrix.ColumnGroupings.Count
				: Matrix.RowGroupings.Count) - GroupingIndex;

			var childRowsCount = ComputeRemainingCellsNonVisibilityFiltered();

			return totalRowSpan - childRowsCount;
		}
		/// <summary>
		/// Follows the chain of first children that pass the visibility filter and adds up their
		/// spans. An extra total child contributes no span of its own, but its descendants are
		/// still counted. With no such child the result is 0, so the member spans every remaining
		/// grouping.
		/// </summary>
		int ComputeRemainingCellsNonVisibilityFiltered()
		{
			var firstMember = VisibilityFilters.VisibilityFilter(Children, false).OfType<MatrixMember2>().FirstOrDefault();

			if (firstMember == null)
				return 0;

			var rowSpan = 0;
			if (!firstMember.Definition.IsExtraTotal)
				rowSpan = Definition.IsColumnMember
					? firstMember.RowSpan
					: firstMember.ColumnSpan;

			return rowSpan + firstMember.ComputeRemainingCellsNonVisibilityFiltered();
		}

		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem ReportItem
		{
			get
			{
				var header = Definition.Header;
				return header != null
					? Matrix.RenderingContext.CreateReportItems(header.ReportItems, DataMember).FirstOrDefault()
					: null;
			}
		}

		public override GrapeCity.QuaveRen.Extensibility.Rendering.CustomPropertyCollection CustomProperties =>
			new GrapeCity.QuaveRen.Extensibility.Rendering.CustomPropertyCollection();


		/// <summary>
		/// Visibility is evaluated only for non-collection scopes. When a toggle item is set and
		/// its state has changed, the evaluated value is inverted, so a member whose Hidden
		/// expression is true becomes visible.
		/// </summary>
		public override bool Hidden
		{
			get
			{
				PageReportModel.Visibility visibility = Definition.Visibility;
				if (visibility != null && !DataMember.IsCollection)
				{
					bool definitionHidden = DataMember.Evaluate<bool>(visibility.Hidden);
					if (!string.IsNullOrEmpty(visibility.ToggleItem))
						return HandlerMemberToggle(DataMember, Definition, visibility.ToggleItem) ? !definitionHidden : definitionHidden;

					return definitionHidden;
				}

				return false;
			}
		}

		/// <summary>
		/// A definition missing from ToggleMap, or a climb that runs out of scopes, counts as not
		/// toggled. Otherwise the toggle state is looked up by the reached scope's id, the toggle
		/// item name and the report's internal name.
		/// </summary>
		bool HandlerMemberToggle(IDataScopeInternal dataScope, object itemDef, string toggleItem)
		{
			var context = Matrix.RenderingContext;
			// get depth of containing toggleParent
			if (!context.ToggleMap.TryGetValue(itemDef, out var depth))
				return false;

			// The postfix decrement means a depth of 2 climbs two levels. A collection member
			// scope is skipped by taking one extra parent.
			while (dataScope != null && depth-- > 0)
			{
				// Get the dataScope (row, column, group) that contains the associated toggleable item
				dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
				if (dataScope is TablixMemberScope parentDataMemberScope && parentDataMemberScope.IsCollection)
				{
					dataScope = dataScope.Parents.FirstOrDefault() as IDataScopeInternal;
				}
			}

			if (dataScope == null)
				return false;

			return context.Interactivity.ToggleStates.IsToggleStateChanged(new ReportItemKey(dataScope.Id, toggleItem, context.ReportInternalName));
		}

		/// <summary>
		/// Static members never report a toggle item.
		/// </summary>
		public string ToggleItem => IsStatic || Definition.Visibility == null ? null : Definition.Visibility.ToggleItem;

		public override bool PageBreakAtStart
		{
			// Checks recursively through all children, so a break requested anywhere below also
			// applies to this member.
			get { return PageBreakForRepeatedItemsOnAllPages() || Children.Any(m => m.PageBreakAtStart); }
		}

		bool PageBreakForRepeatedItemsOnAllPages() => Grouping != null && Grouping.PageBreak.BreakLocation is BreakLocation.Start or BreakLocation.StartAndEnd;

		public override bool PageBreakAtEnd
		{
			get { return PageBreakAtEndForEveryRepeatedRow() || Children.Any(m => m.PageBreakAtEnd); }
		}

		bool PageBreakAtEndForEveryRepeatedRow() => Grouping != null && Grouping.PageBreak.BreakLocation is BreakLocation.End or BreakLocation.StartAndEnd;

		GrapeCity.QuaveRen.PageReportModel.Grouping Grouping => Definition.Grouping;

		public override string DataElementName
		{
			get
			{
				// Dynamic grouped members use the subtotal's name when they are totals with a
				// subtotal definition. Otherwise they use the grouping's DataElementName if it is
				// set, or else the grouping name.
				if (!IsStatic && Grouping != null)
				{
					if (IsTotal)
					{
						if (SubtotalDefinition != null)
							return SubtotalDefinition.DataElementName;
					}

					if (!string.IsNullOrEmpty(Grouping.DataElementName))
						return Grouping.DataElementName;
					return Grouping.Name;
				}

				// Static or ungrouped members fall back to the header item's name, or an empty
				// string when there is no header item.
				GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem reportItem = ReportItem;
				return reportItem != null ? reportItem.Name : string.Empty;
			}
		}

		public override DataElementOutput DataElementOutput
		{
			get
			{
				if (!IsStatic && Grouping != null)
				{
					if (IsTotal)
					{
						if (SubtotalDefinition != null)
						{
							// Only Output maps to Output; every other subtotal setting becomes
							// NoOutput.
							return SubtotalDefinition.DataElementOutput ==
							       PageReportModel.DataElementOutput.Output
								? DataElementOutput.Output
								: DataElementOutput.NoOutput;
						}

						// A total without a subtotal definition outputs its contents only.
						return DataElementOutput.ContentsOnly;
					}

					return RenderTools.ConvertRdlDataElementOutput(Grouping.DataElementOutput,
						Matrix.MatrixDefinition);
				}

				// Static total members inherit their output setting from the parent member.
				if (IsTotal && Parent != null)
					return Parent.DataElementOutput;
				return DataElementOutput.Output;
			}
		}

		public override string Label
		{
			get
			{
				if (!IsStatic && Grouping != null)
				{
					// The label is an empty string for static or ungrouped members and when
					// evaluation yields nothing.
					return DataMember.Evaluate<string>(Grouping.Label, string.Empty);
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Unlike Label, this returns the raw evaluated object rather than a string.
		/// </summary>
		public override object LabelValue => !IsStatic && Grouping != null
			? DataMember.Evaluate(Grouping.Label)
			: string.Empty;
	}
}
