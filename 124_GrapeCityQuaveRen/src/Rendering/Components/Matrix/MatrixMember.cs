/*
 * Represents one row or column header member of a matrix during rendering, built from a
 * data-builder member definition and its tablix data member. The constructor links the parent and
 * builds children through the supplied factory, which receives the new member. If the header item
 * has a toggle item, the constructor also registers a toggle map listing ancestor scopes that can
 * hide it. Spans are the grouping levels remaining below this member minus the levels taken by
 * visible children. Hidden combines the visibility expression with toggle state found by walking
 * up data scopes, and the data-output and label getters choose between grouping, subtotal and
 * header item settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;
using GrapeCity.QuaveRen.ReportsCore.DataBuilder;
using Group = GrapeCity.QuaveRen.Rendering.Components.Group;
using PageBreakLocation2010 = GrapeCity.QuaveRen.PageReportModel.BreakLocation;

namespace GrapeCity.QuaveRen.Rendering.Components.Matrix
{
	internal sealed class MatrixMember : Group, IMatrixMember
	{
		public MatrixMember(Matrix matrix, ReportsCore.DataBuilder.MatrixMember definition, TablixDataMember dataMember, IMatrixMember parent, Func<MatrixMember, IEnumerable<IMatrixMember>> makeChildren)
			: base(definition.GroupName)
		{
			if (matrix == null)
				throw new ArgumentNullException("matrix");
			if (definition == null)
				throw new ArgumentNullException("definition");
			if (dataMember == null)
				throw new ArgumentNullException("dataMember");

			Matrix = matrix;
			Definition = definition;
			DataMember = dataMember;
			Parent = parent;
			// Total status is inherited, so every descendant of a subtotal member is also a total.
			IsTotal = definition.IsSubtotal || (Parent != null && Parent.IsTotal);
			// The factory receives this member before Children is assigned, so Children and
			// AllChildren are still unset during that call; AllChildren then shares the same
			// collection.
			Children = makeChildren(this).ToItemCollection();
			AllChildren = Children;

			// ReportItem builds the header item anew each time it is read.
			if (ReportItem != null && !string.IsNullOrEmpty(ReportItem.ToggleItem))
			{
				var matrixMember = new ReportItemKey(((IDataScopeInternal)ReportItem).Scope.Id, ReportItem.Name, Matrix.RenderingContext.ReportInternalName);
				var hidingScopes = new List<ReportItemKey>();
				// Walks up while ancestors are MatrixMembers. For each ancestor that has a toggle
				// item and whose parent has a header item, that parent's item key is added as a
				// hiding scope. For example, in a chain A, B, this, where B has a toggle item, A's
				// key is added.
				for (var ancestor = Parent; ancestor is MatrixMember parentMatrixMember; ancestor = ancestor.Parent)
				{
					var parentToggleItem = parentMatrixMember.ReportItem?.ToggleItem;
					if (string.IsNullOrEmpty(parentToggleItem) || !(ancestor.Parent is MatrixMember grandParentMatrixMember) || grandParentMatrixMember.ReportItem == null)
						continue;

					var scopeId = ((IDataScopeInternal)grandParentMatrixMember.ReportItem).Scope.Id;
					hidingScopes.Add(new ReportItemKey(scopeId, grandParentMatrixMember.ReportItem.Name, Matrix.RenderingContext.ReportInternalName));
				}

				Matrix.RenderingContext.Interactivity.ToggleStates.CreateToggleMap(matrixMember, hidingScopes);
			}
		}

		public ReportsCore.DataBuilder.MatrixMember Definition { get; private set; }

		public bool NewSection
		{
			get { return Grouping != null && Grouping.NewSection; }
		}

		public int GroupingIndex
		{
			get { return Definition.GroupingIndex; }
		}

		public Matrix Matrix { get; private set; }

		public TablixDataMember DataMember { get; private set; }

		public int StaticIndex
		{
			get { return Definition.StaticIndex; }
		}

		public bool IsLeaf
		{
			get { return Children.Count == 0; }
		}

		public global::GrapeCity.QuaveRen.PageReportModel.Length Width
		{
			// Row members take their width from the definition size and their height from the body
			// cell heights; column members do the reverse, and both index the body by BodyIndex.
			get { return Definition.IsRowMember ? Definition.Size : Matrix.CellWidths[Definition.BodyIndex]; }
		}

		public global::GrapeCity.QuaveRen.PageReportModel.Length Height
		{
			get { return Definition.IsRowMember ? Matrix.CellHeights[Definition.BodyIndex] : Definition.Size; }
		}

		public IMatrixMember Parent { get; private set; }

		public IItemCollection<IMatrixMember> Children { get; private set; }

		public IItemCollection<IMatrixMember> AllChildren { get; private set; }

		public int DataMemberId
		{
			get { return DataMember.Data.Id; }
		}

		public bool IsStatic
		{
			// Static members carry a non-negative StaticIndex; a negative index marks a dynamic
			// member.
			get { return StaticIndex >= 0; }
		}

		public bool IsTotal { get; private set; }

		public global::GrapeCity.QuaveRen.PageReportModel.Subtotal SubtotalDefinition
		{
			get { return Definition.Subtotal; }
		}

		public int MemberCellIndex
		{
			get { return DataMember.Data.Id; }
		}

		public int RowSpan
		{
			get { return Definition.IsColumnMember ? GetMemberSpan() : 1; }
		}

		public int ColumnSpan
		{
			get { return Definition.IsColumnMember ? 1 : GetMemberSpan(); }
		}

		/// <summary>
		/// Example: a column member at GroupingIndex 1 with 3 column groupings has groupingLength
		/// 2; if its first visible child spans 1 row and has no children, childLength is 1 and the
		/// span is 1.
		/// </summary>
		private int GetMemberSpan()
		{
			int groupingLength = (Definition.IsColumnMember ? Matrix.ColumnGroupings.Count : Matrix.RowGroupings.Count) - GroupingIndex;

			//Calculate remaining height for 
			//child cells. Do it recursively.
			int childLength = CountVisibleChildLevels();

			return groupingLength - childLength;
		}

		private int CountVisibleChildLevels()
		{
			// Only the first child left by VisibilityFilter(false) is examined. An extra-total
			// child contributes 0 for itself, but its descendants still count.
			var matrixMembers = Children.VisibilityFilter(false).OfType<MatrixMember>();
			MatrixMember childCellScope = matrixMembers.FirstOrDefault();
			if (childCellScope == null)
				return 0;

			return (childCellScope.Definition.IsExtraTotal
				       ? 0
				       : Definition.IsColumnMember ? childCellScope.RowSpan : childCellScope.ColumnSpan) + childCellScope.CountVisibleChildLevels();
		}

		public IReportItem ReportItem
		{
			get
			{
				var itemHeader = Definition.Header;
				// Only the first item created from the header is used.
				return itemHeader != null ? Matrix.RenderingContext.CreateReportItems(itemHeader.ReportItems, DataMember).FirstOrDefault() : null;
			}
		}

		public override CustomPropertyCollection CustomProperties
		{
			// A new empty collection is returned on each read.
			get { return new CustomPropertyCollection(); }
		}

		public override bool Hidden
		{
			get
			{
				var visibility = Definition.Visibility;
				// Collection data members are never hidden. Otherwise the Hidden expression is
				// evaluated in this member's scope and inverted when its toggle state has changed.
				if (visibility == null || DataMember.IsCollection)
					return false;

				var result = DataMember.Evaluate<bool>(visibility.Hidden);
				if (!string.IsNullOrEmpty(visibility.ToggleItem))
				{
					if (IsToggleStateChanged(DataMember, Definition, visibility.ToggleItem))
						return !result;
				}

				return result;
			}
		}

		private bool IsToggleStateChanged(IDataScopeInternal dataScope, object itemDef, string toggleItem)
		{
			var context = Matrix.RenderingContext;
			IDataScopeInternal visibilityScope = null;
			int hidingScopeCount;
			// ToggleMap gives how many scope levels up the toggle state is keyed. The loop climbs
			// that many parents, stepping past collection data members so each step lands on an
			// instance scope. With no map entry, the result is false.
			if (context.ToggleMap.TryGetValue(itemDef, out hidingScopeCount))
			{
				visibilityScope = dataScope;
				while (hidingScopeCount-- > 0 && visibilityScope != null)
				{
					visibilityScope = visibilityScope.Parents.FirstOrDefault() as IDataScopeInternal;
					if (visibilityScope is TablixDataMember { IsCollection: true })
						visibilityScope = visibilityScope.Parents.FirstOrDefault() as IDataScopeInternal;
				}
			}

			// The state is looked up by the found scope's id and the toggle item name.
			return visibilityScope != null && context.Interactivity.ToggleStates.IsToggleStateChanged(new ReportItemKey(visibilityScope.Id, toggleItem, context.ReportInternalName));
		}

		public string ToggleItem
		{
			// Static members never expose a toggle item.
			get { return IsStatic ? null : Definition.Visibility?.ToggleItem; }
		}

		public override PageBreakLocation PageBreak
		{
			get
			{
				// The grouping's own break takes precedence; otherwise the break comes from the
				// first child that has one, which in turn may come from its own children.
				if (Grouping != null && Grouping.PageBreak.BreakLocation != PageBreakLocation2010.None)
					return (PageBreakLocation)Grouping.PageBreak.BreakLocation;

				var memberBreakMember = Children.FirstOrDefault(m => m.PageBreak != PageBreakLocation.None);
				return memberBreakMember != null ? memberBreakMember.PageBreak : PageBreakLocation.None;
			}
		}

		global::GrapeCity.QuaveRen.PageReportModel.Grouping Grouping
		{
			get { return Definition.Grouping; }
		}

		public override string DataElementName
		{
			get
			{
				// For dynamic grouped members, totals use the subtotal's name; otherwise the
				// grouping's DataElementName is used, falling back to its Name. Static or
				// ungrouped members use the header item's name, or an empty string.
				if (!IsStatic && Grouping != null)
				{
					if (IsTotal && SubtotalDefinition != null)
						return SubtotalDefinition.DataElementName;

					return string.IsNullOrEmpty(Grouping.DataElementName)
						       ? Grouping.Name
						       : Grouping.DataElementName;
				}

				var reportItem = ReportItem;
				return reportItem == null ? string.Empty : reportItem.Name;
			}
		}

		public override DataElementOutput DataElementOutput
		{
			get
			{
				// A subtotal maps Output to Output and any other value to NoOutput; a total
				// without a subtotal definition gives ContentsOnly. Static or ungrouped totals
				// inherit their parent's output.
				if (!IsStatic && Grouping != null)
				{
					if (IsTotal)
					{
						if (SubtotalDefinition != null)
							return SubtotalDefinition.DataElementOutput != global::GrapeCity.QuaveRen.PageReportModel.DataElementOutput.Output
								       ? DataElementOutput.NoOutput
								       : DataElementOutput.Output;

						return DataElementOutput.ContentsOnly;
					}

					return RenderTools.ConvertRdlDataElementOutput(Grouping.DataElementOutput, Matrix.MatrixDefinition);
				}

				if (IsTotal && Parent != null)
					return Parent.DataElementOutput;

				return DataElementOutput.Output;
			}
		}

		public override string Label
		{
			get
			{
				// Label evaluates to a string with an empty default, while LabelValue returns the
				// raw evaluated object; both give an empty string for static or ungrouped members.
				return !IsStatic && Grouping != null
					       ? DataMember.Evaluate(Grouping.Label, string.Empty)
					       : string.Empty;
			}
		}

		public override object LabelValue
		{
			get
			{
				return !IsStatic && Grouping != null
					       ? DataMember.Evaluate(Grouping.Label)
					       : string.Empty;
			}
		}
	}
}
