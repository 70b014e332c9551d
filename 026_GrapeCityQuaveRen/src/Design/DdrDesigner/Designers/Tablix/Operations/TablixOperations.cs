/*
 * Edits a tablix layout at design time: adding columns, rows, groups and totals, removing them,
 * merging and splitting cells, and checking the result. Most edits start from the first selected
 * cell, turn the requested kind into a tree operation, and pick a target hierarchy node either
 * directly or through Targeter. ProcessHierarchy then mirrors the designer's member hierarchy as a
 * writable NodeImpl tree, runs a TreeOperations step on it, and rebuilds the designer members from
 * the edited tree. After that, the body and corner grids are patched to match and the component's
 * width or height is changed. RomNodeAdapter gives read-only tree access to the report model for
 * lookups and counting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using CollectionExtensions = GrapeCity.QuaveRen.Design.DdrDesigner.Tools.CollectionExtensions;
using EnumerableExtensions = GrapeCity.Enterprise.Data.DataEngine.Extensions.EnumerableExtensions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix.Operations
{
	internal static class TablixOperations
	{
		/// <summary>
		/// Takes the first selected cell (non-empty cells before empty ones) as the main cell and
		/// returns false when nothing is selected. A plain Before/After request is refined to a
		/// crosswise or adjacent kind first, because Convert throws on the plain kinds.
		/// </summary>
		public static bool CanAddColumn(TablixOperationContext context, TablixAddOperation type)
		{
			TxCell mainCell = context.SelectedCells.Concat(context.SelectedEmptyCells).FirstOrDefault();
			if (mainCell == null)
				return false;
			return IsOperationAvailable(context, RefineOperation(context, mainCell, type, true), true);
		}

		/// <summary>
		/// Same check as CanAddColumn, but the row axis is chosen by passing false both to
		/// RefineOperation and to IsOperationAvailable.
		/// </summary>
		public static bool CanAddRow(TablixOperationContext context, TablixAddOperation type)
		{
			TxCell mainCell = context.SelectedCells.Concat(context.SelectedEmptyCells).FirstOrDefault();
			if (mainCell == null)
				return false;
			return IsOperationAvailable(context, RefineOperation(context, mainCell, type, false), false);
		}

		public static void AddColumn(TablixOperationContext context, TablixAddOperation type)
		{
			AddColumnRow(context, type, true);
		}

		public static void AddRow(TablixOperationContext context, TablixAddOperation type)
		{
			AddColumnRow(context, type, false);
		}

		/// <summary>
		/// Shared body of AddColumn and AddRow; isColumnAdding picks the axis for every step. The
		/// order is: refine the kind, optionally add empty leaves, resolve the target, run the tree
		/// edit, patch the body or corner grid, grow the component, then rescale it for grids and
		/// fixed-page reports.
		/// </summary>
		private static void AddColumnRow(TablixOperationContext context, TablixAddOperation type, bool isColumnAdding)
		{
			TxCell mainCell = context.SelectedCells.Concat(context.SelectedEmptyCells).FirstOrDefault();
			if (mainCell == null)
				return;

			TablixDesigner designer = context.ViewModel.Designer;
			TxDesigner internalDesigner = designer.InternalDesigner;
			TablixAddOperation operation = RefineOperation(context, mainCell, type, isColumnAdding);
			// Inside-adjacent insertion needs a level under the current leaves, so every leaf that
			// has a group or header first gets a headerless child. The isRow flag is the inverse
			// of the axis, so column hierarchy members are created with isRow false.
			if (operation == TablixAddOperation.InsideAdjacentBefore || operation == TablixAddOperation.InsideAdjacentAfter)
				GenerateEmptyLeafs(isColumnAdding ? internalDesigner.ColumnHierarchy.Members : internalDesigner.RowHierarchy.Members, !isColumnAdding);

			// Target resolution runs after the empty leaves are generated, and IsBeforeOperation
			// throws for any kind it does not list.
			INode target = Targetify(context, operation, isColumnAdding);
			bool before = IsBeforeOperation(operation);
			Func<ReportItem> createReportItem = context.ViewModel.Designer.DefaultReportItem;
			Func<Length, TablixMember> generateMainMember = size => StaticMember(size, createReportItem);
			// initialWidth/initialHeight stay fixed so that a grid can be scaled back to its
			// starting size. width/height are captured by the processWholeTablix lambdas and grow
			// each time one of them runs.
			Length initialWidth = designer.ComponentWidth;
			Length initialHeight = designer.ComponentHeight;
			Length width = designer.ComponentWidth;
			Length height = designer.ComponentHeight;

			// Axis-specific callbacks. processBody inserts a body column or row at the pivot
			// member's leaf position, processCorner adds a corner level for the pivot, and
			// processWholeTablix grows the component by the given size and stores the new total in
			// width or height.
			Action<TablixMember, Length> processBody;
			Action<TablixMember> processCorner;
			Action<Length> processWholeTablix;
			if (isColumnAdding)
			{
				processBody = (pivot, size) => AddColumnToBody(context, size, pivot);
				processCorner = pivot => AddColumnToCorner(context, pivot, before);
				processWholeTablix = size => SetWidth(designer, width = width + size);
			}
			else
			{
				processBody = (pivot, size) => AddRowToBody(context, size, pivot);
				processCorner = pivot => AddRowToCorner(context, pivot, before);
				processWholeTablix = size => SetHeight(designer, height = height + size);
			}

			Length cellSize = isColumnAdding ? context.ViewModel.DefaultCellWidth : context.ViewModel.DefaultCellHeight;
			// All adjacent kinds share AddAdjacent; the crosswise kinds other than
			// OutsideCrosswiseBefore insert a level beside the target, and OutsideCrosswiseBefore
			// wraps it in a new outer level.
			switch (operation)
			{
				case TablixAddOperation.InsideAdjacentBefore:
				case TablixAddOperation.InsideAdjacentAfter:
				case TablixAddOperation.OutsideAdjacentBefore:
				case TablixAddOperation.OutsideAdjacentAfter:
				case TablixAddOperation.AdjacentBefore:
				case TablixAddOperation.AdjacentAfter:
					AddAdjacent(context, target, generateMainMember, createReportItem, cellSize, before, processBody, processWholeTablix);
					break;
				case TablixAddOperation.InsideCrosswiseBefore:
				case TablixAddOperation.InsideCrosswiseAfter:
				case TablixAddOperation.CrosswiseBefore:
				case TablixAddOperation.CrosswiseAfter:
					AddInsideCrosswise(context, target, createReportItem, cellSize, before, processCorner, processWholeTablix);
					break;
				case TablixAddOperation.OutsideCrosswiseBefore:
					AddOutsideCrosswise(context, target, generateMainMember, createReportItem, cellSize, processCorner, processWholeTablix);
					break;
			}

			// Only insertions before the selection mark a descriptor to stay selected;
			// KeepSelectedTxMember flags the one at the lowest selected index.
			if (before)
				KeepSelectedTxMember(context, isColumnAdding);

			// A tablix inside a parent grid is scaled back to the size it had before the edit, so
			// the added column or row takes space from the others. Otherwise, for fixed-page
			// reports, Fit rescales only when the designer's size differs from the accumulated
			// width/height, since equal sizes give ratio 1 and nothing changes.
			if (context.ViewModel.IsParentGrid)
			{
				Fit(designer, new DesignSize(initialWidth, initialHeight));
				return;
			}
			if (context.ViewModel.IsFplReport)
				Fit(designer, new DesignSize(width, height), new DesignSize(designer.ComponentWidth, designer.ComponentHeight));
		}

		/// <summary>
		/// Only Before and After are refined; every other kind passes through. For columns, a main
		/// cell in the corner or row hierarchy becomes crosswise (a new level in the row hierarchy)
		/// and any other area becomes adjacent. For rows, the corner and column hierarchy are the
		/// crosswise areas. Example: a row-header cell with column Before gives CrosswiseBefore,
		/// and a body cell with row After gives AdjacentAfter.
		/// </summary>
		private static TablixAddOperation RefineOperation(TablixOperationContext context, TxCell mainCell, TablixAddOperation operation, bool addColumn)
		{
			if (operation != TablixAddOperation.Before && operation != TablixAddOperation.After)
				return operation;

			Areas area = mainCell.Area;
			if (addColumn)
			{
				if (area == Areas.Corner || area == Areas.RowHierarchy)
					return operation == TablixAddOperation.Before ? TablixAddOperation.CrosswiseBefore : TablixAddOperation.CrosswiseAfter;
				return operation == TablixAddOperation.Before ? TablixAddOperation.AdjacentBefore : TablixAddOperation.AdjacentAfter;
			}

			if (area == Areas.Corner || area == Areas.ColumnHierarchy)
				return operation == TablixAddOperation.Before ? TablixAddOperation.CrosswiseBefore : TablixAddOperation.CrosswiseAfter;
			return operation == TablixAddOperation.Before ? TablixAddOperation.AdjacentBefore : TablixAddOperation.AdjacentAfter;
		}

		/// <summary>
		/// Group kinds are passed on unrefined; a plain Before or After here would make Convert
		/// throw.
		/// </summary>
		public static bool CanAddColumnGroup(TablixOperationContext context, TablixAddOperation type)
		{
			return IsOperationAvailable(context, type, true);
		}

		public static bool CanAddRowGroup(TablixOperationContext context, TablixAddOperation type)
		{
			return IsOperationAvailable(context, type, false);
		}

		public static void AddColumnGroup(TablixOperationContext context, TablixAddOperation type)
		{
			AddColumnRowGroup(context, type, true);
		}

		public static void AddRowGroup(TablixOperationContext context, TablixAddOperation type)
		{
			AddColumnRowGroup(context, type, false);
		}

		/// <summary>
		/// An adjacent group adds members beside the target along the group's own axis, so the body
		/// gains columns for a column group. Parent and child groups add a level to the hierarchy,
		/// which shows up on the other grid axis, so isColumnAdding is flipped. Example: a parent
		/// column group adds a header row.
		/// </summary>
		private static void AddColumnRowGroup(TablixOperationContext context, TablixAddOperation type, bool isColumnGroupAdding)
		{
			TablixDesigner designer = context.ViewModel.Designer;
			INode target = Targetify(context, type, isColumnGroupAdding);
			bool isAdjacent = type == TablixAddOperation.AdjacentGroupBefore || type == TablixAddOperation.AdjacentGroupAfter;
			bool isColumnAdding = isAdjacent ? isColumnGroupAdding : !isColumnGroupAdding;
			TablixMember targetMember = (TablixMember)target.Item;
			// The new group member gets a header unless it is an adjacent group placed next to a
			// headerless target.
			bool dynamicMemberHeaderRequired = targetMember.TablixHeader != null || !isAdjacent;
			Func<ReportItem> createReportItem = context.ViewModel.Designer.DefaultReportItem;
			// A fresh group name is generated each time a main member is created.
			Func<Length, TablixMember> generateMainMember = size => DynamicMember(size, createReportItem, context.ViewModel.GenerateGroupName(isColumnGroupAdding, null), dynamicMemberHeaderRequired);
			Length initialWidth = designer.ComponentWidth;
			Length initialHeight = designer.ComponentHeight;
			Length width = designer.ComponentWidth;
			Length height = designer.ComponentHeight;

			Action<TablixMember, Length> processBody;
			Action<TablixMember> processCorner;
			Action<Length> processWholeTablix;
			// ChildGroup and ParentGroup are tested before IsBeforeOperation, which throws for
			// both; a child level counts as after and a parent level as before.
			bool before = type != TablixAddOperation.ChildGroup && (type == TablixAddOperation.ParentGroup || IsBeforeOperation(type));
			if (isColumnAdding)
			{
				processBody = (pivot, size) => AddColumnToBody(context, size, pivot);
				processCorner = pivot => AddColumnToCorner(context, pivot, before);
				processWholeTablix = size => SetWidth(designer, width = width + size);
			}
			else
			{
				processBody = (pivot, size) => AddRowToBody(context, size, pivot);
				processCorner = pivot => AddRowToCorner(context, pivot, before);
				processWholeTablix = size => SetHeight(designer, height = height + size);
			}

			Length cellSize = isColumnAdding ? context.ViewModel.DefaultCellWidth : context.ViewModel.DefaultCellHeight;
			switch (type)
			{
				case TablixAddOperation.ParentGroup:
					AddOutsideCrosswise(context, target, generateMainMember, createReportItem, cellSize, processCorner, processWholeTablix);
					break;
				case TablixAddOperation.ChildGroup:
					AddChildCrosswise(context, target, generateMainMember, createReportItem, cellSize, processCorner, processWholeTablix);
					break;
				case TablixAddOperation.AdjacentGroupBefore:
				case TablixAddOperation.AdjacentGroupAfter:
					// Adjacent groups keep the selection only when inserted before, the same as
					// plain adjacent additions.
					bool isBefore = IsBeforeOperation(type);
					AddAdjacent(context, target, generateMainMember, createReportItem, cellSize, isBefore, processBody, processWholeTablix);
					if (isBefore)
						KeepSelectedTxMember(context, isColumnAdding);
					break;
			}

			// Same post-edit sizing as AddColumnRow: grids return to their initial size, and
			// fixed-page reports are rescaled when needed.
			if (context.ViewModel.IsParentGrid)
			{
				Fit(designer, new DesignSize(initialWidth, initialHeight));
				return;
			}
			if (context.ViewModel.IsFplReport)
				Fit(designer, new DesignSize(width, height), new DesignSize(designer.ComponentWidth, designer.ComponentHeight));
		}

		/// <summary>
		/// Returns false when no initial target exists. A corner-initiated operation is accepted
		/// without asking Targeter, matching Targetify, which also skips Targeter for corner cells.
		/// </summary>
		private static bool IsOperationAvailable(TablixOperationContext context, TablixAddOperation operation, bool addColumnGroupOrColumn)
		{
			AddOperation addOperation = Convert(operation);
			INode initialTarget = DetermineInitialTarget(context, addOperation, addColumnGroupOrColumn);
			if (initialTarget == null)
				return false;
			if (IsInitiatedFromCorner(context))
				return true;
			return Targeter.IsOperationAvailable(initialTarget, addOperation);
		}

		/// <summary>
		/// Unlike IsOperationAvailable, this does not check for a null initial target; corner
		/// selections return the initial target as is.
		/// </summary>
		private static INode Targetify(TablixOperationContext context, TablixAddOperation operation, bool addColumnGroupOrColumn)
		{
			AddOperation addOperation = Convert(operation);
			INode initialTarget = DetermineInitialTarget(context, addOperation, addColumnGroupOrColumn);
			if (IsInitiatedFromCorner(context))
				return initialTarget;
			return Targeter.Targetify(initialTarget, addOperation);
		}

		/// <summary>
		/// One-to-one mapping into the tree operation kinds; group operations map to the Colored
		/// variants, where a node's Color is its Grouping. Before/After must be refined by
		/// RefineOperation first, and unmapped kinds throw.
		/// </summary>
		private static AddOperation Convert(TablixAddOperation operation)
		{
			switch (operation)
			{
				case TablixAddOperation.ParentGroup:
					return AddOperation.ColoredParent;
				case TablixAddOperation.ChildGroup:
					return AddOperation.ColoredChild;
				case TablixAddOperation.AdjacentGroupBefore:
					return AddOperation.ColoredAdjacentBefore;
				case TablixAddOperation.AdjacentGroupAfter:
					return AddOperation.ColoredAdjacentAfter;
				case TablixAddOperation.InsideAdjacentBefore:
					return AddOperation.InsideAdjacentBefore;
				case TablixAddOperation.InsideAdjacentAfter:
					return AddOperation.InsideAdjacentAfter;
				case TablixAddOperation.InsideCrosswiseBefore:
					return AddOperation.InsideCrosswiseBefore;
				case TablixAddOperation.InsideCrosswiseAfter:
					return AddOperation.InsideCrosswiseAfter;
				case TablixAddOperation.OutsideAdjacentBefore:
					return AddOperation.OutsideAdjacentBefore;
				case TablixAddOperation.OutsideAdjacentAfter:
					return AddOperation.OutsideAdjacentAfter;
				case TablixAddOperation.OutsideCrosswiseBefore:
					return AddOperation.OutsideCrosswiseBefore;
				case TablixAddOperation.Before:
				case TablixAddOperation.After:
					throw new InvalidOperationException("Common adding operation must be refined outside to more specific type: crosswise or adjacent");
				case TablixAddOperation.AdjacentBefore:
					return AddOperation.AdjacentBefore;
				case TablixAddOperation.AdjacentAfter:
					return AddOperation.AdjacentAfter;
				case TablixAddOperation.CrosswiseBefore:
					return AddOperation.CrosswiseBefore;
				case TablixAddOperation.CrosswiseAfter:
					return AddOperation.CrosswiseAfter;
				default:
					throw new InvalidOperationException("No corresponding adding operation exists.");
			}
		}

		private static bool IsInitiatedFromCorner(TablixOperationContext context)
		{
			TxCell mainCell = context.SelectedCells.Concat(context.SelectedEmptyCells).FirstOrDefault();
			return mainCell != null && mainCell.Area == Areas.Corner;
		}

		/// <summary>
		/// Chooses the starting node from the main cell's area. In the hierarchy on the operation's
		/// own axis, a single selected member wins; otherwise only adjacent and colored kinds use
		/// the cell's member. In the other hierarchy only crosswise kinds use it. In the body, the
		/// hierarchy leaf under the cell is used. In the corner only plain crosswise kinds are
		/// supported. Anything else yields null.
		/// </summary>
		private static INode DetermineInitialTarget(TablixOperationContext context, AddOperation operation, bool addColumnGroupOrColumn)
		{
			TxCell mainCell = context.SelectedCells.Concat(context.SelectedEmptyCells).FirstOrDefault();
			if (mainCell == null)
				return null;

			Areas area = mainCell.Area;
			TxDesigner internalDesigner = context.ViewModel.Designer.InternalDesigner;
			if (area == Areas.RowHierarchy || area == Areas.ColumnHierarchy)
			{
				// && binds tighter than ||, so this reads (row area and adding rows) or (column
				// area and adding columns): the cell is in the hierarchy along the axis being
				// extended.
				if (!addColumnGroupOrColumn && area == Areas.RowHierarchy || addColumnGroupOrColumn && area == Areas.ColumnHierarchy)
				{
					if (context.SelectedMembers.Count == 1)
						return Adapt(context.SelectedMembers[0]);
					if (operation == AddOperation.AdjacentBefore || operation == AddOperation.AdjacentAfter
						|| operation == AddOperation.InsideAdjacentBefore || operation == AddOperation.InsideAdjacentAfter
						|| operation == AddOperation.OutsideAdjacentBefore || operation == AddOperation.OutsideAdjacentAfter
						|| operation == AddOperation.ColoredParent || operation == AddOperation.ColoredChild
						|| operation == AddOperation.ColoredAdjacentBefore || operation == AddOperation.ColoredAdjacentAfter)
						return Adapt(mainCell.Member.Component);
					return null;
				}
				if (operation == AddOperation.CrosswiseBefore || operation == AddOperation.CrosswiseAfter
					|| operation == AddOperation.InsideCrosswiseBefore || operation == AddOperation.InsideCrosswiseAfter
					|| operation == AddOperation.OutsideCrosswiseBefore)
					return Adapt(mainCell.Member.Component);
				return null;
			}

			if (area == Areas.Body)
			{
				if (addColumnGroupOrColumn)
				{
					// Body cell indexes are grid-wide, so the body's start column is subtracted to
					// get the leaf position. Example: body starts at grid column 2 and the cell is
					// at column 4, so the third column-hierarchy leaf (index 2) is the target.
					int bodyStartColumn = context.ViewModel.BodyRange.StartColumn;
					int columnIndex = mainCell.Column.Index - bodyStartColumn;
					if (operation == AddOperation.AdjacentBefore || operation == AddOperation.AdjacentAfter
						|| operation == AddOperation.InsideAdjacentBefore || operation == AddOperation.InsideAdjacentAfter
						|| operation == AddOperation.OutsideAdjacentBefore || operation == AddOperation.OutsideAdjacentAfter
						|| operation == AddOperation.ColoredParent || operation == AddOperation.ColoredChild
						|| operation == AddOperation.ColoredAdjacentBefore || operation == AddOperation.ColoredAdjacentAfter)
						return TreeExtensions.FindLeafs(Adapt(internalDesigner.Component.TablixColumnHierarchy)).ToArray()[columnIndex];
					return null;
				}

				int bodyStartRow = context.ViewModel.BodyRange.StartRow;
				int rowIndex = mainCell.Row.Index - bodyStartRow;
				if (operation == AddOperation.AdjacentBefore || operation == AddOperation.AdjacentAfter
					|| operation == AddOperation.InsideAdjacentBefore || operation == AddOperation.InsideAdjacentAfter
					|| operation == AddOperation.OutsideAdjacentBefore || operation == AddOperation.OutsideAdjacentAfter
					|| operation == AddOperation.ColoredParent || operation == AddOperation.ColoredChild
					|| operation == AddOperation.ColoredAdjacentBefore || operation == AddOperation.ColoredAdjacentAfter)
					return TreeExtensions.FindLeafs(Adapt(internalDesigner.Component.TablixRowHierarchy)).ToArray()[rowIndex];
				return null;
			}

			if (area == Areas.Corner)
			{
				// In the corner, adding a column targets the row hierarchy at the level equal to
				// the cell's first column (before) or last column (after); for example, a corner
				// cell spanning columns 0–1 with CrosswiseAfter looks at level 1. The first node
				// at that level with a nonzero size is taken, and First throws if none exists.
				if (operation == AddOperation.CrosswiseBefore || operation == AddOperation.CrosswiseAfter)
				{
					if (addColumnGroupOrColumn)
					{
						INode rowHierarchy = Adapt(internalDesigner.Component.TablixRowHierarchy);
						int columnLevel = operation == AddOperation.CrosswiseBefore ? mainCell.StartColumnIndex : mainCell.EndColumnIndex;
						return TreeExtensions.FindNodesAtLevel(rowHierarchy, columnLevel, node => Node.HasSize(node)).First();
					}
					INode columnHierarchy = Adapt(internalDesigner.Component.TablixColumnHierarchy);
					int rowLevel = operation == AddOperation.CrosswiseBefore ? mainCell.StartRowIndex : mainCell.EndRowIndex;
					return TreeExtensions.FindNodesAtLevel(columnHierarchy, rowLevel, node => Node.HasSize(node)).First();
				}
				return null;
			}

			return null;
		}

		/// <summary>
		/// One main member is built before the tree edit, and TreeOperations receives a factory for
		/// static satellite members. The corner level is then computed from the main member's
		/// depth, and the tablix grows by one cell size.
		/// </summary>
		private static void AddOutsideCrosswise(TablixOperationContext context, INode target, Func<Length, TablixMember> generateMainMember, Func<ReportItem> createReportItem, Length size, Action<TablixMember> processCorner, Action<Length> processWholeTablix)
		{
			TablixMember mainMember = generateMainMember(size);
			ProcessHierarchy(context, target, n =>
			{
				TreeOperations.AddOutsideCrosswise(n, new NodeImpl(mainMember), () => new NodeImpl(StaticMember(size, createReportItem)));
			});
			processCorner(mainMember);
			processWholeTablix(size);
		}

		/// <summary>
		/// pivot is overwritten by each satellite the factory creates, so it ends up as the last
		/// one created; AddLevelToCorner uses that member's depth.
		/// </summary>
		private static void AddInsideCrosswise(TablixOperationContext context, INode target, Func<ReportItem> createReportItem, Length size, bool before, Action<TablixMember> processCorner, Action<Length> processWholeTablix)
		{
			TablixMember pivot = null;
			Func<TablixMember> generateSatelliteMember = () => pivot = StaticMember(size, createReportItem);
			Func<INode> createSatelliteNode = () => new NodeImpl(generateSatelliteMember());
			ProcessHierarchy(context, target, n =>
			{
				TreeOperations.AddInsideCrosswise(n, createSatelliteNode, before);
			});
			processCorner(pivot);
			processWholeTablix(size);
		}

		/// <summary>
		/// Same flow as AddOutsideCrosswise, but the new member is inserted as a child level of the
		/// target.
		/// </summary>
		private static void AddChildCrosswise(TablixOperationContext context, INode target, Func<Length, TablixMember> generateMainMember, Func<ReportItem> createReportItem, Length size, Action<TablixMember> processCorner, Action<Length> processWholeTablix)
		{
			TablixMember mainMember = generateMainMember(size);
			ProcessHierarchy(context, target, n =>
			{
				TreeOperations.AddChildCrosswise(n, new NodeImpl(mainMember), () => new NodeImpl(StaticMember(size, createReportItem)));
			});
			processCorner(mainMember);
			processWholeTablix(size);
		}

		/// <summary>
		/// Main and satellite nodes are sized from the node TreeOperations passes in, so a new
		/// header matches its neighbour. pivot keeps the last main member, which is where
		/// processBody inserts the body column or row. The component grows by the default cell size
		/// passed in, not by the header size.
		/// </summary>
		private static void AddAdjacent(TablixOperationContext context, INode target, Func<Length, TablixMember> generateMainMember, Func<ReportItem> createReportItem, Length size, bool before, Action<TablixMember, Length> processBody, Action<Length> processWholeTablix)
		{
			TablixMember pivot = null;
			Func<INode, INode> createMainNode = n => new NodeImpl(pivot = generateMainMember(n.Size));
			Func<INode, INode> createSatelliteNode = n => new NodeImpl(StaticMember(n.Size, createReportItem));
			ProcessHierarchy(context, target, node =>
			{
				TreeOperations.AddAdjacent(node, createMainNode, createSatelliteNode, before);
			});
			processBody(pivot, size);
			processWholeTablix(size);
		}

		private static void AddRowToCorner(TablixOperationContext context, TablixMember pivot, bool before)
		{
			AddLevelToCorner(context, pivot, before, false);
		}

		private static void AddColumnToCorner(TablixOperationContext context, TablixMember pivot, bool before)
		{
			AddLevelToCorner(context, pivot, before, true);
		}

		/// <summary>
		/// Keeps the corner grid in shape when a hierarchy level is added, using the body range
		/// from before the edit. With no corner rows, a corner is created only when the axis being
		/// extended had no header area yet. Otherwise, in every corner row or column the cell whose
		/// span crosses the new level is widened; if none crosses it, a new cell with the
		/// neighbour's span is created. A cell with no contents fills every other slot.
		/// </summary>
		private static void AddLevelToCorner(TablixOperationContext context, TablixMember pivot, bool before, bool isColumn)
		{
			int level = Node.Level(Adapt(pivot));
			Func<ReportItem> createReportItem = context.ViewModel.Designer.DefaultReportItem;
			CellRange bodyRange = context.ViewModel.BodyRange;
			TxDesigner internalDesigner = context.ViewModel.Designer.InternalDesigner;
			TxCornerDesigner corner = internalDesigner.Corner;

			if (corner.CornerRows.Count == 0)
			{
				// Example: adding the first row-header column (StartColumn 0) while the column
				// hierarchy takes two grid rows (StartRow 2) creates two corner rows, each with
				// one 1×1 cell.
				if (isColumn && bodyRange.StartColumn == 0 || !isColumn && bodyRange.StartRow == 0)
				{
					if (isColumn)
					{
						FunctionalExtensions.ForEach(Enumerable.Range(0, bodyRange.StartRow), _ =>
						{
							TxCornerRowDesigner row = new TxCornerRowDesigner(new TablixCornerRow());
							row.CornerCells.Add(new TxCornerCellDesigner(CornerCell(createReportItem, 1, 1)));
							corner.CornerRows.Insert(0, row);
						});
					}
					else if (bodyRange.StartColumn > 0)
					{
						TxCornerRowDesigner row = new TxCornerRowDesigner(new TablixCornerRow());
						CollectionExtensions.AddRange(row.CornerCells, Enumerable.Range(0, bodyRange.StartColumn).Select(_ => new TxCornerCellDesigner(CornerCell(createReportItem, 1, 1))));
						corner.CornerRows.Insert(0, row);
					}
				}
			}
			else if (isColumn)
			{
				// The level is clamped to the existing header column count, so it is a valid
				// insertion index.
				level = Math.Min(level, bodyRange.StartColumn);
				TablixCornerCell[] newCells = new TablixCornerCell[bodyRange.StartRow];
				int rowIndex = 0;
				while (rowIndex < bodyRange.StartRow)
				{
					TxCornerRowDesigner cornerRow = corner.CornerRows[rowIndex];
					TxCornerCellDesigner cell = null;
					int cellIndex = 0;
					// Searches leftward from the slot next to the insertion point for the nearest
					// cell that has contents. Example: StartColumn 2, level 1, after: the search
					// starts at min(1, max(0, 0)) = 0. If that cell spans 2 columns, 0 < 1 and 0 +
					// 2 > 1, so its ColSpan grows to 3 and a cell with no contents is inserted at
					// 1. If it spans 1 column, a new 1-wide cell is made instead.
					for (int i = Math.Min(bodyRange.StartColumn - 1, Math.Max(0, before ? level : level - 1)); i >= 0; i--)
					{
						cell = cornerRow.CornerCells[i];
						cellIndex = i;
						if (cell.CellContents != null)
							break;
					}

					if (cell != null && cell.CellContents != null)
					{
						if (cellIndex < level && cellIndex + cell.CellContents.ColSpan > level)
							cell.CellContents.ColSpan++;
						else
							newCells[rowIndex] = CornerCell(createReportItem, 1, cell.CellContents.RowSpan);
						// rowIndex advances by the found cell's row span, so rows covered by that
						// span are skipped and get a cell with no contents in the insert loop.
						rowIndex += cell.CellContents.RowSpan;
					}
					else
					{
						rowIndex++;
					}
				}

				for (int i = 0; i < bodyRange.StartRow; i++)
					corner.CornerRows[i].CornerCells.Insert(level, new TxCornerCellDesigner(newCells[i] ?? CornerCell(createReportItem, 0, 0)));
			}
			else
			{
				level = Math.Min(level, bodyRange.StartRow);
				TablixCornerCell[] newCells = new TablixCornerCell[bodyRange.StartColumn];
				int columnIndex = 0;
				while (columnIndex < bodyRange.StartColumn)
				{
					TxCornerCellDesigner cell = null;
					int cellRowIndex = 0;
					// Same search for the row axis: upward from the row next to the insertion
					// point within each corner column, widening RowSpan when the found cell
					// crosses the new level.
					for (int i = Math.Min(bodyRange.StartRow - 1, Math.Max(0, before ? level : level - 1)); i >= 0; i--)
					{
						cell = corner.CornerRows[i].CornerCells[columnIndex];
						cellRowIndex = i;
						if (cell.CellContents != null)
							break;
					}

					if (cell != null && cell.CellContents != null)
					{
						if (cellRowIndex < level && cellRowIndex + cell.CellContents.RowSpan > level)
							cell.CellContents.RowSpan++;
						else
							newCells[columnIndex] = CornerCell(createReportItem, cell.CellContents.ColSpan, 1);
						// Advances by the found cell's column span; columns inside it get a cell
						// with no contents in the new row.
						columnIndex += cell.CellContents.ColSpan;
					}
					else
					{
						columnIndex++;
					}
				}

				TxCornerRowDesigner newRow = new TxCornerRowDesigner(new TablixCornerRow());
				CollectionExtensions.AddRange(newRow.CornerCells, newCells.Select(c => new TxCornerCellDesigner(c ?? CornerCell(createReportItem, 0, 0))));
				corner.CornerRows.Insert(level, newRow);
			}

			// Pads every corner row up to the body's start column with cells that have no
			// contents, so all rows have equal length.
			FunctionalExtensions.ForEach<TxCornerRowDesigner>(corner.CornerRows, currentRow =>
			{
				currentRow.CornerCells.AddRange(Enumerable.Range(0, Math.Max(0, bodyRange.StartColumn - currentRow.CornerCells.Count)).Select(_ => CornerCell(createReportItem, 0, 0)));
			});
		}

		/// <summary>
		/// The column is inserted at the pivot's leaf position among all hierarchy leaves. In a row
		/// where that slot has no contents (it lies inside a span from the left), a cell with no
		/// contents is inserted and the nearest spanning cell to the left grows by one. Example: [A
		/// span 2, (no contents), B] with index 1 gives [A span 3, (no contents), (no contents),
		/// B]. Otherwise a new 1-wide cell is inserted.
		/// </summary>
		private static void AddColumnToBody(TablixOperationContext context, Length width, TablixMember pivot)
		{
			Func<ReportItem> createReportItem = context.ViewModel.Designer.DefaultReportItem;
			TxDesigner internalDesigner = context.ViewModel.Designer.InternalDesigner;
			int index = CalculateIndexForBody(pivot);
			internalDesigner.Body.BodyColumns.Insert(index, new TxBodyColumnDesigner(new TablixColumn { Width = width }));
			foreach (TxBodyRowDesigner row in internalDesigner.Body.BodyRows)
			{
				if (index < row.Cells.Count && row.Cells[index].CellContents == null)
				{
					row.Cells.Insert(index, new TxBodyCellDesigner(BodyCell(createReportItem, 0)));
					for (int i = index - 1; i >= 0; i--)
					{
						if (row.Cells[i].CellContents != null)
						{
							row.Cells[i].CellContents.ColSpan++;
							break;
						}
					}
				}
				else
				{
					row.Cells.Insert(index, new TxBodyCellDesigner(BodyCell(createReportItem, 1)));
				}
			}
		}

		/// <summary>
		/// The new row gets one 1-wide cell for each cell in the first body row, so at least one
		/// body row must exist. Spans in other rows are not copied.
		/// </summary>
		private static void AddRowToBody(TablixOperationContext context, Length height, TablixMember pivot)
		{
			Func<ReportItem> createReportItem = context.ViewModel.Designer.DefaultReportItem;
			TxDesigner internalDesigner = context.ViewModel.Designer.InternalDesigner;
			int index = CalculateIndexForBody(pivot);
			IEnumerable<TxBodyCellDesigner> cells = internalDesigner.Body.BodyRows.First().Cells.Select(c => new TxBodyCellDesigner(BodyCell(createReportItem, 1)));
			TxBodyRowDesigner row = new TxBodyRowDesigner(new TablixRow { Height = height });
			CollectionExtensions.AddRange(row.Cells, cells);
			internalDesigner.Body.BodyRows.Insert(index, row);
		}

		/// <summary>
		/// The pivot must have exactly one leaf below it, or Single throws. The result is that
		/// leaf's position among all leaves of the root, which is the body column or row index.
		/// Leaf matching relies on adapter equality, which compares wrapped components.
		/// </summary>
		private static int CalculateIndexForBody(TablixMember pivot)
		{
			INode pivotNode = Adapt(pivot);
			INode leaf = TreeExtensions.FindLeafs(pivotNode).Single();
			return FunctionalExtensions.IndexOf(TreeExtensions.FindLeafs(TreeExtensions.FindRoot(pivotNode)), leaf);
		}

		/// <summary>
		/// ParentGroup, ChildGroup and any other kind not listed throw, so callers must handle
		/// those kinds first.
		/// </summary>
		private static bool IsBeforeOperation(this TablixAddOperation operation)
		{
			switch (operation)
			{
				case TablixAddOperation.AdjacentGroupBefore:
				case TablixAddOperation.InsideAdjacentBefore:
				case TablixAddOperation.OutsideAdjacentBefore:
				case TablixAddOperation.InsideCrosswiseBefore:
				case TablixAddOperation.OutsideCrosswiseBefore:
				case TablixAddOperation.Before:
				case TablixAddOperation.AdjacentBefore:
				case TablixAddOperation.CrosswiseBefore:
					return true;
				case TablixAddOperation.AdjacentGroupAfter:
				case TablixAddOperation.InsideAdjacentAfter:
				case TablixAddOperation.OutsideAdjacentAfter:
				case TablixAddOperation.InsideCrosswiseAfter:
				case TablixAddOperation.After:
				case TablixAddOperation.AdjacentAfter:
				case TablixAddOperation.CrosswiseAfter:
					return false;
				default:
					throw new InvalidOperationException("Operation is not of before/after type.");
			}
		}

		/// <summary>
		/// Does nothing when nothing is selected on the given axis; otherwise flags the descriptor
		/// at the smallest selected index.
		/// </summary>
		private static void KeepSelectedTxMember(TablixOperationContext context, bool isColumnAdding)
		{
			if (isColumnAdding ? !context.SelectedColumns.Any() : !context.SelectedRows.Any())
				return;

			if (isColumnAdding)
			{
				context.ViewModel.ColumnDescriptors[context.SelectedColumns.Min(c => c.Index)].KeepSelected = true;
				return;
			}
			context.ViewModel.RowDescriptors[context.SelectedRows.Min(r => r.Index)].KeepSelected = true;
		}

		/// <summary>
		/// Builds a grouped member named by the caller. The header, when required, gets a fresh
		/// report item and the given size along the hierarchy's depth.
		/// </summary>
		private static TablixMember DynamicMember(Length size, Func<ReportItem> createReportItem, string name, bool headerRequired)
		{
			Grouping grouping = new Grouping { Name = name };
			TablixHeader header;
			if (!headerRequired)
			{
				header = null;
			}
			else
			{
				header = new TablixHeader();
				header.CellContents = new CellContents { ReportItem = createReportItem() };
				header.Size = size;
			}
			return new TablixMember { TablixHeader = header, Grouping = grouping };
		}

		/// <summary>
		/// A zero size yields a bare member without a header, which fits nodes whose Size reads as
		/// zero because they have no header.
		/// </summary>
		private static TablixMember StaticMember(Length size, Func<ReportItem> createReportItem)
		{
			if (size.IsZero)
				return new TablixMember();

			CellContents contents = new CellContents { ReportItem = createReportItem() };
			return new TablixMember { TablixHeader = new TablixHeader { CellContents = contents, Size = size } };
		}

		private static TablixMember StaticMemberWithoutHeader()
		{
			return new TablixMember();
		}

		/// <summary>
		/// A zero span produces a cell with no contents, as used for slots covered by another
		/// cell's span; createReportItem is not called then, so null may be passed.
		/// </summary>
		private static TablixCornerCell CornerCell(Func<ReportItem> createReportItem, int colSpan = 1, int rowSpan = 1)
		{
			if (colSpan == 0 || rowSpan == 0)
				return new TablixCornerCell();

			CellContents contents = new CellContents { ColSpan = colSpan, RowSpan = rowSpan, ReportItem = createReportItem() };
			return new TablixCornerCell { CellContents = contents };
		}

		/// <summary>
		/// Body cells always get RowSpan 1; a zero ColSpan gives a cell with no contents for a slot
		/// covered from the left.
		/// </summary>
		private static TablixCell BodyCell(Func<ReportItem> createReportItem, int colSpan = 1)
		{
			if (colSpan == 0)
				return new TablixCell();

			CellContents contents = new CellContents { ColSpan = colSpan, RowSpan = 1, ReportItem = createReportItem() };
			return new TablixCell { CellContents = contents };
		}

		/// <summary>
		/// Width and height are written together through the "ComponentSize" shadow property,
		/// keeping the other dimension as it currently is.
		/// </summary>
		private static void SetWidth(this TablixDesigner designer, Length width)
		{
			designer.SetShadowProperty("ComponentSize", new DesignSize(width, designer.ComponentHeight));
		}

		private static void SetHeight(this TablixDesigner designer, Length height)
		{
			designer.SetShadowProperty("ComponentSize", new DesignSize(designer.ComponentWidth, height));
		}

		/// <summary>
		/// Before destroying anything, the selection is moved off the components that are about to
		/// go. If nothing would stay selected, the first cell whose item survives is selected, or
		/// the tablix component when no such cell exists. Report items are then destroyed
		/// recursively. Column and row descriptors are taken out of the view model lists before the
		/// host destroys them.
		/// </summary>
		private static void DestroyComponents(this TablixDesigner designer, IEnumerable<IComponent> components)
		{
			List<object> selection = designer.SelectionService.GetSelectedComponents().Cast<object>().ToList()
				.Where(obj => components.All(component => !ReferenceEquals(component, obj)))
				.ToList();
			if (selection.Count == 0)
			{
				TxCell remainingCell = designer.ViewModel.Cells.FirstOrDefault(cell => components.All(component => !ReferenceEquals(component, cell.ReportItem)));
				if (remainingCell == null)
					selection.Add(designer.Component);
				else
					selection.Add(remainingCell.ReportItem);
			}
			designer.SelectionService.SetSelectedComponents(selection, SelectionTypes.Replace);

			foreach (IComponent component in components)
			{
				ReportItem reportItem = component as ReportItem;
				if (reportItem != null)
				{
					Utils.DestroyRecursively(designer.Host, reportItem, null, true);
				}
				else
				{
					if (component is TablixColumnDescriptor)
						designer.ViewModel.ColumnDescriptors.Remove((TablixColumnDescriptor)component);
					else if (component is TablixRowDescriptor)
						designer.ViewModel.RowDescriptors.Remove((TablixRowDescriptor)component);
					designer.Host.DestroyComponent(component);
				}
			}
		}

		/// <summary>
		/// Scales the tablix proportionally in twips. The view model is updated first. Width
		/// scaling touches row-hierarchy header sizes and body column widths; height scaling
		/// touches column-hierarchy headers and body row heights. Example: current width 4in,
		/// required 2in gives ratio 0.5, so a 1in column becomes 0.5in. The final size is then set
		/// exactly to the required value. A ratio of 1 or 0 leaves that axis unchanged.
		/// </summary>
		public static void Fit(this TablixDesigner designer, DesignSize currentSize, DesignSize requiredSize)
		{
			TxDesigner internalDesigner = designer.InternalDesigner;
			designer.ViewModel.Update(false, false);
			float widthRatio = requiredSize.Width.ToTwips() / currentSize.Width.ToTwips();
			float heightRatio = requiredSize.Height.ToTwips() / currentSize.Height.ToTwips();

			if (Math.Abs(widthRatio) > 0f && widthRatio != 1f)
			{
				// ToList takes a snapshot of the flattened members before any header size is
				// changed.
				foreach (TxMemberDesigner member in EnumerableExtensions.Flatten<TxMemberDesigner>(internalDesigner.RowHierarchy.Members, m => m.ChildMembers).Where(m => m.Header != null).ToList())
				{
					Length size = member.Header.Component.Size;
					member.Header.SetSize(Length.FromTwips(size.ToTwips() * widthRatio, size.OriginalUnit));
				}
				foreach (TxBodyColumnDesigner column in internalDesigner.Body.BodyColumns)
				{
					Length columnWidth = column.Component.Width;
					column.SetWidth(Length.FromTwips(columnWidth.ToTwips() * widthRatio, columnWidth.OriginalUnit));
				}
				SetWidth(designer, requiredSize.Width);
			}

			if (Math.Abs(heightRatio) > 0f && heightRatio != 1f)
			{
				foreach (TxMemberDesigner member in EnumerableExtensions.Flatten<TxMemberDesigner>(internalDesigner.ColumnHierarchy.Members, m => m.ChildMembers).Where(m => m.Header != null).ToList())
				{
					Length size = member.Header.Component.Size;
					member.Header.SetSize(Length.FromTwips(size.ToTwips() * heightRatio, size.OriginalUnit));
				}
				foreach (TxBodyRowDesigner row in internalDesigner.Body.BodyRows)
				{
					Length rowHeight = row.Component.Height;
					row.SetHeight(Length.FromTwips(rowHeight.ToTwips() * heightRatio, rowHeight.OriginalUnit));
				}
				SetHeight(designer, requiredSize.Height);
			}
		}

		/// <summary>
		/// Scales from the designer's current size to the given size.
		/// </summary>
		public static void Fit(this TablixDesigner designer, DesignSize size)
		{
			Fit(designer, new DesignSize(designer.ComponentWidth, designer.ComponentHeight), size);
		}

		/// <summary>
		/// Walks down to the leaves; each leaf with a group or a header gets one headerless child.
		/// Leaves that have neither are left as they are.
		/// </summary>
		private static void GenerateEmptyLeafs(IEnumerable<TxMemberDesigner> members, bool isRow)
		{
			foreach (TxMemberDesigner member in members)
			{
				if (member.ChildMembers.Any())
					GenerateEmptyLeafs(member.ChildMembers, isRow);
				else if (member.Group != null || member.Header != null)
					member.ChildMembers.Add(new TxMemberDesigner(StaticMemberWithoutHeader(), isRow));
			}
		}

		/// <summary>
		/// Matches the node's root against both hierarchies by reference and returns null when
		/// neither matches.
		/// </summary>
		private static TxHierarchyDesigner DetermineHierarchy(TablixOperationContext context, INode node)
		{
			TxDesigner internalDesigner = context.ViewModel.Designer.InternalDesigner;
			INode root = TreeExtensions.FindRoot(node);
			if (ReferenceEquals(internalDesigner.ColumnHierarchy.Component, root.Item))
				return internalDesigner.ColumnHierarchy;
			if (ReferenceEquals(internalDesigner.RowHierarchy.Component, root.Item))
				return internalDesigner.RowHierarchy;
			return null;
		}

		private static void ProcessHierarchy(TablixOperationContext context, INode target, Action<INode> action)
		{
			ProcessHierarchy(context, new[] { target }, nodes =>
			{
				action(nodes.First());
			});
		}

		private static T ProcessHierarchy<T>(TablixOperationContext context, INode target, Func<INode, T> action)
		{
			return ProcessHierarchy<T>(context, new[] { target }, nodes => action(nodes.First()));
		}

		private static void ProcessHierarchy(TablixOperationContext context, IEnumerable<INode> nodes, Action<IEnumerable<INode>> action)
		{
			ProcessHierarchy<int>(context, nodes, n =>
			{
				action(n);
				return 0;
			});
		}

		/// <summary>
		/// The core edit cycle. BuildTree mirrors the designer hierarchy as NodeImpl nodes and
		/// swaps each given node for its mirror, so the action works only on the writable tree. The
		/// designer member collections are then cleared and refilled from the edited tree. Clearing
		/// must come before filling, or members would be added twice. The action's result is
		/// returned after the rebuild.
		/// </summary>
		private static T ProcessHierarchy<T>(TablixOperationContext context, IEnumerable<INode> nodes, Func<IEnumerable<INode>, T> action)
		{
			List<INode> nodeList = nodes.ToList();
			TxHierarchyDesigner hierarchy = DetermineHierarchy(context, nodeList.First());
			INode root = NodeImpl.BuildTree(hierarchy, nodeList);
			T result = action(nodeList);
			ClearHierarchy(hierarchy.Members);
			FillHierarchy(hierarchy.Members, root.Children);
			return result;
		}

		/// <summary>
		/// Child lists of the model members are cleared before they are added, and the nesting is
		/// then rebuilt from the node tree. The loop indexes members and nodeArray together, so
		/// members must hold only these entries, as they do after ClearHierarchy.
		/// </summary>
		private static void FillHierarchy(TxMemberCollection members, IEnumerable<INode> nodes)
		{
			INode[] nodeArray = nodes.ToArray();
			TablixMember[] memberComponents = nodeArray.Select(n => (TablixMember)n.Item).ToArray();
			foreach (TablixMember memberComponent in memberComponents)
				memberComponent.TablixMembers.Clear();

			members.AddRange(memberComponents);
			for (int i = 0; i < members.Count; i++)
			{
				INode[] children = nodeArray[i].Children.ToArray();
				if (children.Length != 0)
					FillHierarchy(members[i].ChildMembers, children);
			}
		}

		/// <summary>
		/// Clears depth-first, so nested member collections are emptied before their parent
		/// collection.
		/// </summary>
		private static void ClearHierarchy(TxMemberCollection members)
		{
			foreach (TxMemberDesigner member in members)
			{
				if (member.ChildMembers.Count > 0)
					ClearHierarchy(member.ChildMembers);
			}
			members.Clear();
		}

		/// <summary>
		/// Acts only if a removed component is the item of a corner cell that is not empty. Only
		/// merges show a confirmation; for removals AskConfirmation returns true and nothing is
		/// thrown. Declining throws ActionNotConfirmedException.
		/// </summary>
		private static void RemovedComponentsCheck(TablixDesigner designer, IEnumerable<IComponent> removedComponents, bool isMerge)
		{
			if (!removedComponents.Any(rc => designer.ViewModel.Cells.Any(c => c.Area == Areas.Corner && ReferenceEquals(c.ReportItem, rc) && !IsEmpty(c.ReportItem))))
				return;

			if (AskConfirmation((System.Windows.Forms.Design.IUIService)designer.Host.GetService(typeof(System.Windows.Forms.Design.IUIService)), isMerge))
				return;

			throw new ActionNotConfirmedException();
		}

		/// <summary>
		/// Only a TextBox whose value equals ExpressionInfo.EmptyString and whose action has no
		/// link targets counts as empty; any other report item type is not empty.
		/// </summary>
		private static bool IsEmpty(ReportItem ri)
		{
			return ri is TextBox && IsEmpty(ri.Action) && ((TextBox)ri).Value == ExpressionInfo.EmptyString;
		}

		private static bool IsEmpty(GrapeCity.QuaveRen.PageReportModel.Action a)
		{
			return a.BookmarkLink == ExpressionInfo.EmptyString
				&& a.Hyperlink == ExpressionInfo.EmptyString
				&& a.Drillthrough.ReportName == ExpressionInfo.EmptyString;
		}

		private static bool AskConfirmation(System.Windows.Forms.Design.IUIService uiService, bool isMerge)
		{
			if (!isMerge)
				return true;

			return uiService.ShowMessage(TablixResources.MergeAskConfirmationMessage, TablixResources.MergeAskConfirmationCaption, System.Windows.Forms.MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.OK;
		}

		public static void DistributeColumnsEvenly(TablixOperationContext context)
		{
			context.ViewModel.DistributeColumnsEvenly();
		}

		public static void DistributeRowsEvenly(TablixOperationContext context)
		{
			context.ViewModel.DistributeRowsEvenly();
		}

		public static bool CanDistributeColumns(TablixOperationContext context)
		{
			return context.SelectedColumns.Count > 1;
		}

		public static bool CanDistributeRows(TablixOperationContext context)
		{
			return context.SelectedRows.Count > 1;
		}

		/// <summary>
		/// A merge needs at least two selected cells in one area, and together they must fill their
		/// bounding rectangle. Area-specific rules follow; the corner has none of its own.
		/// </summary>
		public static bool CanMerge(TablixOperationContext context)
		{
			if (context.SelectedCells.Count < 2)
				return false;
			if (context.SelectedCells.Skip(1).Any(cell => cell.Area != context.SelectedCells[0].Area))
				return false;

			CellRange cellRange = GetCellRange(context);
			if (!CheckShape(cellRange))
				return false;

			switch (context.SelectedCells[0].Area)
			{
				case Areas.Body:
					return CanMergeInBody(context, cellRange);
				case Areas.ColumnHierarchy:
					return CanMergeInHierarchy(cellRange, Areas.ColumnHierarchy);
				case Areas.RowHierarchy:
					return CanMergeInHierarchy(cellRange, Areas.RowHierarchy);
				case Areas.Corner:
					return CanMergeInCorner();
				default:
					return false;
			}
		}

		private static bool CanMergeInCorner()
		{
			return true;
		}

		/// <summary>
		/// In the column hierarchy, cells in one grid row are side by side at the same depth and
		/// are checked as a crosswise merge; cells in one grid column stack across levels and are
		/// checked as an adjacent merge. The row hierarchy swaps the two tests. Anything else
		/// cannot be merged.
		/// </summary>
		private static bool CanMergeInHierarchy(CellRange cellRange, Areas area)
		{
			if (area == Areas.ColumnHierarchy)
			{
				if (cellRange.Cells.All(cell => cell.Row.Index == cellRange.Cells[0].Row.Index))
					return CanCrosswiseMerge(cellRange.Cells.OrderBy(cell => cell.Column.Index).Select(cell => cell.Member.Component).ToList());
				if (cellRange.Cells.All(cell => cell.Column.Index == cellRange.Cells[0].Column.Index))
					return CanAdjacentMerge(cellRange.Cells.OrderBy(cell => cell.Row.Index).Select(cell => cell.Member.Component).ToList());
				return false;
			}

			if (cellRange.Cells.All(cell => cell.Column.Index == cellRange.Cells[0].Column.Index))
				return CanCrosswiseMerge(cellRange.Cells.OrderBy(cell => cell.Row.Index).Select(cell => cell.Member.Component).ToList());
			if (cellRange.Cells.All(cell => cell.Row.Index == cellRange.Cells[0].Row.Index))
				return CanAdjacentMerge(cellRange.Cells.OrderBy(cell => cell.Column.Index).Select(cell => cell.Member.Component).ToList());
			return false;
		}

		/// <summary>
		/// All members must share one parent, and at most one of them may be a grouped member with
		/// a header.
		/// </summary>
		private static bool CanCrosswiseMerge(IList<TablixMember> nodes)
		{
			if (nodes.Any(node => !ReferenceEquals(node.Parent, nodes[0].Parent)))
				return false;
			if (nodes.Count(node => node.Grouping != null && node.TablixHeader != null) > 1)
				return false;
			return true;
		}

		/// <summary>
		/// Refused when a grouped header member's parent is also selected, when any member but the
		/// last has more than one child, or when a member after the first has a grouped parent
		/// without a header. Parent is cast to TablixMember for every member but the first.
		/// </summary>
		private static bool CanAdjacentMerge(IList<TablixMember> nodes)
		{
			if (nodes.Count(node => node.Grouping != null && nodes.Contains(node.Parent as TablixMember) && node.TablixHeader != null) > 0)
				return false;
			if (nodes.Take(nodes.Count - 1).Any(node => node.TablixMembers.Count > 1))
				return false;
			if (nodes.Skip(1).Any(node => ((TablixMember)node.Parent).Grouping != null && ((TablixMember)node.Parent).TablixHeader == null))
				return false;
			return true;
		}

		/// <summary>
		/// Body merges stay within one row. With column groups, exactly one group may sit at the
		/// deepest level and the range must fall inside it. Example: deepest group covering columns
		/// 3–5 allows 3–4 but not 2–4.
		/// </summary>
		private static bool CanMergeInBody(TablixOperationContext context, CellRange cellRange)
		{
			if (cellRange.StartRow != cellRange.EndRow)
				return false;
			if (context.ColumnGroups.Count == 0)
				return true;

			int maxGroupLevel = context.ColumnGroups.Max(group => group.Level);
			List<TxGroup> deepestGroups = context.ColumnGroups.Where(group => group.Level == maxGroupLevel).ToList();
			if (deepestGroups.Count > 1)
				return false;

			return cellRange.StartColumn >= deepestGroups[0].Start && cellRange.EndColumn <= deepestGroups[0].End;
		}

		/// <summary>
		/// Marks each grid slot covered by a cell's spans and requires every slot of the bounding
		/// range to be covered. Example: cells at columns 0 and 2 of one row leave column 1
		/// uncovered, so the result is false.
		/// </summary>
		private static bool CheckShape(CellRange cellRange)
		{
			int startColumn = cellRange.StartColumn;
			int startRow = cellRange.StartRow;
			int columnCount = cellRange.EndColumn - cellRange.StartColumn;
			bool[,] covered = new bool[cellRange.EndRow - cellRange.StartRow + 1, columnCount + 1];
			foreach (TxCell cell in cellRange.Cells)
			{
				int column = cell.Column.Index - startColumn;
				int row = cell.Row.Index - startRow;
				for (int r = 0; r < cell.RowSpan; r++)
				{
					for (int c = 0; c < cell.ColSpan; c++)
						covered[row + r, column + c] = true;
				}
			}

			foreach (bool isCovered in covered)
			{
				if (!isCovered)
					return false;
			}
			return true;
		}

		/// <summary>
		/// The area-specific merge changes the layout first and returns the components it replaced.
		/// If the user declines confirmation, those components are still destroyed and the view
		/// refreshed before the exception is passed on. On success, grids are resized back to their
		/// initial size, the components are destroyed, and the merged item, or else the tablix, is
		/// selected.
		/// </summary>
		public static void Merge(TablixOperationContext context)
		{
			TablixDesigner designer = context.ViewModel.Designer;
			CellRange cellRange = GetCellRange(context);
			List<IComponent> removedComponents = new List<IComponent>();
			Length initialWidth = designer.ComponentWidth;
			Length initialHeight = designer.ComponentHeight;
			Areas area = cellRange.Cells.First().Area;
			ReportItem selectedItem = null;
			switch (area)
			{
				case Areas.Body:
					removedComponents.AddRange(BodyMerge(context, cellRange, out selectedItem));
					break;
				case Areas.Corner:
					removedComponents.AddRange(CornerMerge(context, cellRange, out selectedItem));
					break;
				case Areas.ColumnHierarchy:
					removedComponents.AddRange(HierarchyMerge(context, cellRange, Areas.ColumnHierarchy));
					break;
				case Areas.RowHierarchy:
					removedComponents.AddRange(HierarchyMerge(context, cellRange, Areas.RowHierarchy));
					break;
			}

			try
			{
				RemovedComponentsCheck(designer, removedComponents, true);
			}
			catch (ActionNotConfirmedException)
			{
				DestroyComponents(designer, removedComponents);
				designer.ViewModel.Update(false, false);
				throw;
			}

			if (context.ViewModel.IsParentGrid)
				Fit(designer, new DesignSize(initialWidth, initialHeight));

			DestroyComponents(designer, removedComponents);
			if (selectedItem == null)
				selectedItem = designer.ReportItem;
			designer.SelectionService.SetSelectedComponents(new[] { selectedItem }, SelectionTypes.Replace);
		}

		/// <summary>
		/// The new contents reuse the top-left item and span the whole range. Each cell in the
		/// range is given either the spanning contents (top-left) or none. It is then replaced at
		/// the same index by a fresh designer that wraps the same component.
		/// </summary>
		private static IEnumerable<IComponent> CornerMerge(TablixOperationContext context, CellRange cellRange, out ReportItem selectedItem)
		{
			TxDesigner internalDesigner = context.ViewModel.Designer.InternalDesigner;
			CellContents contents = cellRange.Cells.First().CornerCell.CellContents.Component;
			contents = new CellContents
			{
				ReportItem = contents.ReportItem,
				RowSpan = cellRange.EndRow - cellRange.StartRow + 1,
				ColSpan = cellRange.EndColumn - cellRange.StartColumn + 1
			};
			selectedItem = contents.ReportItem;

			List<IComponent> removedComponents = new List<IComponent>();
			for (int rowIndex = cellRange.StartRow; rowIndex <= cellRange.EndRow; rowIndex++)
			{
				TxCornerRowDesigner row = internalDesigner.Corner.CornerRows[rowIndex];
				for (int columnIndex = cellRange.StartColumn; columnIndex <= cellRange.EndColumn; columnIndex++)
				{
					TxCornerCellDesigner cell = row.CornerCells[columnIndex];
					if (cell.CellContents != null && contents != cell.CellContents.Component)
						removedComponents.Add(cell.CellContents.Component.ReportItem);

					bool isFirst = rowIndex == cellRange.StartRow && columnIndex == cellRange.StartColumn;
					if (!isFirst || cell.CellContents == null || cell.CellContents.Component != contents)
					{
						cell.SetCellContents(isFirst ? contents : null);
						row.CornerCells.Remove(cell);
						row.CornerCells.Insert(columnIndex, new TxCornerCellDesigner(cell.Component));
					}
				}
			}
			return removedComponents;
		}

		/// <summary>
		/// Works on one body row, with grid indexes made body-relative. Example: body starting at
		/// column 2 and range 3–5 gives body columns 1–3, and the first cell gets ColSpan 3.
		/// RowSpan is kept from the first cell.
		/// </summary>
		private static IEnumerable<IComponent> BodyMerge(TablixOperationContext context, CellRange cellRange, out ReportItem selectedItem)
		{
			TxDesigner internalDesigner = context.ViewModel.Designer.InternalDesigner;
			CellRange bodyRange = context.ViewModel.BodyRange;
			CellContents contents = cellRange.Cells.First().BodyCell.CellContents.Component;
			contents = new CellContents
			{
				ReportItem = contents.ReportItem,
				RowSpan = contents.RowSpan,
				ColSpan = cellRange.EndColumn - cellRange.StartColumn + 1
			};
			selectedItem = contents.ReportItem;

			List<IComponent> removedComponents = new List<IComponent>();
			TxBodyRowDesigner row = internalDesigner.Body.BodyRows[cellRange.StartRow - bodyRange.StartRow];
			int startColumn = cellRange.StartColumn - bodyRange.StartColumn;
			int endColumn = cellRange.EndColumn - bodyRange.StartColumn;
			for (int columnIndex = startColumn; columnIndex <= endColumn; columnIndex++)
			{
				TxBodyCellDesigner cell = row.Cells[columnIndex];
				if (cell.CellContents != null && contents != cell.CellContents.Component)
					removedComponents.Add(cell.CellContents.Component.ReportItem);

				bool isFirst = columnIndex == startColumn;
				if (!isFirst || cell.CellContents == null || cell.CellContents.Component != contents)
				{
					cell.ComponentCellContentsProperty.SetValue(cell.Component, isFirst ? contents : null);
					row.Cells.Remove(cell);
					row.Cells.Insert(columnIndex, new TxBodyCellDesigner(cell.Component));
				}
			}
			return removedComponents;
		}

		/// <summary>
		/// A column-hierarchy selection that spans several grid rows is merged across levels
		/// (adjacent), and one within a single row is merged crosswise; the row hierarchy uses
		/// columns for the same test.
		/// </summary>
		private static IEnumerable<IComponent> HierarchyMerge(TablixOperationContext context, CellRange cellRange, Areas area)
		{
			if (area == Areas.ColumnHierarchy)
			{
				if (!cellRange.Cells.All(cell => cell.Row.Index == cellRange.Cells[0].Row.Index))
					return AdjacentHierarchyMerge(context, cellRange, area);
				return CrosswiseHierarchyMerge(context, cellRange);
			}

			if (!cellRange.Cells.All(cell => cell.Column.Index == cellRange.Cells[0].Column.Index))
				return AdjacentHierarchyMerge(context, cellRange, area);
			return CrosswiseHierarchyMerge(context, cellRange);
		}

		/// <summary>
		/// MergeCrosswise returns the nodes it dropped, and their header items are returned for
		/// destruction. The factory supplies headerless members when the tree needs filler.
		/// </summary>
		private static IEnumerable<IComponent> CrosswiseHierarchyMerge(TablixOperationContext context, CellRange cellRange)
		{
			INode[] nodes = cellRange.Cells.Select(cell => Adapt(cell.Member.Component)).ToArray();
			return ProcessHierarchy<IEnumerable<INode>>(context, nodes, n => TreeOperations.MergeCrosswise(n, () => new NodeImpl(StaticMemberWithoutHeader())))
				.Select(node => ((TablixMember)node.Item).TablixHeader.CellContents.ReportItem);
		}

		/// <summary>
		/// The grouped (colored) node is moved to the front so the merge keeps its group; a colored
		/// node whose parent is also selected is rejected. RemoveLevels first drops whole header
		/// levels used only by merged nodes. MergeAdjacent runs only if more than one node is left,
		/// with a zero length from the culture service.
		/// </summary>
		private static IEnumerable<IComponent> AdjacentHierarchyMerge(TablixOperationContext context, CellRange cellRange, Areas area)
		{
			List<IComponent> removedComponents = new List<IComponent>();
			List<INode> nodes = cellRange.Cells.Select(cell => Adapt(cell.Member.Component)).ToList();
			INode coloredNode = nodes.FirstOrDefault(node => node.Color != null);
			if (coloredNode != null && nodes.Contains(coloredNode.Parent))
				throw new InvalidOperationException("Invalid cells for merge!");

			if (coloredNode != null && !object.Equals(nodes[0], coloredNode))
			{
				nodes.Remove(coloredNode);
				nodes.Insert(0, coloredNode);
			}

			RemoveLevels(context, nodes, area, removedComponents);
			if (nodes.Count > 1)
			{
				IEnumerable<INode> mergedNodes = ProcessHierarchy<IEnumerable<INode>>(context, nodes, n => TreeOperations.MergeAdjacent(n, context.ViewModel.Designer.DesignerCultureService.ZeroLength));
				removedComponents.AddRange(mergedNodes.Select(node => ((TablixMember)node.Item).TablixHeader.CellContents.ReportItem));
			}
			return removedComponents;
		}

		/// <summary>
		/// Computes each merging node's band [level start, level start + size] across the
		/// hierarchy. A node other than the top node whose band holds exactly one sized node owns
		/// that level alone, so the whole header row (column hierarchy) or column (row hierarchy)
		/// is removed. Nodes are handled deepest first, the level is passed as the grid index, and
		/// the component shrinks by each removed size.
		/// </summary>
		private static void RemoveLevels(TablixOperationContext context, List<INode> mergingNodes, Areas area, List<IComponent> cellsToRemove)
		{
			TxDesigner internalDesigner = context.ViewModel.Designer.InternalDesigner;
			INode topNode = mergingNodes[0];
			int topLevel = Node.Level(topNode);
			INode root = Adapt(area == Areas.ColumnHierarchy ? internalDesigner.Component.TablixColumnHierarchy : internalDesigner.Component.TablixRowHierarchy);
			Length[] levelsBounds = TreeExtensions.LevelsBounds(root).ToArray();

			Dictionary<INode, Length[]> nodesBounds = new Dictionary<INode, Length[]>();
			foreach (INode node in mergingNodes)
			{
				int level = Node.Level(node);
				if (level < topLevel)
				{
					topNode = node;
					topLevel = level;
				}
				Length levelStart = levelsBounds[level];
				nodesBounds.Add(node, new[] { levelStart, levelStart + node.Size });
			}

			Dictionary<INode, bool> coversSingleNode = new Dictionary<INode, bool>();
			foreach (INode node in mergingNodes)
			{
				INode[] sizedNodes = TreeExtensions.FindNodesInBounds(root, nodesBounds[node][0], nodesBounds[node][1]).Where(n => Node.HasSize(n)).ToArray();
				coversSingleNode.Add(node, sizedNodes.Length == 1);
			}

			List<INode> removedNodes = new List<INode>();
			TablixDesigner designer = context.ViewModel.Designer;
			Length width = designer.ComponentWidth;
			Length height = designer.ComponentHeight;
			// Deepest levels go first, so removing a level does not move the grid index of a
			// shallower level still waiting.
			foreach (INode node in mergingNodes.OrderByDescending(n => Node.Level(n)).ToArray())
			{
				int removingLevel = -1;
				INode removingNode = null;
				if (!node.Equals(topNode) && coversSingleNode[node])
				{
					int nodeLevel = Node.Level(node);
					if (nodeLevel > removingLevel)
					{
						removingLevel = nodeLevel;
						removingNode = node;
					}
				}

				if (removingNode != null)
				{
					removedNodes.Add(removingNode);
					cellsToRemove.AddRange(area == Areas.ColumnHierarchy
						? RemoveRow(context, removingLevel, size => height -= size)
						: RemoveColumn(context, removingLevel, size => width -= size));
				}
			}

			removedNodes.ForEach(rn => mergingNodes.Remove(rn));
			SetWidth(designer, width);
			SetHeight(designer, height);
		}

		/// <summary>
		/// Bounding box of the selection including spans. Example: a cell at column 1 spanning 2
		/// and a cell at column 4 give StartColumn 1, EndColumn 4.
		/// </summary>
		private static CellRange GetCellRange(TablixOperationContext context)
		{
			int startColumn = int.MaxValue;
			int startRow = int.MaxValue;
			int endColumn = int.MinValue;
			int endRow = int.MinValue;
			foreach (TxCell cell in context.SelectedCells)
			{
				startColumn = cell.Column.Index < startColumn ? cell.Column.Index : startColumn;
				endColumn = cell.Column.Index + cell.ColSpan - 1 > endColumn ? cell.Column.Index + cell.ColSpan - 1 : endColumn;
				startRow = cell.Row.Index < startRow ? cell.Row.Index : startRow;
				endRow = cell.Row.Index + cell.RowSpan - 1 > endRow ? cell.Row.Index + cell.RowSpan - 1 : endRow;
			}
			return new CellRange(startColumn, endColumn, startRow, endRow) { Cells = context.SelectedCells.ToList() };
		}

		/// <summary>
		/// A new adapter is made on each call; adapters compare equal when they wrap the same
		/// component, so repeated adapts can be matched.
		/// </summary>
		public static INode Adapt(this TablixMember member)
		{
			return new RomNodeAdapter(member);
		}

		public static INode Adapt(this TablixHierarchy member)
		{
			return new RomNodeAdapter(member);
		}

		/// <summary>
		/// At least one body column must survive. Example: 3 body columns with selected cells
		/// covering all 3 gives false. Header columns (indexes below the body start) are not
		/// counted.
		/// </summary>
		public static bool CanRemoveColumns(TablixOperationContext context)
		{
			TxDesigner internalDesigner = context.ViewModel.Designer.InternalDesigner;
			int bodyStartCol = context.ViewModel.BodyRange.StartColumn;
			int removingBodyColumns = GetColumnsForRemove(context).Count(x => x >= bodyStartCol);
			int bodyColumns = internalDesigner.Body.BodyColumns.Count;
			return (context.SelectedCells.Count > 0 || context.SelectedEmptyCells.Count > 0) && removingBodyColumns < bodyColumns;
		}

		/// <summary>
		/// Columns come in descending order, so removing one does not move the indexes still
		/// pending. Each removal reduces width through the callback, and the accumulated width is
		/// set after the components are destroyed.
		/// </summary>
		public static void RemoveColumns(TablixOperationContext context)
		{
			TablixDesigner designer = context.ViewModel.Designer;
			Length initialWidth = designer.ComponentWidth;
			Length initialHeight = designer.ComponentHeight;
			Length width = designer.ComponentWidth;
			IEnumerable<int> columns = GetColumnsForRemove(context);
			List<IComponent> removedComponents = new List<IComponent>();
			foreach (int column in columns)
				removedComponents.AddRange(RemoveColumn(context, column, size => width -= size));

			DestroyComponents(designer, removedComponents);
			context.ViewModel.Update(false, false);
			SetWidth(designer, width);
			if (context.ViewModel.IsParentGrid)
				Fit(designer, new DesignSize(initialWidth, initialHeight));
		}

		/// <summary>
		/// Unlike CanRemoveColumns, only non-empty selected cells enable row removal.
		/// </summary>
		public static bool CanRemoveRows(TablixOperationContext context)
		{
			TxDesigner internalDesigner = context.ViewModel.Designer.InternalDesigner;
			int bodyStartRow = context.ViewModel.BodyRange.StartRow;
			int removingBodyRows = GetRowsForRemove(context).Count(x => x >= bodyStartRow);
			int bodyRows = internalDesigner.Body.BodyRows.Count;
			return context.SelectedCells.Count > 0 && removingBodyRows < bodyRows;
		}

		public static void RemoveRows(TablixOperationContext context)
		{
			TablixDesigner designer = context.ViewModel.Designer;
			Length initialWidth = designer.ComponentWidth;
			Length initialHeight = designer.ComponentHeight;
			Length height = designer.ComponentHeight;
			IEnumerable<int> rows = GetRowsForRemove(context);
			List<IComponent> removedComponents = new List<IComponent>();
			foreach (int row in rows)
				removedComponents.AddRange(RemoveRow(context, row, size => height -= size));

			DestroyComponents(designer, removedComponents);
			context.ViewModel.Update(false, false);
			SetHeight(designer, height);
			if (context.ViewModel.IsParentGrid)
				Fit(designer, new DesignSize(initialWidth, initialHeight));
		}

		/// <summary>
		/// Collects every grid column covered by selected cells, including spans, removes
		/// duplicates and sorts them high to low.
		/// </summary>
		private static IEnumerable<int> GetColumnsForRemove(TablixOperationContext context)
		{
			List<int> columns = new List<int>();
			foreach (TxCell cell in context.SelectedCells)
			{
				for (int i = cell.StartColumnIndex; i <= cell.EndColumnIndex; i++)
					columns.Add(i);
			}
			foreach (TxCell cell in context.SelectedEmptyCells)
			{
				for (int i = cell.StartColumnIndex; i <= cell.EndColumnIndex; i++)
					columns.Add(i);
			}
			return columns.Distinct().OrderByDescending(x => x);
		}

		private static IEnumerable<int> GetRowsForRemove(TablixOperationContext context)
		{
			List<int> rows = new List<int>();
			foreach (TxCell cell in context.SelectedCells)
			{
				for (int i = cell.StartRowIndex; i <= cell.EndRowIndex; i++)
					rows.Add(i);
			}
			return rows.Distinct().OrderByDescending(x => x);
		}

		/// <summary>
		/// The column's descriptor is always queued. A header column removes its row-hierarchy
		/// level and corner column; if that empties the corner, all corner rows go. A body column
		/// removes its column-hierarchy branch. The callbacks then remove corner rows and row
		/// descriptors for levels left without sized headers. Finally the body column goes. The
		/// removed width is reported through dereaseWidth.
		/// </summary>
		private static IEnumerable<IComponent> RemoveColumn(TablixOperationContext context, int columnNumber, Action<Length> dereaseWidth = null)
		{
			TxViewModel viewModel = context.ViewModel;
			TablixDesigner designer = viewModel.Designer;
			TxDesigner internalDesigner = designer.InternalDesigner;
			List<IComponent> removedComponents = new List<IComponent>();
			TxCornerDesigner corner = internalDesigner.Corner;
			int bodyStartColumn = viewModel.BodyRange.StartColumn;
			Length decWidth = Length.Zero;

			removedComponents.Add(viewModel.ColumnDescriptors[columnNumber]);
			if (columnNumber < bodyStartColumn)
			{
				removedComponents.AddRange(RemoveHierarchyLevel(context, internalDesigner.RowHierarchy, columnNumber, size => decWidth = size));
				int cornerRowCount = corner.CornerRows.Count;
				if (cornerRowCount > 0)
				{
					removedComponents.AddRange(RemoveColumnFromCorner(corner, columnNumber));
					if (corner.CornerRows[0].CornerCells.Count == 0)
					{
						removedComponents.AddRange(corner.CornerRows.Cast<IComponent>());
						for (int i = cornerRowCount - 1; i >= 0; i--)
							corner.CornerRows.Remove(corner.CornerRows[i]);
					}
				}
			}
			else
			{
				int bodyColumn = columnNumber - bodyStartColumn;
				decWidth = internalDesigner.Body.BodyColumns[bodyColumn].Component.Width;
				removedComponents.AddRange(RemoveHierarchyBranch(context, internalDesigner.ColumnHierarchy, bodyColumn,
					level => removedComponents.AddRange(RemoveRowFromCorner(corner, level)),
					level => removedComponents.Add(viewModel.RowDescriptors[level])));
				removedComponents.AddRange(RemoveColumnFromBody(internalDesigner.Body, bodyColumn));
				RemovedComponentsCheck(designer, removedComponents, false);
			}

			if (dereaseWidth != null)
				dereaseWidth(decWidth);
			return removedComponents;
		}

		/// <summary>
		/// Mirror of RemoveColumn for rows. A header row removes a column-hierarchy level and its
		/// corner row, and the items of single-row corner cells in it are queued. A body row
		/// removes its row-hierarchy branch, corner columns and column descriptors for emptied
		/// levels, and the row's cell items.
		/// </summary>
		private static IEnumerable<IComponent> RemoveRow(TablixOperationContext context, int rowNumber, Action<Length> decreaseHeight = null)
		{
			TxViewModel viewModel = context.ViewModel;
			TablixDesigner designer = viewModel.Designer;
			TxDesigner internalDesigner = designer.InternalDesigner;
			List<IComponent> removedComponents = new List<IComponent>();
			TxCornerDesigner corner = internalDesigner.Corner;
			int bodyStartRow = viewModel.BodyRange.StartRow;
			Length decHeight = Length.Zero;

			removedComponents.Add(viewModel.RowDescriptors[rowNumber]);
			if (rowNumber < bodyStartRow)
			{
				removedComponents.AddRange(RemoveHierarchyLevel(context, internalDesigner.ColumnHierarchy, rowNumber, size => decHeight = size));
				if (corner.CornerRows.Count > 0)
				{
					removedComponents.AddRange(corner.CornerRows[rowNumber].CornerCells
						.Where(x => x.CellContents != null && x.CellContents.RowSpan == 1)
						.Select(x => x.CellContents.Component.ReportItem));
					removedComponents.AddRange(RemoveRowFromCorner(corner, rowNumber));
				}
			}
			else
			{
				int bodyRow = rowNumber - bodyStartRow;
				decHeight = internalDesigner.Body.BodyRows[bodyRow].Component.Height;
				removedComponents.AddRange(RemoveHierarchyBranch(context, internalDesigner.RowHierarchy, bodyRow,
					level => removedComponents.AddRange(RemoveColumnFromCorner(corner, level)),
					level => removedComponents.Add(viewModel.ColumnDescriptors[level])));
				removedComponents.AddRange(internalDesigner.Body.BodyRows[bodyRow].Cells
					.Where(x => x.CellContents != null)
					.Select(x => x.CellContents.Component.ReportItem));
				internalDesigner.Body.BodyRows.Remove(internalDesigner.Body.BodyRows[bodyRow]);
				RemovedComponentsCheck(designer, removedComponents, false);
			}

			if (decreaseHeight != null)
				decreaseHeight(decHeight);
			return removedComponents;
		}

		/// <summary>
		/// Cells that start in this row and span further down lose one row and move into the next
		/// row at the same column, leaving a cell with no contents behind. Slots with no contents
		/// then look upward for the cell covering them and shrink it if it reached this row.
		/// Example: a cell at row 0 with RowSpan 3, removing row 1, ends with RowSpan 2. Items
		/// still in the row are queued and the row is removed.
		/// </summary>
		private static IEnumerable<IComponent> RemoveRowFromCorner(TxCornerDesigner corner, int rowNumber)
		{
			if (corner.CornerRows.Count == 0)
				return Enumerable.Empty<IComponent>();

			List<IComponent> removedComponents = new List<IComponent>();
			TxCornerRowDesigner row = corner.CornerRows[rowNumber];
			if (rowNumber + 1 < corner.CornerRows.Count)
			{
				TxCornerRowDesigner nextRow = corner.CornerRows[rowNumber + 1];
				List<TxCornerCellDesigner> cells = new List<TxCornerCellDesigner>(row.CornerCells);
				for (int i = 0; i < cells.Count; i++)
				{
					TxCornerCellDesigner cell = cells[i];
					if (cell.CellContents != null)
					{
						int rowSpan = cell.CellContents.RowSpan;
						if (rowSpan > 1)
						{
							cell.CellContents.RowSpan = rowSpan - 1;
							row.CornerCells.Remove(cell);
							row.CornerCells.Insert(i, new TxCornerCellDesigner(CornerCell(null, 0, 0)));
							nextRow.CornerCells.Remove(nextRow.CornerCells[i]);
							nextRow.CornerCells.Insert(i, cell);
						}
					}
				}
			}

			if (rowNumber < corner.CornerRows.Count)
			{
				for (int i = row.CornerCells.Count - 1; i >= 0; i--)
				{
					CellContentsDesigner contents = row.CornerCells[i].CellContents;
					if (contents == null)
					{
						for (int r = rowNumber - 1; r >= 0; r--)
						{
							contents = corner.CornerRows[r].CornerCells[i].CellContents;
							if (contents != null)
							{
								if (contents.RowSpan > 1 && r + contents.RowSpan > rowNumber)
									contents.RowSpan--;
								break;
							}
						}
					}
				}
			}

			foreach (TxCornerCellDesigner cell in row.CornerCells)
			{
				if (cell.CellContents != null)
					removedComponents.Add(cell.CellContents.Component.ReportItem);
			}
			corner.CornerRows.Remove(row);
			return removedComponents;
		}

		/// <summary>
		/// The level's band comes from the level bounds, CutOutCrosswise removes the headers inside
		/// it, and the band width is reported through processTablix.
		/// </summary>
		private static IEnumerable<IComponent> RemoveHierarchyLevel(TablixOperationContext context, TxHierarchyDesigner hierarchy, int removingLevel, Action<Length> processTablix)
		{
			List<IComponent> removedComponents = new List<IComponent>();
			INode root = Adapt(hierarchy.Component);
			List<Length> levelsBounds = TreeExtensions.LevelsBounds(root).ToList();
			Length levelStart = levelsBounds[removingLevel];
			Length levelEnd = levelsBounds[removingLevel + 1];
			IEnumerable<object> removedHeaders = ProcessHierarchy<IEnumerable<object>>(context, root, n => TreeOperations.CutOutCrosswise(n, levelStart, levelEnd, false));
			removedComponents.AddRange(removedHeaders.Select(x => ((TablixHeader)x).CellContents.ReportItem));
			processTablix(levelEnd - levelStart);
			return removedComponents;
		}

		/// <summary>
		/// Records the level of every sized node before removing the leaf's branch, keyed by model
		/// member, which NodeImpl Items also are. Levels with no sized node left are passed to both
		/// callbacks, deepest first so shallower indexes stay valid. Example: if the removed branch
		/// held the only level-1 header, level 1 is removed from the corner and its descriptor is
		/// queued.
		/// </summary>
		private static IEnumerable<IComponent> RemoveHierarchyBranch(TablixOperationContext context, TxHierarchyDesigner hierarchy, int branchNumber, Action<int> removeCornerLevel, Action<int> removeHierarchyLevel)
		{
			List<IComponent> removedComponents = new List<IComponent>();
			INode root = Adapt(hierarchy.Component);
			Dictionary<object, int> sizedItemLevels = new Dictionary<object, int>();
			foreach (INode node in EnumerableExtensions.Flatten(root, n => n.Children))
			{
				if (node.Size != Length.Zero)
					sizedItemLevels[node.Item] = Node.Level(node);
			}

			int maxLevel = sizedItemLevels.Values.DefaultIfEmpty(-1).Max();
			List<INode> leafs = TreeExtensions.Traverse(new[] { root }, node => node.Children, node => !node.Children.Any()).ToList();
			IEnumerable<INode> removedNodes = ProcessHierarchy<IEnumerable<INode>>(context, leafs[branchNumber], n => TreeOperations.RemoveAdjacent(n));
			removedComponents.AddRange(removedNodes
				.Select(x => (TablixMember)x.Item)
				.Where(x => x.TablixHeader != null)
				.Select(x => x.TablixHeader.CellContents.ReportItem));

			if (maxLevel >= 0)
			{
				foreach (INode node in removedNodes)
					sizedItemLevels.Remove(node.Item);

				BitArray usedLevels = new BitArray(maxLevel + 1);
				usedLevels.SetAll(false);
				foreach (int usedLevel in sizedItemLevels.Values)
					usedLevels[usedLevel] = true;

				for (int level = maxLevel; level >= 0; level--)
				{
					if (!usedLevels[level])
					{
						removeCornerLevel(level);
						removeHierarchyLevel(level);
					}
				}
			}
			return removedComponents;
		}

		private static IEnumerable<IComponent> RemoveColumnFromCorner(TxCornerDesigner corner, int colIndex)
		{
			if (corner.CornerRows.Count == 0)
				return Enumerable.Empty<IComponent>();

			return RemoveColumnFromRows<TxCornerRowDesigner, TxCornerCellDesigner, TablixCornerCell>(corner.CornerRows, colIndex, x => x.CornerCells, x => x.CellContents);
		}

		private static IEnumerable<IComponent> RemoveColumnFromBody(TxBodyDesigner body, int colIndex)
		{
			body.BodyColumns.Remove(body.BodyColumns[colIndex]);
			return RemoveColumnFromRows<TxBodyRowDesigner, TxBodyCellDesigner, TablixCell>(body.BodyRows, colIndex, x => x.Cells, x => x.CellContents);
		}

		/// <summary>
		/// Three cases per row. A slot inside a span from the left is removed, and the spanning
		/// cell shrinks if it reached the slot. A multi-column cell whose next slot has no contents
		/// keeps its item, that next slot is removed and the span shrinks. Otherwise the cell and
		/// its item are removed. Example: [A span 2, (no contents)] with index 0 leaves [A span 1].
		/// </summary>
		private static IEnumerable<IComponent> RemoveColumnFromRows<TRow, TCell, TCellComponent>(IEnumerable<TRow> rows, int colIndex, Func<TRow, DesignCollection<TCellComponent, TCell>> getCellCollection, Func<TCell, CellContentsDesigner> getCellContents)
			where TRow : ItemDesignerBase
			where TCell : class, IItemDesigner<TCellComponent>
			where TCellComponent : System.ComponentModel.Component
		{
			List<IComponent> removedComponents = new List<IComponent>();
			foreach (TRow row in rows)
			{
				DesignCollection<TCellComponent, TCell> cells = getCellCollection(row);
				CellContentsDesigner contents = getCellContents(cells[colIndex]);
				if (contents == null)
				{
					cells.Remove(cells[colIndex]);
					for (int i = colIndex - 1; i >= 0; i--)
					{
						contents = getCellContents(cells[i]);
						if (contents != null)
						{
							if (contents.ColSpan > 1 && i + contents.ColSpan > colIndex)
								contents.ColSpan--;
							break;
						}
					}
				}
				else if (cells.Count > colIndex + 1 && getCellContents(cells[colIndex + 1]) == null && contents.ColSpan > 1)
				{
					cells.Remove(cells[colIndex + 1]);
					contents.ColSpan--;
				}
				else
				{
					removedComponents.Add(contents.Component.ReportItem);
					cells.Remove(cells[colIndex]);
				}
			}
			return removedComponents;
		}

		public static bool CanRemoveColumnGroup(TablixOperationContext context)
		{
			return context.ActiveColumnGroup != null;
		}

		public static void RemoveColumnGroup(TablixOperationContext context)
		{
			RemoveGroup(context, context.ActiveColumnGroup);
		}

		public static bool CanRemoveRowGroup(TablixOperationContext context)
		{
			return context.ActiveRowGroup != null;
		}

		public static void RemoveRowGroup(TablixOperationContext context)
		{
			RemoveGroup(context, context.ActiveRowGroup);
		}

		/// <summary>
		/// A group member that has a header or no children just loses its grouping and becomes
		/// static. A headerless group with children is removed from the tree by RemoveNode.
		/// </summary>
		private static void RemoveGroup(TablixOperationContext context, TxGroup group)
		{
			INode groupNode = Adapt(group.Member.Component);
			ProcessHierarchy(context, groupNode, n =>
			{
				if (n.Value != null || !n.Children.Any())
				{
					n.Color = null;
					return;
				}
				TreeOperations.RemoveNode(n);
			});
		}

		public static bool CanSplit(TablixOperationContext context)
		{
			return context.SelectedCells.Any(CanSplit);
		}

		/// <summary>
		/// Cells are checked again one by one, so unsplittable cells in the selection are skipped.
		/// </summary>
		public static void Split(TablixOperationContext context)
		{
			foreach (TxCell cell in context.SelectedCells)
			{
				if (CanSplit(cell))
					Split(context, cell);
			}
		}

		/// <summary>
		/// Body and corner cells split when they span more than one slot. Hierarchy cells split
		/// when they span several levels or their member has more than one child.
		/// </summary>
		private static bool CanSplit(TxCell cell)
		{
			switch (cell.Area)
			{
				case Areas.Body:
				case Areas.Corner:
					return cell.ColSpan > 1 || cell.RowSpan > 1;
				case Areas.RowHierarchy:
				case Areas.ColumnHierarchy:
					return CanAdjacentSplit(cell) || CanCrosswiseSplit(cell);
				default:
					return false;
			}
		}

		private static bool CanCrosswiseSplit(TxCell cell)
		{
			return (cell.Member != null ? Adapt(cell.Member.Component).Children.Count() : 0) > 1;
		}

		/// <summary>
		/// In the row hierarchy a ColSpan above 1 means the header covers several levels; in the
		/// column hierarchy RowSpan shows the same.
		/// </summary>
		private static bool CanAdjacentSplit(TxCell cell)
		{
			switch (cell.Area)
			{
				case Areas.RowHierarchy:
					return cell.ColSpan > 1;
				case Areas.ColumnHierarchy:
					return cell.RowSpan > 1;
				default:
					return false;
			}
		}

		private static void Split(TablixOperationContext context, TxCell cell)
		{
			TxDesigner internalDesigner = context.ViewModel.Designer.InternalDesigner;
			// New items copy the style of the cell being split.
			Func<ReportItem> createReportItem = () => context.ViewModel.Designer.StyledReportItem(cell.ReportItem.Style);
			switch (cell.Area)
			{
				case Areas.Body:
					BodySplit(internalDesigner.Body, context.ViewModel.BodyRange, cell, createReportItem);
					break;
				case Areas.Corner:
					CornerSplit(internalDesigner.Corner, cell, createReportItem);
					break;
				case Areas.RowHierarchy:
				case Areas.ColumnHierarchy:
					HierarchySplit(context, cell, createReportItem);
					break;
			}
		}

		/// <summary>
		/// Body cells only span columns, so only ColSpan is reset. Every slot after the first gets
		/// new 1×1 contents and a fresh designer at the same index, and the original item stays in
		/// the first slot.
		/// </summary>
		private static void BodySplit(TxBodyDesigner body, CellRange bodyRange, TxCell cell, Func<ReportItem> createReportItem)
		{
			int rowIndex = cell.StartRowIndex - bodyRange.StartRow;
			int startColumn = cell.StartColumnIndex - bodyRange.StartColumn;
			int endColumn = cell.EndColumnIndex - bodyRange.StartColumn;
			TxBodyRowDesigner row = body.BodyRows[rowIndex];
			CellContentsDesigner contents = row.Cells[startColumn].CellContents;
			for (int i = startColumn + 1; i <= endColumn; i++)
			{
				TxBodyCellDesigner bodyCell = row.Cells[i];
				bodyCell.ComponentCellContentsProperty.SetValue(bodyCell.Component, new CellContents { ColSpan = 1, RowSpan = 1, ReportItem = createReportItem() });
				row.Cells.Remove(bodyCell);
				row.Cells.Insert(i, new TxBodyCellDesigner(bodyCell.Component));
			}
			contents.ColSpan = 1;
		}

		/// <summary>
		/// Every slot of the span except the original one gets a new 1×1 item and a fresh designer;
		/// the original contents shrink to 1×1.
		/// </summary>
		private static void CornerSplit(TxCornerDesigner corner, TxCell cell, Func<ReportItem> createReportItem)
		{
			CellContentsDesigner contents = corner.CornerRows[cell.StartRowIndex].CornerCells[cell.StartColumnIndex].CellContents;
			for (int rowIndex = cell.StartRowIndex; rowIndex <= cell.EndRowIndex; rowIndex++)
			{
				TxCornerRowDesigner row = corner.CornerRows[rowIndex];
				for (int columnIndex = cell.StartColumnIndex; columnIndex <= cell.EndColumnIndex; columnIndex++)
				{
					TxCornerCellDesigner cornerCell = row.CornerCells[columnIndex];
					if (cornerCell.CellContents != contents)
					{
						cornerCell.SetCellContents(new CellContents { ColSpan = 1, RowSpan = 1, ReportItem = createReportItem() });
						row.CornerCells.Remove(cornerCell);
						row.CornerCells.Insert(columnIndex, new TxCornerCellDesigner(cornerCell.Component));
					}
				}
			}
			contents.ColSpan = 1;
			contents.RowSpan = 1;
		}

		/// <summary>
		/// A member with several children is split crosswise first, keeping the header size; if the
		/// cell also spans levels, each resulting node is then split adjacent inside the same edit.
		/// Otherwise only the adjacent split runs.
		/// </summary>
		private static void HierarchySplit(TablixOperationContext context, TxCell cell, Func<ReportItem> createReportItem)
		{
			INode memberNode = Adapt(cell.Member.Component);
			Func<Length, INode> createSplitNode = s => new NodeImpl(StaticMember(s, createReportItem));
			if (CanCrosswiseSplit(cell))
			{
				Length size = cell.Member.Component.TablixHeader.Size;
				ProcessHierarchy(context, memberNode, n =>
				{
					IEnumerable<INode> splitNodes = TreeOperations.SplitCrosswise(n, () => new NodeImpl(StaticMemberWithoutHeader()), () => new NodeImpl(StaticMember(size, createReportItem)));
					if (CanAdjacentSplit(cell))
					{
						foreach (INode splitNode in splitNodes)
						{
							ProcessHierarchy(context, splitNode, nn =>
							{
								TreeOperations.SplitAdjacent(nn, createSplitNode);
							});
						}
					}
				});
				return;
			}

			if (CanAdjacentSplit(cell))
			{
				ProcessHierarchy(context, memberNode, n =>
				{
					TreeOperations.SplitAdjacent(n, createSplitNode);
				});
			}
		}

		/// <summary>
		/// An empty selection passes the first All check and so depends only on ActiveColumnGroup.
		/// </summary>
		public static bool CanAddTotal(TablixOperationContext context)
		{
			if (context.SelectedCells.All(c => c.Area == Areas.ColumnHierarchy))
				return context.ActiveColumnGroup != null;
			return context.SelectedCells.All(c => c.Area == Areas.RowHierarchy) && context.ActiveRowGroup != null;
		}

		/// <summary>
		/// Requires a valid context and a Before or After kind. Cells are handled top-left first
		/// for Before and bottom-right first for After. The first cell handled gets a total header
		/// reading "Total", and the rest get empty text. The body then gains total rows or columns
		/// for the selected range, followed by the usual resize.
		/// </summary>
		public static void AddTotal(TablixOperationContext context, TablixAddOperation type)
		{
			if (!CanAddTotal(context) || type != TablixAddOperation.Before && type != TablixAddOperation.After)
				throw new InvalidOperationException("Can't add total: Wrong context and/or operation type");

			TablixDesigner designer = context.ViewModel.Designer;
			TxCell[] cells;
			if (type == TablixAddOperation.After)
				cells = context.SelectedCells.OrderByDescending(cell => cell.StartRowIndex).ThenByDescending(cell => cell.StartColumnIndex).ToArray();
			else
				cells = context.SelectedCells.OrderBy(cell => cell.StartRowIndex).ThenBy(cell => cell.StartColumnIndex).ToArray();

			foreach (TxCell cell in cells)
			{
				Func<Style, ReportItem> createReportItem = designer.StyledReportItem;
				INode memberNode = Adapt(cell.Member.Component);
				TablixMember totalMember = ProcessHierarchy<TablixMember>(context, memberNode, n => TreeOperations.AddTotal(n, type == TablixAddOperation.Before, node => CloneMember(node, createReportItem)).Item as TablixMember);
				if (totalMember == null)
					throw new InvalidOperationException("Can't add total: Resulting tree is null");

				((TextItemDesigner)designer.Host.GetDesigner(totalMember.TablixHeader.CellContents.ReportItem)).SetShadowProperty("Value",
					cell == cells.First() ? ExpressionInfo.FromString("Total") : ExpressionInfo.FromString(string.Empty));
			}

			Length initialWidth = designer.ComponentWidth;
			Length initialHeight = designer.ComponentHeight;
			Length width = designer.ComponentWidth;
			Length height = designer.ComponentHeight;
			if (context.SelectedCells.All(c => c.Area == Areas.ColumnHierarchy))
			{
				// The grid range of the selection, including spans, decides which body columns or
				// rows are copied as totals.
				Length addedWidth = AddColumnTotalsInBody(context, context.SelectedCells.Min(c => c.StartColumnIndex), context.SelectedCells.Max(c => c.EndColumnIndex), type);
				SetWidth(designer, width = width + addedWidth);
			}
			else
			{
				Length addedHeight = AddRowTotalsInBody(context, context.SelectedCells.Min(c => c.StartRowIndex), context.SelectedCells.Max(c => c.EndRowIndex), type);
				SetHeight(designer, height = height + addedHeight);
			}

			if (context.ViewModel.IsParentGrid)
			{
				Fit(designer, new DesignSize(initialWidth, initialHeight));
				return;
			}
			if (context.ViewModel.IsFplReport)
				Fit(designer, new DesignSize(width, height), new DesignSize(designer.ComponentWidth, designer.ComponentHeight));
		}

		/// <summary>
		/// Grid rows are made body-relative; After inserts below the range and Before at its start.
		/// Example: body starting at grid row 1 with selection rows 2–3 and After copies body rows
		/// 1–2 and inserts the copies at 3 and 4. New rows use the default height, and their sum is
		/// returned.
		/// </summary>
		private static Length AddRowTotalsInBody(TablixOperationContext context, int startSourceRow, int endSourceRow, TablixAddOperation type)
		{
			startSourceRow -= context.ViewModel.BodyRange.StartRow;
			endSourceRow -= context.ViewModel.BodyRange.StartRow;
			int insertIndex;
			switch (type)
			{
				case TablixAddOperation.After:
					insertIndex = endSourceRow + 1;
					break;
				case TablixAddOperation.Before:
					insertIndex = startSourceRow;
					break;
				default:
					insertIndex = -1;
					break;
			}

			TxBodyDesigner body = context.ViewModel.Designer.InternalDesigner.Body;
			List<TxBodyRowDesigner> newRows = new List<TxBodyRowDesigner>();
			for (int i = startSourceRow; i <= endSourceRow; i++)
			{
				TxBodyRowDesigner sourceRow = body.BodyRows[i];
				TxBodyRowDesigner newRow = new TxBodyRowDesigner(new TablixRow { Height = context.ViewModel.DefaultCellHeight });
				for (int j = 0; j < sourceRow.Cells.Count; j++)
					newRow.Cells.Add(CreateTotalCell(context, sourceRow.Cells[j]));
				newRows.Add(newRow);
			}

			Length addedHeight = context.ViewModel.Designer.DesignerCultureService.ZeroLength;
			foreach (TxBodyRowDesigner newRow in newRows)
			{
				body.BodyRows.Insert(insertIndex, newRow);
				addedHeight += newRow.Component.Height;
				insertIndex++;
			}
			return addedHeight;
		}

		/// <summary>
		/// Same scheme for columns. Each body row gets copies of its cells in the range, inserted
		/// consecutively, and then as many default-width columns are inserted at insertIndex. Their
		/// total width is returned.
		/// </summary>
		private static Length AddColumnTotalsInBody(TablixOperationContext context, int startSourceCol, int endSourceCol, TablixAddOperation type)
		{
			startSourceCol -= context.ViewModel.BodyRange.StartColumn;
			endSourceCol -= context.ViewModel.BodyRange.StartColumn;
			int insertIndex;
			switch (type)
			{
				case TablixAddOperation.After:
					insertIndex = endSourceCol + 1;
					break;
				case TablixAddOperation.Before:
					insertIndex = startSourceCol;
					break;
				default:
					insertIndex = -1;
					break;
			}

			TxBodyDesigner body = context.ViewModel.Designer.InternalDesigner.Body;
			foreach (TxBodyRowDesigner row in body.BodyRows)
			{
				List<TxBodyCellDesigner> newCells = new List<TxBodyCellDesigner>();
				for (int i = startSourceCol; i <= endSourceCol; i++)
					newCells.Add(CreateTotalCell(context, row.Cells[i]));

				int cellIndex = insertIndex;
				foreach (TxBodyCellDesigner newCell in newCells)
				{
					row.Cells.Insert(cellIndex, newCell);
					cellIndex++;
				}
			}

			Length addedWidth = context.ViewModel.Designer.DesignerCultureService.ZeroLength;
			for (int i = startSourceCol; i <= endSourceCol; i++)
			{
				TxBodyColumnDesigner column = new TxBodyColumnDesigner(new TablixColumn { Width = context.ViewModel.DefaultCellWidth });
				body.BodyColumns.Insert(insertIndex, column);
				addedWidth += column.Component.Width;
			}
			return addedWidth;
		}

		/// <summary>
		/// A slot with no contents stays that way. Otherwise a new styled text item with the same
		/// spans is made. A non-empty template value is copied, and a field reference is wrapped in
		/// Sum. Example: "=Fields!Amount.Value" becomes "=Sum(Fields!Amount.Value)", while
		/// "=Count(x)" is copied unchanged.
		/// </summary>
		private static TxBodyCellDesigner CreateTotalCell(TablixOperationContext context, TxBodyCellDesigner templateCell)
		{
			if (templateCell.CellContents == null)
				return new TxBodyCellDesigner(BodyCell(context.ViewModel.Designer.DefaultReportItem, 0));

			CellContents templateContents = templateCell.CellContents.Component;
			TablixCell totalCell = new TablixCell();
			if (templateContents != null)
			{
				ReportItem templateItem = templateContents.ReportItem;
				TextItem totalItem = (TextItem)context.ViewModel.Designer.StyledReportItem(templateItem.Style);
				totalCell.CellContents = new CellContents { ColSpan = templateContents.ColSpan, RowSpan = templateContents.RowSpan, ReportItem = totalItem };
				TextItem templateText = templateItem as TextItem;
				if (templateText != null && templateText.Value != ExpressionInfo.FromString(string.Empty))
				{
					string expression = templateText.Value.ToString().Trim();
					if (expression.StartsWith("=Fields!"))
						expression = string.Format("=Sum({0})", expression.Substring(1));
					totalItem.Value = (ExpressionInfo)expression;
				}
			}
			return new TxBodyCellDesigner(totalCell);
		}

		/// <summary>
		/// Headerless nodes are cloned as headerless members. Otherwise the copy has the same
		/// header size, a new item in the same style, and the text value when both items are text
		/// items.
		/// </summary>
		private static INode CloneMember(INode node, Func<Style, ReportItem> createReportItem)
		{
			if (node.Value == null)
				return new NodeImpl(StaticMemberWithoutHeader());

			TablixHeader header = (TablixHeader)node.Value;
			ReportItem reportItem = header.CellContents.ReportItem;
			TablixMember member = StaticMember(header.Size, () => createReportItem(reportItem.Style));
			TextItem sourceText = reportItem as TextItem;
			TextItem targetText = member.TablixHeader.CellContents.ReportItem as TextItem;
			if (sourceText != null && targetText != null)
				targetText.Value = sourceText.Value;
			return new NodeImpl(member);
		}

		/// <summary>
		/// Gathers design-time validation from the body, the corner when present, top-level members
		/// with their direct children, and common checks. It then warns when header depth plus row
		/// heights differs from the tablix height, or header depth plus column widths differs from
		/// the width.
		/// </summary>
		public static List<ValidationEntry> Validate(PageReportModel.Tablix tablix)
		{
			ValidationContext validationContext = new ValidationContext(ValidationMode.DesignTime);
			List<ValidationEntry> entries = new List<ValidationEntry>();
			entries.AddRange(tablix.TablixBody.Validate(validationContext));
			if (tablix.TablixCorner != null)
				entries.AddRange(tablix.TablixCorner.Validate(validationContext));

			foreach (TablixMember member in tablix.TablixColumnHierarchy.TablixMembers)
				entries.AddRange(ValidateMembers(member, validationContext));
			foreach (TablixMember member in tablix.TablixRowHierarchy.TablixMembers)
				entries.AddRange(ValidateMembers(member, validationContext));

			entries.AddRange(tablix.ValidateCommon(validationContext));

			Length height = GetHeaderHeight(tablix.TablixColumnHierarchy.TablixMembers);
			height = tablix.TablixBody.TablixRows.Aggregate(height, (current, row) => current + row.Height);
			if (height != tablix.Height)
				entries.Add(new ValidationEntry(Severity.Warning, "Calculated height doesn't match", tablix));

			Length width = GetHeaderHeight(tablix.TablixRowHierarchy.TablixMembers);
			width = tablix.TablixBody.TablixColumns.Aggregate(width, (current, col) => current + col.Width);
			if (width != tablix.Width)
				entries.Add(new ValidationEntry(Severity.Warning, "Calculated width doesn't match", tablix));

			return entries;
		}

		/// <summary>
		/// The first pass fills distances across all members. The second pass asks for each
		/// member's distance again with that set filled and keeps the largest. The same helper
		/// gives the row-hierarchy depth used for width.
		/// </summary>
		private static Length GetHeaderHeight(TablixItems<TablixMember> members)
		{
			Length headerHeight = Length.Zero;
			HashSet<Length> distances = new HashSet<Length>();
			foreach (TablixMember member in members)
				TxViewModel.CollectDistances(member, Length.Zero, Length.Zero, distances);

			foreach (TablixMember member in members)
			{
				Length distance = TxViewModel.CollectDistances(member, Length.Zero, Length.Zero, distances);
				if (distance > headerHeight)
					headerHeight = distance;
			}
			return headerHeight;
		}

		/// <summary>
		/// Validates the member and its direct children only; deeper descendants are not visited.
		/// </summary>
		private static IEnumerable<ValidationEntry> ValidateMembers(TablixMember member, ValidationContext context)
		{
			List<ValidationEntry> entries = new List<ValidationEntry>();
			entries.AddRange(member.Validate(context));
			foreach (TablixMember child in member.TablixMembers)
				entries.AddRange(child.Validate(context));
			return entries;
		}

		/// <summary>
		/// Read-only tree view over the report model, accepting only TablixMember or
		/// TablixHierarchy. All setters throw, so edits have to go through NodeImpl. Color maps to
		/// Grouping, Value to TablixHeader, and Size to the header size, or zero without a header.
		/// </summary>
		private class RomNodeAdapter : INode
		{
			private readonly ReportComponent _reportComponent;
			/// <summary>
			/// Parent adapter, created on first use and then cached.
			/// </summary>
			private INode _parentAdapter;
			/// <summary>
			/// Deferred projection over the model's member list, created on first use; each
			/// enumeration builds new adapters, which still compare equal.
			/// </summary>
			private IEnumerable<INode> _childrenAdapters;

			public RomNodeAdapter(ReportComponent reportComponent)
			{
				if (!(reportComponent is TablixMember) && !(reportComponent is TablixHierarchy))
					throw new ArgumentException("reportComponent");
				_reportComponent = reportComponent;
			}

			public INode Parent
			{
				get
				{
					if (_reportComponent is TablixHierarchy)
						return null;
					// A hierarchy root has no parent; for members, the model parent is wrapped.
					return _parentAdapter ?? (_parentAdapter = new RomNodeAdapter(_reportComponent.Parent as ReportComponent));
				}
			}

			public object Item
			{
				get { return _reportComponent; }
			}

			public object Color
			{
				get
				{
					TablixMember member = _reportComponent as TablixMember;
					if (member != null)
						return member.Grouping;
					return null;
				}
				set { throw new InvalidOperationException(); }
			}

			public object Value
			{
				get
				{
					TablixMember member = _reportComponent as TablixMember;
					if (member != null)
						return member.TablixHeader;
					return null;
				}
				set { throw new InvalidOperationException(); }
			}

			public Length Size
			{
				get
				{
					TablixMember member = _reportComponent as TablixMember;
					if (member != null && member.TablixHeader != null)
						return member.TablixHeader.Size;
					return Length.Zero;
				}
				set { throw new InvalidOperationException(); }
			}

			public IEnumerable<INode> Children
			{
				get
				{
					if (_childrenAdapters == null)
					{
						TablixMember member = _reportComponent as TablixMember;
						TablixHierarchy hierarchy = _reportComponent as TablixHierarchy;
						_childrenAdapters = member != null
							? member.TablixMembers.Select(m => Adapt(m))
							: hierarchy != null
								? hierarchy.TablixMembers.Select(m => Adapt(m))
								: Enumerable.Empty<INode>();
					}
					return _childrenAdapters;
				}
				set { throw new InvalidOperationException(); }
			}

			/// <summary>
			/// Equality and hashing depend only on the wrapped component, so two adapters over one
			/// member match in Contains, Remove and dictionary lookups.
			/// </summary>
			private bool Equals(RomNodeAdapter other)
			{
				return object.Equals(_reportComponent, other._reportComponent);
			}

			public override bool Equals(object obj)
			{
				if (obj == null)
					return false;
				if (ReferenceEquals(this, obj))
					return true;
				if (obj.GetType() != GetType())
					return false;
				return Equals((RomNodeAdapter)obj);
			}

			public override int GetHashCode()
			{
				if (_reportComponent == null)
					return 0;
				return _reportComponent.GetHashCode();
			}

			public override string ToString()
			{
				TablixMember member = _reportComponent as TablixMember;
				// Labels a member static when it has no grouping or its first group expression is
				// empty; First throws on a grouping with no expressions.
				string kind = member == null
					? "hierarchy"
					: member.Grouping == null || string.IsNullOrEmpty(member.Grouping.GroupExpressions.First().Expression) ? "static" : "dynamic";
				object item = Item is string ? Item : Item.GetType().Name;
				return string.Format("{0} {1} size={2}", kind, item, Size);
			}
		}

		/// <summary>
		/// Writable tree node in three forms: a root over the hierarchy designer, a node over an
		/// existing member designer, whose edits go through that designer's properties, or a
		/// detached node over a new TablixMember, whose edits hit the component directly.
		/// </summary>
		private class NodeImpl : INode
		{
			private readonly TxHierarchyDesigner _hierarchy;
			private readonly TxMemberDesigner _member;
			private readonly TablixMember _component;
			private NodeImpl _parent;
			private readonly List<NodeImpl> _children = new List<NodeImpl>();

			/// <summary>
			/// Mirrors the designer hierarchy. Any given node that is not already a NodeImpl and
			/// whose Item is the same object as a mirrored component is replaced in the list by its
			/// mirror, so callers get nodes inside the writable tree.
			/// </summary>
			public static INode BuildTree(TxHierarchyDesigner hierarchy, List<INode> convertingNodes)
			{
				NodeImpl root = new NodeImpl(hierarchy);
				for (int i = 0; i < convertingNodes.Count; i++)
				{
					if (!(convertingNodes[i] is NodeImpl) && convertingNodes[i].Item == hierarchy.Component)
						convertingNodes[i] = root;
				}
				root._children.AddRange(BuildTree(hierarchy.Members, root, convertingNodes).ToList());
				return root;
			}

			private static IEnumerable<NodeImpl> BuildTree(IEnumerable<TxMemberDesigner> members, NodeImpl parent, List<INode> convertingNodes)
			{
				List<NodeImpl> nodes = new List<NodeImpl>();
				foreach (TxMemberDesigner member in members)
				{
					NodeImpl node = new NodeImpl(member, parent);
					for (int i = 0; i < convertingNodes.Count; i++)
					{
						if (!(convertingNodes[i] is NodeImpl) && convertingNodes[i].Item == member.Component)
							convertingNodes[i] = node;
					}
					node._children.AddRange(BuildTree(member.ChildMembers, node, convertingNodes).ToList());
					nodes.Add(node);
				}
				return nodes;
			}

			public NodeImpl(TablixMember component)
			{
				_component = component;
			}

			private NodeImpl(TxHierarchyDesigner root)
			{
				_hierarchy = root;
			}

			private NodeImpl(TxMemberDesigner member, INode parent)
			{
				_member = member;
				_component = member.Component;
				_parent = (NodeImpl)parent;
			}

			public INode Parent
			{
				get { return _parent; }
			}

			public object Item
			{
				get
				{
					object item = _component;
					if (item == null)
						item = _hierarchy.Component;
					return item;
				}
			}

			public object Color
			{
				get
				{
					if (_component == null)
						return null;
					return _component.Grouping;
				}
				// Only a Grouping or null is accepted, and never on the root. Member-backed nodes
				// write through the designer property, and detached ones set the component.
				set
				{
					if (_component == null || value != null && !(value is Grouping))
						throw new InvalidOperationException();

					Grouping grouping = value as Grouping;
					if (_member != null)
					{
						_member.ComponentGroupingProperty.SetValue(_component, grouping);
						return;
					}
					_component.Grouping = grouping;
				}
			}

			public object Value
			{
				get
				{
					if (_component == null)
						return null;
					return _component.TablixHeader;
				}
				// Accepts only a TablixHeader or null, written through the designer property when
				// a member designer exists.
				set
				{
					if (_component == null || value != null && !(value is TablixHeader))
						throw new InvalidOperationException();

					TablixHeader header = value as TablixHeader;
					if (_member != null)
					{
						_member.ComponentTablixHeaderProperty.SetValue(_component, header);
						return;
					}
					_component.TablixHeader = header;
				}
			}

			public Length Size
			{
				get
				{
					if (_component == null || _component.TablixHeader == null)
						return Length.Zero;
					return _component.TablixHeader.Size;
				}
				// Needs an existing header; member-backed nodes resize through the header
				// designer.
				set
				{
					if (_component == null || _component.TablixHeader == null)
						throw new InvalidOperationException();

					if (_member != null)
					{
						_member.Header.SetSize(value);
						return;
					}
					if (_component != null)
						_component.TablixHeader.Size = value;
				}
			}

			public IEnumerable<INode> Children
			{
				get { return _children.Select<NodeImpl, INode>(n => n); }
				// Replacing the children re-parents each new child to this node; every child must
				// be a NodeImpl, or the cast throws.
				set
				{
					_children.Clear();
					_children.AddRange(value.Select(n => (NodeImpl)n).ToList());
					foreach (NodeImpl child in _children)
						child._parent = this;
				}
			}
		}
	}
}
