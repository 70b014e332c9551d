/*
 * Stores cell-based dependency records in an R-tree and lets callers pick out those tied to row
 * visibility, column visibility or painting within a rectangle. The file also provides a pool of
 * precedent nodes kept in one array. The query walks tree nodes along their Next links and pushes
 * intersecting branch nodes on a growable stack. When a chain ends it resumes at a popped branch's
 * Index, keeping entries whose PrecedentFlags match under a mask. The pool never hands out slot 0,
 * so 0 serves as NULL_INDEX, and free slots are threaded through NextIndex; allocation and release
 * cost constant time apart from array growth.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Spreadsheet.CalcEngine
{
    internal class CellBasedDependencyRTree : RTree<CellBasedDependencyNode>
    {
        /// <summary>
        /// Selects entries with RowVisibility set and RowVisibility_VirtualToFalse clear. The
        /// returned array may be longer than length, so only the first length items are valid.
        /// </summary>
        internal int[] QueryRowVisibilityDependentIndexes(int left, int top, int right, int bottom, out int length)
        {
            return QuerySpecifiedDependentIndexes(
                GrapeCity.CalcEngine.PrecedentFlags.RowVisibility | GrapeCity.CalcEngine.PrecedentFlags.RowVisibility_VirtualToFalse, 
                GrapeCity.CalcEngine.PrecedentFlags.RowVisibility, left, top, right, bottom, out length);
        }

        /// <summary>
        /// Returns node positions, not value indexes, of matching entries that intersect the
        /// rectangle. An entry matches when its flags masked by MASK_FLAGS equal FILTERED_FLAGS;
        /// for example, mask RowVisibility|RowVisibility_VirtualToFalse with filter RowVisibility
        /// rejects entries carrying both bits. A zero _freeIndex, or a root node outside the
        /// rectangle, yields the shared empty array with length 0.
        /// </summary>
        private int[] QuerySpecifiedDependentIndexes(GrapeCity.CalcEngine.PrecedentFlags MASK_FLAGS, GrapeCity.CalcEngine.PrecedentFlags FILTERED_FLAGS, 
            int left, int top, int right, int bottom, 
            out int length)
        {
            length = 0;
            var nodes = _nodes;
            if (_freeIndex != 0 && nodes[0].IntersectWith(left, top, right, bottom))
            {
                // Both buffers start as the shared empty array. Array.Resize assigns a new array
                // rather than altering it, so the shared instance stays empty.
                var stackIndexes = GrapeCity.CalcEngine.EmptyArray<int>.Instance;
                var storedIndexes = stackIndexes;
                var storedLength = 0;
                var maxStackLength = 0;
                // stackLength is the position of the top stack item, with -1 meaning the stack is
                // empty.
                var stackLength = -1;

                var values = _values;
                var i = 0;
                while (true)
                {
                    if (nodes[i].IntersectWith(left, top, right, bottom))
                    {
                        if (nodes[i].Type == RTreeNodeType.Entry)
                        {
                            if ((values[nodes[i].Index].PrecedentFlags & MASK_FLAGS) == FILTERED_FLAGS)
                            {
                                if (length == storedLength)
                                {
                                    // The result buffer grows 0, 4, 8, 16 and so on, doubling each
                                    // time it fills.
                                    storedLength = storedLength == 0 ? 4 : storedLength << 1;
                                    Array.Resize(ref storedIndexes, storedLength);
                                }

                                storedIndexes[length++] = i;
                            }
                        }
                        else
                        {
                            ++stackLength;
                            if (stackLength == maxStackLength)
                            {
                                // The stack buffer grows 1, 2, 4 and so on.
                                maxStackLength = maxStackLength == 0 ? 1 : maxStackLength << 1;
                                Array.Resize(ref stackIndexes, maxStackLength);
                            }
                            stackIndexes[stackLength] = i;
                        }
                    }
                    // At the end of a sibling chain, the walk pops the latest intersecting branch
                    // and continues at the node that branch's Index names. The walk ends when a
                    // chain ends with the stack empty.
                    if ((i = nodes[i].Next) == -1)
                    {
                        if (stackLength < 0)
                        {
                            break;
                        }

                        i = nodes[stackIndexes[stackLength--]].Index;
                    }
                }
                return storedIndexes;
            }
            return GrapeCity.CalcEngine.EmptyArray<int>.Instance;
        }

        internal int[] QueryColumnVisibilityDependentIndexes(int left, int top, int right, int bottom, out int length)
        {
            return QuerySpecifiedDependentIndexes(
                GrapeCity.CalcEngine.PrecedentFlags.ColumnVisibility | GrapeCity.CalcEngine.PrecedentFlags.ColumnVisibility_VirtualToFalse, 
                GrapeCity.CalcEngine.PrecedentFlags.ColumnVisibility, left, top, right, bottom, out length);
        }

        /// <summary>
        /// Uses the same filter shape for painting: PaintAdvise set and PaintAdvise_Virtual clear.
        /// </summary>
        internal int[] QueryPaintingDependentIndexes(int left, int top, int right, int bottom, out int length)
        {
            return QuerySpecifiedDependentIndexes(
            GrapeCity.CalcEngine.PrecedentFlags.PaintAdvise | GrapeCity.CalcEngine.PrecedentFlags.PaintAdvise_Virtual, 
            GrapeCity.CalcEngine.PrecedentFlags.PaintAdvise, left, top, right, bottom, out length);
        }

        public CellBasedDependencyRTree() : base(16) { }
    }

    [StructLayout(LayoutKind.Auto)]
    [System.Diagnostics.DebuggerDisplay("{ExpressionRangeIndex} [{RowIndex}] - {PrecedentFlags}")]
    internal struct CellBasedDependencyNode : IEquatable<CellBasedDependencyNode>
    {
        #region FIELDS

        public int ExpressionRangeIndex;
        public int RowIndex;
        public GrapeCity.CalcEngine.PrecedentFlags PrecedentFlags;
        #endregion
        
        #region CONSTRUCTORS
        public CellBasedDependencyNode(int exprRangeIndex, int rowIndex, GrapeCity.CalcEngine.PrecedentFlags flags)
        {
            ExpressionRangeIndex = exprRangeIndex;
            RowIndex = rowIndex;
            PrecedentFlags = flags;
        }
        #endregion

        /// <summary>
        /// Hashes on ExpressionRangeIndex alone. Nodes that are equal in all three fields still
        /// share a hash, so hash-based collections stay consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return ExpressionRangeIndex;
        }

        public override bool Equals(object obj)
        {
            var node = (CellBasedDependencyNode)obj;
            return ExpressionRangeIndex == node.ExpressionRangeIndex && RowIndex == node.RowIndex && PrecedentFlags == node.PrecedentFlags;
        }

        public bool Equals(CellBasedDependencyNode other)
        {
            return ExpressionRangeIndex == other.ExpressionRangeIndex && RowIndex == other.RowIndex && PrecedentFlags == other.PrecedentFlags;
        }
    }

    /// <summary>
    /// Keeps precedent nodes in one growable array addressed by index; the nodes form doubly linked
    /// chains through NextIndex and PreviousIndex.
    /// </summary>
    internal class CellBasedPrecedentPool
    {
        #region FIELDS
        public const int NULL_INDEX = 0;
        public CellBasedPrecedentNode[] PrecedentNodes;
        private int _freeIndex = NULL_INDEX;
        #endregion

        public CellBasedPrecedentPool()
        {
            PrecedentNodes = new CellBasedPrecedentNode[1];
        }

        public int AllocatePrecedentNode()
        {
            // An empty free list grows the array to the larger of 4 and double its length, then
            // chains the new slots. Example: length 1 becomes 4 and slots link 1→2→3, while slot 3
            // keeps the NextIndex 0 it got from the resize, which ends the list; the call returns
            // 1.
            if (_freeIndex == NULL_INDEX)
            {
                var oldLen = PrecedentNodes.Length;
                Array.Resize(ref PrecedentNodes, Math.Max(4, oldLen << 1));
                var maxIndex = PrecedentNodes.Length - 1;
                for (int i = oldLen; i < maxIndex; i++)
                {
                    PrecedentNodes[i].NextIndex = i + 1;
                }

                _freeIndex = oldLen;
            }

            // Pops the head of the free list; the slot's other fields are not cleared here, so
            // callers fill them, for instance through Set.
            var result = _freeIndex;
            _freeIndex = PrecedentNodes[result].NextIndex;
            return result;
        }

        public void DeallocateDependencyNode(int index)
        {
            // Unlinks the node from its chain by bridging its neighbours, then pushes it on the
            // free list. No head pointer is updated here, so when a head node (PreviousIndex 0) is
            // removed, the chain's owner has to move its own head.
            var prevIndex = PrecedentNodes[index].PreviousIndex;
            var nextIndex = PrecedentNodes[index].NextIndex;
            if (prevIndex != NULL_INDEX)
            {
                PrecedentNodes[prevIndex].NextIndex = nextIndex;
            }
            if (nextIndex != NULL_INDEX)
            {
                PrecedentNodes[nextIndex].PreviousIndex = prevIndex;
            }

            PrecedentNodes[index].NextIndex = _freeIndex;
            _freeIndex = index;
        }

        /// <summary>
        /// Returns a whole chain in one step by linking its last node to the free list and making
        /// its head the new free head. The chain must already run from headIndex to lastIndex
        /// through NextIndex.
        /// </summary>
        public void DeallocateDependencyNodes(int headIndex, int lastIndex)
        {
            var nodes = PrecedentNodes;
            nodes[lastIndex].NextIndex = _freeIndex;
            _freeIndex = headIndex;
        }
    }

    [StructLayout(LayoutKind.Auto)]
    [System.Diagnostics.DebuggerDisplay("{Worksheet.Name, nq}[{Row}, {Column}, {Row2}, {Column2}][{RowIndex}] - {Flags}")]
    internal struct CellBasedPrecedentNode
    {
        #region FIELDS
        public WorksheetBase Worksheet;
        public int Row;
        public int Column;
        public int Row2, Column2;
        public int RowIndex;
        public GrapeCity.CalcEngine.PrecedentFlags Flags;
        public int NextIndex;
        public int PreviousIndex;
        #endregion
        
        #region PROPERTIES
        /// <summary>
        /// Number of rows in the precedent's range; for example, Row 3 to Row2 5 gives 3.
        /// </summary>
        internal int RowCount => Row2 - Row + 1;
        #endregion
        
        public void Set(WorksheetBase worksheet, int row, int column, int row2, int column2, int rowIndex, GrapeCity.CalcEngine.PrecedentFlags flags)
        {
            Worksheet = worksheet;
            Row = row;
            Column = column;
            Row2 = row2;
            Column2 = column2;
            RowIndex = rowIndex;
            Flags = flags;
        }
    }
}
