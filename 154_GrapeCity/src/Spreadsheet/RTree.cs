/*
 * Stores rectangles, each with an optional value of type T, in an R-tree and answers intersection,
 * coverage and removal queries over them. All tree slots live in one flat struct array and are
 * linked by index, not by object references. Slot 0 holds the root, a parent reaches its children
 * through Index and the children's Next links, and released slots are chained through Next into a
 * free list headed by _freeIndex. Values sit in a separate array with their own free-slot stack,
 * and an Entry slot points at its value by number. Insertion runs through ChooseLeaf, Split and
 * AdjustTree, and removal through RemoveNode and CondenseTree, which reinserts the entries of
 * underfull nodes; most queries walk sibling chains with an explicit stack instead of recursion.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Kind of a tree slot: a Node's children are Nodes or Leaves, a Leaf's children are Entries,
    /// and an Entry is a stored rectangle with no children.
    /// </summary>
    internal enum RTreeNodeType : short
    {
        /// <summary>
        /// Internal level; its Index is the first of its child Nodes or Leaves.
        /// </summary>
        Node,
        /// <summary>
        /// Bottom level; its Index is the first of its Entry children. An emptied root is turned
        /// back into a Leaf.
        /// </summary>
        Leaf,
        /// <summary>
        /// Stored rectangle; its Index is a slot in _values, or INVALID_INDEX when a null value was
        /// stored or the value was detached.
        /// </summary>
        Entry
    }

    /// <summary>
    /// R-tree over inclusive integer rectangles carrying values of T; T must be IEquatable so Find
    /// and Remove can match a stored value with Equals.
    /// </summary>
    internal class RTree<T> where T : IEquatable<T>
    {
        /// <summary>
        /// A node holding more children than this is split in two by Split, which caps a group at
        /// one less so the other group keeps at least two.
        /// </summary>
        private const int MAXIMUM_ENTRIES_PER_NODE = 5;

        /// <summary>
        /// CondenseTree treats a non-root node with fewer children than this as underfull, detaches
        /// it and reinserts its entries.
        /// </summary>
        private const int MINIMUM_ENTRIES_PER_NODE = 2;

        /// <summary>
        /// The root always occupies slot 0, so splits and condensing rewrite that slot in place
        /// instead of moving the root elsewhere.
        /// </summary>
        internal const int ROOT_INDEX = 0;
        
        /// <summary>
        /// Set for string and for any type whose TypeCode is Object; when set, a null value is
        /// stored as an Entry without a value slot rather than occupying _values.
        /// </summary>
        private static readonly bool IsReferenceType = Type.GetTypeCode(typeof(T)) is TypeCode.String or TypeCode.Object;

        /// <summary>
        /// Every slot of the tree: the root at 0, Nodes, Leaves, Entries, and released slots
        /// waiting on the free list. AllocateNode can replace this with a larger array, so any
        /// local copy goes stale after an allocation.
        /// </summary>
        internal RTreeNode[] _nodes;

        /// <summary>
        /// Number of slots ever handed out, counting root slot 0; AllocateNode appends here when
        /// the free list is empty.
        /// </summary>
        internal int _nodeLength;

        /// <summary>
        /// Zero means the tree is empty, INVALID_INDEX means it has a root but no released slots,
        /// and a positive value is the first released slot, whose Next leads to the next one.
        /// </summary>
        protected int _freeIndex;
        
        /// <summary>
        /// Value storage addressed by the Index of Entry slots; slots listed in _freeValueIndexes
        /// hold default(T) and are reused first.
        /// </summary>
        internal T[] _values;

        /// <summary>
        /// High-water mark of _values; Count subtracts the free slots from it.
        /// </summary>
        private int _valueLength;

        /// <summary>
        /// Stack of released value slots, pushed by DetachEntry and popped by AttachEntry.
        /// </summary>
        private int[] _freeValueIndexes;
        
        /// <summary>
        /// Number of valid items on the _freeValueIndexes stack.
        /// </summary>
        private int _freeValueLength;

        /// <summary>
        /// Initial node-array size; Clear falls back to it once the array has grown beyond twice
        /// this.
        /// </summary>
        private int _capacity;

        /// <summary>
        /// Scratch buffer for PickSeeds, one area per child of the node being split. A split node
        /// never has more than MAXIMUM_ENTRIES_PER_NODE + 1 children, because callers remove the
        /// old node from its parent before adding both halves, so this size suffices.
        /// </summary>
        private long[] _areas;

        /// <summary>
        /// Reserves capacity node slots but no value slots; the tree stays empty, with _freeIndex
        /// 0, until the first Insert.
        /// </summary>
        public RTree(int capacity = 16)
        {
            _capacity = capacity;
            _nodes = new RTreeNode[capacity];
            _areas = new long[MAXIMUM_ENTRIES_PER_NODE + 1];
            _freeValueIndexes = EmptyArray<int>.Instance;
            _values = EmptyArray<T>.Instance;
        }

        /// <summary>
        /// Leaves every field unset; Clone assigns all of them right after.
        /// </summary>
        private RTree()
        {
        }

        #region local methods

        /// <summary>
        /// One slot of the tree. The same struct serves for Nodes, Leaves and Entries, so Index and
        /// Next change meaning with Type and with whether the slot is on the free list.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        [DebuggerDisplay("{ParentIndex} -> {Type,nq} -> {Index}  [{Left}, {Top}, {Right}, {Bottom}] (Next: {Next})")]
        internal struct RTreeNode
        {
            /// <summary>
            /// Ends a sibling chain or the free list, marks the root's missing parent, and marks an
            /// Entry that has no value slot.
            /// </summary>
            internal const int INVALID_INDEX = -1;

            /// <summary>
            /// Inclusive bounds, Left and Right for columns and Top and Bottom for rows; a negative
            /// Left or Top makes the rectangle unbounded along that axis in the intersection and
            /// area checks.
            /// </summary>
            public int Top, Left, Right, Bottom;
            /// <summary>
            /// Slot of the containing Node or Leaf; INVALID_INDEX for the root and for slots
            /// detached from the tree.
            /// </summary>
            public int ParentIndex;
            /// <summary>
            /// For a Node or Leaf, the first child slot; for an Entry, the value slot in _values or
            /// INVALID_INDEX.
            /// </summary>
            public int Index;
            /// <summary>
            /// Next sibling under the same parent, or the next free slot once this slot is
            /// released.
            /// </summary>
            public int Next;
            /// <summary>
            /// Number of children in the chain starting at Index; not used for Entries.
            /// </summary>
            public short NodeCount;
            public RTreeNodeType Type;

            /// <summary>
            /// Prepares a slot for reuse: clears Next and NodeCount but leaves Index and
            /// ParentIndex for the caller to set.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void SetNode(int left, int top, int right, int bottom, RTreeNodeType type)
            {
                Top = top;
                Left = left;
                Right = right;
                Bottom = bottom;
                Next = INVALID_INDEX;
                NodeCount = 0;
                Type = type;
            }

            /// <summary>
            /// Changes only the bounds; used to build a query rectangle for the coverage checks.
            /// </summary>
            internal void SetNode(int left, int top, int right, int bottom)
            {
                Top = top;
                Left = left;
                Right = right;
                Bottom = bottom;
            }

            /// <summary>
            /// Cell count covered, with an unbounded axis counted as int.MaxValue cells; the long
            /// product cannot overflow. Columns 2..4 and rows 3..5 give 3 × 3 = 9, and Left -1 with
            /// the same rows gives int.MaxValue × 3.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public long GetArea()
            {
                return (Left < 0 ? int.MaxValue : Right - Left + 1)
                    * (long)(Top < 0 ? int.MaxValue : Bottom - Top + 1);
            }

            /// <summary>
            /// Exact equality of all four bounds, so FindEntry matches only an entry with the very
            /// same rectangle.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public bool IsMatched(int left, int top, int right, int bottom)
            {
                return Left == left && Top == top && Right == right && Bottom == bottom;
            }

            /// <summary>
            /// True unless the rectangles are separated on some axis, and a separation only counts
            /// when both sides are bounded on that axis. Columns 2..4 against columns 5..9 are
            /// separated, but a query left of -1 never separates on columns.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public bool IntersectWith(int left, int top, int right, int bottom)
            {
                return !(((left > Right && Left >= 0 && left >= 0) || (Left > right && Left >= 0 && left >= 0)) || ((top > Bottom && Top >= 0 && top >= 0) || (Top > bottom && Top >= 0 && top >= 0)));
            }

            /// <summary>
            /// Same test as the overload above, with the other rectangle taken from a node.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public bool IntersectWith(ref RTreeNode node)
            {
                return !(((node.Left > Right && Left >= 0 && node.Left >= 0) || (Left > node.Right && Left >= 0 && node.Left >= 0)) || ((node.Top > Bottom && Top >= 0 && node.Top >= 0) || (Top > node.Bottom && Top >= 0 && node.Top >= 0)));
            }

            /// <summary>
            /// True when this rectangle covers the given range; parameters come in row, column
            /// order, unlike SetNode.
            /// </summary>
            internal bool Contains(int row, int column, int row2, int column2)
            {
                return Top <= row && Bottom >= row2
                    && Left <= column && Right >= column2;
            }

            /// <summary>
            /// True when this rectangle lies inside the given range; a row or column of -1 accepts
            /// any rows or columns.
            /// </summary>
            internal bool IsOverlapped(int row, int column, int row2, int column2)
            {
                return (row == -1 || (row <= Top && Bottom <= row2))
                    && (column == -1 || (column <= Left && Right <= column2));
            }

            /// <summary>
            /// True when this rectangle lies inside node; a node Top or Left of -1 accepts any rows
            /// or columns.
            /// </summary>
            internal bool IsOverlapped(ref RTreeNode node)
            {
                return (node.Top == -1 || (node.Top <= Top && Bottom <= node.Bottom))
                    && (node.Left == -1 || (node.Left <= Left && Right <= node.Right));
            }

            /// <summary>
            /// Shifts all four edges of this slot only; parent bounds are not recomputed here.
            /// </summary>
            internal void TranslateBy(int rowOffset, int columnOffset)
            {
                Top += rowOffset;
                Bottom += rowOffset;
                Left += columnOffset;
                Right += columnOffset;
            }
        }

        #endregion

        /// <summary>
        /// Builds a new tree from this one's state through ArrayHelper.Clone; counters and the
        /// free-list head carry over, so slot numbers such as those from QueryIndexes mean the same
        /// in the copy.
        /// </summary>
        internal RTree<T> Clone()
        {
            var rTree = new RTree<T>();
            rTree._nodes = ArrayHelper.Clone(_nodes);
            rTree._nodeLength = _nodeLength;
            rTree._freeIndex = _freeIndex;
            rTree._values = ArrayHelper.Clone(_values);
            rTree._valueLength = _valueLength;
            rTree._freeValueIndexes = ArrayHelper.Clone(_freeValueIndexes);
            rTree._freeValueLength = _freeValueLength;
            rTree._capacity = _capacity;
            rTree._areas = ArrayHelper.Clone(_areas);
            return rTree;
        }

        /// <summary>
        /// Values currently held in value slots; entries stored with a null value take no slot and
        /// are not counted.
        /// </summary>
        public int Count
        {
            get 
            { 
                return _valueLength - _freeValueLength;
            }
        }

        /// <summary>
        /// Narrows the given range to the bounding box of the stored rectangles that intersect it,
        /// or sets the empty range 0,0 to -1,-1 when none do. For 0,0 to 100,100 with entries at
        /// columns 2..4 rows 3..5 and columns 10..12 rows 1..2, the result is left 2, top 1, right
        /// 12, bottom 5.
        /// </summary>
        internal void ShrinkBoundary(ref int left, ref int top, ref int right, ref int bottom)
        {
            // First clamp the range to the root bounds, so the walk below tests the smaller range.
            if ((_freeIndex != 0) && _nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
            {
                if (left < _nodes[ROOT_INDEX].Left)
                {
                    left = _nodes[ROOT_INDEX].Left;
                }
                if (top < _nodes[ROOT_INDEX].Top)
                {
                    top = _nodes[ROOT_INDEX].Top;
                }
                if (right > _nodes[ROOT_INDEX].Right)
                {
                    right = _nodes[ROOT_INDEX].Right;
                }
                if (bottom > _nodes[ROOT_INDEX].Bottom)
                {
                    bottom = _nodes[ROOT_INDEX].Bottom;
                }

                var index = ROOT_INDEX;
                var nodes = _nodes;
                int[] searchNodeStack = EmptyArray<int>.Instance;
                int searchNodeIndex = -1;

                // Running union of all intersecting entries; minTop still at int.MaxValue
                // afterwards means no entry was found.
                int minTop = int.MaxValue, minLeft = int.MaxValue;
                int maxBottom = int.MinValue, maxRight = int.MinValue;

                // Walks the tree without recursion: each sibling chain is scanned in order, any
                // intersecting non-entry is pushed, and when a chain ends the last pushed node is
                // popped and its child chain is scanned next. Subtrees that miss the range are
                // never entered.
                while (true)
                {
                    if (nodes[index].IntersectWith(left, top, right, bottom))
                    {
                        if (nodes[index].Type == RTreeNodeType.Entry)
                        {
                            if (minTop > nodes[index].Top)
                            {
                                minTop = nodes[index].Top;
                            }
                            if (maxBottom < nodes[index].Bottom)
                            {
                                maxBottom = nodes[index].Bottom;
                            }
                            if (minLeft > nodes[index].Left)
                            {
                                minLeft = nodes[index].Left;
                            }
                            if (maxRight < nodes[index].Right)
                            {
                                maxRight = nodes[index].Right;
                            }
                        }
                        else
                        {
                            searchNodeIndex++;
                            if (searchNodeIndex == searchNodeStack.Length)
                            {
                                // The stack grows 1, 2, 4, 8 and so on.
                                Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                            }
                            searchNodeStack[searchNodeIndex] = index;
                        }
                    }

                    // Moves to the next sibling and tests it in one step; INVALID_INDEX ends the
                    // current chain.
                    if ((index = nodes[index].Next) == RTreeNode.INVALID_INDEX)
                    {
                        if (searchNodeIndex < 0)
                        {
                            break;
                        }

                        // Pops a deferred node and continues with its first child.
                        index = nodes[searchNodeStack[searchNodeIndex--]].Index;
                    }
                }

                // Only shrinks: an edge already inside the entries' box stays where it is.
                if (minTop != int.MaxValue)
                {
                    if (left < minLeft)
                    {
                        left = minLeft;
                    }
                    if (top < minTop)
                    {
                        top = minTop;
                    }
                    if (right > maxRight)
                    {
                        right = maxRight;
                    }
                    if (bottom > maxBottom)
                    {
                        bottom = maxBottom;
                    }

                    return;
                }
            }

            // Reached when the tree is empty, the range misses the root, or no entry intersects.
            left = top = 0;
            right = bottom = -1;
        }

        /// <summary>
        /// Returns the slots of intersecting entries, not their value slots, starting at position
        /// 0. A passed array is reused and may be replaced when it grows. A value is read as
        /// _values[_nodes[i].Index], with INVALID_INDEX meaning a null value.
        /// </summary>
        internal int[] QueryIndexes(int left, int top, int right, int bottom, out int length, int[] indexes = null)
        {
            length = 0;
            QueryIndexesRef(left, top, right, bottom, ref length, ref indexes);
            return indexes;
        }

        /// <summary>
        /// Appends after the first length items of indexes and advances length, using the same
        /// stack walk as ShrinkBoundary. A null or zero-length array is first allocated with 4
        /// slots, then doubled whenever full.
        /// </summary>
        internal void QueryIndexesRef(int left, int top, int right, int bottom, ref int length, ref int[] indexes)
        {
            if (_freeIndex != 0)
            {
                var nodes = _nodes;

                if (nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
                {
                    var index = ROOT_INDEX;
                    int[] searchNodeStack = EmptyArray<int>.Instance;
                    int indexesLength = indexes == null ? 0 : indexes.Length;
                    int searchNodeLength = 0;
                    int searchNodeIndex = -1;

                    while (true)
                    {
                        if (nodes[index].IntersectWith(left, top, right, bottom))
                        {
                            if (nodes[index].Type == RTreeNodeType.Entry)
                            {
                                if (length == indexesLength)
                                {
                                    indexesLength = indexesLength == 0 ? 4 : (indexesLength << 1);
                                    Array.Resize(ref indexes, indexesLength);
                                }
                                indexes[length++] = index;
                            }
                            else
                            {
                                searchNodeIndex++;
                                if (searchNodeIndex == searchNodeLength)
                                {
                                    searchNodeLength = searchNodeLength == 0 ? 1 : (searchNodeLength << 1);
                                    Array.Resize(ref searchNodeStack, searchNodeLength);
                                }
                                searchNodeStack[searchNodeIndex] = index;
                            }
                        }

                        if ((index = nodes[index].Next) == RTreeNode.INVALID_INDEX)
                        {
                            if (searchNodeIndex < 0)
                            {
                                break;
                            }

                            index = nodes[searchNodeStack[searchNodeIndex--]].Index;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the slot of the first entry found intersecting the range, or -1. Instead of
        /// pushing every intersecting node it descends at once, pushes only the next sibling of
        /// each Node whose children are Nodes, and scans a whole chain of sibling leaves before
        /// resuming.
        /// </summary>
        internal int QueryIndex(int left, int top, int right, int bottom)
        {
            if (_freeIndex != 0)
            {
                var nodes = _nodes;

                if (nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
                {
                    var index = ROOT_INDEX;
                    int[] searchNodeStack = EmptyArray<int>.Instance;
                    int searchNodeIndex = -1;
                    int searchNext = -1;

                    while (true)
                    {
                        // INVALID_INDEX here means the current chain is exhausted, so control
                        // falls through to the pop.
                        if (index != RTreeNode.INVALID_INDEX)
                        {
                            // When the current slot is a Leaf, test it and its entries, then move
                            // to its next sibling.
                            if (nodes[index].Type == RTreeNodeType.Leaf)
                            {
                                if (nodes[index].IntersectWith(left, top, right, bottom))
                                {
                                    int entryIndex = nodes[index].Index;
                                    do
                                    {
                                        if (nodes[entryIndex].IntersectWith(left, top, right, bottom))
                                        {
                                            return entryIndex;
                                        }
                                    }
                                    while ((entryIndex = nodes[entryIndex].Next) != RTreeNode.INVALID_INDEX);
                                }

                                index = nodes[index].Next;
                                continue;
                            }
                            else
                            {
                                // Descends through intersecting Nodes; a miss moves to the sibling
                                // and lets the outer loop check that slot's type again.
                                while (true)
                                {
                                    if (nodes[index].IntersectWith(left, top, right, bottom))
                                    {
                                        // Remembers where to resume at this level before stepping
                                        // into the children.
                                        searchNext = nodes[index].Next;
                                        index = nodes[index].Index;

                                        // Children are leaves: scan every sibling leaf and its
                                        // entries, then resume at the saved sibling.
                                        if (nodes[index].Type == RTreeNodeType.Leaf)
                                        {
                                            do
                                            {
                                                if (nodes[index].IntersectWith(left, top, right, bottom))
                                                {
                                                    int entryIndex = nodes[index].Index;
                                                    do
                                                    {
                                                        if (nodes[entryIndex].IntersectWith(left, top, right, bottom))
                                                        {
                                                            return entryIndex;
                                                        }
                                                    }
                                                    while ((entryIndex = nodes[entryIndex].Next) != RTreeNode.INVALID_INDEX);
                                                }
                                            }
                                            while ((index = nodes[index].Next) != RTreeNode.INVALID_INDEX);

                                            index = searchNext;
                                            break;
                                        }
                                        else if (searchNext != -1)
                                        {
                                            // Children are Nodes: keep the saved sibling for later
                                            // and loop again to test the first child.
                                            storedNodeStack(ref searchNodeIndex, ref searchNodeStack, searchNext);

                                        }
                                        continue;
                                    }
                                    // This Node misses, so the outer loop examines its next
                                    // sibling.
                                    index = nodes[index].Next;
                                    break;
                                }
                                continue;
                            }
                        }

                        if (searchNodeIndex < 0)
                        {
                            break;
                        }
                        // Pops a saved sibling; that chain is resumed, not its children.
                        index = searchNodeStack[searchNodeIndex--];
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Pushes nextIndex, growing the stack one slot at a time.
        /// </summary>
        private void storedNodeStack(ref int searchNodeIndex, ref int[] stackNode, int nextIndex)
        {
            ++searchNodeIndex;
            if(searchNodeIndex == stackNode.Length)
            {
                Array.Resize(ref stackNode, stackNode.Length + 1);
            }
            stackNode[searchNodeIndex] = nextIndex;
        }

        /// <summary>
        /// Yields the value of each entry intersecting the range, in ShrinkBoundary's walk order.
        /// Being an iterator, none of the body runs, the emptiness check included, until
        /// enumeration starts, so it sees the tree as it is at that moment.
        /// </summary>
        public IEnumerable<T> Query(int left, int top, int right, int bottom)
        {
            if ((_freeIndex == 0) || !_nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
            {
                yield break;
            }

            var index = ROOT_INDEX;
            var nodes = _nodes;
            int[] searchNodeStack = EmptyArray<int>.Instance;
            int searchNodeIndex = -1;

            // The split on IsReferenceType only decides whether an entry without a value slot must
            // be mapped to default(T).
            if (IsReferenceType)
            {
                while (true)
                {
                    if (nodes[index].IntersectWith(left, top, right, bottom))
                    {
                        if (nodes[index].Type == RTreeNodeType.Entry)
                        {
                            // An entry stored with a null value has no slot and yields default(T).
                            yield return ((nodes[index].Index != RTreeNode.INVALID_INDEX) ?
                                _values[nodes[index].Index] : default(T));
                        }
                        else
                        {
                            searchNodeIndex++;
                            if (searchNodeIndex == searchNodeStack.Length)
                            {
                                Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                            }
                            searchNodeStack[searchNodeIndex] = index;
                        }
                    }

                    if ((index = nodes[index].Next) == RTreeNode.INVALID_INDEX)
                    {
                        if (searchNodeIndex < 0)
                        {
                            break;
                        }

                        index = nodes[searchNodeStack[searchNodeIndex--]].Index;
                    }
                }
            }
            else
            {
                while (true)
                {
                    if (nodes[index].IntersectWith(left, top, right, bottom))
                    {
                        if (nodes[index].Type == RTreeNodeType.Entry)
                        {
                            yield return _values[nodes[index].Index];
                        }
                        else
                        {
                            searchNodeIndex++;
                            if (searchNodeIndex == searchNodeStack.Length)
                            {
                                Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                            }
                            searchNodeStack[searchNodeIndex] = index;
                        }
                    }

                    if ((index = nodes[index].Next) == RTreeNode.INVALID_INDEX)
                    {
                        if (searchNodeIndex < 0)
                        {
                            break;
                        }

                        index = nodes[searchNodeStack[searchNodeIndex--]].Index;
                    }
                }
            }
        }

        /// <summary>
        /// True when some stored entry covers the whole query range. The walk enters only nodes
        /// that cover it themselves, which holds for every ancestor of a covering entry; a Top or
        /// Left of -1 covers any rows or columns.
        /// </summary>
        public bool IsOverlap(int left, int top, int right, int bottom)
        {
            if ((_freeIndex == 0) || !_nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
            {
                return false;
            }

            var index = ROOT_INDEX;
            var nodes = _nodes;
            int[] searchNodeStack = EmptyArray<int>.Instance;
            int searchNodeIndex = -1;

            // The query as a node, so IsOverlapped can test each slot against it.
            var node = new RTreeNode();
            node.SetNode(left, top, right, bottom);

            if (IsReferenceType)
            {
                while (true)
                {
                    // Tests that nodes[index] covers the query, not the reverse.
                    if (node.IsOverlapped(ref nodes[index]))
                    {
                        if (nodes[index].Type == RTreeNodeType.Entry)
                        {
                            return true;
                        }

                        searchNodeIndex++;
                        if (searchNodeIndex == searchNodeStack.Length)
                        {
                            Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                        }
                        searchNodeStack[searchNodeIndex] = index;
                    }

                    if ((index = nodes[index].Next) == RTreeNode.INVALID_INDEX)
                    {
                        if (searchNodeIndex < 0)
                        {
                            break;
                        }

                        index = nodes[searchNodeStack[searchNodeIndex--]].Index;
                    }
                }
            }
            else
            {
                while (true)
                {
                    if (node.IsOverlapped(ref nodes[index]))
                    {
                        if (nodes[index].Type == RTreeNodeType.Entry)
                        {
                            return true;
                        }

                        searchNodeIndex++;
                        if (searchNodeIndex == searchNodeStack.Length)
                        {
                            Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                        }
                        searchNodeStack[searchNodeIndex] = index;
                    }

                    if ((index = nodes[index].Next) == RTreeNode.INVALID_INDEX)
                    {
                        if (searchNodeIndex < 0)
                        {
                            break;
                        }

                        index = nodes[searchNodeStack[searchNodeIndex--]].Index;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True from the first Insert until Clear, that is, while a root exists.
        /// </summary>
        internal bool IsAvailable()
        {
            return _freeIndex != 0;
        }

        /// <summary>
        /// Returns the slot of the entry with exactly these bounds and an Equals-matching value, or
        /// -1; the root test skips the search when the rectangle lies outside the whole tree.
        /// </summary>
        public int Find(int left, int top, int right, int bottom, T value)
        {
            if ((_freeIndex != 0) && _nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
            {
                return FindEntry(ROOT_INDEX, left, top, right, bottom, ref value);
            }
            return -1;
        }

        /// <summary>
        /// Invokes action for the value of every entry intersecting the range, in the same order as
        /// Query but at once; entries stored with a null value pass default(T).
        /// </summary>
        public void Execute(int left, int top, int right, int bottom, Action<T> action)
        {
            if ((_freeIndex == 0) || !_nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
            {
                return;
            }

            var index = ROOT_INDEX;
            var nodes = _nodes;
            int[] searchNodeStack = EmptyArray<int>.Instance;
            int searchNodeIndex = -1;

            if (IsReferenceType)
            {
                while (true)
                {
                    if (nodes[index].IntersectWith(left, top, right, bottom))
                    {
                        if (nodes[index].Type == RTreeNodeType.Entry)
                        {
                            action(!IsReferenceType ? _values[nodes[index].Index] :
                                ((nodes[index].Index != RTreeNode.INVALID_INDEX) ?
                                _values[nodes[index].Index] : default(T)));
                        }
                        else
                        {
                            searchNodeIndex++;
                            if (searchNodeIndex == searchNodeStack.Length)
                            {
                                Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                            }
                            searchNodeStack[searchNodeIndex] = index;
                        }
                    }

                    if ((index = nodes[index].Next) == RTreeNode.INVALID_INDEX)
                    {
                        if (searchNodeIndex < 0)
                        {
                            break;
                        }

                        index = nodes[searchNodeStack[searchNodeIndex--]].Index;
                    }
                }
            }
            else
            {
                while (true)
                {
                    if (nodes[index].IntersectWith(left, top, right, bottom))
                    {
                        if (nodes[index].Type == RTreeNodeType.Entry)
                        {
                            action(_values[nodes[index].Index]);
                        }
                        else
                        {
                            searchNodeIndex++;
                            if (searchNodeIndex == searchNodeStack.Length)
                            {
                                Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                            }
                            searchNodeStack[searchNodeIndex] = index;
                        }
                    }

                    if ((index = nodes[index].Next) == RTreeNode.INVALID_INDEX)
                    {
                        if (searchNodeIndex < 0)
                        {
                            break;
                        }

                        index = nodes[searchNodeStack[searchNodeIndex--]].Index;
                    }
                }
            }
        }

        /// <summary>
        /// Removes every entry lying wholly inside the range and returns how many were removed; a
        /// row or column of -1 means all rows or all columns. SetNode takes the column first, so
        /// the query gets Left = column and Top = row.
        /// </summary>
        internal int RemoveOverlap(int row, int column, int row2, int column2)
        {
            var nodes = _nodes;
            var node = new RTreeNode();
            node.SetNode(column, row, column2, row2);

            if ((_freeIndex != 0) && nodes[ROOT_INDEX].IntersectWith(ref node))
            {
                int nodeIndex;
                int result = 0;

                // Each pass removes the first covered slot FindOverlapNode meets, then searches
                // again from the root, because removal and reinsertion reshape the tree. A Leaf or
                // Node found inside the range is dropped with its whole subtree.
                while ((nodeIndex = FindOverlapNode(ROOT_INDEX, ref node)) != -1)
                {
                    // Reload, since reinsertion in the previous pass may have replaced _nodes with
                    // a larger array.
                    nodes = _nodes;
                    if (nodeIndex == ROOT_INDEX)
                    {
                        result = CountEntries(ROOT_INDEX);
                        
                        Clear();
                        
                        break;
                    }
                    else if (nodes[nodeIndex].Type == RTreeNodeType.Entry)
                    {
                        result++;
                        RemoveEntry(nodeIndex);
                    }
                    else
                    {
                        // Counts before releasing, because ReleaseSubtree puts the slots on the
                        // free list; the parent is read before RemoveNode clears ParentIndex.
                        result += CountEntries(nodeIndex);
                        var parentIndex = nodes[nodeIndex].ParentIndex;
                        ReleaseSubtree(nodeIndex);
                        RemoveNode(nodeIndex, true);
                        CondenseTree(parentIndex);
                    }
                    
                    // CondenseTree clears the tree when its last entry goes, leaving no root to
                    // search from.
                    if (_freeIndex == 0)
                    {
                        break;
                    }
                }

                return result;
            }

            return 0;
        }

        /// <summary>
        /// Counts the entries beneath a Leaf or Node by walking leaf chains and keeping pending
        /// sibling subtrees on a DynamicArray used as a stack. Each leaf reached must hold at least
        /// one entry, since the first is counted without a check.
        /// </summary>
        private int CountEntries(int index)
        {
            var stack = new DynamicArray<int>(0);
            var nodes = _nodes;
            int count = 0;

            while (true)
            {
                // Counts the leaf's first entry, then one more for each Next link.
                if (nodes[index].Type == RTreeNodeType.Leaf)
                {
                    count++;
                    index = nodes[index].Index;

                    while ((index = nodes[index].Next) != RTreeNode.INVALID_INDEX)
                    {
                        count++;
                    }

                    if (stack._size == 0)
                    {
                        break;
                    }

                    index = stack._innerArray[--stack._size];
                }
                else
                {
                    // Descends into the first child now and pushes its siblings for later.
                    index = nodes[index].Index;
                    int next = nodes[index].Next;

                    while (next != RTreeNode.INVALID_INDEX)
                    {
                        stack.Add(next);
                        next = nodes[next].Next;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Returns every slot below nodeIndex to the free list and every value slot below it to the
        /// value stack, depth first; nodeIndex itself stays linked for the caller to remove.
        /// </summary>
        private void ReleaseSubtree(int nodeIndex)
        {
            int childIndex = _nodes[nodeIndex].Index;
            while (childIndex != RTreeNode.INVALID_INDEX)
            {
                // Read before ReleaseNode, which overwrites Next with the free-list link.
                int next = _nodes[childIndex].Next;
                if (_nodes[childIndex].Type == RTreeNodeType.Entry)
                {
                    if (_nodes[childIndex].Index != RTreeNode.INVALID_INDEX)
                    {
                        DetachEntry(childIndex);
                    }
                }
                else
                {
                    ReleaseSubtree(childIndex);
                }
                _nodes[childIndex].ParentIndex = RTreeNode.INVALID_INDEX;
                ReleaseNode(childIndex);
                childIndex = next;
            }
        }

        /// <summary>
        /// True as soon as any entry intersects the range, using ShrinkBoundary's walk.
        /// </summary>
        internal bool ContainsEntry(int left, int top, int right, int bottom)
        {
            if ((_freeIndex != 0) && _nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
            {
                var index = ROOT_INDEX;
                var nodes = _nodes;
                int[] searchNodeStack = EmptyArray<int>.Instance, nodeStack;
                nodeStack = searchNodeStack;
                int searchNodeIndex = -1;

                while (true)
                {
                    if (nodes[index].IntersectWith(left, top, right, bottom))
                    {
                        if (nodes[index].Type == RTreeNodeType.Entry)
                        {
                            return true;
                        }

                        searchNodeIndex++;
                        if (searchNodeIndex == searchNodeStack.Length)
                        {
                            Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                        }
                        searchNodeStack[searchNodeIndex] = index;
                    }

                    if ((index = nodes[index].Next) == RTreeNode.INVALID_INDEX)
                    {
                        if (searchNodeIndex < 0)
                        {
                            break;
                        }

                        index = nodes[searchNodeStack[searchNodeIndex--]].Index;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes one entry whose bounds equal the range exactly and whose value matches, a null
        /// value matching an entry stored with null; does nothing when none matches.
        /// </summary>
        internal void Remove(int left, int top, int right, int bottom, ref T value)
        {
            if (_freeIndex == 0)
            {
                return;
            }

            var entryIndex = FindEntry(ROOT_INDEX, left, top, right, bottom, ref value);
            if (entryIndex == -1)
            {
                return;
            }

            RemoveEntry(entryIndex);
        }

        /// <summary>
        /// Unlinks and frees the entry slot, frees its value slot, then rebalances from the old
        /// parent. The parent is read first because RemoveNode sets ParentIndex to INVALID_INDEX;
        /// Index is still valid afterwards because ReleaseNode only rewrites Next.
        /// </summary>
        internal void RemoveEntry(int entryIndex)
        {
            int parentIndex = _nodes[entryIndex].ParentIndex;
            RemoveNode(entryIndex, true);

            if (_nodes[entryIndex].Index != -1)
            {
                DetachEntry(entryIndex);
            }

            CondenseTree(parentIndex);            
        }

        /// <summary>
        /// Same steps as RemoveEntry, applied to the entry that FindEntry matches.
        /// </summary>
        public void Remove(int left, int top, int right, int bottom, T value)
        {
            if (_freeIndex == 0)
            {
                return;
            }

            int entryIndex = FindEntry(ROOT_INDEX, left, top, right, bottom, ref value);
            if (entryIndex == -1)
            {
                return;
            }

            var nodes = _nodes;
            var parentIndex = nodes[entryIndex].ParentIndex;
            RemoveNode(entryIndex, true);

            if (nodes[entryIndex].Index != RTreeNode.INVALID_INDEX)
            {
                DetachEntry(entryIndex);
            }

            CondenseTree(parentIndex);
        }

        /// <summary>
        /// Shortens the tree when the root has one child: it skips down any chain of single-child
        /// Nodes, releasing them, then copies the first Node with several children, or the Leaf
        /// reached, into slot 0 and releases its old slot. For root, N1, N2 with N2 over leaves L1
        /// and L2, N1 and N2 are released and the root becomes a Node over L1 and L2.
        /// </summary>
        private void SelfCondenseRootNode()
        {
            int oldRootChild;

            var nodes = _nodes;
            var rootChild = nodes[ROOT_INDEX].Index;

            while ((nodes[rootChild].NodeCount == 1)
                && (nodes[rootChild].Type == RTreeNodeType.Node))
            {
                oldRootChild = rootChild;
                rootChild = nodes[rootChild].Index;
                nodes[oldRootChild].ParentIndex = -1;
                ReleaseNode(oldRootChild);
            }

            nodes[ROOT_INDEX].Top = nodes[rootChild].Top;
            nodes[ROOT_INDEX].Left = nodes[rootChild].Left;
            nodes[ROOT_INDEX].Right = nodes[rootChild].Right;
            nodes[ROOT_INDEX].Bottom = nodes[rootChild].Bottom;
            nodes[ROOT_INDEX].Index = oldRootChild = nodes[rootChild].Index;
            nodes[ROOT_INDEX].NodeCount = nodes[rootChild].NodeCount;
            nodes[ROOT_INDEX].Type = nodes[rootChild].Type;
            // The copied child list must be non-empty; every child gets the root as its parent.
            do
            {
                nodes[oldRootChild].ParentIndex = ROOT_INDEX;
                oldRootChild = nodes[oldRootChild].Next;
            }
            while (oldRootChild != RTreeNode.INVALID_INDEX);

            nodes[rootChild].ParentIndex = -1;
            ReleaseNode(rootChild);
        }

        /// <summary>
        /// Repairs the tree after a child left leafIndex. An empty root clears the tree. An
        /// underfull non-root node is detached, and so is each ancestor that becomes underfull,
        /// stopping at the first ancestor still holding MINIMUM_ENTRIES_PER_NODE children or at the
        /// root. The detached nodes are then dissolved and their entries reinserted.
        /// </summary>
        private void CondenseTree(int leafIndex)
        {
            if (leafIndex == ROOT_INDEX)
            {
                if (_nodes[ROOT_INDEX].NodeCount == 0)
                {
                    Clear();
                    return;
                }
            }
            else if (_nodes[leafIndex].NodeCount < MINIMUM_ENTRIES_PER_NODE)
            {
                int[] reInsertNodesIndex = null;
                int reInsertIndexLength = 0, reInsertLength = 0;

                do
                {
                    if (reInsertLength == reInsertIndexLength)
                    {
                        if (reInsertIndexLength == 0)
                        {
                            reInsertIndexLength = 4;
                        }
                        else
                        {
                            reInsertIndexLength <<= 1;
                        }

                        Array.Resize(ref reInsertNodesIndex, reInsertIndexLength);
                    }

                    reInsertNodesIndex[reInsertLength++] = leafIndex;

                    var nodeIndex = _nodes[leafIndex].ParentIndex;
                    // Passing false keeps the slot allocated with Next cleared, so ReInsert can
                    // still walk it, and skips the bounds update, which is done once the climb
                    // stops.
                    RemoveNode(leafIndex, false);

                    if (_nodes[nodeIndex].NodeCount >= MINIMUM_ENTRIES_PER_NODE)
                    {
                        // This ancestor keeps enough children; tighten its bounds and those above
                        // it, which RemoveNode skipped.
                        CalculateMBRWithAncestors(nodeIndex);
                        break;
                    }
                    else if (nodeIndex == ROOT_INDEX)
                    {
                        // A root Node left with no children becomes an empty Leaf; with one child
                        // the tree loses a level through SelfCondenseRootNode.
                        if (_nodes[ROOT_INDEX].Type == RTreeNodeType.Node)
                        {
                            if (_nodes[ROOT_INDEX].NodeCount == 0)
                            {
                                _nodes[ROOT_INDEX].Type = RTreeNodeType.Leaf;
                            }
                            else
                            {
                                SelfCondenseRootNode();
                            }
                        }

                        break;
                    }
                    else
                    {
                        leafIndex = nodeIndex;
                    }
                }
                while (true);

                // Reinserts from the highest detached node down to the original leaf.
                for (int i = reInsertLength - 1; i != -1; i--)
                {
                    ReInsert(reInsertNodesIndex[i]);
                }
            }
        }

        /// <summary>
        /// Dissolves a detached chain of Nodes or Leaves: each Node or Leaf slot is released, and
        /// each Entry below it is inserted again through OnInsert, keeping its own slot and value.
        /// </summary>
        private void ReInsert(int nodeIndex)
        {
            var nodes = _nodes;

            if (nodes[nodeIndex].Type == RTreeNodeType.Leaf)
            {
                do
                {
                    int releaseIndex = nodeIndex;
                    // Next is read before ReleaseNode overwrites it; Index survives the release
                    // and is read right after.
                    nodeIndex = nodes[nodeIndex].Next;
                    ReleaseNode(releaseIndex);

                    int entryIndex = nodes[releaseIndex].Index;
                    do
                    {
                        int realEntryIndex = entryIndex;
                        // OnInsert relinks the entry, so its old sibling is read first.
                        entryIndex = nodes[entryIndex].Next;
                        OnInsert(realEntryIndex);
                    }
                    while (entryIndex != RTreeNode.INVALID_INDEX);

                }
                while (nodeIndex != RTreeNode.INVALID_INDEX);
            }
            else
            {
                do
                {
                    int releaseIndex = nodeIndex;
                    nodeIndex = nodes[nodeIndex].Next;
                    ReleaseNode(releaseIndex);
                    ReInsert(nodes[releaseIndex].Index);
                }
                while (nodeIndex != RTreeNode.INVALID_INDEX);
            }
        }

        /// <summary>
        /// Depth-first search for the entry with exactly these bounds and a matching value,
        /// entering only children that intersect the rectangle; returns the entry slot or -1. The
        /// node's child chain must be non-empty.
        /// </summary>
        private int FindEntry(int nodeIndex, int left, int top, int right, int bottom, ref T value)
        {
            var nodes = _nodes;
            int childIndex = nodes[nodeIndex].Index;

            if (nodes[nodeIndex].Type == RTreeNodeType.Leaf)
            {
                // A null reference value matches only an entry without a value slot, and a
                // non-null one only an entry with a slot; Equals is never called on null.
                bool IsNull = IsReferenceType && (object)value == null;

                do
                {
                    if (nodes[childIndex].IsMatched(left, top, right, bottom))
                    {
                        if (IsReferenceType)
                        {
                            if (IsNull)
                            {
                                if (nodes[childIndex].Index == RTreeNode.INVALID_INDEX)
                                {
                                    return childIndex;
                                }
                            }
                            else
                            {
                                int index;

                                if ((index = nodes[childIndex].Index) != RTreeNode.INVALID_INDEX)
                                {
                                    if (value.Equals(_values[index]))
                                    {
                                        return childIndex;
                                    }
                                }
                            }
                        }
                        else if (value.Equals(_values[nodes[childIndex].Index]))
                        {
                            return childIndex;
                        }
                    }
                }
                while ((childIndex = nodes[childIndex].Next) != RTreeNode.INVALID_INDEX);
            }
            else
            {
                do
                {
                    if (nodes[childIndex].IntersectWith(left, top, right, bottom))
                    {
                        int foundIndex;
                        if ((foundIndex = FindEntry(childIndex, left, top, right, bottom, ref value)) != -1)
                        {
                            return foundIndex;
                        }
                    }
                }
                while ((childIndex = nodes[childIndex].Next) != RTreeNode.INVALID_INDEX);
            }

            return -1;
        }

        /// <summary>
        /// Returns the first slot below nodeIndex lying wholly inside node's range, or -1. A
        /// covered child is returned whole rather than searched; a child that only intersects is
        /// searched recursively.
        /// </summary>
        private int FindOverlapNode(int nodeIndex, ref RTreeNode node)
        {
            var nodes = _nodes;
            int childIndex = nodes[nodeIndex].Index;

            if (nodes[nodeIndex].Type == RTreeNodeType.Leaf)
            {
                do
                {
                    if (nodes[childIndex].IsOverlapped(ref node))
                    {
                        return childIndex;
                    }
                }
                while ((childIndex = nodes[childIndex].Next) != RTreeNode.INVALID_INDEX);
            }
            else
            {
                do
                {
                    if (nodes[childIndex].IsOverlapped(ref node))
                    {
                        return childIndex;
                    }
                    else if (nodes[childIndex].IntersectWith(ref node))
                    {
                        int foundIndex;
                        if ((foundIndex = FindOverlapNode(childIndex, ref node)) != -1)
                        {
                            return foundIndex;
                        }
                    }
                }
                while ((childIndex = nodes[childIndex].Next) != RTreeNode.INVALID_INDEX);
            }

            return -1;
        }

        /// <summary>
        /// Adds a rectangle with its value; the same rectangle and value inserted twice become two
        /// separate entries.
        /// </summary>
        public void Insert(int left, int top, int right, int bottom, T value)
        {
            // First insertion: _nodeLength of 1 reserves slot 0 for the root, and _freeIndex of
            // INVALID_INDEX marks the tree as non-empty, so AllocateNode appends the entry at slot
            // 1. The root starts as a Leaf with the entry's bounds and one child.
            if (_freeIndex == 0)
            {
                _nodeLength = 1;
                _freeIndex = RTreeNode.INVALID_INDEX;
                int entryIndex = AllocateNode(left, top, right, bottom, RTreeNodeType.Entry);
                AttachEntry(entryIndex, value);
                _nodes[entryIndex].ParentIndex = ROOT_INDEX;
                // SetNode resets Next and NodeCount, so the child link and count are set after it.
                _nodes[ROOT_INDEX].SetNode(left, top, right, bottom, RTreeNodeType.Leaf);
                // INVALID_INDEX stops the upward bounds updates at the root.
                _nodes[ROOT_INDEX].ParentIndex = RTreeNode.INVALID_INDEX;
                _nodes[ROOT_INDEX].Index = entryIndex;
                _nodes[ROOT_INDEX].NodeCount = 1;
            }
            else
            {
                int entryIndex = AllocateNode(left, top, right, bottom, RTreeNodeType.Entry);
                AttachEntry(entryIndex, value);
                OnInsert(entryIndex);
            }
        }

        /// <summary>
        /// Gives the entry a value slot, reusing the most recently freed one first; a null
        /// reference value gets none and leaves Index as INVALID_INDEX. When full, the array grows
        /// to the larger of 1.5 × length and length + 16: 0 to 16, 32, 48, 72.
        /// </summary>
        private void AttachEntry(int nodeIndex, T value)
        {
            if (IsReferenceType && (object)value == null)
            {
                _nodes[nodeIndex].Index = RTreeNode.INVALID_INDEX;
                return;
            }

            int valueIndex;

            if (_freeValueLength == 0)
            {
                if (_valueLength == _values.Length)
                {
                    Array.Resize(ref _values, Math.Max((_valueLength * 3) >> 1, _valueLength + 16));
                }
                valueIndex = _valueLength++;
            }
            else
            {
                valueIndex = _freeValueIndexes[--_freeValueLength];
            }

            _values[valueIndex] = value;
            _nodes[nodeIndex].Index = valueIndex;
        }

        /// <summary>
        /// Pushes the entry's value slot on the free stack, clears the stored value and marks the
        /// entry as slotless; the entry must own a slot. The stack grows to 4 and then doubles.
        /// </summary>
        private void DetachEntry(int nodeIndex)
        {
            if (_freeValueLength == _freeValueIndexes.Length)
            {
                Array.Resize(ref _freeValueIndexes, Math.Max(4, _freeValueLength << 1));
            }

            _freeValueIndexes[_freeValueLength++] = _nodes[nodeIndex].Index;
            _values[_nodes[nodeIndex].Index] = default(T);

            _nodes[nodeIndex].Index = -1;
        }

        /// <summary>
        /// Takes the head of the free list when there is one (_freeIndex &gt; 0), otherwise appends
        /// at _nodeLength, growing _nodes to the larger of 1.5 × length and length + 16, e.g. 16 to
        /// 32 to 48. Growth replaces the array, so callers holding a local copy of _nodes must
        /// reload it.
        /// </summary>
        private int AllocateNode(int left, int top, int right, int bottom, RTreeNodeType type)
        {
            int newIndex;

            if (_freeIndex > 0)
            {
                newIndex = _freeIndex;
                _freeIndex = _nodes[_freeIndex].Next;
            }
            else
            {
                if (_nodeLength == _nodes.Length)
                {
                    Array.Resize(ref _nodes, Math.Max((_nodeLength * 3) >> 1, _nodeLength + 16));
                }
                newIndex = _nodeLength++;
            }

            _nodes[newIndex].SetNode(left, top, right, bottom, type);

            return newIndex;
        }

        /// <summary>
        /// Links an allocated entry into the leaf chosen by ChooseLeaf as its first child. Going
        /// past MAXIMUM_ENTRIES_PER_NODE splits the leaf: a split root keeps slot 0 and becomes a
        /// Node over the two halves, while another leaf is removed from its parent and replaced by
        /// both halves through AdjustTree.
        /// </summary>
        private void OnInsert(int entryIndex)
        {
            // get the location of the node where we should insert structure
            var leafIndex = ChooseLeaf(_nodes[entryIndex].Left, _nodes[entryIndex].Top, _nodes[entryIndex].Right, _nodes[entryIndex].Bottom);

            // insert 
            _nodes[entryIndex].ParentIndex = leafIndex;
            _nodes[entryIndex].Next = _nodes[leafIndex].Index;
            _nodes[leafIndex].Index = entryIndex;
            _nodes[leafIndex].NodeCount++;

            if (_nodes[leafIndex].NodeCount > MAXIMUM_ENTRIES_PER_NODE)
            {
                int node1, node2;

                Split(leafIndex, out node1, out node2);

                // The root must stay at slot 0, so it becomes the parent of both halves instead of
                // being replaced.
                if (leafIndex == ROOT_INDEX)
                {
                    _nodes[ROOT_INDEX].Index = node1;
                    _nodes[ROOT_INDEX].NodeCount = 2;
                    _nodes[ROOT_INDEX].Type = RTreeNodeType.Node;
                    _nodes[node2].ParentIndex = ROOT_INDEX;
                    _nodes[node1].Next = node2;
                    _nodes[node1].ParentIndex = ROOT_INDEX;
                    UpdateRootNodeAfterAdd(node1, node2);
                }

                else
                {
                    var parentIndex = _nodes[leafIndex].ParentIndex;
                    // The parent loses the old leaf before AdjustTree adds both halves, so it
                    // reaches at most MAXIMUM_ENTRIES_PER_NODE + 1 children, the size of the
                    // PickSeeds buffer.
                    RemoveNode(leafIndex, true);
                    AdjustTree(node1, node2, parentIndex);
                }

            }
            else
            {
                // No split: widen the leaf, and its ancestors if needed, to cover the entry.
                UpdateMBRAfterAdd(leafIndex, entryIndex);
            }
        }

        /// <summary>
        /// Unlinks nodeIndex from its parent's chain and decrements the parent's count; nodeIndex
        /// must have a parent. With notInCondensing true the slot is freed and the ancestors'
        /// bounds recomputed; with false the slot is kept for reinsertion with Next cleared. A
        /// non-root parent left with no children is removed the same way, recursively.
        /// </summary>
        private void RemoveNode(int nodeIndex, bool notInCondensing)
        {
            var parentIndex = _nodes[nodeIndex].ParentIndex;
            var parentNode = _nodes[parentIndex].Index;
            // The node is either the parent's first child, or its predecessor in the sibling chain
            // is found and made to skip it.
            if (parentNode != nodeIndex)
            {
                int next;

                while ((next = _nodes[parentNode].Next) != nodeIndex)
                {
                    parentNode = next;
                }

                _nodes[parentNode].Next = _nodes[nodeIndex].Next;
            }
            else
            {
                _nodes[parentIndex].Index = _nodes[nodeIndex].Next;
            }

            _nodes[nodeIndex].ParentIndex = RTreeNode.INVALID_INDEX;
            if (notInCondensing)
            {
                ReleaseNode(nodeIndex);
            }
            else
            {
                // Cleared so ReInsert sees this node as a chain of one.
                _nodes[nodeIndex].Next = RTreeNode.INVALID_INDEX;
            }

            if (--_nodes[parentIndex].NodeCount == 0)
            {
                if (parentIndex != ROOT_INDEX)
                {
                    RemoveNode(parentIndex, true);
                }
            }
            else if (notInCondensing)
            {
                CalculateMBRWithAncestors(parentIndex);
            }
        }

        /// <summary>
        /// Pushes the slot onto the free list through Next; bounds, Index and ParentIndex are kept,
        /// which lets callers read Index after releasing.
        /// </summary>
        private void ReleaseNode(int nodeIndex)
        {
            _nodes[nodeIndex].Next = _freeIndex;
            _freeIndex = nodeIndex;
        }

        /// <summary>
        /// Adds the two halves of a split as the parent's first children. If the parent overflows,
        /// it is split too, repeating upward; the root splits in place as in OnInsert. Without
        /// overflow, the parent's and ancestors' bounds are recomputed.
        /// </summary>
        private void AdjustTree(int node1, int node2, int parentIndex)
        {
            // add node
            _nodes[node2].Next = _nodes[parentIndex].Index;
            _nodes[node2].ParentIndex = parentIndex;
            _nodes[node1].Next = node2;
            _nodes[node1].ParentIndex = parentIndex;
            _nodes[parentIndex].Index = node1;

            // The caller removed the split node first, so this is a net gain of one child, e.g. 5
            // − 1 + 2 = 6, which triggers a split.
            int nodeCount = _nodes[parentIndex].NodeCount += 2;
            if (nodeCount > MAXIMUM_ENTRIES_PER_NODE)
            {
                int n1, n2;
                Split(parentIndex, out n1, out n2);

                if (parentIndex == ROOT_INDEX)
                {
                    _nodes[ROOT_INDEX].Index = n1;
                    _nodes[ROOT_INDEX].NodeCount = 2;
                    _nodes[ROOT_INDEX].Type = RTreeNodeType.Node;
                    _nodes[n2].ParentIndex = ROOT_INDEX;
                    _nodes[n1].Next = n2;
                    _nodes[n1].ParentIndex = ROOT_INDEX;
                    UpdateRootNodeAfterAdd(n1, n2);
                }
                else
                {
                    var newParentIndex = _nodes[parentIndex].ParentIndex;
                    RemoveNode(parentIndex, true);
                    AdjustTree(n1, n2, newParentIndex);
                }
            }
            else
            {
                CalculateMBRWithAncestors(parentIndex);
            }
        }

        /// <summary>
        /// Widens the parent to cover the new child and recomputes all ancestors only if some edge
        /// moved. The tests cascade: once an edge grows, only the edges after it are tested,
        /// because the earlier tests already failed.
        /// </summary>
        private void UpdateMBRAfterAdd(int parentIndex, int nodeIndex)
        {
            // Copies taken before any edge changes, so every test compares against the original
            // bounds.
            RTreeNode parent = _nodes[parentIndex];
            RTreeNode node = _nodes[nodeIndex];

            if (parent.Left > node.Left)
            {
                _nodes[parentIndex].Left = node.Left;
                if (parent.Top > node.Top)
                {
                    _nodes[parentIndex].Top = node.Top;
                }
                if (parent.Right < node.Right)
                {
                    _nodes[parentIndex].Right = node.Right;
                }
                if (parent.Bottom < node.Bottom)
                {
                    _nodes[parentIndex].Bottom = node.Bottom;
                }

                // The copy's ParentIndex is the parent's own parent; INVALID_INDEX at the root
                // ends the update.
                if ((parentIndex = parent.ParentIndex) != -1)
                {
                    CalculateMBRWithAncestors(parentIndex);
                }

                return;
            }
            else if (parent.Top > node.Top)
            {
                _nodes[parentIndex].Top = node.Top;
                if (parent.Right < node.Right)
                {
                    _nodes[parentIndex].Right = node.Right;
                }
                if (parent.Bottom < node.Bottom)
                {
                    _nodes[parentIndex].Bottom = node.Bottom;
                }

                if ((parentIndex = parent.ParentIndex) != -1)
                {
                    CalculateMBRWithAncestors(parentIndex);
                }
                return;
            }
            else if (parent.Right < node.Right)
            {
                _nodes[parentIndex].Right = node.Right;
                if (parent.Bottom < node.Bottom)
                {
                    _nodes[parentIndex].Bottom = node.Bottom;
                }

                if ((parentIndex = parent.ParentIndex) != -1)
                {
                    CalculateMBRWithAncestors(parentIndex);
                }

                return;
            }
            else if (parent.Bottom < node.Bottom)
            {
                _nodes[parentIndex].Bottom = node.Bottom;

                if ((parentIndex = parent.ParentIndex) != -1)
                {
                    CalculateMBRWithAncestors(parentIndex);
                }
            }
        }

        /// <summary>
        /// Descends from the root, taking at each Node the child whose bounds grow least to cover
        /// the rectangle, and returns the Leaf reached, the root itself when it is a Leaf.
        /// </summary>
        private int ChooseLeaf(int left, int top, int right, int bottom)
        {
            var nodeIndex = ROOT_INDEX;

            while (_nodes[nodeIndex].Type == RTreeNodeType.Node)
            {
                nodeIndex = GetMinEnlargement(nodeIndex, left, top, right, bottom);
            }

            return nodeIndex;
        }

        /// <summary>
        /// Recomputes the node's bounds as the union of its children's bounds, so it can also
        /// shrink them; the child chain must be non-empty. A child with Left or Top of -1 makes the
        /// node unbounded there too, since the minimum keeps -1.
        /// </summary>
        private void CalculateMBR(int nodeIndex)
        {
            int childIndex = _nodes[nodeIndex].Index;

            // expand MBR(Minimum Bounding Rectangle) to include child
            int left = _nodes[childIndex].Left;
            int top = _nodes[childIndex].Top;
            int right = _nodes[childIndex].Right;
            int bottom = _nodes[childIndex].Bottom;

            while ((childIndex = _nodes[childIndex].Next) != RTreeNode.INVALID_INDEX)
            {
                RTreeNode childNode = _nodes[childIndex];

                if (left > childNode.Left)
                {
                    left = childNode.Left;
                }
                if (top > childNode.Top)
                {
                    top = childNode.Top;
                }
                if (right < childNode.Right)
                {
                    right = childNode.Right;
                }
                if (bottom < childNode.Bottom)
                {
                    bottom = childNode.Bottom;
                }
            }

            _nodes[nodeIndex].Left = left;
            _nodes[nodeIndex].Top = top;
            _nodes[nodeIndex].Right = right;
            _nodes[nodeIndex].Bottom = bottom;
        }

        /// <summary>
        /// Grows the root to cover both halves after a root split; it only widens, because the
        /// halves regroup children the root already covered plus the newly added one.
        /// </summary>
        private void UpdateRootNodeAfterAdd(int nodeIndex1, int nodeIndex2)
        {
            RTreeNode entry1 = _nodes[nodeIndex1], entry2 = _nodes[nodeIndex2];
            int top = Math.Min(entry1.Top, entry2.Top);
            if (_nodes[ROOT_INDEX].Top > top)
            {
                _nodes[ROOT_INDEX].Top = top;
            }

            int left = Math.Min(entry1.Left, entry2.Left);
            if (_nodes[ROOT_INDEX].Left > left)
            {
                _nodes[ROOT_INDEX].Left = left;
            }

            int right = Math.Max(entry1.Right, entry2.Right);
            if (_nodes[ROOT_INDEX].Right < right)
            {
                _nodes[ROOT_INDEX].Right = right;
            }

            int bottom = Math.Max(entry1.Bottom, entry2.Bottom);
            if (_nodes[ROOT_INDEX].Bottom < bottom)
            {
                _nodes[ROOT_INDEX].Bottom = bottom;
            }
        }

        /// <summary>
        /// Recomputes bounds from nodeIndex through each parent up to the root, whose ParentIndex
        /// of -1 ends the loop.
        /// </summary>
        private void CalculateMBRWithAncestors(int nodeIndex)
        {
            do
            {
                CalculateMBR(nodeIndex);
                nodeIndex = _nodes[nodeIndex].ParentIndex;
            }
            while (nodeIndex != -1);
        }

        /// <summary>
        /// Area of the smallest rectangle covering the node and the given bounds, counting an axis
        /// with a negative edge as int.MaxValue. Columns 2..4 rows 3..5 with column 6 row 3 gives
        /// columns 2..6 rows 3..5, area 5 × 3 = 15.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private long GetUnionArea(int nodeIndex, int left, int top, int right, int bottom)
        {
            var nodes = _nodes;
            
            RTreeNode node = nodes[nodeIndex];

            if (left > node.Left)
            {
                left = node.Left;
            }
            if (top > node.Top)
            {
                top = node.Top;
            }
            if (right < node.Right)
            {
                right = node.Right;
            }
            if (bottom < node.Bottom)
            {
                bottom = node.Bottom;
            }

            return (((left < 0) || (right < 0)) ? int.MaxValue : right - left + 1)
                * ((long)((top < 0) || (bottom < 0) ? int.MaxValue : bottom - top + 1));
        }

        /// <summary>
        /// Area of the smallest rectangle covering both nodes, with the same rule for unbounded
        /// axes.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private long GetUnionArea(int nodeIndex, int nodeIndex2)
        {
            int left, top, right, bottom;
            var nodes = _nodes;

            RTreeNode node = nodes[nodeIndex];
            RTreeNode node2 = nodes[nodeIndex2];

            left = Math.Min(node.Left, node2.Left);
            right = Math.Max(node.Right, node2.Right);
            top = Math.Min(node.Top, node2.Top);
            bottom = Math.Max(node.Bottom, node2.Bottom);

            return (((left < 0) || (right < 0)) ? int.MaxValue : right - left + 1) * 
                (long)((top < 0) || (bottom < 0) ? int.MaxValue : bottom - top + 1);
        }

        /// <summary>
        /// Widens nodeIndex in place so it also covers targetIndex.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void CombineWith(int nodeIndex, int targetIndex)
        {
            var arr = _nodes;

            var left = arr[nodeIndex].Left;
            var top = arr[nodeIndex].Top;
            var right = arr[nodeIndex].Right;
            var bottom = arr[nodeIndex].Bottom;

            if (left > arr[targetIndex].Left)
            {
                arr[nodeIndex].Left = arr[targetIndex].Left;
            }

            if (top > arr[targetIndex].Top)
            {
                arr[nodeIndex].Top = arr[targetIndex].Top;
            }

            if (right < arr[targetIndex].Right)
            {
                arr[nodeIndex].Right = arr[targetIndex].Right;
            }

            if (bottom < arr[targetIndex].Bottom)
            {
                arr[nodeIndex].Bottom = arr[targetIndex].Bottom;
            }

         }

        /// <summary>
        /// The node must have at least one child. Equal enlargements go to the smaller child:
        /// children of area 4 and 10 that both grow by 6 give the first, and a full tie keeps the
        /// earlier child.
        /// </summary>
        private int GetMinEnlargement(int nodeIndex, int left, int top, int right, int bottom)
        {
            /*  In CSharpRtree, function provides the node whose area will least enlarge to calculate new area,
             *  when it combines and caliculates with the MBR area of target and compared childNode.
             *  At first, Minimum's Area is compared target node index and index node, Next index is compared this data and next node.
             *  
             *  So this function selects the node which is enlarged small area.
             *  The addition of new node reduces the waste area.
             *  */

            int childIndex = _nodes[nodeIndex].Index;
            long area = _nodes[childIndex].GetArea();
            long enlargement = GetUnionArea(childIndex, left, top, right, bottom) - area;
            int chooseIndex = childIndex;

            while ((childIndex = _nodes[childIndex].Next) != RTreeNode.INVALID_INDEX)
            {
                var newArea = _nodes[childIndex].GetArea();
                var newEnlargement = GetUnionArea(childIndex, left, top, right, bottom) - newArea;

                if (newEnlargement < enlargement)
                {
                    area = newArea;
                    enlargement = newEnlargement;
                    chooseIndex = childIndex;
                }
                else if ((newEnlargement == enlargement) && (newArea < area))
                {
                    area = newArea;
                    chooseIndex = childIndex;
                }
            }

            return chooseIndex;
        }

        /// <summary>
        /// Divides splitNode's children between two newly allocated nodes of the same type,
        /// returned in node1 and node2, and points each child's parent link at its new node;
        /// splitNode is neither freed nor relinked here. Each group starts with one of the pair
        /// PickSeeds finds most wasteful together. The remaining child whose enlargement differs
        /// most between the groups is then given, one at a time, to the group it enlarges less.
        /// </summary>
        private void Split(int splitNode, out int node1, out int node2)
        {
            int seedIndex1, seedIndex2;
            // Find and pick two entries to serve as seeds for the groups
            PickSeeds(_nodes[splitNode].Index, out seedIndex1, out seedIndex2);

            var splitNodeType = _nodes[splitNode].Type;
            // Struct copy taken before AllocateNode, which can replace _nodes.
            var seedNode = _nodes[seedIndex1];
            node1 = AllocateNode(seedNode.Left, seedNode.Top, seedNode.Right, seedNode.Bottom, splitNodeType);
            // Reloaded after each allocation, because growth replaces the array.
            var arr = _nodes;
            arr[node1].Index = seedIndex1;
            arr[seedIndex1].ParentIndex = node1;
            seedNode = arr[seedIndex2];
            node2 = AllocateNode(seedNode.Left, seedNode.Top, seedNode.Right, seedNode.Bottom, splitNodeType);
            arr = _nodes;
            arr[node2].Index = seedIndex2;
            arr[seedIndex2].ParentIndex = node2;

            // Unlinks both seeds from splitNode's chain. PickSeeds always returns seed 1 before
            // seed 2 in chain order, so seed 2 is looked for only after seed 1.
            if (arr[splitNode].Index == seedIndex1)
            {
                int next;
                if ((next = arr[seedIndex1].Next) == seedIndex2)
                {
                    arr[splitNode].Index = arr[seedIndex2].Next;
                }
                else
                {
                    arr[splitNode].Index = arr[seedIndex1].Next;

                    int parent = next;
                    while ((next = arr[parent].Next) != seedIndex2)
                    {
                        parent = next;
                    }

                    arr[parent].Next = arr[seedIndex2].Next;
                }
            }
            else
            {
                int parent = arr[splitNode].Index;
                int next;
                while ((next = arr[parent].Next) != seedIndex1)
                {
                    parent = next;
                }
                if ((next = arr[seedIndex1].Next) == seedIndex2)
                {
                    arr[parent].Next = arr[seedIndex2].Next;
                }
                else
                {
                    arr[parent].Next = next;

                    parent = next;
                    while ((next = arr[parent].Next) != seedIndex2)
                    {
                        parent = next;
                    }

                    arr[parent].Next = arr[seedIndex2].Next;
                }
            }

            // Children still waiting in splitNode's chain.
            int remainingLength = arr[splitNode].NodeCount - 2;

            int group1Length = 1;
            int group2Length = 1;

            while (remainingLength > 0)
            {
                var nextNode = arr[splitNode].Index;
                // The baselines are the areas of each group's most recently added child, which
                // seedIndex1 and seedIndex2 track as the groups' chain tails.
                var seedNodeArea1 = arr[seedIndex1].GetArea();
                var seedNodeArea2 = arr[seedIndex2].GetArea();

                var differenceArea = Math.Abs(
                    GetUnionArea(seedIndex1, nextNode) - seedNodeArea1 -
                    (GetUnionArea(node2, nextNode) - seedNodeArea2));
                var previousNodeOfDifference = -1;
                var indexOfDifference = nextNode;
                int next;

                // Finds the child with the largest difference; previousNodeOfDifference keeps its
                // predecessor so it can be unlinked.
                while ((next = arr[nextNode].Next) != RTreeNode.INVALID_INDEX)
                {
                    var difference = Math.Abs(
                        GetUnionArea(node1, next) - seedNodeArea1 -
                        (GetUnionArea(node2, next) - seedNodeArea2));

                    if (difference > differenceArea)
                    {
                        previousNodeOfDifference = nextNode;
                        indexOfDifference = next;
                        differenceArea = difference;
                    }

                    nextNode = next;
                }

                var enlargementArea1 = GetUnionArea(node1, indexOfDifference) - seedNodeArea1;
                var enlargementArea2 = GetUnionArea(node2, indexOfDifference) - seedNodeArea2;

                // Goes to the group enlarged less; on a tie to the smaller group, and on a further
                // tie to group 2. The child is appended after that group's tail.
                if (enlargementArea1 < enlargementArea2)
                {
                    arr[seedIndex1].Next = indexOfDifference;
                    arr[indexOfDifference].ParentIndex = node1;
                    seedIndex1 = indexOfDifference;
                    group1Length++;
                    remainingLength--;

                    CombineWith(node1, indexOfDifference);
                }
                else if (enlargementArea2 < enlargementArea1)
                {
                    arr[seedIndex2].Next = indexOfDifference;
                    arr[indexOfDifference].ParentIndex = node2;
                    seedIndex2 = indexOfDifference;
                    group2Length++;
                    remainingLength--;
                    CombineWith(node2, indexOfDifference);
                }
                else if (group1Length < group2Length)
                {
                    arr[seedIndex1].Next = indexOfDifference;
                    arr[indexOfDifference].ParentIndex = node1;
                    seedIndex1 = indexOfDifference;
                    group1Length++;
                    remainingLength--;

                    CombineWith(node1, indexOfDifference);
                }
                else
                {
                    arr[seedIndex2].Next = indexOfDifference;
                    arr[indexOfDifference].ParentIndex = node2;
                    seedIndex2 = indexOfDifference;
                    group2Length++;
                    remainingLength--;

                    CombineWith(node2, indexOfDifference);
                }

                if (previousNodeOfDifference != RTreeNode.INVALID_INDEX)
                {
                    arr[previousNodeOfDifference].Next = arr[indexOfDifference].Next; // Delete difference node
                }
                else
                {
                    // If difference is first node
                    arr[splitNode].Index = arr[indexOfDifference].Next;
                }

                // A group reaching MAXIMUM_ENTRIES_PER_NODE - 1 children takes no more, and every
                // remaining child goes to the other group. With 6 children and group 1 at 4, group
                // 2 ends with 6 − 4 = 2, meeting MINIMUM_ENTRIES_PER_NODE.
                if (group1Length == MAXIMUM_ENTRIES_PER_NODE - 1)
                {
                    int grp = arr[splitNode].Index;

                    if (grp != RTreeNode.INVALID_INDEX)
                    {
                        arr[seedIndex2].Next = grp;
                        arr[splitNode].Index = RTreeNode.INVALID_INDEX;

                        do
                        {
                            arr[grp].ParentIndex = node2;
                            CombineWith(node2, grp);
                            seedIndex2 = grp;
                        }
                        while ((grp = arr[grp].Next) != RTreeNode.INVALID_INDEX);
                    }

                    arr[node1].NodeCount = (short)group1Length;
                    group2Length = arr[splitNode].NodeCount - group1Length;

                    break;
                }
                else if (group2Length == MAXIMUM_ENTRIES_PER_NODE - 1)
                {
                    int grp = arr[splitNode].Index;

                    if (grp != RTreeNode.INVALID_INDEX)
                    {
                        arr[seedIndex1].Next = grp;
                        arr[splitNode].Index = RTreeNode.INVALID_INDEX;

                        do
                        {
                            arr[grp].ParentIndex = node1;
                            CombineWith(node1, grp);
                            seedIndex1 = grp;
                        }
                        while ((grp = arr[grp].Next) != RTreeNode.INVALID_INDEX);
                    }

                    arr[node2].NodeCount = (short)group2Length;
                    group1Length = arr[splitNode].NodeCount - group2Length;

                    break;
                }
            }

            // Terminates both chains at their tails and recomputes exact bounds from the final
            // members.
            arr[node1].NodeCount = (short)group1Length;
            arr[node2].NodeCount = (short)group2Length;
            arr[seedIndex1].Next = RTreeNode.INVALID_INDEX;
            arr[seedIndex2].Next = RTreeNode.INVALID_INDEX;

            CalculateMBR(node1);
            CalculateMBR(node2);
        }

        /// <summary>
        /// Chooses the pair of children that would waste the most area together, the union area
        /// minus both areas, over all pairs in chain order; the first maximum is kept and its first
        /// child precedes its second. For 1×1 cells at columns 0 and 9 of one row the waste is 10 −
        /// 1 − 1 = 8. If every waste is below -1, the first two children are kept.
        /// </summary>
        private void PickSeeds(int index, out int chooseIndex1, out int chooseIndex2)
        {
            chooseIndex1 = index;
            chooseIndex2 = _nodes[index].Next;

            long maxRectSize = -1;
            long[] keepRectSize = _areas;
            int count = 0, pos = 0;
            var nextIndex = index;

            do
            {
                // Caches each child's area by chain position; count and pos below are the
                // positions of the current pair.
                keepRectSize[pos] = _nodes[nextIndex].GetArea();
                pos++;
            }
            while ((nextIndex = _nodes[nextIndex].Next) != RTreeNode.INVALID_INDEX);

            do
            {
                nextIndex = _nodes[index].Next;

                if (nextIndex == RTreeNode.INVALID_INDEX)
                {
                    break;
                }

                pos = count + 1;

                do
                {
                    long minRectSize = GetUnionArea(index, nextIndex) - keepRectSize[count] - keepRectSize[pos];

                    if (maxRectSize < minRectSize)
                    {
                        chooseIndex1 = index;
                        chooseIndex2 = nextIndex;
                        maxRectSize = minRectSize;
                    }

                    pos++;
                }
                while ((nextIndex = _nodes[nextIndex].Next) != RTreeNode.INVALID_INDEX);

                count++;
            }
            while ((index = _nodes[index].Next) != RTreeNode.INVALID_INDEX);
        }

        /// <summary>
        /// Consistency check compiled in only when VERIFY is defined: each slot below _nodeLength
        /// that has a parent must be the parent's first child, lie on the free list, or appear in
        /// the parent's sibling chain, or it throws.
        /// </summary>
        [Conditional("VERIFY")]
        public void ValidateRTree()
        {
            if (_freeIndex == 0)
            {
                return;
            }

            var index = 0;
            var nodes = _nodes;
            while (index < _nodeLength)
            {
                if (nodes[index].ParentIndex != -1)
                {
                    var parentIndex = nodes[index].ParentIndex;
                    if (nodes[parentIndex].Index != index)
                    {
                        bool isReleased = false;

                        if (_freeIndex != -1)
                        {
                            var temp = _freeIndex;
                            while(temp != -1)
                            {
                                if (index == temp)
                                {
                                    isReleased = true;
                                    break;
                                }

                                temp = nodes[temp].Next;
                            }
                        }

                        if (!isReleased)
                        {
                            var rl = nodes[parentIndex].Index;
                            while ((rl = nodes[rl].Next) != index)
                            {
                                if (rl == -1)
                                {
                                    throw new InvalidOperationException();
                                }
                            }
                        }
                    }
                }
                index++;
            }
        }

        /// <summary>
        /// Checks one slot when VERIFY is defined: no self links, no negative bounds, a child count
        /// equal to NodeCount, an Entry value slot below _valueLength and not on the free stack,
        /// the type rules (Leaf holds only Entries, Node holds none), and a parent whose bounds
        /// cover the slot. Throws InvalidOperationException on the first violation.
        /// </summary>
        [Conditional("VERIFY")]
        private void ValidateNode(int parentIndex, int nodeIndex)
        {
            if (_nodes[nodeIndex].Next == nodeIndex || _nodes[nodeIndex].ParentIndex == nodeIndex)
            {
                throw new InvalidOperationException();
            }

            if (_nodes[nodeIndex].Top < 0 || _nodes[nodeIndex].Left < 0 ||
                _nodes[nodeIndex].Bottom < 0 || _nodes[nodeIndex].Right < 0)
            {
                throw new InvalidOperationException();
            }

            if (_nodes[nodeIndex].Type != RTreeNodeType.Entry)
            {
                int childCount = 0;
                int childIndex = _nodes[nodeIndex].Index;
                if (childIndex == nodeIndex)
                {
                    throw new InvalidOperationException();
                }

                while (childIndex != RTreeNode.INVALID_INDEX)
                {
                    childCount++;
                    childIndex = _nodes[childIndex].Next;
                }

                if (childCount != _nodes[nodeIndex].NodeCount)
                {
                    throw new InvalidOperationException();
                }
            }
            else
            {
                if (_nodes[nodeIndex].Index >= _valueLength)
                {
                    throw new InvalidOperationException();
                }

                for (int i = 0; i < _freeValueLength; i++)
                {
                    if (_nodes[nodeIndex].Index == _freeValueIndexes[i])
                    {
                        throw new InvalidOperationException();
                    }
                }
            }

            if (parentIndex >= 0)
            {
                if (_nodes[nodeIndex].ParentIndex != parentIndex)
                {
                    throw new InvalidOperationException();
                }

                if (_nodes[parentIndex].Type == RTreeNodeType.Entry)
                {
                    throw new InvalidOperationException();
                }
                else if (_nodes[parentIndex].Type == RTreeNodeType.Leaf)
                {
                    if (_nodes[nodeIndex].Type != RTreeNodeType.Entry)
                    {
                        throw new InvalidOperationException();
                    }
                }
                else if (_nodes[nodeIndex].Type == RTreeNodeType.Entry)
                {
                    throw new InvalidOperationException();
                }

                if (_nodes[parentIndex].Left > _nodes[nodeIndex].Left)
                {
                    throw new InvalidOperationException();
                }

                if (_nodes[parentIndex].Top > _nodes[nodeIndex].Top)
                {
                    throw new InvalidOperationException();
                }

                if (_nodes[parentIndex].Right < _nodes[nodeIndex].Right)
                {
                    throw new InvalidOperationException();
                }

                if (_nodes[parentIndex].Bottom < _nodes[nodeIndex].Bottom)
                {
                    throw new InvalidOperationException();
                }
            }

            if (_nodes[nodeIndex].Type != RTreeNodeType.Entry)
            {
                int childIndex = _nodes[nodeIndex].Index;
                while (childIndex > 0)
                {
                   childIndex = _nodes[childIndex].Next;
                } 
            }
        }

        /// <summary>
        /// Empties the tree; _freeIndex of 0 is what every other method tests. The node array is
        /// reallocated at the initial capacity if it grew past twice that, otherwise zeroed in
        /// place, and the value arrays are dropped, so the next AttachEntry starts again at 16
        /// slots.
        /// </summary>
        public void Clear()
        {
            _freeIndex = 0;
            _nodeLength = 0;
            _valueLength = 0;
            _freeValueLength = 0;
            if (_nodes.Length > _capacity << 1)
            {
                _nodes = new RTreeNode[_capacity];
            }
            else
            {
                Array.Clear(_nodes, 0, _nodes.Length);
            }
            _freeValueIndexes = EmptyArray<int>.Instance;
            _values = EmptyArray<T>.Instance;
        }
    }
}
