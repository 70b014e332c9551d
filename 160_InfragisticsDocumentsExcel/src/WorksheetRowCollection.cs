/*
 * Keeps the rows of one worksheet and maps between row indexes and vertical distances. Rows are
 * created only when asked for and are stored in a load-on-demand tree whose nodes each span 32
 * rows. Inserts and removals run through the worksheet's cell shift: InsertRemoveOperationWrapper
 * changes the tree inside that shift, and a CollectionChangeContext carries the index, the count,
 * the displaced rows and a formula map, so UndoAdd and UndoRemove can run the opposite operation
 * and put those rows back. Changes not yet merged into the tree are kept as adjustment points, and
 * distance and index queries first work on the tree and then correct for them. Cached heights are
 * tied to a version counter that OnRowHeightsChanged bumps after inserts, removals and height
 * changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Infragistics.Documents.Excel.Filtering;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// A collection of <see cref="WorksheetRow"/>.
    /// </summary>
    
    public partial class WorksheetRowCollection : RowColumnCollectionBase<WorksheetRow>
    {
        /// <summary>
        /// Slots in _ChangeInfos; NextID is one past the last slot and sizes the array.
        /// </summary>
        private const int AddID = 0;
        private const int RemoveID = 1;
        private const int NextID = 2;

        /// <summary>
        /// Built once by the static constructor and shared by every collection; it is indexed by
        /// AddID and RemoveID.
        /// </summary>
        private static readonly ChangeInfo[] _ChangeInfos;

        /// <summary>
        /// Set by CreateLoadOnDemandTree; every distance, index and height-cache call below goes
        /// through it, so it must exist before any of those are used.
        /// </summary>
        private RowsLoadOnDemandTree tree;

        /// <summary>The index of the row read last while a sheet is loaded; a row without a number follows it.</summary>
        internal int LastLoadedIndex { get; set; } = -1;

        static WorksheetRowCollection()
        {
            _ChangeInfos = CreateChangeInfos();
        }

        /// <summary>
        /// The base gets the row limit of the workbook's format at creation time; MaxCount reads
        /// the limit again on each access, so a later format change is picked up.
        /// </summary>
        internal WorksheetRowCollection(Worksheet parentWorksheet) : base(parentWorksheet, Workbook.GetMaxRowCount(parentWorksheet.CurrentFormat)) { }

        internal override LoadOnDemandTree<WorksheetRow> CreateLoadOnDemandTree()
        {
            tree = new RowsLoadOnDemandTree(this);

            return tree;
        }

        /// <summary>
        /// Called for an index that has no row yet; a row object exists only once something asks
        /// for it.
        /// </summary>
        internal override WorksheetRow CreateValue(int index)
        {
            return new WorksheetRow(this.Worksheet, index);
        }
        internal override int GetItemIndex(WorksheetRow row)
        {
            return row.Index;
        }
        /// <summary>
        /// Passes on the flag that tells the row whether the index change comes from applying
        /// history to the tree.
        /// </summary>
        internal override void InitializeItemIndex(WorksheetRow row, int index, bool applyingChangesToTree)
        {
            row.InitializeIndex(index, applyingChangesToTree);
        }
        /// <summary>
        /// A row taken out by a removal still exists as an object, but it no longer counts as an
        /// item of the collection.
        /// </summary>
        internal override bool IsItemStillValid(WorksheetRow row)
        {
            return !row.WasRemoved;
        }
        #region MaxCount
        protected internal override int MaxCount
        {
            get
            {
                return Workbook.GetMaxRowCount(this.Worksheet.CurrentFormat);
            }
        }
        #endregion Max Count
        /// <summary>
        /// Base state is updated first, then each row already created is told about the new format;
        /// rows not yet created are not visited.
        /// </summary>
        internal override void OnCurrentFormatChanged()
        {
            base.OnCurrentFormatChanged();
            foreach (WorksheetRow item in this)
                item.OnCurrentFormatChanged();
        }

        /// <summary>
        /// The index argument is not used; the message reports the workbook's maximum row count
        /// instead.
        /// </summary>
        internal override void ThrowIndexOutOfRangeException(int index)
        {
            throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_MaxRows", this.Worksheet.Workbook.MaxRowCount));
        }

        /// <summary>
        /// Each created row adds its own violations for testFormat to limitErrors.
        /// </summary>
        internal override void VerifyFormatLimits(FormatLimitErrors limitErrors, WorkbookFormat testFormat)
        {
            foreach (WorksheetRow row in this)
                row.VerifyFormatLimits(limitErrors, testFormat);
        }

        #region ChangeInfos

        /// <summary>
        /// Wraps the getter and the undo setter in a typed ChangeInfo over CollectionChangeContext;
        /// the last two constructor arguments are passed as null.
        /// </summary>
        private static ChangeInfo CreateChangeInfo<TValue>(string name, ExcelChangeAction changeType, Func<CollectionChangeContext, TValue> getter, Action<CollectionChangeContext, TValue> setter, Action<CollectionChangeContext, TValue> setterCore, WorksheetPermissions permissionsRequired, bool isUndoable = true, bool isTransactional = true)
        {
            return new ChangeInfo<CollectionChangeContext, TValue>(name, changeType, getter, setter, setterCore, isUndoable, permissionsRequired, isTransactional, null, null);
        }

        /// <summary>
        /// The Add entry's setter undoes an insert by calling UndoAdd, and the Remove entry's
        /// setter undoes a removal by calling UndoRemove. Both getters return the context's start
        /// index, and neither sets a setterCore.
        /// </summary>
        private static ChangeInfo[] CreateChangeInfos()
        {
            ChangeInfo[] changeInfos = new ChangeInfo[NextID];

            ChangeInfo.PopulateArray(changeInfos, AddID, CreateChangeInfo<int>("Add", ExcelChangeAction.InsertRows,
                context => context._index,
                (context, oldIndex) => UndoAdd(context, oldIndex),
                null, WorksheetPermissions.InsertRows, true, true));

            ChangeInfo.PopulateArray(changeInfos, RemoveID, CreateChangeInfo<int>("Remove", ExcelChangeAction.DeleteRows,
                context => context._index,
                (context, oldIndex) => UndoRemove(context, oldIndex),
                null, WorksheetPermissions.DeleteRows, true, true));

            return changeInfos;
        }

        #endregion //ChangeInfos

        #region RowsLoadOnDemandTree

        /// <summary>
        /// Tree node for rows; the extent of an item is the row's resolved height, asked for with
        /// true.
        /// </summary>
        private class RowBinaryTreeNode : RowColumnBinaryTreeNode<WorksheetRow>
		{
			public RowBinaryTreeNode(int index, IBinaryTreeNodeOwner<WorksheetRow> parent, LoadOnDemandTree<WorksheetRow> tree)
				: base(index, parent, tree)
            {
            }	
	
			internal override int GetItemExtent(WorksheetRow item, int relativeIndex)
			{
				return item.GetResolvedHeight(true);
			}
		}

		/// <summary>
		/// Row tree that answers distance-to-index and index-to-distance queries. Insert and remove
		/// history not yet merged into the nodes stays in ChangeAdjustments as
		/// RowChangeAdjustmentPoint entries, and every query corrects for them.
		/// </summary>
		private class RowsLoadOnDemandTree : RowColumnLoadOnDemandTree<WorksheetRow>
		{
			/// <summary>
			/// Bumped by OnRowHeightsChanged. Each adjustment point keeps its own copy and drops
			/// its cached positions and heights when the two differ.
			/// </summary>
			private int positionVersion;

			public RowsLoadOnDemandTree(WorksheetRowCollection owner) : base(owner) { }

			internal override LoadOnDemandTree<WorksheetRow>.BinaryTreeNode CreateNode(int nodeStartIndex, IBinaryTreeNodeOwner<WorksheetRow> owner)
			{
				return new RowBinaryTreeNode(nodeStartIndex, owner, this);
			}

            protected override LoadOnDemandTree<WorksheetRow>.ChangeAdjustmentPoint CreateAdjustmentPoint(LoadOnDemandTree<WorksheetRow>.ChangeHistoryItem historyItem, int offset, int count)
            {
                return new RowChangeAdjustmentPoint(this, historyItem, offset, count);
            }

            protected override LoadOnDemandTree<WorksheetRow>.ChangeHistoryItem CreateHistoryItemAdd(int index, int count)
            {
                return new RowChangeHistoryItemAdd(index, count);
            }

            protected override LoadOnDemandTree<WorksheetRow>.ChangeHistoryItem CreateHistoryItemRemove(int index, int count)
            {
                return new RowChangeHistoryItemRemove(index, count);
            }

            public int PositionVersion
			{
				get { return positionVersion; }
			}
			#region AdjustIndexForItemInUnallocatedNode
			/// <summary>
			/// Moves itemIndex forward through rows that have no node, counting each at
			/// unallocatedItemExtent, and leaves the remainder in distanceToItem. Example: index
			/// 64, distance 50 and extent 15 give 3 rows, so the index becomes 67 and the distance
			/// 5. The move is capped so the index never passes MaxItems - 1. A zero extent (hidden
			/// default rows) leaves both values unchanged, which also avoids a division by zero.
			/// </summary>
			private void AdjustIndexForItemInUnallocatedNode(ref int itemIndex, ref long distanceToItem, int unallocatedItemExtent)
			{
				if (unallocatedItemExtent == 0)
					return;

				int rowsToMove = (int)(distanceToItem / unallocatedItemExtent);
				rowsToMove = Math.Min(rowsToMove, MaxItems - itemIndex - 1);
				itemIndex = itemIndex + rowsToMove;
				distanceToItem = distanceToItem - (long)rowsToMove * (long)unallocatedItemExtent;
			}
			#endregion //AdjustIndexForItemInUnallocatedNode

			#region CalculateExtentAdjustment

			/// <summary>
			/// Returns the net extent that pending adjustments up to itemIndex add to a distance
			/// measured in the original tree. The loop stops at the first adjustment that starts
			/// after itemIndex, so it relies on ChangeAdjustments being ordered by
			/// AdjustedStartIndex. A removal subtracts its full height. An insert that ends before
			/// itemIndex adds its full height, and an insert that reaches itemIndex adds only its
			/// rows above it. Example: three rows inserted at 10 to 12 with itemIndex 11 add only
			/// the height of row 10.
			/// </summary>
			internal long CalculateExtentAdjustment(int itemIndex, int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
			{
				long adjustment = 0;
				List<ChangeAdjustmentPoint> adjustments = this.ChangeAdjustments;
				int adjustmentCount = adjustments == null ? 0 : adjustments.Count;
				for (int i = 0; i < adjustmentCount; i++)
				{
					RowChangeAdjustmentPoint currentAdjustment = adjustments[i] as RowChangeAdjustmentPoint;

					if (currentAdjustment.AdjustedStartIndex > itemIndex)
							break;
					int adjustmentHeight = 0;
					if ( ! currentAdjustment.IsAdd || currentAdjustment.AdjustedEndIndex < itemIndex)
					{
						adjustmentHeight = currentAdjustment.GetTotalAdjustmentHeight(defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
					}
					else
					{
						int count = itemIndex - currentAdjustment.AdjustedStartIndex;
						for (int j = 0; j < count; j++)
							adjustmentHeight += currentAdjustment.GetRowHeight(j, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
					}

					if (currentAdjustment.IsAdd)
						adjustment += adjustmentHeight;
					else
						adjustment -= adjustmentHeight;
				}

				return adjustment;
			}
			#endregion //CalculateExtentAdjustment

			#region GetDistanceToTopOfRows
			/// <summary>
			/// The default row height stands in for rows with no height of their own. Rows that
			/// have no node also use it, except when default rows are hidden and hidden rows are
			/// not counted; then those rows take no space.
			/// </summary>
			public void GetDistanceToTopOfRows(int topRowIndex, int bottomRowIndex, out long distanceToTopRow, out long distanceToBottomRow, bool treatAllAsVisible)
			{
				int defaultItemExtent = worksheet.DefaultRowHeight;
				int unallocatedItemExtent = defaultItemExtent;
				if ( ! treatAllAsVisible && worksheet.DefaultRowHidden)
					unallocatedItemExtent = 0;
				GetDistanceToBeginningOfItems(topRowIndex, bottomRowIndex, out distanceToTopRow, out distanceToBottomRow, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
			}
			#endregion //GetDistanceToTopOfRows

            #region GetDistanceToBeginningOfItems
            /// <summary>
            /// Distances are found first in the original tree, using tree indexes, and then
            /// corrected with CalculateExtentAdjustment, which works on the current item indexes.
            /// Row 0 starts at distance 0, so a request for row 0 alone returns at once.
            /// </summary>
            protected void GetDistanceToBeginningOfItems(int firstItemIndex, int lastItemIndex, out long distanceToFirstItem, out long distanceToLastItem, int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
			{
				distanceToFirstItem = 0;
				distanceToLastItem = 0;
				if (firstItemIndex == 0 && lastItemIndex == 0)
					return;
				// convert the indexes from item indexes to tree indexes
				int firstTreeIndex = Math.Max(ConvertItemIndexToTreeIndex(firstItemIndex), 0);
				// The conversion is skipped when both indexes are the same, and a negative
				// converted index is raised to 0.
				int lastTreeIndex = lastItemIndex == firstItemIndex ? firstTreeIndex : Math.Max(ConvertItemIndexToTreeIndex(lastItemIndex), 0);

				GetDistanceToBeginningOfItemsInTree(firstTreeIndex, lastTreeIndex, ref distanceToFirstItem, ref distanceToLastItem, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);

				// now take the changes that have been made to the original tree into account.
				distanceToFirstItem = distanceToFirstItem + CalculateExtentAdjustment(firstItemIndex, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
				if (firstItemIndex == lastItemIndex)
				{
					distanceToLastItem = distanceToFirstItem;
					return;
				}
				distanceToLastItem = distanceToLastItem + CalculateExtentAdjustment(lastItemIndex, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
			}

			/// <summary>
			/// Walks the allocated nodes, expecting them in ascending order with each spanning 32
			/// rows from FirstItemIndex. It adds the whole extent of nodes before the target
			/// blocks, 32 rows of unallocatedItemExtent for each empty block between nodes, and
			/// per-row extent inside the target node or gap. tempIndex is the first row after the
			/// previous node; fromIndex is the block being looked for, first the first item's block
			/// and then the last item's. Example: one node at 64, extent 20, both items at row 10:
			/// row 10 lies in the gap before 64, so both distances become 200.
			/// </summary>
			private void GetDistanceToBeginningOfItemsInTree(int firstItemIndex, int lastItemIndex, ref long distanceToFirstItem, ref long distanceToLastItem, int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
			{
				// Extent of one 32-row block that has no node.
				long totalUnallocatedExtent = unallocatedItemExtent * 32;
				int firstNodeFirstItemIndex = firstItemIndex - firstItemIndex % 32;
				int lastNodeFirstItemIndex = lastItemIndex - lastItemIndex % 32;
				long accumulatedUnallocatedSize = unallocatedItemExtent;
				int fromIndex = firstNodeFirstItemIndex;
				bool foundFirstItem = false;
				int tempIndex = 0;
				int tempExtentMultiplier;

				foreach (BinaryTreeNode node in GetNodesEnumerator())
				{
					RowBinaryTreeNode currentNode = (RowBinaryTreeNode)node;

					// this adds all the extent between the beginning of the rows and the beginning of the item that is requeted
					if ( ! foundFirstItem)
					{
						// Counts the whole empty blocks from the end of the previous node up to
						// this node or the first item's block, whichever comes first.
						tempExtentMultiplier = (Math.Min(firstNodeFirstItemIndex, currentNode.FirstItemIndex) - tempIndex) / 32;
						distanceToFirstItem += (tempExtentMultiplier) * totalUnallocatedExtent;
					}

					// this adds all the extent between the beginning of the rows and the end of the item that is requeted
					tempExtentMultiplier = (Math.Min(lastNodeFirstItemIndex, currentNode.FirstItemIndex) - tempIndex) / 32;
					distanceToLastItem += (tempExtentMultiplier) * totalUnallocatedExtent;

					// determine if we are in teh unallocated area between the nodes
					if (fromIndex < currentNode.FirstItemIndex)
					{
						// if we have not found any of the items yet, we need to add the rest of the distance to the the refernces distance.
						if ( ! foundFirstItem)
						{
							// The first item lies in a gap. Rows from the start of its block up to
							// it count at the unallocated extent, and the search then moves to the
							// last item's block.
							distanceToFirstItem += accumulatedUnallocatedSize * (firstItemIndex - fromIndex);
							foundFirstItem = true;
							fromIndex = lastNodeFirstItemIndex;
						}

						// add the rest of the unallocated size to the ending references ditance if the item is in the unallocated
						if (fromIndex < currentNode.FirstItemIndex)
						{
							// The last item also lies in a gap before this node, so the walk ends
							// here.
							distanceToLastItem += accumulatedUnallocatedSize * (lastItemIndex - fromIndex);
							return;
						}
					}

					// this are in the node where the items are expected to be
					if (currentNode.FirstItemIndex == fromIndex)
					{
						// the same node contains both Bounding rows, try to get the distance from the row to its node
						if ( ! foundFirstItem)
						{
							// The target block has a node, so the distance inside that node is
							// added and the search moves on to the last item's block.
							distanceToFirstItem += GetDistanceToItemInNode(firstItemIndex, currentNode, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
							foundFirstItem =  true;
							fromIndex = lastItemIndex - lastItemIndex % 32;
						}

						// we are in the same node with both bounding items.
						if (currentNode.FirstItemIndex == fromIndex)
						{
							distanceToLastItem += GetDistanceToItemInNode(lastItemIndex, currentNode, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
							return;
						}
						else if (currentNode.FirstItemIndex < fromIndex)
						{
							distanceToLastItem += currentNode.GetTotalExtent(defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
						}
					}
					else if (currentNode.FirstItemIndex < fromIndex)
					{
						// A node before the target block counts in full. Once the first item has
						// been found, only the last distance grows.
						int nodeExtent = currentNode.GetTotalExtent(defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
						distanceToFirstItem += foundFirstItem ? 0 : nodeExtent;
						distanceToLastItem += nodeExtent;
					}

					tempIndex = currentNode.FirstItemIndex + 32;
				}

				// Reached when an item lies beyond the last allocated node; every row from the end
				// of that node up to the item is unallocated.
				if ( ! foundFirstItem)
					distanceToFirstItem +=  (firstItemIndex - tempIndex) * unallocatedItemExtent;

				distanceToLastItem +=  (lastItemIndex - tempIndex) * unallocatedItemExtent;
			}

			/// <summary>
			/// Returns the distance from the node's first row to itemIndex. Relative index 32 is
			/// the row just after the node, so the node's whole extent is returned for it.
			/// </summary>
			private static int GetDistanceToItemInNode(int itemIndex, RowBinaryTreeNode currentNode, int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
			{
				int relativeItemIndex = itemIndex - currentNode.FirstItemIndex;

                if (relativeItemIndex == 0)
                    return 0;

                if (relativeItemIndex == 32)
                    return currentNode.GetTotalExtent(defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);

                return currentNode.CalculateCumulativeHeight(relativeItemIndex, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
            }
			#endregion //GetDistanceToBeginningOfItems
			#region GetItemsInRange
			/// <summary>
			/// The inverse of GetDistanceToBeginningOfItems: it turns two distances into row
			/// indexes and leaves in each distance the offset into the row it found. If a distance
			/// falls inside rows added by an insert, the row is found inside that adjustment.
			/// Otherwise the distance is moved back to original-tree terms, less the height of
			/// earlier inserts and plus the height of earlier removals, and the index is shifted by
			/// their row counts after the tree search.
			/// </summary>
			protected void GetItemsInRange(ref long distanceToFirstItem, ref long distanceToLastItem, out int firstItemIndex, out int lastItemIndex, int maxItemIndex, int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
			{
				firstItemIndex = 0;
				lastItemIndex = 0;
				// try to find the items in the original tree
				// then adjust for changes to the original tree
				long localDistanceToFirstItem = distanceToFirstItem;
				long localDistanceToLastItem = distanceToLastItem;

				// find the adjustment that contains the distance because the item falls into the ChangeAdjustment.
				RowChangeAdjustmentPoint firstItemInAdjustment = null;
				RowChangeAdjustmentPoint lastItemInAdjustment = null;
				int distanceToFirstItemInAdjustment = 0;
				int distanceToLastItemInAdjustment = 0;

				int firstItemAdjustmentCount = 0;
				int lastItemAdjustmentCount = 0;

				List<ChangeAdjustmentPoint> adjustments = this.ChangeAdjustments;
				int adjustmentCount = adjustments == null ? 0 : adjustments.Count;
				for (int i = 0; i < adjustmentCount; i++)
				{
					RowChangeAdjustmentPoint currentAdjustment = adjustments[i] as RowChangeAdjustmentPoint;
					long adjustmentPosition = currentAdjustment.GetFirstRowPosition(defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);

					// the adjustment does not contain the position, nor do any after it
					if (adjustmentPosition > distanceToFirstItem && adjustmentPosition > distanceToLastItem)
						break;

					int adjustmentHeight = currentAdjustment.GetTotalAdjustmentHeight(defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
					// Only the first adjustment that contains the first distance is kept; later
					// adjustments leave it alone.
					if (firstItemInAdjustment == null && adjustmentPosition <= distanceToFirstItem)
					{
						if (currentAdjustment.IsAdd)
						{
							if (adjustmentPosition + adjustmentHeight > distanceToFirstItem)
							{
								// the item is in the rows added by the adjustment
								firstItemInAdjustment = currentAdjustment;
								// Offset of the first distance from the top of the inserted rows;
								// GetIndexAtRelativePosition later turns it into a row.
								distanceToFirstItemInAdjustment = (int)(distanceToFirstItem - adjustmentPosition);
							}
							else
							{
								// shift the distances for the addition
								localDistanceToFirstItem = Math.Max(localDistanceToFirstItem - adjustmentHeight, 0);
								// Rows inserted above the distance raise the final index by their
								// count.
								firstItemAdjustmentCount += currentAdjustment.AdjustedCount;
							}
						}
						else
						{
							// shift the distances for the removal
							localDistanceToFirstItem += adjustmentHeight;
							// Removed rows above the distance lower the final index by their
							// count, and their height is added back to reach the same spot in the
							// original tree.
							firstItemAdjustmentCount -= currentAdjustment.AdjustedCount;
						}
					}

					if (lastItemInAdjustment == null && adjustmentPosition <= distanceToLastItem)
					{
						if (currentAdjustment.IsAdd)
						{
							if (adjustmentPosition + adjustmentHeight > distanceToLastItem)
							{
								// the item is in the rows added by the adjustment
								lastItemInAdjustment = currentAdjustment;
								distanceToLastItemInAdjustment = (int)(distanceToLastItem - adjustmentPosition);
							}
							else
							{
								// shift the distances for the addition
								localDistanceToLastItem = Math.Max(localDistanceToLastItem - adjustmentHeight, 0);
								lastItemAdjustmentCount += currentAdjustment.AdjustedCount;
							}
						}
						else
						{
							// shift the distances for the removal
							localDistanceToLastItem += adjustmentHeight;
							lastItemAdjustmentCount -= currentAdjustment.AdjustedCount;
						}
					}
				}

				// only get the items in the original tree if one of the upper bounds items were not included in the new rows
				bool itemsAreInTree = true;
				// If both distances fall in inserted rows, the tree is not searched. If only one
				// does, its tree distance is set to the other one's, so the search still works on
				// a valid pair; the result for that one is replaced below.
				if (firstItemInAdjustment != null)
					if (lastItemInAdjustment != null)
						itemsAreInTree = false;
					else
						localDistanceToFirstItem = localDistanceToLastItem;
				else if (lastItemInAdjustment != null)
					localDistanceToLastItem = localDistanceToFirstItem;

				if (itemsAreInTree)
				{
					// The tree search replaces the distances with the offsets into the rows it
					// found.
					GetItemsInRangeInTree(ref localDistanceToFirstItem, ref localDistanceToLastItem, ref firstItemIndex, ref lastItemIndex, maxItemIndex, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
					distanceToFirstItem = localDistanceToFirstItem;
					distanceToLastItem = localDistanceToLastItem;
				}

				// determine the rows in the upper bounding adjustment or adjust for the changes to the bounding adjustment
				if (firstItemInAdjustment != null)
				{
					// An index inside inserted rows is the adjustment's start plus the row found
					// within it, and the distance becomes the offset inside that row.
					firstItemIndex = firstItemInAdjustment.AdjustedStartIndex + firstItemInAdjustment.GetIndexAtRelativePosition(ref distanceToFirstItemInAdjustment, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
					distanceToFirstItem = distanceToFirstItemInAdjustment;
				}
				else
					firstItemIndex = firstItemIndex + firstItemAdjustmentCount;

				if (lastItemInAdjustment != null)
				{
					lastItemIndex = lastItemInAdjustment.AdjustedStartIndex + lastItemInAdjustment.GetIndexAtRelativePosition(ref distanceToLastItemInAdjustment, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
					distanceToLastItem = distanceToLastItemInAdjustment;
				}
				else
					lastItemIndex = lastItemIndex + lastItemAdjustmentCount;
			}

			/// <summary>
			/// Walks the nodes in order. For each node it first tries the gap of empty blocks
			/// before the node, then the node itself. Indexes grow by the rows passed and distances
			/// shrink by their extents until each distance falls inside an area. It returns as soon
			/// as the last item is found.
			/// </summary>
			private void GetItemsInRangeInTree(ref long distanceToFirstItem, ref long distanceToLastItem, ref int firstItemIndex, ref int lastItemIndex, int maxItemIndex, int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
			{
				long totalUnallocatedExtent = unallocatedItemExtent * 32;

				bool foundFirstItem = false;
				int fromItemIndex = 0;
				foreach (BinaryTreeNode node in GetNodesEnumerator())
				{
					RowBinaryTreeNode currentNode = (RowBinaryTreeNode)node;

					// the items are in an unallocated region so return that 32 rows are unallocated
					int skippedRowFromNodes = (currentNode.FirstItemIndex - fromItemIndex) / 32;
					long skippedHeightFromNodes = skippedRowFromNodes * totalUnallocatedExtent;
					if (TryFindEndOfBothItems(null, skippedHeightFromNodes, skippedRowFromNodes, ref distanceToFirstItem, ref distanceToLastItem, ref firstItemIndex, ref lastItemIndex, ref foundFirstItem,
													defaultItemExtent, unallocatedItemExtent, treatAllAsVisible))
					{
						return;
					}

					// the item is in the current node
					int nodeExtent = currentNode.GetTotalExtent(defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
					if (TryFindEndOfBothItems(currentNode, nodeExtent, 1, ref distanceToFirstItem, ref distanceToLastItem, ref firstItemIndex, ref lastItemIndex, ref foundFirstItem,
													defaultItemExtent, unallocatedItemExtent, treatAllAsVisible))
					{
						return;
					}

					fromItemIndex = currentNode.FirstItemIndex + 32;
				}

				// no rows were found and the distances are still out of range
				if (unallocatedItemExtent == 0)
				{
					// Unallocated rows have zero height, so any distance left after the last node
					// reaches no row, and the item is put on the last row allowed.
					if ( ! foundFirstItem)
						firstItemIndex = maxItemIndex;
					lastItemIndex = maxItemIndex;
				}
				else
				{
					// Otherwise the remaining distance is spread over the unallocated rows past
					// the last node.
					if ( ! foundFirstItem)
						AdjustIndexForItemInUnallocatedNode(ref firstItemIndex, ref distanceToFirstItem, unallocatedItemExtent);
					AdjustIndexForItemInUnallocatedNode(ref lastItemIndex, ref distanceToLastItem, unallocatedItemExtent);
				}
			}

			/// <summary>
			/// While adjustments are pending, the first pass may give indexes outside 0 to MaxItems
			/// - 1. In that case the history is merged into the tree, the extent cache is reset,
			/// the original distances are restored and the search runs again on the merged tree.
			/// </summary>
			public void GetIndexesOfRows(ref long distanceToTopRow, ref long distanceToBottomRow, out int topRowIndex, out int bottomRowIndex, bool treatAllAsVisible)
			{
				int defaultItemExtent = worksheet.DefaultRowHeight;
				int unallocatedItemExtent = defaultItemExtent;
				if (!treatAllAsVisible && worksheet.DefaultRowHidden)
					unallocatedItemExtent = 0;


				long originalTopStartPostion = distanceToTopRow;
				long originalBottomStartPosition = distanceToBottomRow;

				// The limit passed is the last row index of the current format.
				GetItemsInRange(ref distanceToTopRow, ref distanceToBottomRow, out topRowIndex, out bottomRowIndex, Workbook.GetMaxRowCount(this.worksheet.CurrentFormat) - 1, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);

				if (topRowIndex < 0 || topRowIndex >= MaxItems ||
					bottomRowIndex < 0 || bottomRowIndex >= MaxItems)
				{
					ApplyChangeHistoryToTree();
					ResetExtentCache(false);
					distanceToTopRow = originalTopStartPostion;
					distanceToBottomRow = originalBottomStartPosition;

					GetItemsInRange(ref distanceToTopRow, ref distanceToBottomRow, out topRowIndex, out bottomRowIndex, Workbook.GetMaxRowCount(this.worksheet.CurrentFormat) - 1, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
				}
			}

			/// <summary>
			/// Steps through the node's 32 slots, subtracting each row's extent until the remaining
			/// distance is smaller than the current row's. Hidden rows are skipped unless treated
			/// as visible, and missing or removed rows use unallocatedItemExtent. Example: distance
			/// 30 over rows of 20 and 20 returns slot 1 with 10 left. If the distance runs past
			/// every slot, slot 31 is returned with whatever remains.
			/// </summary>
			private static int GetRelativeItemIndex(RowBinaryTreeNode node, ref long distanceToItem, int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
			{
				WorksheetRow[] rows = node.Values;
				for (int i = 0; i < 32; i++)
				{
					WorksheetRow row = rows[i];
					int itemExtent;
					if (row == null || row.WasRemoved)
						itemExtent = unallocatedItemExtent;
					else
					{
						if (!treatAllAsVisible && row.Hidden)
							continue;
						itemExtent = node.GetItemExtent(row, i);
					}

					// A negative extent means the row has no height of its own, so the default is
					// used.
					if (itemExtent < 0)
						itemExtent = defaultItemExtent;

					if (distanceToItem < itemExtent)
						return i;
					else
						distanceToItem -= itemExtent;
				}

				return 31;
			}
			#endregion //GetItemsInRange
			#region OnRowHeightsChanged
			/// <summary>
			/// Makes every adjustment point recompute its cached positions and heights on next use;
			/// the tree's own extent cache is not touched.
			/// </summary>
			public void OnRowHeightsChanged()
			{
				positionVersion++;
			}
			#endregion //OnRowHeightsChanged
			#region TryFindEndOfItem
			/// <summary>
			/// Tries the first item only until it is found and always tries the last, because both
			/// can land in the same area. Returns true only once the last item is found, which ends
			/// the caller's walk.
			/// </summary>
			private bool TryFindEndOfBothItems(RowBinaryTreeNode currentNode, long nodeExtent, int nodeCount, ref long distanceToFirstItem, ref long distanceToLastItem, ref int firstItemIndex, ref int lastItemIndex, ref bool foundFirstItem,
												int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
			{
				if ( ! foundFirstItem)
				{
					if (TryFindEndOfItem(currentNode, nodeExtent, nodeCount, ref distanceToFirstItem, ref firstItemIndex, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible))
					{
						foundFirstItem = true;
						// no return here because the last item may also have been in the same area.
					}
				}

				if (TryFindEndOfItem(currentNode, nodeExtent, nodeCount, ref distanceToLastItem, ref lastItemIndex, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible))
					return true;

				return false;
			}

			/// <summary>
			/// Returns true when distanceToItem lies inside this area and resolves it to a row; the
			/// area is a node, or a gap of nodeCount empty blocks when currentNode is null.
			/// Otherwise the area's rows and extent are skipped, except when the area ends at
			/// MaxItems: then the item is clamped to the area's last row and the overflow stays in
			/// the distance. Example: extent 640 of rows of 20 and distance 700 give oldDistance
			/// 61; 639 resolves to slot 31 with 19 left, and 19 + 61 = 80 is returned.
			/// </summary>
			private bool TryFindEndOfItem(RowBinaryTreeNode currentNode, long nodeExtent, int nodeCount, ref long distanceToItem, ref int itemIndex, int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
			{
				if (distanceToItem < nodeExtent)
				{
					if (currentNode == null)
						AdjustIndexForItemInUnallocatedNode(ref itemIndex, ref distanceToItem, unallocatedItemExtent);
					else
						itemIndex = itemIndex + GetRelativeItemIndex(currentNode, ref distanceToItem, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
					return true;
				}
				
				// the bounding item is farther down than the end of the list, set the item to the last row in the sheet.
				int numberOfRows = nodeCount * 32;
				if (itemIndex + numberOfRows == MaxItems)
				{
					long oldDistance = distanceToItem - (nodeExtent - 1);
					distanceToItem = nodeExtent - 1;
					if (currentNode == null)
						AdjustIndexForItemInUnallocatedNode(ref itemIndex, ref distanceToItem, unallocatedItemExtent);
					else
						itemIndex = itemIndex + GetRelativeItemIndex(currentNode, ref distanceToItem, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);

					distanceToItem += oldDistance;
				}
				else
				{
					distanceToItem -= nodeExtent;
					itemIndex = itemIndex + numberOfRows;
				}

				return false;
			}
			#endregion //TryFindEndOfItem

			/// <summary>
			/// A pending insert or removal seen as rows. It caches the distance to its first row
			/// and its total height for each visibility mode, with -1 meaning not yet computed.
			/// </summary>
			[DebuggerDisplay("RowChangeAdjustment: AdjustedIdx:{AdjustedStartIndex}-{AdjustedEndIndex}, IsAdd:{IsAdd}, OriginalCount:{OriginalCount}")]
			private class RowChangeAdjustmentPoint : LoadOnDemandTree<WorksheetRow>.ChangeAdjustmentPoint
			{
				/// <summary>
				/// Compared with the tree's PositionVersion to decide whether the caches below are
				/// stale.
				/// </summary>
				private int positionVersion = 0;
				private long firstRowPosition = -1;
				private long firstRowPositionTreatAsVisible = -1;
				private int totalExtent = -1;
				private int totalExtentTreatAsVisible = -1;

				#region Constructor
				internal RowChangeAdjustmentPoint(RowsLoadOnDemandTree tree, LoadOnDemandTree<WorksheetRow>.ChangeHistoryItem historyItem, int offset, int count)
					: base(tree, historyItem, offset, count)
				{
				}
				#endregion //Constructor

				/// <summary>
				/// Decrementing makes this copy differ from the tree's version, which only counts
				/// up from 0, so the next VerifyVersion clears the caches after the row count
				/// changes.
				/// </summary>
				protected override void OnAdjustedCountChanged()
				{
					positionVersion--;
				}

				#region GetFirstRowPosition
				/// <summary>
				/// Distance from the top of the sheet to AdjustedStartIndex. It is computed through
				/// the tree on first use and cached for each visibility mode.
				/// </summary>
				internal long GetFirstRowPosition(int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
				{
					VerifyVersion();

					long position = treatAllAsVisible ? firstRowPositionTreatAsVisible : firstRowPosition;
					if (position < 0)
					{
						position = GetFirstRowPositionHelper(defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
						if (treatAllAsVisible)
							firstRowPositionTreatAsVisible = position;
						else
							firstRowPosition = position;
					}

					return position;
				}
				#endregion //GetFirstRowPosition	
		
				#region GetIndexAtRelativePosition
				/// <summary>
				/// Walks the adjusted rows, subtracting heights until relativePosition is inside a
				/// row, and leaves the offset into that row. A position past every row gives the
				/// last row, AdjustedCount - 1.
				/// </summary>
				internal int GetIndexAtRelativePosition(ref int relativePosition, int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
				{
					for(int i = 0; i < AdjustedCount; i++)
					{
						int rowHeight = GetRowHeight(i, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
						if (rowHeight > relativePosition)
							return i;

						relativePosition = relativePosition - rowHeight;
					}

					return AdjustedCount - 1;
				}
				#endregion //GetIndexAtRelativePosition

				#region GetRowHeight
				/// <summary>
				/// Maps the adjustment's row to the history item's row by adding
				/// HistortyItemOffset.
				/// </summary>
				internal int GetRowHeight(int index, int defaultItemExtent, int unallocatedItemExtent, bool treatAsVisible)
				{
					return HistoryItem.GetItemExtent(index + HistortyItemOffset, defaultItemExtent, unallocatedItemExtent, treatAsVisible);
				}
				#endregion //GetRowHeight
		
				#region GetTotalAdjustmentHeight
				/// <summary>
				/// Cached like GetFirstRowPosition. VerifyVersion runs first, so a height change
				/// since the last call forces a recount.
				/// </summary>
				internal int GetTotalAdjustmentHeight(int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
				{
					VerifyVersion();

					int totalHeight = treatAllAsVisible ? totalExtentTreatAsVisible : totalExtent;
					if (totalHeight < 0)
					{
						totalHeight = GetTotalExtentHelper(defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
						if (treatAllAsVisible)
							totalExtentTreatAsVisible = totalHeight;
						else
							totalExtent = totalHeight;
					}

					return totalHeight;
				}
				#endregion //GetTotalAdjustmentHeight

				#region GetFirstRowPositionHelper
				/// <summary>
				/// AdjustedStartIndex 0 is at distance 0. Otherwise the tree's
				/// GetDistanceToBeginningOfItems is called with AdjustedStartIndex as the last
				/// index, and only that distance is kept. For a removal the first index is one
				/// lower, so the two indexes differ and the last distance is worked out on its own
				/// instead of being copied from the first.
				/// </summary>
				private long GetFirstRowPositionHelper(int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
				{
					int firstStartIndex = AdjustedStartIndex;

					// check the zero case
					if (firstStartIndex == 0)
						return 0;

					int firstStepIndex = firstStartIndex;
					int lastStepIndex = firstStartIndex;
					if (!IsAdd)
						firstStepIndex--;

					long temp;
					long firstRowPosition;
					((RowsLoadOnDemandTree)_tree).GetDistanceToBeginningOfItems(firstStepIndex, lastStepIndex, out temp, out firstRowPosition, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);

					return firstRowPosition;
				}
				#endregion //GetFirstRowPositionHelper

				#region GetTotalExtentHelper
				/// <summary>
				/// A removal counts each of its rows at unallocatedItemExtent. An insert that still
				/// covers all of its history item reuses that item's cached total, and one that
				/// covers only part sums its own rows.
				/// </summary>
				private int GetTotalExtentHelper(int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
				{
					if ( ! IsAdd)
						return unallocatedItemExtent * this.AdjustedCount;

					LoadOnDemandTree<WorksheetRow>.ChangeHistoryItem historyItem = HistoryItem;
					if (AdjustedCount == historyItem.Count)
						return historyItem.GetTotalExtent(defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);

					int totalExtent = 0;
					for (int i = 0; i < AdjustedCount; i++)
						totalExtent += GetRowHeight(i, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);
					return totalExtent;
				}
				#endregion //GetTotalExtentHelper

				#region VerifyVersion
				/// <summary>
				/// On a version change all four caches go back to -1. For an insert the history
				/// item's cached totals are cleared as well, because GetTotalExtentHelper may reuse
				/// them.
				/// </summary>
				private void VerifyVersion()
				{
					if (positionVersion != ((RowsLoadOnDemandTree)_tree).PositionVersion)
					{
						positionVersion = ((RowsLoadOnDemandTree)_tree).PositionVersion;
						firstRowPosition = -1;
						firstRowPositionTreatAsVisible = -1;
						totalExtent = -1;
						totalExtentTreatAsVisible = -1;
						RowChangeHistoryItemAdd changeHistoryAdd = HistoryItem as RowChangeHistoryItemAdd;
						if (changeHistoryAdd != null)
							changeHistoryAdd.DirtyCachedHeights();
					}
				}
				#endregion //VerifyVersion
			}

			/// <summary>
			/// Insert history that measures the inserted rows. Its totals are cached for each
			/// visibility mode, with -1 meaning not computed, and DirtyCachedHeights clears them.
			/// </summary>
			private class RowChangeHistoryItemAdd : LoadOnDemandTree<WorksheetRow>.ChangeHistoryItemAdd
			{
                private int totalHeight = -1;
                private int totalHeightTreatAllAsVisible = -1;

				internal RowChangeHistoryItemAdd(int index, int count)
					: base(index, count)
				{
				}

				/// <summary>
				/// Height of one inserted row. A row that is missing or removed, or any row when
				/// the history holds no inserted rows, counts as unallocated. A hidden row counts
				/// as 0 unless treated as visible, and a negative resolved height becomes the
				/// default.
				/// </summary>
				internal override int GetItemExtent(int index, int defaultItemExtent, int unallocatedItemExtent, bool treatAsVisible)
				{
					if ( ! HasInsertedItems)
						return unallocatedItemExtent;

					WorksheetRow row = InsertedItems[index];
					if (row == null || row.WasRemoved)
						return unallocatedItemExtent;

					if (!treatAsVisible && row.HiddenInternal)
						return 0;

					int height = row.GetResolvedHeight(treatAsVisible);
					if (height < 0)
						return defaultItemExtent;
					return height;
				}

				internal override int GetTotalExtent(int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
				{
                    if (treatAllAsVisible)
                    {
                        if (totalHeightTreatAllAsVisible < 0)
                            totalHeightTreatAllAsVisible = CalculateCumulativeHeight(_count, defaultItemExtent, unallocatedItemExtent, true);
                        return totalHeightTreatAllAsVisible;
                    }
                    if (totalHeight < 0)
                        totalHeight = CalculateCumulativeHeight(_count, defaultItemExtent, unallocatedItemExtent, false);
                    return totalHeight;
				}

				/// <summary>
				/// Sums the first numberOfItems inserted rows. Without inserted rows, each row
				/// counts at unallocatedItemExtent, and hidden rows add nothing unless treated as
				/// visible.
				/// </summary>
				private int CalculateCumulativeHeight(int numberOfItems, int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
				{
					if ( ! this.HasInsertedItems)
						return unallocatedItemExtent * numberOfItems;

					int cumulativeHeight = 0;

					for (int i = 0; i < numberOfItems; i++)
					{
						WorksheetRow row = InsertedItems[i];
						if (row == null)
							cumulativeHeight += unallocatedItemExtent;
						else if (treatAllAsVisible || !row.Hidden)
						{
							int height = GetItemExtent(i, defaultItemExtent, unallocatedItemExtent, treatAllAsVisible);

							if (height < 0)
								cumulativeHeight += defaultItemExtent;
							else
								cumulativeHeight += height;
						}
					}

					return cumulativeHeight;
				}

				internal void DirtyCachedHeights()
				{
                    this.totalHeight = -1;
                    this.totalHeightTreatAllAsVisible = -1;
				}
			}

			private class RowChangeHistoryItemRemove : LoadOnDemandTree<WorksheetRow>.ChangeHistoryItemRemove
			{
				internal RowChangeHistoryItemRemove(int index, int count)
					: base(index, count)
				{
				}

				/// <summary>
				/// Every removed row is measured as an unallocated row.
				/// </summary>
				internal override int GetItemExtent(int index, int defaultItemExtent, int unallocatedItemExtent, bool treatAsVisible)
				{
					return unallocatedItemExtent;
				}

				internal override int GetTotalExtent(int defaultItemExtent, int unallocatedItemExtent, bool treatAllAsVisible)
				{
					return unallocatedItemExtent * this.Count;
				}
			}
		}

		#endregion //RowsLoadOnDemandTree

		#region InsertRemoveOperationWrapper

		/// <summary>
		/// Lets the worksheet's cell shift run the row insert or removal. OnBeforeShift records the
		/// change and opens sort, filter and conditional format snapshots, and PerformShift changes
		/// the collection. The caller then closes the snapshots with EndFilterSortSnapshot and
		/// passes BeginReturnValue to OnAfterChange.
		/// </summary>
		private class InsertRemoveOperationWrapper : ICellShiftOperationOverride
		{
			internal readonly ChangeInfo ChangeInfo;
			internal readonly CollectionChangeContext Context;
			private object _beginReturnValue;
			internal readonly bool IsInsert;
			internal readonly bool IsUndo;
			internal readonly WorksheetRow RowToClear;

			internal InsertRemoveOperationWrapper(ChangeInfo changeInfo, CollectionChangeContext context, bool isInsert, bool isUndo, WorksheetRow rowToClear = null)
			{
                this.ChangeInfo = changeInfo;
				this.Context = context;
				this._beginReturnValue = null;
				this.IsInsert = isInsert;
				this.IsUndo = isUndo;
				this.RowToClear = rowToClear;
			}

			/// <summary>
			/// Null until OnBeforeShift has run; the callers skip OnAfterChange when it is null.
			/// </summary>
			internal object BeginReturnValue { get { return _beginReturnValue; } }
			/// <summary>
			/// Closes the three snapshots that OnBeforeShift opened.
			/// </summary>
			internal void EndFilterSortSnapshot()
			{
				Worksheet ws = (Worksheet)this.Context.Sheet;
				ws.SortSettings.SnapshotRegionEnd();
				ws.FilterSettings.SnapshotRegionEnd();
				ws.ConditionalFormats.SnapshotRegionEnd();
			}
 
            public int Count { get { return Context._count; } }
            public int Index { get { return Context._index; } }

            /// <summary>
            /// The shift moves rows only.
            /// </summary>
            bool ICellShiftOperationOverride.ShiftsColumns
			{
				get { return false; }
			}
			bool ICellShiftOperationOverride.ShiftsRows
			{
				get { return true; }
			}
			bool ICellShiftOperationOverride.IsRemoveOperation
			{
				get { return !IsInsert; }
			}

			bool ICellShiftOperationOverride.IsUndoOperation
			{
				get { return IsUndo; }
			}

			bool ICellShiftOperationOverride.PerformsShift
			{
				get { return true; }
			}

			Worksheet ICellShiftOperationOverride.Worksheet
			{
				get { return (Worksheet)this.Context.Sheet; }
			}

			/// <summary>
			/// Runs before any cells move. The return value of the change notification is kept for
			/// OnAfterChange, then snapshots of the sort, filter and conditional format regions are
			/// opened before the worksheet is told the operation began.
			/// </summary>
			void ICellShiftOperationOverride.OnBeforeShift(CellShiftOperation shiftOperation)
			{
				Worksheet ws = (Worksheet)this.Context.Sheet;
				_beginReturnValue = this.ChangeInfo.OnBeforeChange(Context.Workbook, ws, null);
				ws.SortSettings.SnapshotRegionBegin(false);
				ws.FilterSettings.SnapshotRegionBegin();
                ws.ConditionalFormats.SnapshotRegionBegin(false);
				ws.OnOperationWithShiftBegin(false);
			}

			/// <summary>
			/// Undo unit creation is allowed while rows are inserted or removed, and the previous
			/// setting is restored afterwards. RowToClear, passed in only from Remove, is cleared
			/// before the tree changes. Always reports that the shift was done.
			/// </summary>
			bool ICellShiftOperationOverride.PerformShift(CellShiftOperation shiftOperation)
			{
				Workbook wb = Context.Workbook;
				bool olPreventUndoUnitCreation = wb.PreventUndoUnitCreation;
				wb.PreventUndoUnitCreation = false;
				if (RowToClear != null)
				{
					RowToClear.ClearCellContents();
				}
				
				WorksheetRowCollection collection = Context._collection;
				if (IsInsert)
				{
                    collection.InsertItems(Index, Count);
                }
				else
				{
                    collection.RemoveItems(Index, Count);
				}

				wb.PreventUndoUnitCreation = olPreventUndoUnitCreation;
				return true;
			}
		}
		#endregion //InsertRemoveOperationWrapper

		/// <summary>
		/// Carries one insert or removal for the change info and its undo. It holds the collection,
		/// the start index, the count, the rows pushed off the sheet or removed, and a formula map.
		/// </summary>
		private struct CollectionChangeContext : IChangeInfoContext, IWorkbookProvider, ISheetProvider
		{
			internal readonly int _index;
			internal readonly int _count;
			internal readonly WorksheetRowCollection _collection;
			internal readonly WorksheetRow[] _rows;
			/// <summary>
			/// Passed to each leaving row's OnRemovedFromCollection and, on undo, to ReinsertRows.
			/// </summary>
			internal readonly Dictionary<WorksheetCellAddress, SingleTargetFormula> _cellFormulas;

			internal CollectionChangeContext(WorksheetRowCollection collection, int index, int count, WorksheetRow[] rows)
			{
				this._collection = collection;
				this._index = index;
				this._count = count;
				this._rows = rows;
				this._cellFormulas = new Dictionary<WorksheetCellAddress, SingleTargetFormula>();
			}

			public Workbook Workbook
			{
				get { return this._collection.Worksheet.Workbook; }
			}

			public Sheet Sheet
			{
				get { return this._collection.Worksheet; }
			}

			public object Source
			{
				get { return this._collection.Worksheet; }
			}
		}
	
		#region this[]
		/// <summary>
		/// Returns the worksheet row at the specified index.
		/// </summary>
		/// <param name="index">The 0-based index of the row to return.</param>
		/// <returns>The row at the specified <paramref name="index"/>.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than zero or greater than MaxCount.</exception>      
		public WorksheetRow this[int index] { get { return InternalIndexer(index); } }
		#endregion this[]

        #region GetDistanceToTopOfRows
        /// <summary>
        /// Index-to-distance query; the tree field must already have been set by
        /// CreateLoadOnDemandTree.
        /// </summary>
        internal void GetDistanceToTopOfRows(int topRowIndex, int bottomRowIndex, out long distanceToTopRow, out long distanceToBottomRow, bool treatAllAsVisible = false)
		{
			tree.GetDistanceToTopOfRows(topRowIndex, bottomRowIndex, out distanceToTopRow, out distanceToBottomRow, treatAllAsVisible);
		}
		#endregion //GetDistanceToTopOfRows

		#region GetIfCreated
		/// <summary>
		/// Looks up an existing row without creating one, so a null result means the row was never
		/// created.
		/// </summary>
		internal WorksheetRow GetIfCreated(int index)
		{
			WorksheetRow result;
			if (this.ItemsInternal.TryGetValue(index, out result))
				return result;
			return null;
		}
		#endregion //GetIfCreated

		#region GetIndexesOfRows
		/// <summary>
		/// Runs the distance-to-index search inside the workbook's metrics cache scope, which ends
		/// when the using block exits.
		/// </summary>
		internal void GetIndexesOfRows(ref long distanceToTopRow, ref long distanceToBottomRow, out int topRowIndex, out int bottomRowIndex, bool treatAllAsVisible = false)
		{
			using(Workbook.CacheMetricsProvider(this.Worksheet.Workbook))
			{
				tree.GetIndexesOfRows(ref distanceToTopRow, ref distanceToBottomRow, out topRowIndex, out bottomRowIndex, treatAllAsVisible);
			}
		}
		#endregion //GetIndexesOfRows
		#region GetNextOrPreviousCellWithValue

		/// <summary>
		/// Scans only rows that exist: those after rowIndex when next is true, and those before it
		/// otherwise. Returns the index of the first row the range yields whose cell block for
		/// columnIndex holds a value. rowIndex itself is never checked, and null means no such row
		/// was found.
		/// </summary>
		internal int? GetNextOrPreviousCellWithValue(int rowIndex, short columnIndex, bool next)
		{
			IEnumerable<WorksheetRow> rows = next ? 
				this.GetItemsInRange(rowIndex + 1, MaxCount - 1, true) : 
				this.GetItemsInRange(0, rowIndex - 1, false);

			foreach (WorksheetRow row in rows)
			{
				WorksheetCellBlock cellBlock = row.TryGetCellBlock(columnIndex);

				if (cellBlock != null)
				{
					if (cellBlock.DoesCellHaveValue(columnIndex))
						return row.Index;
				}
			}
			return null;
		}
		#endregion //GetNextOrPreviousCellWithValue

		#region InitializeFrom
		/// <summary>
		/// Only created rows are set; each becomes hidden exactly when hiddenRows contains it.
		/// </summary>
		internal void InitializeFrom(HiddenRowCollection hiddenRows)
		{
			foreach (WorksheetRow row in this)
				row.Hidden = hiddenRows.Contains(row);
		}
		#endregion //InitializeFrom

		#region Insert

		/// <summary>
		/// Inserts the specified number of rows at the specified <paramref name="index"/>.
		/// </summary>
		/// <param name="index">The 0-based index at which to insert the rows.</param>
		/// <param name="count">The number of rows to insert.</param>
        /// <exception cref="IndexOutOfRangeException"><paramref name="index"/> is less than zero.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="count"/> is not positive.</exception>
        /// <exception cref="InvalidOperationException"><paramref name="index"/> + <paramref name="count"/> - 1 exceeds <see cref="Workbook.MaxRowCount"/>.</exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Workbook is verified inside of method.")]
        public void Insert(int index, int count = 1)
		{
			// Throws first if the worksheet no longer has a workbook.
			this.VerifyWorkbook();

			int maxItems = this.MaxCount;
			
			if (index < 0)
				throw new IndexOutOfRangeException("index");
			if (count < 1)
				throw new ArgumentOutOfRangeException("count");
			// Example: with 100 rows allowed, index 98 and count 3 need rows up to 100, one past
			// the end, so this throws.
			if (index + count > maxItems)
				throw new InvalidOperationException("Max rows exceeded");

			this.InsertInternal(index, count);
		}

		/// <summary>
		/// undoContext is set only by UndoRemove, and its rows are put back after the insert. The
		/// steps run in this order: capture the rows that will fall off the end, shift the cells,
		/// record the change, copy formatting into the new rows, detach the rows that fell off,
		/// reinsert the undo rows, reset the height caches, close the snapshots, then reconnect
		/// formulas.
		/// </summary>
		private void InsertInternal(int index, int count, CollectionChangeContext? undoContext = null)
		{
			int maxRows = MaxCount;
			// Store off a row to copy the formatting/height/visibility from
			WorksheetRow rowToCopyFormatFrom = null;
			// The row above the insert point, when GetItem returns one, is the source for the new
			// rows' formatting, height and visibility.
			if (index > 0)
				rowToCopyFormatFrom = this.GetItem(index - 1, false);

			// Rows in the last count slots are pushed past the limit. Example: with 100 rows
			// allowed and 3 rows inserted at 10, rows 97 to 99 are captured here, and rows 10 to
			// 96 move to 13 to 99.
			List<WorksheetRow> removedRows = new List<WorksheetRow>(this.GetItemsInRange(maxRows - count, maxRows - 1));

			// Mark the outer most edge of the inserted regions as having undefined headers 
			if (0 < index)
			{
				WorksheetRow undefHeadersRow = GetIfCreated(index - 1);
				if (undefHeadersRow != null)
					undefHeadersRow.DirtyThicknesses(false, true);
			}

			// The row now at index moves down, so its border thickness is dirtied too.
			WorksheetRow previousRow = GetIfCreated(index);
			if (previousRow != null)
				previousRow.DirtyThicknesses(false, true);

			ChangeInfo changeInfo = _ChangeInfos[AddID];

			CollectionChangeContext context = new CollectionChangeContext(this, index, count, removedRows.ToArray());
			// The last flag marks the operation as an undo when undoContext is given.
			InsertRemoveOperationWrapper operationWrapper = new InsertRemoveOperationWrapper(changeInfo, context, true, undoContext != null);
			// Shifts rows index through maxRows - count - 1 down by count across all columns;
			// PerformShift inside it inserts the tree slots.
			WorksheetCellShiftResult shiftResult =
				this.Worksheet.ShiftCells(
					new CellShiftOperation(
						this.Worksheet,
						CellShiftType.ShiftRows,
                        null, index, maxRows - (count + 1), 0, (short)(Workbook.GetMaxColumnCount(this.Worksheet.CurrentFormat) - 1), count, true),
					CellShiftInitializeFormatType.FromStationaryCellsAdjacentToInsertRegion,
					operationWrapper,
					false,
					CellFormatValueChangedOptions.DefaultBehavior);

			this.Worksheet.OnOperationWithShiftEnd();
			// The shift outcome goes to ProcessCellShiftResult before any further change is
			// recorded.
			this.ProcessCellShiftResult(shiftResult.Result);

			changeInfo.OnChangeProcessed(context, -1, index);

			if (rowToCopyFormatFrom != null)
			{
				for (int i = index, last = index + count; i < last; i++)
				{
					// Each new row is fetched through the indexer and initialized from the source
					// row.
					WorksheetRow row = this[i];
					row.InitializeFrom(rowToCopyFormatFrom);
					row.DirtyThicknesses(false, true);
				}
			}

			// Rows pushed off the end are told they left, together with the context's formula map
			// that the undo keeps.
			foreach (WorksheetRow row in removedRows)
				row.OnRemovedFromCollection(context._cellFormulas);

			if (undoContext != null)
				this.ReinsertRows(undoContext.Value._rows, undoContext.Value._cellFormulas);

			// Rows moved, so the version bump makes the adjustment caches stale and the reset
			// clears the tree's extents.
			this.tree.OnRowHeightsChanged();
			this.tree.ResetExtentCache(false);
			operationWrapper.EndFilterSortSnapshot();

			if (operationWrapper.BeginReturnValue != null)
				changeInfo.OnAfterChange(this.Worksheet.Workbook, operationWrapper.BeginReturnValue);

			// Rows below the inserted block have moved, so their cell calculation references are
			// marked dirty.
			foreach (WorksheetRow row in this.GetItemsInRange(index + count, MaxCount - 1))
				row.DirtyCellCalcReferences();
			
			Workbook workbook = this.Worksheet.Workbook;
			if (workbook != null)
            {
				// Every formula in the workbook reconnects its references after the shift.
				workbook.IterateFormulas( (ws, f) => f.ReconnectReferences( workbook ), true );
            }

			this.Worksheet.RemoveDisconnectedVisitedHyperlinks( );

			this.Worksheet.ProcessShiftOperationFinalCleanup( );
		}

		#endregion //Insert

		#region OnDefaultRowHeightChanged

		/// <summary>
		/// Only the version is bumped, so adjustment points recompute their cached positions and
		/// heights on next use; the tree's extent cache is not reset here.
		/// </summary>
		internal void OnDefaultRowHeightChanged()
		{
			tree.OnRowHeightsChanged();
		}
		#endregion //OnDefaultRowHeightChanged

		#region ReinsertRows
		/// <summary>
		/// Runs in two passes. Every old row is first put back at its own Index, and only then is
		/// each told it was re-added, so all rows are in place before any of them handles formulas.
		/// versionOnEntry is read before the first row is set.
		/// </summary>
		private void ReinsertRows(WorksheetRow[] oldRows, Dictionary<WorksheetCellAddress, SingleTargetFormula> cellFormulas)
		{
			byte versionOnEntry = this.ChangeVersion;

			foreach (WorksheetRow oldRow in oldRows)
			{
				oldRow.OnBeforeReAddedToCollection(this.Worksheet, versionOnEntry);
				// The slot is expected to be empty, so the returned row should be null.
				WorksheetRow newRow = this.SetItemAtIndex(oldRow, oldRow.Index);
				Debug.Assert(newRow == null, "We should not be replacing curent ");
			}

			foreach (WorksheetRow oldRow in oldRows)
				oldRow.OnReAddedToCollection(this.Worksheet, cellFormulas);
		}
		#endregion //ReinsertRows
		
		#region Remove

		/// <summary>
		/// Removes the specified number of rows starting at the specified <paramref name="index"/>.
		/// </summary>
		/// <param name="index">The index of the first row to remove.</param>
		/// <param name="count">The number of rows to remove.</param>
		/// <exception cref="IndexOutOfRangeException"><paramref name="index"/> is less than zero.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="count"/> is not positive.</exception>
		/// <exception cref="InvalidOperationException"><paramref name="index"/> + <paramref name="count"/> - 1 exceeds <see cref="Workbook.MaxRowCount"/>.</exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Workbook is verified inside of method.")]
        public void Remove(int index, int count = 1)
		{
			this.VerifyWorkbook();
			int maxItems = this.MaxCount;
			if (index < 0)
				throw new IndexOutOfRangeException("index");
			if (count < 1)
				throw new ArgumentOutOfRangeException("count");
			if (index + count > maxItems)
				throw new InvalidOperationException("Max rows exceeded");

			// find a table in the row range to remove
			WorksheetRow rowToClear = null;

			int tablesCount = 0;
			WorksheetTable partiallyIncludedTable = null;
			// Whole rows from index to index + count - 1, across every column of the sheet.
			WorksheetRegionAddress rangeToRemove = new WorksheetRegionAddress(index, index + count - 1, 0, (short)(this.Worksheet.Columns.MaxCount-1));

			// Counts the tables that touch the range and records the one not fully inside it; a
			// second such table is reported as a split-table error.
			foreach (WorksheetTable table in this.Worksheet.Tables)
			{
				if (table.WholeTableAddress.IntersectsWith(rangeToRemove))
				{
					tablesCount++;
					// if there are two tables in the range, throw an error
					if ( ! rangeToRemove.Contains(table.WholeTableAddress))
					{
						if (partiallyIncludedTable != null)
							this.ProcessCellShiftResult(CellShiftResult.ErrorSplitTable);
						else
							partiallyIncludedTable = table;
					}
				}
			}
			// With one table only partly covered, any other table touching the range, or a visible
			// header row inside the range, is reported as a split-table error.
			if (partiallyIncludedTable != null)
			{
				// >1 tables in the range to remove
				if (tablesCount > 1)
					this.ProcessCellShiftResult(CellShiftResult.ErrorSplitTable);

				// is the tops Row of the range to remove the header row of a table and not the total header row
				if (partiallyIncludedTable.IsHeaderRowVisible)
				{
					if (rangeToRemove.Contains(partiallyIncludedTable.HeaderRowRegion.FirstRow, partiallyIncludedTable.WholeTableAddress.FirstColumnIndex))
						this.ProcessCellShiftResult(CellShiftResult.ErrorSplitTable);
				}

				// should this range be considered a fully included table
				if (rangeToRemove.Contains(partiallyIncludedTable.DataAreaRegion.Address))
				{
					// When the range covers the table's whole data area, the first row of the
					// range is kept with its contents cleared instead of being removed. A
					// single-row removal just clears that row and returns. Otherwise the removal
					// starts one row later and is one row shorter, and the row is cleared during
					// the shift.
					rowToClear = this.GetIfCreated(index);
					if (count == 1)
					{
						if (rowToClear != null)
							rowToClear.ClearCellContents();
						return;
					}
					else
					{
						index++;
						count--;
					}
				}
			}

			RemoveInternal(index, count, null, rowToClear);
		}
		
		/// <summary>
		/// undoContext is set only by UndoAdd; the rows its insert pushed off the end are put back
		/// after the removal.
		/// </summary>
		private void RemoveInternal(int index, int count, CollectionChangeContext? undoContext = null, WorksheetRow rowToClear = null)
		{
			// find the removed rows
			List<WorksheetRow> removedRows = new List<WorksheetRow>(this.GetItemsInRange(index, index + count - 1));

			if (removedRows.Count != 0)
			{
				// If a removed edge row has a thick border, the neighbor on the other side of the
				// range is created through the indexer before the shift.
				if (0 < index && removedRows[ removedRows.Count - 1 ].Index == (index + count - 1) && removedRows[ removedRows.Count - 1 ].HasThickBottom)
					this.InternalIndexer(index - 1);
				if (index + count < MaxCount && removedRows[ 0 ].Index == index && removedRows[ 0 ].HasThickTop)
					this.InternalIndexer(index + count);

			}

			// Mark the outer most edge of the undefined header region
			if (0 < index )
			{
				WorksheetRow undefHeadersRow = GetIfCreated(index - 1);
				if (undefHeadersRow != null)
					undefHeadersRow.DirtyThicknesses(false, true);
			}
			if (index + count < MaxCount )
			{
				WorksheetRow undefHeadersRow = GetIfCreated(index + count);
				if (undefHeadersRow != null)
					undefHeadersRow.DirtyThicknesses(false, true);
			}

			ChangeInfo changeInfo = _ChangeInfos[RemoveID];
			CollectionChangeContext context = new CollectionChangeContext(this, index, count, removedRows.ToArray());
			InsertRemoveOperationWrapper operationWrapper = new InsertRemoveOperationWrapper(changeInfo, context, false, undoContext != null, rowToClear);
			// Rows from index + count to the end move up by count across all columns, and the rows
			// left empty at the bottom get the default format.
			WorksheetCellShiftResult shiftResult =
				this.Worksheet.ShiftCells(
					new CellShiftOperation(
						this.Worksheet,
						CellShiftType.ShiftRows,
                        null, index + count, MaxCount - 1, 0, (short)(Workbook.GetMaxColumnCount(this.Worksheet.CurrentFormat) - 1), -count, true),
					CellShiftInitializeFormatType.UseDefaultFormat,
					operationWrapper,
					false,
					CellFormatValueChangedOptions.DefaultBehavior);

			this.Worksheet.OnOperationWithShiftEnd();
			this.ProcessCellShiftResult(shiftResult.Result);

			// Removed rows are detached with the context's formula map, which the undo keeps for
			// reinsertion.
			foreach (WorksheetRow row in removedRows)
				row.OnRemovedFromCollection(context._cellFormulas);

			if (undoContext != null)
				this.ReinsertRows(undoContext.Value._rows, undoContext.Value._cellFormulas);

			changeInfo.OnChangeProcessed(context, -1, index);
			this.tree.OnRowHeightsChanged();
			this.tree.ResetExtentCache(false);

			// Comments owned by cells are processed after the shift.
			this.Worksheet.ProcessCellOwnedCommentsAfterShift( );

			operationWrapper.EndFilterSortSnapshot();

			if (operationWrapper.BeginReturnValue != null)
				changeInfo.OnAfterChange(this.Worksheet.Workbook, operationWrapper.BeginReturnValue);


			foreach (WorksheetRow row in this.GetItemsInRange(index + count, MaxCount - 1))
				row.DirtyCellCalcReferences();

			Workbook workbook = this.Worksheet.Workbook;
			if (workbook != null)
            {
                    workbook.IterateFormulas((ws, f) => f.ReconnectReferences(workbook), true);
            }

			this.Worksheet.RemoveDisconnectedVisitedHyperlinks( );
		}
		#endregion //Remove

		#region ResetHeightCache
		/// <summary>
		/// Bumps the version and resets the tree's extent cache, for all rows here or for one row
		/// in the overload below; onlyVisibilityChanged is passed on to the reset.
		/// </summary>
		internal void ResetHeightCache(bool onlyVisibilityChanged)
		{
			this.tree.OnRowHeightsChanged();
            this.tree.ResetExtentCache(onlyVisibilityChanged);
		}
		internal void ResetHeightCache(int rowIndex, bool onlyVisibilityChanged)
		{
			this.tree.OnRowHeightsChanged();
            this.tree.ResetExtentCache(rowIndex, onlyVisibilityChanged);
		}
		#endregion //ResetHeightCache

		#region UndoAdd

		/// <summary>
		/// Undo of an insert: pending history is merged into the tree first, then the same range is
		/// removed with this context, so the rows that the insert pushed off the end come back.
		/// </summary>
		private static void UndoAdd(CollectionChangeContext context, int oldIndex)
		{
			context._collection.ApplyChangeHistoryToTree();

			context._collection.RemoveInternal(context._index, context._count, context);
		}
		#endregion //UndoAdd

		#region UndoRemove

		/// <summary>
		/// Undo of a removal: pending history is merged into the tree, then the range is inserted
		/// again and the removed rows are put back with their formula map.
		/// </summary>
		private static void UndoRemove(CollectionChangeContext context, int oldIndex)
		{
			context._collection.ApplyChangeHistoryToTree();
			context._collection.InsertInternal(context._index, context._count, context);
		}
		#endregion //UndoRemove

		#region VerifyWorkbook
		/// <summary>
		/// A worksheet whose Workbook is null is treated as deleted and can't be changed.
		/// </summary>
		private void VerifyWorkbook()
		{
			if (this.Worksheet.Workbook == null)
				throw new InvalidOperationException("The worksheet has been deleted");
		}
		#endregion //VerifyWorkbook
	}
}
