/*
 * Stores rectangles with attached values in an R-tree whose nodes all live in one struct array and
 * link to each other by index. Slot 0 is the root; internal and leaf nodes keep a singly linked
 * child list (head in Index, siblings through Next, size in NodeCount), while entry nodes point
 * into a separate value array or hold -1 for a null reference value. Insert descends by least
 * enlargement, links the entry into a leaf and splits any node that passes five children, pushing
 * the two halves up through AdjustTree; removals unlink nodes, refit ancestor bounds and let
 * CondenseTree dissolve underfull nodes and reinsert their entries. Freed node slots and value
 * slots are recycled through a linked free list and a stack, and the query methods walk the tree
 * iteratively with a growable stack of pending nodes. A negative start coordinate on an axis makes
 * a rectangle span that whole axis in the intersection and area tests.
 */
using GrapeCity.CalcEngine;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    //收缩指引：
    //调用ShrinkBoundary可以收缩四个边界的范围，把原本超出区域的部分视为空值。
    //示例：(0, 0)为左上角，(0, 0, 8, 0)表示只有(4,0)是一个二维数据，其余区域都为空。
    //当调用ShrinkBoundary(0, 0, 8, 0)后会返回(4,0,4,0)。

    internal sealed class RTreeFloating<T>
       where T : IEquatable<T>
    {
        #region Constants
        /// <summary>
        /// A node splits as soon as its child count passes this, and _areas is sized one larger for
        /// the six children a split has to score.
        /// </summary>
        private const int MAXIMUM_ENTRIES_PER_NODE = 5;
        /// <summary>
        /// CondenseTree treats a non-root node with fewer children than this as underfull and
        /// dissolves it; a split of six children also leaves at least this many in each half.
        /// </summary>
        private const int MINIMUM_ENTRIES_PER_NODE = 2;
        /// <summary>
        /// The root stays in this slot through every split and collapse, because splits put new
        /// nodes under it and SelfCondenseRootNode copies into it; _freeIndex equal to this value
        /// also marks an empty tree.
        /// </summary>
        internal const int ROOT_INDEX = 0;
        #endregion

        #region Static Methods
        /// <summary>
        /// Set when T's type code is String or Object; only then can a stored value be null, which
        /// AttachEntry records as value index -1 with no slot in _values. TypeCode.Object also
        /// covers non-primitive structs, for which the null checks simply never match.
        /// </summary>
        static bool IsReferenceType = Type.GetTypeCode(typeof(T)) == TypeCode.String || Type.GetTypeCode(typeof(T)) == TypeCode.Object ? true : false;

        #endregion

        /// <summary>
        /// Pool holding the root, every internal and leaf node and every entry node; indexes into
        /// it act as pointers, and AllocateNode grows it.
        /// </summary>
        internal RTreeNode[] _nodes;
        /// <summary>
        /// High-water mark of used slots in _nodes; each slot below it is either linked into the
        /// tree or on the free list.
        /// </summary>
        internal int _nodeLength;
        /// <summary>
        /// Three states: ROOT_INDEX (0) means the tree is empty, -1 means it holds data and no slot
        /// is free, and a positive value is the head of the free-node list chained through Next.
        /// </summary>
        private int _freeIndex;
        internal T[] _values;
        /// <summary>
        /// Number of _values slots handed out so far; Count subtracts the freed ones.
        /// </summary>
        private int _valueLength;
        /// <summary>
        /// Stack of released value slots, topped at _freeValueLength; AttachEntry reuses the most
        /// recently freed slot first.
        /// </summary>
        private int[] _freeValueIndexes;
        private int _freeValueLength;
        /// <summary>
        /// Initial node capacity, kept so Clear can shrink an oversized pool back to it.
        /// </summary>
        private int _capacity;
        /// <summary>
        /// Scratch buffer for PickSeeds holding one area per child of the node being split.
        /// </summary>
        private double[] _areas;

        #region RTreeNode
        /// <summary>
        /// One tree node in the pool. For Node and Leaf types Index is the first child and
        /// NodeCount the number of children; for Entry nodes Index is the slot in _values, or -1
        /// for a null reference value. Next links siblings under one parent and becomes the
        /// free-list link once the slot is released. Bounds are inclusive, with Left and Right as
        /// columns and Top and Bottom as rows.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        [DebuggerDisplay("{ParentIndex} -> {Type,nq} -> {Index}  [{Left}, {Top}, {Right}, {Bottom}] (Next: {Next})")]
        internal struct RTreeNode
        {
            /// <summary>
            /// Ends a sibling list or the free list, marks a node without a parent, and in an entry
            /// marks a null value.
            /// </summary>
            internal const int INVALID_INDEX = -1;

            public double Top;
            public double Left;
            public double Right;
            public double Bottom;

            public int ParentIndex; //父节点的下标索引 
            public int Index; //子节点（可能是其他Node，也可能是T）
            public int Next;  //同一层中的下一个
            /// <summary>
            /// Number of children in the Index list; entry nodes leave it at 0.
            /// </summary>
            public short NodeCount;
            /// <summary>
            /// Entry for value holders, Leaf for nodes whose children are entries, Node for nodes
            /// whose children are other nodes.
            /// </summary>
            public RTreeNodeType Type;

            /// <summary>
            /// Full reset used when a slot is allocated: clears Next and NodeCount so a recycled
            /// slot carries no stale sibling link, but leaves Index and ParentIndex for the caller
            /// to set.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public void SetNode(double left, double top, double right, double bottom, RTreeNodeType type)
            {
                this.Top = top;
                this.Left = left;
                this.Right = right;
                this.Bottom = bottom;
                this.Next = INVALID_INDEX;
                this.NodeCount = 0;
                this.Type = type;
            }

            /// <summary>
            /// Sets only the bounds and leaves links, count and type untouched; used to build
            /// temporary query rectangles.
            /// </summary>
            internal void SetNode(double left, double top, double right, double bottom)
            {
                Top = top;
                Left = left;
                Right = right;
                Bottom = bottom;
            }

            /// <summary>
            /// Inclusive cell count, so a single cell (Left == Right) has width 1, and a negative
            /// start on an axis counts that axis as int.MaxValue long. Columns 2..4 with rows 0..9
            /// give 3 * 10 = 30, while Left = -1 with rows 0..9 gives int.MaxValue * 10.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public double GetArea()
            {
                return (Left < 0 ? int.MaxValue : Right - Left + 1d) * (Top < 0 ? int.MaxValue : Bottom - Top + 1d);
            }

            /// <summary>
            /// Exact equality of all four bounds, used by FindEntry to match an entry to the
            /// rectangle it was inserted with.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public bool IsMatched(double left, double top, double right, double bottom)
            {
                return Left == left && Top == top && Right == right && Bottom == bottom;
            }

            /// <summary>
            /// Inclusive overlap test per axis: columns 3..5 and 5..8 intersect because they share
            /// column 5. An axis also passes when either rectangle starts below 0 on it, so a
            /// rectangle with Left &lt; 0 meets every column range.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public bool IntersectWith(double left, double top, double right, double bottom)
            {
                return ((left <= Right && Left <= right) || Left < 0 || left < 0) &&
                       ((top <= Bottom && Top <= bottom) || Top < 0 || top < 0);
            }

            /// <summary>
            /// Same test as the overload above, with the other rectangle taken from a node.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            public bool IntersectWith(ref RTreeNode node)
            {
                return ((node.Left <= Right && Left <= node.Right) || Left < 0 || node.Left < 0) &&
                       ((node.Top <= Bottom && Top <= node.Bottom) || Top < 0 || node.Top < 0);
            }

            /// <summary>
            /// True when this node encloses the given range; the parameters are row-first (row,
            /// column, row2, column2), unlike SetNode, which takes left first.
            /// </summary>
            internal bool Contains(double row, double column, double row2, double column2)
            {
                return Top <= row && Bottom >= row2 && Left <= column && Right >= column2;
            }

            /// <summary>
            /// 判断this是否在新节点范围内
            /// </summary>
            internal bool IsOverlapped(double row, double column, double row2, double column2)
            {
                return (row == -1 || row <= Top && Bottom <= row2) &&
                    (column == -1 || column <= Left && Right <= column2);
            }

            /// <summary>
            /// 判断this是否在新节点范围内
            /// </summary>
            internal bool IsOverlapped(ref RTreeNode node)
            {
                return (node.Top == -1 || node.Top <= Top && Bottom <= node.Bottom) &&
                    (node.Left == -1 || node.Left <= Left && Right <= node.Right);
            }

            /// <summary>
            /// Shifts all four bounds by the offsets; the parent's bounds are not refitted here.
            /// </summary>
            internal void TranslateBy(double rowOffset, double columnOffset)
            {
                Top += rowOffset;
                Bottom += rowOffset;
                Left += columnOffset;
                Right += columnOffset;
            }
        }
        #endregion

        #region Construction
        /// <summary>
        /// Allocates the node pool at the given size but leaves _values and _freeValueIndexes empty
        /// until the first insert or removal grows them. _areas gets one slot per child a splitting
        /// node can hold.
        /// </summary>
        public RTreeFloating(int capacity = 16)
        {
            _capacity = capacity;
            _nodes = new RTreeNode[capacity];
            _areas = new double[MAXIMUM_ENTRIES_PER_NODE + 1];

            _freeValueIndexes = EmptyArray<int>.Instance;
            _values = EmptyArray<T>.Instance;
        }
        #endregion

        /// <summary>
        /// Value slots handed out minus slots freed; entries whose value is a null reference own no
        /// slot and are not counted.
        /// </summary>
        public int Count
        {
            get { return _valueLength - _freeValueLength; }
        }

        #region Shrink
        /// <summary>
        /// Narrows the given rectangle to the tightest box around the entries it touches. It clamps
        /// to the root bounds, walks every intersecting entry growing a union box, then clamps each
        /// side to that box; sides only move inward. Querying (0, 0, 10, 10) with entries at
        /// columns 2..3 row 5 and column 7 row 1 yields left 2, top 1, right 7, bottom 5. An empty
        /// tree or a range touching no entry yields the empty rectangle (0, 0, -1, -1).
        /// </summary>
        internal void ShrinkBoundary(ref double left, ref double top, ref double right, ref double bottom)
        {
            if (_freeIndex != ROOT_INDEX && _nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
            {
                // The root bounds enclose every entry, so clamping to them first loses nothing.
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

                // The walk starts at the root itself; the root's Next is -1, so once the root is
                // pushed the loop pops it and continues with its first child.
                var nodeIndex = 0;
                var searchNodeStack = EmptyArray<int>.Instance;
                var searchNodeIndex = -1;

                var entryResultTop = double.MaxValue; //上边界，以这个点为基准，去收缩范围
                var entryResultBottom = double.MinValue;
                var entryResultLeft = double.MaxValue;
                var entryResultRight = double.MinValue;

                while (true)
                {
                    if (_nodes[nodeIndex].IntersectWith(left, top, right, bottom))
                    {
                        if (_nodes[nodeIndex].Type == RTreeNodeType.Entry)
                        {
                            if (entryResultTop > _nodes[nodeIndex].Top)
                                entryResultTop = _nodes[nodeIndex].Top;

                            if (entryResultBottom < _nodes[nodeIndex].Bottom)
                                entryResultBottom = _nodes[nodeIndex].Bottom;

                            if (entryResultLeft > _nodes[nodeIndex].Left)
                                entryResultLeft = _nodes[nodeIndex].Left;

                            if (entryResultRight < _nodes[nodeIndex].Right)
                                entryResultRight = _nodes[nodeIndex].Right;
                        }
                        else
                        {
                            // Intersecting internal nodes are pushed rather than entered at once,
                            // so the current sibling chain is finished first; subtrees that miss
                            // the range are never pushed and are skipped whole.
                            searchNodeIndex = searchNodeIndex + 1;
                            //Append
                            if (searchNodeIndex == searchNodeStack.Length)
                                Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                            searchNodeStack[searchNodeIndex] = nodeIndex;
                        }
                    }

                    // At the end of a sibling chain, pop the latest pending node and continue with
                    // its first child; an empty stack ends the walk.
                    if ((nodeIndex = _nodes[nodeIndex].Next) == RTreeNode.INVALID_INDEX)
                    {
                        if (searchNodeIndex < 0)
                            break;
                        nodeIndex = _nodes[searchNodeStack[searchNodeIndex--]].Index;
                    }
                }

                // A top still at its MaxValue sentinel means no entry intersected, so control
                // falls through to the empty result below.
                if (entryResultTop != double.MaxValue)
                {
                    if (left < entryResultLeft)
                        left = entryResultLeft;
                    if (top < entryResultTop)
                        top = entryResultTop;
                    if (right > entryResultRight)
                        right = entryResultRight;
                    if (bottom > entryResultBottom)
                        bottom = entryResultBottom;

                    return;
                }
            }
            // Right and bottom below left and top mark a range that holds nothing.
            left = top = 0;
            right = bottom = -1;
        }
        #endregion

        /// <summary>
        /// Returns the pool indexes of entry nodes (not value slots) whose rectangles intersect the
        /// range, with the count in length; the array may be longer than length. A passed-in array
        /// is reused as the buffer, and null comes back only when none was passed and nothing
        /// matched.
        /// </summary>
        internal int[] QueryIndexes(double left, double top, double right, double bottom, out int length, int[] indexes = null)
        {
            length = 0;
            QueryIndexesRef(left, top, right, bottom, ref length, ref indexes);
            return indexes;
        }

        /// <summary>
        /// Appends matching entry indexes after the first length items of indexes, so repeated
        /// calls can gather results from several ranges into one buffer.
        /// </summary>
        internal void QueryIndexesRef(double left, double top, double right, double bottom, ref int length,
            ref int[] indexes)
        {
            if (_freeIndex != ROOT_INDEX)
            {
                var nodes = _nodes;
                if (nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
                {
                    var nodeIndex = 0;
                    var searchNodeStack = EmptyArray<int>.Instance;
                    var capacity = indexes is null ? 0 : indexes.Length;
                    var searchNodeIndexCapacity = 0;
                    var searchNodeIndex = -1;
                    while (true)
                    {
                        if (nodes[nodeIndex].IntersectWith(left, top, right, bottom))
                        {
                            if (nodes[nodeIndex].Type == RTreeNodeType.Entry)
                            {
                                if (length == capacity)
                                {
                                    // The result buffer starts at 4 slots and doubles: 4, 8, 16.
                                    capacity = capacity == 0 ? 4 : (capacity << 1);
                                    Array.Resize(ref indexes, capacity);
                                }

                                indexes[length++] = nodeIndex;
                            }
                            else
                            {
                                ++searchNodeIndex;
                                //Append
                                if (searchNodeIndex == searchNodeIndexCapacity)
                                {
                                    // The pending-node stack starts at one slot and doubles.
                                    searchNodeIndexCapacity = searchNodeIndexCapacity == 0 ? 1 : (searchNodeIndexCapacity << 1);
                                    Array.Resize(ref searchNodeStack, searchNodeIndexCapacity);
                                }

                                searchNodeStack[searchNodeIndex] = nodeIndex;
                            }
                        }
                        if ((nodeIndex = nodes[nodeIndex].Next) == RTreeNode.INVALID_INDEX)
                        {
                            if (searchNodeIndex < 0)
                                break;
                            nodeIndex = nodes[searchNodeStack[searchNodeIndex--]].Index;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the pool index of the first entry found intersecting the range, or -1. Unlike
        /// the other walks it dives into an internal node as soon as it intersects, saving that
        /// node's next sibling on the stack to resume from, and scans a leaf's entries in place, so
        /// it stops at the first hit.
        /// </summary>
        internal int QueryIndex(double left, double top, double right, double bottom)
        {
            if (_freeIndex != ROOT_INDEX)
            {
                var nodes = _nodes;
                if (nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
                {
                    var nodeIndex = 0;
                    var searchNodeStack = EmptyArray<int>.Instance;
                    var searchNodeIndex = -1;
                    int tempNext = -1;
                    while (true)
                    {
                        if (nodeIndex != RTreeNode.INVALID_INDEX)
                        {
                            // Leaf: test the leaf's bounds, then its entries, and afterwards move
                            // on to the leaf's next sibling.
                            if (nodes[nodeIndex].Type == RTreeNodeType.Leaf)
                            {
                                if (nodes[nodeIndex].IntersectWith(left, top, right, bottom))
                                {
                                    var entryIndex = nodes[nodeIndex].Index;
                                    do
                                    {
                                        if (nodes[entryIndex].IntersectWith(left, top, right, bottom))
                                            return entryIndex;
                                        entryIndex = nodes[entryIndex].Next;
                                    } while (entryIndex != RTreeNode.INVALID_INDEX);
                                }
                                nodeIndex = nodes[nodeIndex].Next;
                            }
                            else
                            {
                                // Dive through intersecting internal nodes; a node that misses the
                                // range hands control back to the outer loop at its next sibling.
                                while (true)
                                {
                                    if (!nodes[nodeIndex].IntersectWith(left, top, right, bottom))
                                    {
                                        nodeIndex = nodes[nodeIndex].Next;
                                        break;
                                    }
                                    // The sibling is taken before descending, because nodeIndex is
                                    // about to be replaced by the first child.
                                    tempNext = nodes[nodeIndex].Next;
                                    nodeIndex = nodes[nodeIndex].Index;
                                    // The children are leaves: scan the whole leaf chain here and
                                    // resume at the remembered sibling, so it is not pushed in
                                    // this case.
                                    if (nodes[nodeIndex].Type == RTreeNodeType.Leaf)
                                    {
                                        do
                                        {
                                            if (nodes[nodeIndex].IntersectWith(left, top, right, bottom))
                                            {
                                                var entryIndex = nodes[nodeIndex].Index;
                                                do
                                                {
                                                    if (nodes[entryIndex].IntersectWith(left, top, right, bottom))
                                                        return entryIndex;
                                                    entryIndex = nodes[entryIndex].Next;
                                                } while (entryIndex != RTreeNode.INVALID_INDEX);
                                            }
                                            nodeIndex = nodes[nodeIndex].Next;
                                        } while (nodeIndex != RTreeNode.INVALID_INDEX);

                                        nodeIndex = tempNext;
                                        break;
                                    }
                                    // The children are internal nodes: push the remembered sibling
                                    // so it is visited once this subtree is done, then keep diving
                                    // into the first child.
                                    if(tempNext != RTreeNode.INVALID_INDEX)
                                        storedNodeStack(ref searchNodeIndex, ref searchNodeStack, tempNext);
                                    
                                }
                            }
                        }
                        else
                        {
                            // A sibling chain ran out at -1: resume with the last pushed sibling,
                            // or stop when none is left.
                            if (searchNodeIndex < 0)
                                break;
                            nodeIndex = searchNodeStack[searchNodeIndex--];
                        }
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
            searchNodeIndex = searchNodeIndex + 1;
            if (searchNodeIndex == stackNode.Length)
                Array.Resize(ref stackNode, stackNode.Length + 1);
            stackNode[searchNodeIndex] = nextIndex;
        }

        /// <summary>
        /// Lazily yields the value of every entry intersecting the range, using the same stack walk
        /// as ShrinkBoundary; nothing runs until the caller enumerates, and each MoveNext advances
        /// the walk to the next matching entry.
        /// </summary>
        public IEnumerable<T> Query(double left, double top, double right, double bottom)
        {
            if (_freeIndex != ROOT_INDEX && _nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
            {
                var nodes = _nodes;
                var nodeIndex = 0;
                var searchNodeStack = EmptyArray<int>.Instance;
                var searchNodeIndex = -1;

                int tempIndex;
                // The two branches differ only in how an entry's value is read.
                if (IsReferenceType)
                {
                    while (true)
                    {
                        if (nodes[nodeIndex].IntersectWith(left, top, right, bottom))
                        {
                            if (nodes[nodeIndex].Type == RTreeNodeType.Entry)
                            {
                                // Index -1 marks a null value stored without a slot, so default(T)
                                // is yielded instead of reading _values.
                                yield return (tempIndex = nodes[nodeIndex].Index) != -1 ? _values[tempIndex] : default(T);
                            }
                            else
                            {
                                //Append
                                if (++searchNodeIndex == searchNodeStack.Length)
                                    Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                                searchNodeStack[searchNodeIndex] = nodeIndex;
                            }
                        }

                        if ((nodeIndex = nodes[nodeIndex].Next) == RTreeNode.INVALID_INDEX)
                        {
                            if (searchNodeIndex < 0)
                                break;
                            nodeIndex = nodes[searchNodeStack[searchNodeIndex--]].Index;
                        }
                    }
                }
                else
                {
                    while (true)
                    {
                        if (nodes[nodeIndex].IntersectWith(left, top, right, bottom))
                        {
                            if (nodes[nodeIndex].Type == RTreeNodeType.Entry)
                            {
                                // Value types never store -1, so the slot is read directly.
                                yield return _values[nodes[nodeIndex].Index];
                            }
                            else
                            {
                                //Append
                                if (++searchNodeIndex == searchNodeStack.Length)
                                    Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                                searchNodeStack[searchNodeIndex] = nodeIndex;
                            }
                        }

                        if ((nodeIndex = nodes[nodeIndex].Next) == RTreeNode.INVALID_INDEX)
                        {
                            if (searchNodeIndex < 0)
                                break;
                            nodeIndex = nodes[searchNodeStack[searchNodeIndex--]].Index;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when some entry's rectangle encloses the whole query rectangle, an entry start of
        /// -1 on an axis covering that entire axis. Only internal nodes that enclose the query are
        /// entered, which is enough because a node's bounds enclose every entry below it.
        /// </summary>
        public bool IsOverlap(double left, double top, double right, double bottom)
        {
            if (_freeIndex != ROOT_INDEX && _nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
            {
                var nodeIndex = 0;
                var searchNodeStack = EmptyArray<int>.Instance;
                var searchNodeIndex = -1;
                // The query is wrapped in a node so IsOverlapped can be called on it with each
                // tree node as the enclosing candidate.
                RTreeNode node = default;
                node.SetNode(left, top, right, bottom);

                var nodes = _nodes;
                if (IsReferenceType)
                {
                    while (true)
                    {
                        if (node.IsOverlapped(ref nodes[nodeIndex]))
                        {
                            if (nodes[nodeIndex].Type == RTreeNodeType.Entry)
                            {
                                return true;
                            }
                            else
                            {
                                //Append
                                if (++searchNodeIndex == searchNodeStack.Length)
                                    Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                                searchNodeStack[searchNodeIndex] = nodeIndex;
                            }
                        }

                        if ((nodeIndex = nodes[nodeIndex].Next) == RTreeNode.INVALID_INDEX)
                        {
                            if (searchNodeIndex < 0)
                                break;
                            nodeIndex = nodes[searchNodeStack[searchNodeIndex--]].Index;
                        }
                    }
                }
                else
                {
                    while (true)
                    {
                        if (node.IsOverlapped(ref nodes[nodeIndex]))
                        {
                            if (nodes[nodeIndex].Type == RTreeNodeType.Entry)
                            {
                                return true;
                            }
                            else
                            {
                                //Append
                                if (++searchNodeIndex == searchNodeStack.Length)
                                    Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                                searchNodeStack[searchNodeIndex] = nodeIndex;
                            }
                        }

                        if ((nodeIndex = nodes[nodeIndex].Next) == RTreeNode.INVALID_INDEX)
                        {
                            if (searchNodeIndex < 0)
                                break;
                            nodeIndex = nodes[searchNodeStack[searchNodeIndex--]].Index;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True once something has been inserted and the tree has not been emptied since.
        /// </summary>
        internal bool IsAvailable()
        {
            return _freeIndex != ROOT_INDEX;
        }

        /// <summary>
        /// Returns the pool index of the entry with exactly these bounds and an equal value, or -1;
        /// the search itself is FindEntry.
        /// </summary>
        public int Find(double left, double top, double right, double bottom, T value)
        {
            return _freeIndex != ROOT_INDEX && _nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom) ? FindEntry(ROOT_INDEX, left, top, right, bottom, ref value) : -1;
        }

        /// <summary>
        /// Calls action on each intersecting value during the walk itself, in the order Query would
        /// yield them; as in Query, a null reference value is passed as default(T).
        /// </summary>
        public void Execute(double left, double top, double right, double bottom, Action<T> action)
        {
            if (_freeIndex == ROOT_INDEX || !_nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
                return;

            var nodeIndex = 0;
            var searchNodeStack = EmptyArray<int>.Instance;
            var searchNodeIndex = -1;

            if (IsReferenceType)
            {
                int tempIndex;
                while (true)
                {
                    if (_nodes[nodeIndex].IntersectWith(left, top, right, bottom))
                    {
                        if (_nodes[nodeIndex].Type == RTreeNodeType.Entry)
                        {
                            action((tempIndex = _nodes[nodeIndex].Index) != -1 ? _values[tempIndex] : default(T));
                        }
                        else
                        {
                            //Append
                            if (++searchNodeIndex == searchNodeStack.Length)
                                Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                            searchNodeStack[searchNodeIndex] = nodeIndex;
                        }
                    }

                    if ((nodeIndex = _nodes[nodeIndex].Next) == RTreeNode.INVALID_INDEX)
                    {
                        if (searchNodeIndex < 0)
                            break;
                        nodeIndex = _nodes[searchNodeStack[searchNodeIndex--]].Index;
                    }
                }
            }
            else
            {
                while (true)
                {
                    if (_nodes[nodeIndex].IntersectWith(left, top, right, bottom))
                    {
                        if (_nodes[nodeIndex].Type == RTreeNodeType.Entry)
                        {
                            action(_values[_nodes[nodeIndex].Index]);
                        }
                        else
                        {
                            //Append
                            if (++searchNodeIndex == searchNodeStack.Length)
                                Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                            searchNodeStack[searchNodeIndex] = nodeIndex;
                        }
                    }

                    if ((nodeIndex = _nodes[nodeIndex].Next) == RTreeNode.INVALID_INDEX)
                    {
                        if (searchNodeIndex < 0)
                            break;
                        nodeIndex = _nodes[searchNodeStack[searchNodeIndex--]].Index;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every entry lying wholly inside the range and returns how many went. Arguments
        /// are row-first, and a row or column start of exactly -1 accepts that whole axis. Each
        /// pass asks FindOverlapNode for one match, which may be a single entry or a whole subtree
        /// inside the range; since removal can restructure the tree, the search restarts from the
        /// root until nothing matches or the tree is empty.
        /// </summary>
        internal int RemoveOverlap(double row, double column, double row2, double column2)
        {
            var nodes = _nodes;
            RTreeNode node = default;
            // SetNode takes left first, so column and row swap places here to build the query
            // rectangle.
            node.SetNode(column, row, column2, row2);
            if (_freeIndex != ROOT_INDEX && nodes[ROOT_INDEX].IntersectWith(ref node))
            {
                var index = 0;
                var count = 0;
                while ((index = FindOverlapNode(ROOT_INDEX, ref node)) != -1)
                {
                    if (index == ROOT_INDEX)
                    {
                        count = CountEntries(ROOT_INDEX);
                        Clear();
                        return count;
                    }
                    // A single entry goes through RemoveEntry, which also frees its value slot and
                    // condenses the tree.
                    if(_nodes[index].Type == RTreeNodeType.Entry)
                    {
                        ++count;
                        RemoveEntry(index);
                    }
                    else
                    {
                        // A subtree fully inside the range is removed as one unit: its entries are
                        // counted first, then its top node is unlinked and the parent condensed.
                        // The parent is read before RemoveNode resets ParentIndex.
                        count += CountEntries(index);
                        var parentIndex = _nodes[index].ParentIndex;
                        RemoveNode(index, true);
                        CondenseTree(parentIndex);
                    }
                    // Stop once the tree is empty, so the stale root slot is not searched again.
                    if (_freeIndex == ROOT_INDEX)
                        break;
                }
                return count;
            }
            return 0;
        }

        /// <summary>
        /// Counts the entries below a Node or Leaf depth first: an internal node moves to its first
        /// child and stacks that child's siblings, and each leaf adds the length of its entry chain
        /// before the next stacked node is popped.
        /// </summary>
        private int CountEntries(int index)
        {
            var stack = new DynamicArray<int>(0);
            var nodes = _nodes;
            var numEntries = 0;

            int tempIndex;
            while (true)
            {
                if (nodes[index].Type == RTreeNodeType.Leaf)
                {
                    // The leaf's first entry is counted here; the loop below counts those after
                    // it.
                    numEntries++;
                    index = nodes[index].Index;
                    while ((index = nodes[index].Next) != RTreeNode.INVALID_INDEX)
                    {
                        numEntries++;
                    }
                    if (stack._size == 0)
                        break;
                    index = stack._innerArray[--stack._size];
                }
                else
                {
                    index = nodes[index].Index;
                    tempIndex = nodes[index].Next;
                    while (tempIndex != RTreeNode.INVALID_INDEX)
                    {
                        stack.Add(tempIndex);
                        tempIndex = nodes[tempIndex].Next;
                    }
                }
            }

            return numEntries;
        }


        /// <summary>
        /// True as soon as any entry intersects the range, using the same pruned stack walk as
        /// Query.
        /// </summary>
        internal bool ContainsEntry(double left, double top, double right, double bottom)
        {
            if (_freeIndex != ROOT_INDEX && _nodes[ROOT_INDEX].IntersectWith(left, top, right, bottom))
            {
                var index = 0;
                var searchNodeStack = EmptyArray<int>.Instance;
                var searchNodeIndex = -1;

                while (true)
                {
                    if (_nodes[index].IntersectWith(left, top, right, bottom))
                    {
                        if (_nodes[index].Type == RTreeNodeType.Entry)
                        {
                            return true;
                        }

                        //Append
                        if (++searchNodeIndex == searchNodeStack.Length)
                            Array.Resize(ref searchNodeStack, Math.Max(1, searchNodeStack.Length << 1));
                        // An intersecting non-entry node is stacked so its children are tested
                        // later.
                        searchNodeStack[searchNodeIndex] = index;
                    }

                    if ((index = _nodes[index].Next) == RTreeNode.INVALID_INDEX)
                    {
                        if (searchNodeIndex < 0)
                            break;

                        index = _nodes[searchNodeStack[searchNodeIndex--]].Index;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the first entry with exactly these bounds and an equal value; nothing happens
        /// when none exists. value is handed on to FindEntry by reference.
        /// </summary>
        internal void Remove(double left, double top, double right, double bottom, ref T value)
        {
            if (_freeIndex == ROOT_INDEX)
                return;
            var nodeIndex = FindEntry(ROOT_INDEX, left, top, right, bottom, ref value);
            if (nodeIndex == -1)
                return;

            RemoveEntry(nodeIndex);
        }

        /// <summary>
        /// Unlinks an entry node, returns its value slot and rebalances. The parent is saved first
        /// because RemoveNode sets ParentIndex to -1, and Index can still be read after the release
        /// because ReleaseNode rewrites only Next.
        /// </summary>
        internal void RemoveEntry(int entryIndex)
        {
            var parentIndex = _nodes[entryIndex].ParentIndex;
            RemoveNode(entryIndex, true);
            // A null reference value owns no slot, so there is nothing to free.
            if (_nodes[entryIndex].Index != RTreeNode.INVALID_INDEX)
                DetachEntry(entryIndex);
            CondenseTree(parentIndex);
        }

        /// <summary>
        /// Same steps as RemoveEntry, for a value passed by copy.
        /// </summary>
        public void Remove(double left, double top, double right, double bottom, T value)
        {
            if (_freeIndex == ROOT_INDEX)
                return;
            var nodeIndex = FindEntry(ROOT_INDEX, left, top, right, bottom, ref value);
            if (nodeIndex == -1)
                return;


            var parentIndex = _nodes[nodeIndex].ParentIndex;
            RemoveNode(nodeIndex, true);
            if (_nodes[nodeIndex].Index != RTreeNode.INVALID_INDEX)
                DetachEntry(nodeIndex);
            CondenseTree(parentIndex);
        }

        /// <summary>
        /// 自压缩最大节点
        /// </summary>
        private void SelfCondenseRootNode()
        {
            // Shrinks the tree from the top once the root has fewer than two children. From the
            // root's first child it releases each internal node that has exactly one child, then
            // copies the first node that is a leaf or has several children into slot 0 (bounds,
            // child list, count and type), reparents its children to the root and releases it.
            // Root → A (Node, one child) → B (Leaf, three entries) becomes a leaf root holding B's
            // three entries.
            var nodeIndex = _nodes[ROOT_INDEX].Index;
            while (_nodes[nodeIndex].NodeCount == 1 && _nodes[nodeIndex].Type == RTreeNodeType.Node)
            {
                var oldIndex = nodeIndex;
                nodeIndex = _nodes[nodeIndex].Index;
                // The released slot no longer claims a parent, so ValidateRTree skips it.
                _nodes[oldIndex].ParentIndex = -1;
                ReleaseNode(oldIndex);
            }

            _nodes[ROOT_INDEX].Top = _nodes[nodeIndex].Top;
            _nodes[ROOT_INDEX].Left = _nodes[nodeIndex].Left;
            _nodes[ROOT_INDEX].Right = _nodes[nodeIndex].Right;
            _nodes[ROOT_INDEX].Bottom = _nodes[nodeIndex].Bottom;
            var index = _nodes[nodeIndex].Index;
            _nodes[ROOT_INDEX].Index = _nodes[nodeIndex].Index;
            _nodes[ROOT_INDEX].NodeCount = _nodes[nodeIndex].NodeCount;
            _nodes[ROOT_INDEX].Type = _nodes[nodeIndex].Type;
            // The copied children still name the old node as parent, so each is repointed to slot
            // 0; the do-while expects at least one child.
            do
            {
                _nodes[index].ParentIndex = ROOT_INDEX;
                var index2 = _nodes[index].Next;
                index = index2;
            } while (index != RTreeNode.INVALID_INDEX);

            _nodes[nodeIndex].ParentIndex = -1;
            ReleaseNode(nodeIndex);
        }

        /// <summary>
        /// 压缩树
        /// </summary>
        /// <param name="leafIndex">要压缩的节点</param>
        private void CondenseTree(int leafIndex)
        {
            // Rebalances after a child left leafIndex. The root only needs clearing when no child
            // remains. Any other node with fewer than two children is detached without being
            // freed, and the climb repeats on its parent until a parent still has two or more (its
            // bounds and ancestors are then refitted) or the root is reached (then collapsed if it
            // is internal). Every detached node's entries are then reinserted one by one.
            if (leafIndex == ROOT_INDEX)
            {
                if (_nodes[ROOT_INDEX].NodeCount == 0)
                    Clear();
                return;
            }
            // Two or more children is full enough; RemoveNode has already refitted this node's
            // bounds.
            if (_nodes[leafIndex].NodeCount >= MINIMUM_ENTRIES_PER_NODE)
                return;

            var capacity = 0;
            int[] nodeTraversal = null;
            var nodeTraversalIndex = 0;
            while (true)
            {
                //Append
                if (nodeTraversalIndex == capacity)
                {
                    if (capacity == 0)
                        capacity = 4;
                    else
                        capacity <<= 1;
                    Array.Resize(ref nodeTraversal, capacity);
                }

                // Detached nodes are recorded bottom-up, from the original node toward the root.
                nodeTraversal[nodeTraversalIndex++] = leafIndex;
                var parent = _nodes[leafIndex].ParentIndex;
                // false keeps the slot allocated and clears its Next, so ReInsert sees it as a
                // one-node chain instead of following its old siblings; parent bounds are not
                // refitted here.
                RemoveNode(leafIndex, false);

                if (_nodes[parent].NodeCount >= MINIMUM_ENTRIES_PER_NODE)
                {
                    // Bounds from this parent up are recomputed once, after all detaching is done.
                    CalculateMBRWithAncestors(parent);
                    break;
                }

                if (parent == ROOT_INDEX)
                {
                    // A leaf root may keep a single child, but an internal root with one child is
                    // collapsed into it.
                    if (_nodes[ROOT_INDEX].Type == RTreeNodeType.Node)
                        SelfCondenseRootNode();
                    break;
                }
                leafIndex = parent;
            }

            // Reinserted in reverse, so the node detached nearest the root goes first and the
            // original underfull node last.
            for (var i = nodeTraversalIndex - 1; i != -1; i--)
            {
                ReInsert(nodeTraversal[i]);
            }
        }

        /// <summary>
        /// 重新插入
        /// </summary>
        private void ReInsert(int nodeIndex)
        {
            // Walks the sibling chain starting at nodeIndex, releasing each node and feeding every
            // entry below it back through OnInsert; internal nodes recurse into their child
            // chains. Next is read before ReleaseNode overwrites it with the free-list link, and
            // an entry's Next before OnInsert relinks the entry into its new leaf.
            if (_nodes[nodeIndex].Type == RTreeNodeType.Leaf)
            {
                do
                {
                    var oldIndex = nodeIndex;
                    nodeIndex = _nodes[nodeIndex].Next;
                    ReleaseNode(oldIndex);

                    var entryIndex = _nodes[oldIndex].Index;
                    do
                    {
                        var index = entryIndex;
                        entryIndex = _nodes[entryIndex].Next;
                        OnInsert(index);
                    }
                    while (entryIndex != RTreeNode.INVALID_INDEX);
                }
                while (nodeIndex != RTreeNode.INVALID_INDEX);
            }
            else
            {
                do
                {
                    var oldIndex = nodeIndex;
                    nodeIndex = _nodes[nodeIndex].Next;
                    ReleaseNode(oldIndex);
                    ReInsert(_nodes[oldIndex].Index);
                }
                while (nodeIndex != RTreeNode.INVALID_INDEX);
            }
        }


        /// <summary>
        /// Depth-first search for an entry with exactly these bounds and an equal value, returning
        /// its pool index or -1. Only children whose bounds intersect the rectangle are searched.
        /// For reference types a null value matches only entries with value index -1, and a
        /// non-null value never matches those.
        /// </summary>
        private int FindEntry(int nodeIndex, double left, double top, double right, double bottom, ref T value)
        {
            var index = _nodes[nodeIndex].Index;
            if (_nodes[nodeIndex].Type == RTreeNodeType.Leaf)
            {
                // Worked out once per leaf, so the loop never calls Equals on a null value.
                var valueIsNull = IsReferenceType && value == null;
                int tempIndex;
                do
                {
                    if (_nodes[index].IsMatched(left, top, right, bottom))
                    {
                        if (IsReferenceType)
                        {
                            if (valueIsNull)
                            {
                                if (_nodes[index].Index == -1)
                                {
                                    return index;
                                }
                            }
                            else if ((tempIndex = _nodes[index].Index) != -1)
                            {
                                if (value.Equals(_values[tempIndex]))
                                {
                                    return index;
                                }
                            }
                        }
                        else if (value.Equals(_values[_nodes[index].Index]))
                        {
                            return index;
                        }
                    }

                    tempIndex = _nodes[index].Next;
                    index = tempIndex;
                } while (tempIndex != RTreeNode.INVALID_INDEX);
            }
            else
            {
                int tempIndex;
                do
                {
                    if (_nodes[index].IntersectWith(left, top, right, bottom))
                    {
                        if ((tempIndex = FindEntry(index, left, top, right, bottom, ref value)) != -1)
                            return tempIndex;
                    }
                    tempIndex = _nodes[index].Next;
                    index = tempIndex;
                } while (tempIndex != RTreeNode.INVALID_INDEX);
            }
            return -1;
        }

        /// <summary>
        /// Returns the first node under nodeIndex that lies wholly inside the query, or -1. In an
        /// internal node a child that fits as a whole is returned as a subtree, and only children
        /// that merely intersect the query are searched further.
        /// </summary>
        private int FindOverlapNode(int nodeIndex, ref RTreeNode node)
        {
            var nodes = _nodes;
            var index = nodes[nodeIndex].Index;
            if (nodes[nodeIndex].Type == RTreeNodeType.Leaf)
            {
                int tempIndex;
                do
                {
                    if (nodes[index].IsOverlapped(ref node))
                    {
                        return index;
                    }

                    tempIndex = nodes[index].Next;
                    index = tempIndex;
                }
                while (tempIndex != RTreeNode.INVALID_INDEX);
            }
            else
            {
                int tempIndex;
                do
                {
                    if (nodes[index].IsOverlapped(ref node))
                    {
                        return index;
                    }
                    if (nodes[index].IntersectWith(ref node))
                    {
                        if ((tempIndex = FindOverlapNode(index, ref node)) != -1)
                            return tempIndex;
                    }
                    tempIndex = nodes[index].Next;
                    index = tempIndex;
                }
                while (tempIndex != RTreeNode.INVALID_INDEX);
            }
            return -1;
        }


        /// <summary>
        /// Stores value with the given bounds. The first insert into an empty tree builds the root
        /// directly: setting _nodeLength to 1 reserves slot 0, the entry takes slot 1, and the root
        /// becomes a leaf with the entry's bounds. Later inserts create the entry node and hand it
        /// to OnInsert.
        /// </summary>
        public void Insert(double left, double top, double right, double bottom, T value)
        {
            if (_freeIndex == ROOT_INDEX)
            {
                _nodeLength = 1; 
                // -1 marks the tree as non-empty with no free slot; AllocateNode treats it like 0
                // and appends.
                _freeIndex = RTreeNode.INVALID_INDEX;
                var nodeIndex = AllocateNode(left, top, right, bottom, RTreeNodeType.Entry);
                AttachEntry(nodeIndex, value);
                _nodes[nodeIndex].ParentIndex = ROOT_INDEX;
                _nodes[ROOT_INDEX].SetNode(left, top, right, bottom, RTreeNodeType.Leaf);
                // The root has no parent; CalculateMBRWithAncestors and UpdateMBRAfterAdd stop at
                // this -1.
                _nodes[ROOT_INDEX].ParentIndex = -1;
                _nodes[ROOT_INDEX].Index = nodeIndex;
                _nodes[ROOT_INDEX].NodeCount = 1;
            }
            else
            {
                var entryIndex = AllocateNode(left, top, right, bottom, RTreeNodeType.Entry);
                AttachEntry(entryIndex, value);
                OnInsert(entryIndex);
            }
        }

        /// <summary>
        /// Puts value into a slot of _values and records that slot in the entry's Index; a null
        /// reference value takes no slot and is stored as Index -1. Freed slots are reused most
        /// recent first, otherwise the array grows to the larger of 1.5 times its size and its size
        /// plus 16, so 16 becomes 32 and 64 becomes 96.
        /// </summary>
        private void AttachEntry(int nodeIndex, T value)
        {
            if (IsReferenceType && value == null)
            {
                _nodes[nodeIndex].Index = -1;
                return;
            }

            int valuesIndex;
            if (_freeValueLength == 0)
            {
                if (_valueLength == _values.Length)
                    Array.Resize(ref _values, Math.Max((_valueLength * 3) >> 1, _valueLength + 16));
                valuesIndex = _valueLength;
                _valueLength++;
            }
            else
            {
                --_freeValueLength;
                valuesIndex = _freeValueIndexes[_freeValueLength];
            }
            _values[valuesIndex] = value;
            _nodes[nodeIndex].Index = valuesIndex;
        }

        /// <summary>
        /// Pushes the entry's value slot onto the free stack (which grows to the larger of 4 and
        /// double its size), clears the stored value so the array no longer references it, and
        /// marks the entry as holding no value.
        /// </summary>
        private void DetachEntry(int nodeIndex)
        {
            if (_freeValueLength == _freeValueIndexes.Length)
                Array.Resize(ref _freeValueIndexes, Math.Max(4, _freeValueLength << 1));
            _freeValueIndexes[_freeValueLength++] = _nodes[nodeIndex].Index;
            _values[_nodes[nodeIndex].Index] = default;
            _nodes[nodeIndex].Index = RTreeNode.INVALID_INDEX;
        }

        //申请节点
        private int AllocateNode(double left, double top, double right, double bottom, RTreeNodeType type)
        {
            // Hands out a node slot: the head of the free list when there is one, otherwise the
            // next unused slot, growing the pool like _values (1.5 times or plus 16). Both 0 and
            // -1 in _freeIndex mean no slot is free. SetNode resets Next and NodeCount, but Index
            // and ParentIndex keep whatever the slot held and must be set by the caller.
            int newIndex;
            if (_freeIndex <= ROOT_INDEX)
            {
                if (_nodeLength == _nodes.Length)
                    Array.Resize(ref _nodes, Math.Max((_nodeLength * 3) >> 1, _nodeLength + 16));
                newIndex = _nodeLength;
                ++_nodeLength;
            }
            else
            {
                newIndex = _freeIndex;
                _freeIndex = _nodes[_freeIndex].Next;
            }
            _nodes[newIndex].SetNode(left, top, right, bottom, type);

            return newIndex; 
        }

        /// <summary>
        /// Places an allocated entry: ChooseLeaf picks the leaf, the entry is pushed onto the head
        /// of its child list, and the leaf's bounds grow to fit. Once the leaf holds six children
        /// it is split; a root split keeps slot 0 as the root and turns it into an internal node
        /// over the two halves, while any other split replaces the leaf in its parent with both
        /// halves through AdjustTree.
        /// </summary>
        private void OnInsert(int entryIndex)
        {
            var parentIndex = ChooseLeaf(_nodes[entryIndex].Left, _nodes[entryIndex].Top, _nodes[entryIndex].Right, _nodes[entryIndex].Bottom);
            _nodes[entryIndex].ParentIndex = parentIndex;
            _nodes[entryIndex].Next = _nodes[parentIndex].Index;
            _nodes[parentIndex].Index = entryIndex;
            _nodes[parentIndex].NodeCount++;

            if (_nodes[parentIndex].NodeCount > MAXIMUM_ENTRIES_PER_NODE)
            {
                Split(parentIndex, out int node, out int node2);
                // Split has moved every child out of the root, so slot 0 becomes the new internal
                // root with only the two halves below it.
                if (parentIndex == ROOT_INDEX)
                {
                    _nodes[ROOT_INDEX].Index = node;
                    _nodes[ROOT_INDEX].NodeCount = 2;
                    _nodes[ROOT_INDEX].Type = RTreeNodeType.Node;

                    _nodes[node2].ParentIndex = ROOT_INDEX;
                    _nodes[node].Next = node2;
                    _nodes[node].ParentIndex = ROOT_INDEX;

                    // On this path the root's bounds were never grown for the new entry, so they
                    // are widened here to cover both halves.
                    UpdateRootNodeAfterAdd(node, node2);
                }
                else
                {
                    // The grandparent is read before RemoveNode clears the old leaf's ParentIndex;
                    // losing one child and gaining two leaves the grandparent with one more child.
                    var ppIndex = _nodes[parentIndex].ParentIndex;
                    RemoveNode(parentIndex, true);
                    AdjustTree(node, node2, ppIndex);
                }
            }
            else
                UpdateMBRAfterAdd(parentIndex, entryIndex);
        }


        /// <summary>
        /// Unlinks nodeIndex from its parent's child list and decrements the parent's count. With
        /// notInCondensing the slot is released and the parent and its ancestors refitted; without
        /// it the slot stays allocated with Next cleared and nothing is refitted, as CondenseTree
        /// needs. A non-root parent left with no children is removed in turn, recursively.
        /// </summary>
        private void RemoveNode(int nodeIndex, bool notInCondensing)
        {
            int tempIndex;
            var parentIndex = _nodes[nodeIndex].ParentIndex;
            // The list is singly linked: at the head the parent's Index is rewritten, otherwise
            // the predecessor is found by walking from the head, which expects nodeIndex to be in
            // the list.
            if ((tempIndex = _nodes[parentIndex].Index) == nodeIndex)
            {
                _nodes[parentIndex].Index = _nodes[nodeIndex].Next;
            }
            else
            {
                int nextIndex;
                while ((nextIndex = _nodes[tempIndex].Next) != nodeIndex)
                {
                    tempIndex = nextIndex;
                }
                _nodes[tempIndex].Next = _nodes[nodeIndex].Next;
            }

            _nodes[nodeIndex].ParentIndex = RTreeNode.INVALID_INDEX;
            if (notInCondensing)
                ReleaseNode(nodeIndex);
            else
                _nodes[nodeIndex].Next = RTreeNode.INVALID_INDEX;

            if (--_nodes[parentIndex].NodeCount == 0)
            {
                //remove parent
                if (parentIndex != ROOT_INDEX)
                    RemoveNode(parentIndex, true);
            }
            else if (notInCondensing)
            {
                CalculateMBRWithAncestors(parentIndex);
            }
        }

        /// <summary>
        /// Pushes the slot onto the free list by reusing Next as the link; every other field keeps
        /// its value, which RemoveEntry and ReInsert rely on when reading Index after the release.
        /// </summary>
        private void ReleaseNode(int nodeIndex)
        {
            _nodes[nodeIndex].Next = _freeIndex;
            _freeIndex = nodeIndex;
        }

        /// <summary>
        /// Adjust tree
        /// </summary>
        /// <param name="node1">The node 1.</param>
        /// <param name="node2">The node 2.</param>
        /// <param name="parentIndex">Index of the pp.</param>
        private void AdjustTree(int node1, int node2, int parentIndex)
        {
            // Links the two halves of a split child onto the head of parentIndex's child list
            // (node1, then node2, then the old children) and adds two to its count. If that passes
            // five the parent splits too and the step repeats one level up, ending at a root split
            // or at a parent with room, whose bounds and ancestors are then refitted. A parent
            // left with four children after losing the split node ends with six and splits.
            _nodes[node2].Next = _nodes[parentIndex].Index;
            _nodes[node2].ParentIndex = parentIndex;
            _nodes[node1].Next = node2;

            _nodes[node1].ParentIndex = parentIndex;
            _nodes[parentIndex].Index = node1;
            var count = (_nodes[parentIndex].NodeCount += 2);
            if (count > MAXIMUM_ENTRIES_PER_NODE)
            {
                Split(parentIndex, out int node, out int node3);
                if (parentIndex == ROOT_INDEX)
                {
                    _nodes[ROOT_INDEX].Index = node;
                    _nodes[ROOT_INDEX].NodeCount = 2;
                    _nodes[ROOT_INDEX].Type = RTreeNodeType.Node;

                    _nodes[node3].ParentIndex = ROOT_INDEX;
                    _nodes[node].Next = node3;
                    _nodes[node].ParentIndex = ROOT_INDEX;
                    // As in OnInsert, slot 0 stays the root over the two halves and is widened to
                    // cover them.
                    UpdateRootNodeAfterAdd(node, node3);
                }
                else
                {
                    // Same step as in OnInsert: read the grandparent, drop the overfull node and
                    // link its halves one level up.
                    var pParentIndex = _nodes[parentIndex].ParentIndex;
                    RemoveNode(parentIndex, true);
                    AdjustTree(node, node3, pParentIndex);
                }
            }
            else
                CalculateMBRWithAncestors(parentIndex);
        }

        /// <summary>
        /// Grows the parent's bounds to cover a newly added child and, only if something changed,
        /// refits the ancestors. The struct copies hold the old bounds; each branch handles the
        /// first side that must grow and then checks only the sides after it, since the earlier
        /// ones were found to fit. If no side grows, nothing above is touched.
        /// </summary>
        private void UpdateMBRAfterAdd(int parentIndex, int nodeIndex)
        {
            var parent = _nodes[parentIndex];
            var node = _nodes[nodeIndex];
            if (parent.Left > node.Left)
            {
                _nodes[parentIndex].Left = node.Left;
                if (parent.Top > node.Top)
                    _nodes[parentIndex].Top = node.Top;
                if (parent.Right < node.Right)
                    _nodes[parentIndex].Right = node.Right;
                if (parent.Bottom < node.Bottom)
                    _nodes[parentIndex].Bottom = node.Bottom;
                // parent.ParentIndex is the grandparent here; -1 means parentIndex was the root.
                if ((parentIndex = parent.ParentIndex) != RTreeNode.INVALID_INDEX)
                    CalculateMBRWithAncestors(parentIndex);
            }
            else if (parent.Top > node.Top)
            {
                _nodes[parentIndex].Top = node.Top;
                if (parent.Right < node.Right)
                    _nodes[parentIndex].Right = node.Right;
                if (parent.Bottom < node.Bottom)
                    _nodes[parentIndex].Bottom = node.Bottom;
                if ((parentIndex = parent.ParentIndex) != RTreeNode.INVALID_INDEX)
                    CalculateMBRWithAncestors(parentIndex);
            }
            else if (parent.Right < node.Right)
            {
                _nodes[parentIndex].Right = node.Right;
                if (parent.Bottom < node.Bottom)
                    _nodes[parentIndex].Bottom = node.Bottom;
                if ((parentIndex = parent.ParentIndex) != RTreeNode.INVALID_INDEX)
                    CalculateMBRWithAncestors(parentIndex);
            }
            else if (parent.Bottom < node.Bottom)
            {
                _nodes[parentIndex].Bottom = node.Bottom;
                if ((parentIndex = parent.ParentIndex) != RTreeNode.INVALID_INDEX)
                    CalculateMBRWithAncestors(parentIndex);
            }
        }

        /// <summary>
        /// Descends from the root through internal nodes, at each level taking the child whose
        /// bounds would grow least; while the root is a leaf it returns the root itself.
        /// </summary>
        private int ChooseLeaf(double left, double top, double right, double bottom)
        {
            int nodeIndex = ROOT_INDEX;
            while (_nodes[nodeIndex].Type == RTreeNodeType.Node)
            {
                nodeIndex = GetMinEnlargement(nodeIndex, left, top, right, bottom);
            }

            return nodeIndex;
        }

        /// <summary>
        /// Sets the node's bounds to the union of its children's; the list must hold at least one
        /// child, as the first child's bounds are read without a check.
        /// </summary>
        private void CalculateMBR(int nodeIndex)
        {
            var index = _nodes[nodeIndex].Index;
            var left = _nodes[index].Left;
            var top = _nodes[index].Top;
            var right = _nodes[index].Right;
            var bottom = _nodes[index].Bottom;
            while ((index = _nodes[index].Next) != RTreeNode.INVALID_INDEX)
            {
                var entry = _nodes[index];
                if (left > entry.Left)
                    left = entry.Left;
                if (top > entry.Top)
                    top = entry.Top;
                if (right < entry.Right)
                    right = entry.Right;
                if (bottom < entry.Bottom)
                    bottom = entry.Bottom;
            }
            _nodes[nodeIndex].Left = left;
            _nodes[nodeIndex].Top = top;
            _nodes[nodeIndex].Right = right;
            _nodes[nodeIndex].Bottom = bottom;
        }

        //ChangeRectRoot
        private void UpdateRootNodeAfterAdd(int nodeIndex1, int nodeIndex2)
        {
            // Widens the root to cover both given nodes; it only grows the root, never shrinks it.
            var entry = _nodes[nodeIndex1];
            var entry1 = _nodes[nodeIndex2];
            var value = Math.Min(entry.Top, entry1.Top);
            if (_nodes[ROOT_INDEX].Top > value)
                _nodes[ROOT_INDEX].Top = value;
            value = Math.Min(entry.Left, entry1.Left);
            if (_nodes[ROOT_INDEX].Left > value)
                _nodes[ROOT_INDEX].Left = value;
            value = Math.Max(entry.Right, entry1.Right);
            if (_nodes[ROOT_INDEX].Right < value)
                _nodes[ROOT_INDEX].Right = value;
            value = Math.Max(entry.Bottom, entry1.Bottom);
            if (_nodes[ROOT_INDEX].Bottom < value)
                _nodes[ROOT_INDEX].Bottom = value;
        }


        /// <summary>
        /// 计算节点及其所有祖先节点的最小边界
        /// </summary>
        private void CalculateMBRWithAncestors(int nodeIndex)
        {
            // Refits nodeIndex and then each ancestor up to the root, whose ParentIndex of -1 ends
            // the loop. Every level rescans its whole child list.
            do
            {
                CalculateMBR(nodeIndex);
                nodeIndex = _nodes[nodeIndex].ParentIndex;
            } while (nodeIndex != RTreeNode.INVALID_INDEX);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private double GetUnionArea(int nodeIndex, double left, double top, double right, double bottom)
        {
            // Area of the box enclosing this node and the given rectangle, counted inclusively,
            // with any axis whose ends include a negative value counted as int.MaxValue long. A
            // node at columns 2..4, rows 3..5 and a cell at column 6, row 1 give a box of columns
            // 2..6 by rows 1..5, so 5 * 5 = 25.
            var rect = _nodes[nodeIndex];
            if (left > rect.Left)
                left = rect.Left;
            if (top > rect.Top)
                top = rect.Top;
            if (right < rect.Right)
                right = rect.Right;
            if (bottom < rect.Bottom)
                bottom = rect.Bottom;
            return (left < 0 || right < 0 ? int.MaxValue : right - left + 1.0) * (top < 0 || bottom < 0 ? int.MaxValue : bottom - top + 1.0);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private double GetUnionArea(int nodeIndex, int nodeIndex2)
        {
            // Same area formula for the box enclosing two nodes.
            var rect = _nodes[nodeIndex];
            var rect2 = _nodes[nodeIndex2];
            var left = Math.Min(rect.Left, rect2.Left);
            var right = Math.Max(rect.Right, rect2.Right);
            var top = Math.Min(rect.Top, rect2.Top);
            var bottom = Math.Max(rect.Bottom, rect2.Bottom);

            return (left < 0 || right < 0 ? int.MaxValue : right - left + 1.0) * (top < 0 || bottom < 0 ? int.MaxValue : bottom - top + 1.0);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void CombineWith(int nodeIndex, int targetIndex)
        {
            // Grows nodeIndex's bounds to enclose targetIndex; the struct copies are taken before
            // any write.
            var rect = _nodes[nodeIndex];
            var rect2 = _nodes[targetIndex];
            if (rect.Left > rect2.Left)
            {
                _nodes[nodeIndex].Left = rect2.Left;
            }
            if (rect.Top > rect2.Top)
            {
                _nodes[nodeIndex].Top = rect2.Top;
            }
            if (rect.Right < rect2.Right)
            {
                _nodes[nodeIndex].Right = rect2.Right;
            }
            if (rect.Bottom < rect2.Bottom)
            {
                _nodes[nodeIndex].Bottom = rect2.Bottom;
            }
        }

        /// <summary>
        /// Among nodeIndex's children picks the one whose area grows least when the rectangle is
        /// added, breaking ties by the smaller current area and then by keeping the earlier child.
        /// The node at columns 2..4, rows 3..5 has area 9 and union 25 with a cell at column 6, row
        /// 1, so its growth is 16; a sibling already containing that cell scores 0 and wins.
        /// </summary>
        private int GetMinEnlargement(int nodeIndex, double left, double top, double right, double bottom)
        {
            var index2 = _nodes[nodeIndex].Index;
            var area = _nodes[index2].GetArea();
            var min = GetUnionArea(index2, left, top, right, bottom) - area;
            var minimumEnlargementIndex = index2;

            while ((index2 = _nodes[index2].Next) != RTreeNode.INVALID_INDEX)
            {
                var tempArea = _nodes[index2].GetArea();
                var tempMin = GetUnionArea(index2, left, top, right, bottom) - tempArea;
                if (tempMin < min)
                {
                    area = tempArea;
                    min = tempMin;
                    minimumEnlargementIndex = index2;
                    continue;
                }
                // Equal growth: prefer the child that is currently smaller.
                if (!(tempMin == min && tempArea < area))
                {
                    continue;
                }

                area = tempArea;
                minimumEnlargementIndex = index2;
            }

            return minimumEnlargementIndex;
        }

        /// <summary>
        /// Divides the children of splitNode between two newly allocated nodes of the same type.
        /// PickSeeds chooses the two children that would waste the most area together; each seed
        /// starts a group and is unlinked from splitNode's list. The rest are assigned one at a
        /// time, most lopsided first, each to the group it enlarges less, ties going to the group
        /// with fewer members and then to node2. splitNode keeps its NodeCount and ends with an
        /// empty list, and the caller decides what becomes of it.
        /// </summary>
        private void Split(int splitNode, out int node1, out int node2)
        {
            //确定初始的种子节点下标
            PickSeeds(_nodes[splitNode].Index, out int index1, out int index2);
            //生成两颗新的子树
            var nodeType = _nodes[splitNode].Type;
            // Each group node starts with its seed's bounds and the seed as its only child.
            ref var entry = ref _nodes[index1];
            node1 = AllocateNode(entry.Left, entry.Top, entry.Right, entry.Bottom, nodeType);
            _nodes[node1].Index = index1;
            _nodes[index1].ParentIndex = node1;

            entry = ref _nodes[index2];
            node2 = AllocateNode(entry.Left, entry.Top, entry.Right, entry.Bottom, nodeType);
            _nodes[node2].Index = index2;
            _nodes[index2].ParentIndex = node2;

            //在原来的基础上移除种子节点到新的父节点上
            if (_nodes[splitNode].Index == index1)
            {
                // PickSeeds returns index2 later in the chain than index1, so unlinking handles
                // index1 at the head or further in, and index2 right after it or further on.
                int tempNext;
                if ((tempNext = _nodes[index1].Next) == index2)
                {
                    _nodes[splitNode].Index = _nodes[index2].Next;
                }
                else
                {
                    _nodes[splitNode].Index = _nodes[index1].Next;
                    var tempNext2 = tempNext;
                    while ((tempNext = _nodes[tempNext2].Next) != index2)
                    {
                        tempNext2 = tempNext;
                    }
                    _nodes[tempNext2].Next = _nodes[index2].Next;
                }
            }
            else
            {
                // index1 is not the head: find its predecessor, then splice out index1 and index2.
                var num = _nodes[splitNode].Index;
                int num3;
                while ((num3 = _nodes[num].Next) != index1)
                {
                    num = num3;
                }
                if ((num3 = _nodes[index1].Next) == index2)
                {
                    _nodes[num].Next = _nodes[index2].Next;
                }
                else
                {
                    _nodes[num].Next = num3;
                    num = num3;
                    while ((num3 = _nodes[num].Next) != index2)
                    {
                        num = num3;
                    }
                    _nodes[num].Next = _nodes[index2].Next;
                }
            }

            // Children still to place; each seed already counts as one member of its group, and
            // index1 and index2 now track each group's tail.
            var numOfRect = _nodes[splitNode].NodeCount - 2;
            int numOfRect2 = 1, numOfRect3 = 1;
            while (numOfRect > 0)
            {
                var nodeIndex = _nodes[splitNode].Index;
                var area = _nodes[index1].GetArea();
                var area2 = _nodes[index2].GetArea();
                // num7 holds the largest score so far, num9 the chosen child and num8 its
                // predecessor, -1 while the choice is the list head. A child's score is the
                // absolute difference between its two growth figures from GetUnionArea.
                var num7 = Math.Abs(GetUnionArea(index1, nodeIndex) - area - (GetUnionArea(node2, nodeIndex) - area2));
                int num8 = -1, num9 = nodeIndex;

                int index;
                while ((index = _nodes[nodeIndex].Next) != RTreeNode.INVALID_INDEX)
                {
                    var num6 = Math.Abs(GetUnionArea(node1, index) - area - (GetUnionArea(node2, index) - area2));
                    if (num6 > num7)
                    {
                        num8 = nodeIndex;
                        num9 = index;
                        num7 = num6;
                    }

                    nodeIndex = index;
                }
                var num4 = GetUnionArea(node1, num9) - area;
                var num5 = GetUnionArea(node2, num9) - area2;
                // The chosen child is appended after its group's tail and becomes the new tail,
                // and the group node's bounds grow to include it.
                if (num4 < num5)
                {
                    _nodes[index1].Next = num9;
                    _nodes[num9].ParentIndex = node1;

                    index1 = num9;
                    ++numOfRect2;
                    --numOfRect;
                    CombineWith(node1, num9);
                }
                else if (num5 < num4)
                {
                    _nodes[index2].Next = num9;
                    _nodes[num9].ParentIndex = node2;

                    index2 = num9;
                    ++numOfRect3;
                    --numOfRect;
                    CombineWith(node2, num9);
                }
                else if (numOfRect2 < numOfRect3)
                {
                    _nodes[index1].Next = num9;
                    _nodes[num9].ParentIndex = node1;

                    index1 = num9;
                    ++numOfRect2;
                    --numOfRect;
                    CombineWith(node1, num9);
                }
                else
                {
                    _nodes[index2].Next = num9;
                    _nodes[num9].ParentIndex = node2;

                    index2 = num9;
                    ++numOfRect3;
                    --numOfRect;
                    CombineWith(node2, num9);
                }
                // Unlink the chosen child from splitNode's remaining list, after its predecessor
                // or as the new head. Its Next still holds the old successor here, because only
                // the previous tail's Next was changed above.
                if (num8 != -1)
                {
                    _nodes[num8].Next = _nodes[num9].Next;
                }
                else
                {
                    _nodes[splitNode].Index = _nodes[num9].Next;
                }

                //当前Node已经达到条目上限，剩余部分自动规位到另外的Node
                if (numOfRect2 == MAXIMUM_ENTRIES_PER_NODE - 1)
                {
                    // At four members a group stops taking children and everything left goes to
                    // the other one, so with six children each group ends with at least two. If
                    // group one reaches four after three placements, the one child left joins
                    // node2, which then holds two.
                    var num11 = _nodes[splitNode].Index;
                    if (num11 != RTreeNode.INVALID_INDEX)
                    {
                        _nodes[index2].Next = num11;
                        _nodes[splitNode].Index = RTreeNode.INVALID_INDEX;
                        do
                        {
                            _nodes[num11].ParentIndex = node2;
                            CombineWith(node2, num11);
                            index2 = num11;
                            num11 = _nodes[num11].Next;
                        }
                        while (num11 != RTreeNode.INVALID_INDEX);
                    }
                    // splitNode.NodeCount still holds the original total, so the other group's
                    // size is the difference, for example 6 - 4 = 2.
                    numOfRect3 = _nodes[splitNode].NodeCount - numOfRect2;
                    break;
                }

                if (numOfRect3 == MAXIMUM_ENTRIES_PER_NODE - 1)
                {
                    // Mirror case: node2 is full, so the rest go to node1.
                    var num11 = _nodes[splitNode].Index;
                    if (num11 != RTreeNode.INVALID_INDEX)
                    {
                        _nodes[index1].Next = num11;
                        _nodes[splitNode].Index = RTreeNode.INVALID_INDEX;
                        do
                        {
                            _nodes[num11].ParentIndex = node1;
                            CombineWith(node1, num11);
                            index1 = num11;
                            num11 = _nodes[num11].Next;
                        }
                        while (num11 != RTreeNode.INVALID_INDEX);
                    }
                    numOfRect2 = _nodes[splitNode].NodeCount - numOfRect3;
                    break;
                }
            }

            _nodes[node1].NodeCount = (short)numOfRect2;
            _nodes[node2].NodeCount = (short)numOfRect3;
            // Terminate both chains at their tails, then recompute exact bounds from the final
            // members.
            _nodes[index1].Next = RTreeNode.INVALID_INDEX;
            _nodes[index2].Next = RTreeNode.INVALID_INDEX;
            CalculateMBR(node1);
            CalculateMBR(node2);
        }

        /// <summary>
        /// Chooses the pair of children, in chain order, whose enclosing box wastes the most area:
        /// the box's area minus both children's own areas. areas caches each child's area by chain
        /// position, with capacity the outer child's position and n the inner one's. Cells (0,0)
        /// and (9,9) score 100 - 1 - 1 = 98, beating two adjacent cells at 2 - 1 - 1 = 0. area
        /// starts at -1, so if every pair scores below that the first two children stay chosen.
        /// </summary>
        private void PickSeeds(int index, out int chooseIndex1, out int chooseIndex2)
        {
            chooseIndex1 = index;
            chooseIndex2 = _nodes[index].Next;

            var area = -1d;
            var areas = _areas;
            int capacity = 0, n = 0, tempIndex = index, tempIndex2;
            do
            {
                areas[n++] = _nodes[tempIndex].GetArea();
                tempIndex2 = _nodes[tempIndex].Next;
                tempIndex = tempIndex2;
            } while (tempIndex2 != RTreeNode.INVALID_INDEX);

            do
            {
                tempIndex = _nodes[index].Next;
                if (tempIndex == RTreeNode.INVALID_INDEX)
                    break;
                n = capacity + 1;
                int tempIndex3;
                do
                {
                    var value = GetUnionArea(index, tempIndex) - areas[capacity] - areas[n];
                    if (area < value)
                    {
                        chooseIndex1 = index;
                        chooseIndex2 = tempIndex;
                        area = value;
                    }
                    ++n;
                    tempIndex3 = _nodes[tempIndex].Next;
                    tempIndex = tempIndex3;
                } while (tempIndex3 != RTreeNode.INVALID_INDEX);
                ++capacity;
                tempIndex2 = _nodes[index].Next;
                index = tempIndex2;
            } while (tempIndex2 != RTreeNode.INVALID_INDEX);
        }

        /// <summary>
        /// Consistency check kept only for builds defining VERIFY; elsewhere calls to it are
        /// dropped. Every slot with a parent must be the head of that parent's child list, on the
        /// free list, or reachable along the parent's chain, otherwise it throws
        /// InvalidOperationException.
        /// </summary>
        [Conditional("VERIFY")]
        public void ValidateRTree()
        {
            if (_freeIndex == ROOT_INDEX)
                return;

            int nodeIndex;
            for (var i = 0; i < _nodeLength; i++)
            {
                if (_nodes[i].ParentIndex != RTreeNode.INVALID_INDEX)
                {
                    var parentIndex = _nodes[i].ParentIndex;
                    if (_nodes[parentIndex].Index == i)
                        continue;
                    if (_freeIndex != RTreeNode.INVALID_INDEX)
                    {
                        var isFree = false;
                        nodeIndex = _freeIndex;
                        do
                        {
                            if (i == nodeIndex)
                            {
                                isFree = true;
                                break;
                            }
                            nodeIndex = _nodes[nodeIndex].Next;
                        } while (nodeIndex != RTreeNode.INVALID_INDEX);

                        if (isFree)
                            continue;
                    }

                    nodeIndex = _nodes[parentIndex].Index;
                    // Walks the parent's chain past the head; reaching -1 before finding i throws.
                    while ((nodeIndex = _nodes[nodeIndex].Next) != i)
                    {
                        if (nodeIndex != RTreeNode.INVALID_INDEX)
                            continue;
                        throw new InvalidOperationException();
                    }
                }
            }
        }

        /// <summary>
        /// Also VERIFY-only, checking one node against its parent. It rejects self links, any
        /// negative coordinate, a child count that differs from the chain length, an entry whose
        /// value slot is out of range or on the free stack, an entry under an internal node or a
        /// non-entry under a leaf, and a child reaching outside its parent's bounds.
        /// </summary>
        [Conditional("VERIFY")]
        private void ValidateNode(int parentIndex, int nodeIndex)
        {
            if (_nodes[nodeIndex].Next == nodeIndex ||
                _nodes[nodeIndex].ParentIndex == nodeIndex)
            {
                throw new InvalidOperationException();
            }

            if (_nodes[nodeIndex].Top < 0 ||
                       _nodes[nodeIndex].Left < 0 ||
                       _nodes[nodeIndex].Bottom < 0 ||
                       _nodes[nodeIndex].Right < 0)
            {
                throw new InvalidOperationException();
            }

            int index;
            if (_nodes[nodeIndex].Type != RTreeNodeType.Entry)
            {
                var count = 0;
                index = _nodes[nodeIndex].Index;
                if (index == nodeIndex)
                    throw new InvalidOperationException();
                while (index != RTreeNode.INVALID_INDEX)
                {
                    ++count;
                    index = _nodes[index].Next;
                }
                if (index == ROOT_INDEX)
                    throw new InvalidOperationException();
                if (count != _nodes[nodeIndex].NodeCount)
                    throw new InvalidOperationException();
            }
            else
            {
                if (_nodes[nodeIndex].Index >= _valueLength)
                    throw new InvalidOperationException();
                for (var i = 0; i < _freeValueLength; i++)
                {
                    if (_nodes[nodeIndex].Index == _freeValueIndexes[i])
                        throw new InvalidOperationException();
                }
            }

            if (parentIndex >= 0)
            {
                if (_nodes[nodeIndex].ParentIndex != parentIndex)
                    throw new InvalidOperationException();
                if (_nodes[parentIndex].Type == RTreeNodeType.Entry)
                    throw new InvalidOperationException();
                if (_nodes[parentIndex].Type == RTreeNodeType.Leaf)
                {
                    if (_nodes[nodeIndex].Type != RTreeNodeType.Entry)
                        throw new InvalidOperationException();
                }
                else
                {
                    if (_nodes[nodeIndex].Type == RTreeNodeType.Entry)
                        throw new InvalidOperationException();
                }
                if (_nodes[parentIndex].Left > _nodes[nodeIndex].Left)
                    throw new InvalidOperationException();
                if (_nodes[parentIndex].Top > _nodes[nodeIndex].Top)
                    throw new InvalidOperationException();
                if (_nodes[parentIndex].Right < _nodes[nodeIndex].Right)
                    throw new InvalidOperationException();
                if (_nodes[parentIndex].Bottom < _nodes[nodeIndex].Bottom)
                    throw new InvalidOperationException();
            }

            if (_nodes[nodeIndex].Type != RTreeNodeType.Entry)
            {
                index = _nodes[nodeIndex].Index;
                while (index > 0)
                {
                    index = _nodes[index].Next;
                }
            }
        }

        /// <summary>
        /// Empties the tree by resetting the counters; _freeIndex back at 0 is what the emptiness
        /// tests check. A node pool grown past twice its initial capacity is replaced by a fresh
        /// one at that size, otherwise it is zeroed in place; with capacity 16, a pool of 40 is
        /// replaced while one of 24 is zeroed. The value arrays are dropped so stored values are no
        /// longer referenced.
        /// </summary>
        public void Clear()
        {
            _freeIndex = ROOT_INDEX;
            _nodeLength = 0;
            _valueLength = 0;
            _freeValueLength = 0;
            if (_nodes.Length > (_capacity << 1))
                _nodes = new RTreeNode[_capacity];
            else
                Array.Clear(_nodes, 0, _nodes.Length);

            _freeValueIndexes = EmptyArray<int>.Instance;
            _values = EmptyArray<T>.Instance;
        }
    }
}
