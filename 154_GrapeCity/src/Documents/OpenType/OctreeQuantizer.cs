/*
 * Holds internal helpers for path flattening, bit-level output and color reduction. The two
 * segment classes add their points, transformed or not, to a flattened point list. BitWriter2
 * packs bit fields into a 2048-bit buffer and hands whole bytes to a BufferWriter. OctreeQuantizer
 * builds an octree from 32-bit pixels, merges its deepest levels until the leaf count fits
 * colorMax, and returns the averaged leaf colors. It also stores each leaf's position in that
 * palette in the leaf's childCount, which can be reached through rootNode.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.OpenType
{
    internal class PointSegment : IPathSegment
    {
        private PointF _pf;
        public PointSegment(PointF pf)
        {
            _pf = pf;
        }
        PointF IPathSegment.EndPoint => _pf;
        void IPathSegment.AddFlattenedPoints(List<PointF> points, Matrix3x2 transform)
        {
            points.Add(PixelOps.TransformPoint(_pf, transform));
        }
        void IPathSegment.AddFlattenedPoints(List<PointF> points)
        {
            points.Add(_pf);
        }
    }

    internal class PointArraySegment : IPathSegment
    {
        private readonly PointF[] _ps;
        private readonly bool _excludeCurrentPoint;
        /// <summary>
        /// When existsCurrentPoint is true, both AddFlattenedPoints overloads skip the first array
        /// element.
        /// </summary>
        public PointArraySegment(PointF[] ps, bool existsCurrentPoint)
        {
            _ps = ps;
            _excludeCurrentPoint = existsCurrentPoint == true;
        }

        /// <summary>
        /// Requires a non-empty array.
        /// </summary>
        PointF IPathSegment.EndPoint => _ps[_ps.Length - 1];

        void IPathSegment.AddFlattenedPoints(List<PointF> points, Matrix3x2 transform)
        {
            var ps = _ps;
            for (int i = (_excludeCurrentPoint ? 1 : 0); i < ps.Length; i++)
                points.Add(PixelOps.TransformPoint(ps[i], transform));
        }

        void IPathSegment.AddFlattenedPoints(List<PointF> points)
        {
            var ps = _ps;
            for (int i = (_excludeCurrentPoint ? 1 : 0); i < ps.Length; i++)
                points.Add(ps[i]);
        }
    }

    internal class BitWriter2
    {
        /// <summary>
        /// 2016 bits is exactly 63 of the 64 words, so once pos reaches it, the first 252 bytes are
        /// complete and only the last word is partly filled.
        /// </summary>
        private const int BufferBitSize = 2016; // 2048 - 32
        private const int BufferSize = 64;      //  256 * 8bit

        private const int BufferBitSize2 = 252; // 256 - 4

        private readonly BufferWriter io;
        private readonly uint[] buffer;
        /// <summary>
        /// Next bit position in buffer, counted from bit 0 of word 0.
        /// </summary>
        private int pos;
        /// <summary>
        /// Decides where a bit lands in its word: at bit pos &amp; 31 when true, or at the bit
        /// given by masks otherwise.
        /// </summary>
        private readonly bool isLSBfirst;

        internal BitWriter2(BufferWriter io, bool isLSBfirst)
        {
            this.io = io;
            this.buffer = new uint[BufferSize];
            this.isLSBfirst = isLSBfirst;
        }

        /// <summary>
        /// Writes the low bitSize bits of src, starting from the most significant of them, so 0b101
        /// with bitSize 3 writes 1, 0, 1. Only 1 bits are ORed in, which relies on the buffer being
        /// zero beyond pos, and bitSize must not exceed 32 so that pos stays inside the buffer
        /// until the overflow flush.
        /// </summary>
        internal void WriteBits(int src, int bitSize)
        {
            uint[] buffer = this.buffer;
            int pos = this.pos;
            int d = 1 << (bitSize - 1);
            if (!isLSBfirst)
            {
                for (int i = 0; i < bitSize; i++)
                {
                    if ((src & d) != 0)
                        buffer[pos >> 5] |= masks[pos & 31];
                    d >>= 1;
                    pos++;
                }
            }
            else
            {
                for (int i = 0; i < bitSize; i++)
                {
                    if ((src & d) != 0)
                        buffer[pos >> 5] |= (uint)(1 << (pos & 31));
                    d >>= 1;
                    pos++;
                }
            }
            this.pos = pos;
            if (pos >= BufferBitSize)
                FlushOverflow();
        }

        /// <summary>
        /// Same as WriteBits, but takes the bits of src from bit 0 upward, so 0b110 with bitSize 3
        /// writes 0, 1, 1.
        /// </summary>
        internal void WriteBitsReversed(int src, int bitSize)
        {
            uint[] buffer = this.buffer;
            int pos = this.pos;
            int d = 1;
            if (!isLSBfirst)
            {
                for (int i = 0; i < bitSize; i++)
                {
                    if ((src & d) != 0)
                        buffer[pos >> 5] |= masks[pos & 31];
                    d <<= 1;
                    pos++;
                }
            }
            else
            {
                for (int i = 0; i < bitSize; i++)
                {
                    if ((src & d) != 0)
                        buffer[pos >> 5] |= (uint)(1 << (pos & 31));
                    d <<= 1;
                    pos++;
                }
            }
            this.pos = pos;
            if (pos >= BufferBitSize)
                FlushOverflow();
        }

        /// <summary>
        /// The bit to set for each of the 32 positions within a word when isLSBfirst is false.
        /// </summary>
        private static readonly uint[] masks = new uint[]
        {
            0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01,
            0x8000, 0x4000, 0x2000, 0x1000, 0x0800, 0x0400, 0x0200, 0x0100,
            0x800000, 0x400000, 0x200000, 0x100000, 0x080000, 0x040000, 0x020000, 0x010000,
            0x80000000, 0x40000000, 0x20000000, 0x10000000, 0x08000000, 0x04000000, 0x02000000, 0x01000000
        };

        /// <summary>
        /// Writes every byte that has been started, so 13 pending bits produce 2 bytes whose unused
        /// bits are zero; it then clears the words it used and restarts at bit 0.
        /// </summary>
        internal unsafe void Flush()
        {
            var buffer = this.buffer;
            fixed (uint* p = buffer)
            {
                var xp = (byte*)p;
                io.WriteBytesFromPointer(xp, (this.pos + 7) >> 3);
                PixelOps.FillUInt32(p, (this.pos + 31) >> 5, 0);
            }
            this.pos = 0;
        }

        /// <summary>
        /// Emits the 252 complete bytes, moves word 63 to word 0, zeros the rest and lowers pos by
        /// 2016, so bits written past 2016 keep their order.
        /// </summary>
        private unsafe void FlushOverflow()
        {
            var buffer = this.buffer;
            fixed (uint* p = buffer)
            {
                var xp = (byte*)p;
                io.WriteBytesFromPointer(xp, BufferBitSize2);
                uint last = p[BufferSize - 1];
                PixelOps.FillUInt32(p, BufferSize, 0);
                *p = last;
            }
            this.pos -= BufferBitSize;
        }

    }

    /// <summary>
    /// An interior node has an 8-slot children array, and a leaf has children null. The sums total
    /// the channel values of the pixels counted in pixelCount. childCount counts created children
    /// while the tree is built, and Traversal overwrites it with the leaf's palette index.
    /// </summary>
    internal class OctreeNode
    {
        public OctreeNode[] children;
        public long redSum, greenSum, blueSum;
        public int pixelCount, childCount;
    }

    /// <summary>
    /// Octree color quantizer.
    /// </summary>
    internal static class OctreeQuantizer
    {
        private const uint AlphaMask = 0xff000000;

        internal static unsafe uint[] Quantize(uint* pData, out OctreeNode rootNode, int pixelCount, int colorMax, bool ignoreTransparent)
        {
            rootNode = new OctreeNode { children = new OctreeNode[8] };
            // With no pixels, an empty palette is returned along with a root that has no children.
            if (pixelCount < 1)
                return new uint[0];

            // Each level's list is the order in which Condense, ReduceNodes and Traversal visit
            // that level's nodes.
            var stock = new List<OctreeNode>[7];           // Placeholder for nodes, indexed by level
            for (int i = 0; i < 7; i++)
                stock[i] = new List<OctreeNode>();
            // Leaves hang one level below maxLevel, at maxLevel + 1.
            int maxLevel = 6;               // Level of the tree that will hold the finalized nodes.
            int globalNodeCount = 0;        // Total number of nodes in the tree

            uint lastColor = 0;         // Last pixel that was counted in the tree
            OctreeNode leafNode = null;        // Pointer to the node containing lastColor

            // During the scan the tree may grow to eight times colorMax leaves before whole levels
            // are merged; for example, colorMax 256 allows 2048.
            int maxColor = colorMax * 8;
            bool valid = false;

            var pLast = pData + pixelCount;
            for (; pData != pLast; ++pData)
            {
                uint col0 = *pData;
                // With ignoreTransparent, pixels whose alpha is below 128 are not counted at all.
                if (ignoreTransparent && (col0 & 0x80000000) == 0)
                    continue;

                // Only RGB takes part, and alpha is dropped.
                uint col = col0 & 0xffffff;
                // A run of equal colors adds to the cached leaf without walking the tree; valid
                // guards the first pixel and any pixel that follows a merge.
                if (col == lastColor && valid)
                {
                    AddColor(leafNode, col);
                    continue;
                }
                else
                {
                    lastColor = col;
                    leafNode = Insert(rootNode, stock, ref globalNodeCount, col, maxLevel);

                    valid = true;
                    // Each pass folds every leaf under the deepest interior level into its parent
                    // and removes one level; valid is cleared because the cached leaf may have
                    // been merged away.
                    while (globalNodeCount > maxColor)
                    {
                        valid = false;
                        Condense(stock[maxLevel], ref globalNodeCount);
                        stock[maxLevel] = null;
                        --maxLevel;
                    }
                }
            }

            // While still above colorMax, merges nodes at the deepest remaining level in
            // CompareNodes order, and moves one level up whenever a whole level is merged without
            // reaching the limit.
            if (globalNodeCount > colorMax)
            {
                while (true)
                {
                    if (ReduceNodes(stock[maxLevel], ref globalNodeCount, colorMax))
                        break;
                    --maxLevel;
                }
            }


            // The leaves are exactly the children of the nodes in stock[maxLevel], or those nodes
            // themselves once merged, so globalNodeCount sizes the result.
            return Traversal(stock[maxLevel], globalNodeCount);
        }

        // add to node
        private static void AddColor(OctreeNode node, uint color)
        {
            node.redSum += (int)(color >> 16);
            node.greenSum += (int)((color >> 8) & 255);
            node.blueSum += (int)(color & 255);
            ++node.pixelCount;
        }


        // Inserts a pixel into the tree
        // Returns the new or updated node
        private static OctreeNode Insert(OctreeNode node, List<OctreeNode>[] stock, ref int nodeCount, uint color, int maxLevel)
        {
            // Each level takes one bit from each channel, from bit 7 down, with red giving bit 2
            // of the child index, green bit 1 and blue bit 0. For r 255, g 0, b 128, level 0
            // yields 4 | 0 | 1 = 5.
            int r = (int)(color >> 16);
            int g = (int)((color >> 8) & 255);
            int b = (int)(color & 255);
            int level = 0;
            int idx;
            OctreeNode node2;
            while (true)
            {
                switch (level)
                {
                    case 0:
                        idx = ((r >> 5) & 4) | ((g >> 6) & 2) | ((b >> 7) & 1);
                        break;
                    case 1:
                        idx = ((r >> 4) & 4) | ((g >> 5) & 2) | ((b >> 6) & 1);
                        break;
                    case 2:
                        idx = ((r >> 3) & 4) | ((g >> 4) & 2) | ((b >> 5) & 1);
                        break;
                    case 3:
                        idx = ((r >> 2) & 4) | ((g >> 3) & 2) | ((b >> 4) & 1);
                        break;
                    case 4:
                        idx = ((r >> 1) & 4) | ((g >> 2) & 2) | ((b >> 3) & 1);
                        break;
                    case 5:
                        idx = ((r >> 0) & 4) | ((g >> 1) & 2) | ((b >> 2) & 1);
                        break;
                    case 6:
                        idx = ((r << 1) & 4) | ((g >> 0) & 2) | ((b >> 1) & 1);
                        break;
                    default:
                        idx = ((r << 2) & 4) | ((g << 1) & 2) | ((b << 0) & 1);
                        break;
                }

                node2 = node.children[idx];
                // The walk stops past maxLevel; interior nodes along the way are created on demand
                // and listed in stock by level.
                if (level > maxLevel)
                    break;
                if (node2 == null)
                {
                    node2 = new OctreeNode { children = new OctreeNode[8] };
                    node.children[idx] = node2;
                    node.childCount++;
                    stock[level].Add(node2);
                }
                node = node2;
                ++level;
            }

            // A missing child at maxLevel + 1 becomes a new leaf and raises the leaf count; an
            // existing one, whether a leaf or a node merged earlier, just accumulates the color.
            if (node2 == null)
            {
                node2 = new OctreeNode();
                node.children[idx] = node2;
                node.childCount++;
                ++nodeCount;
            }

            node2.redSum += r;
            node2.greenSum += g;
            node2.blueSum += b;
            ++node2.pixelCount;
            return node2;
        }

        // Condenses the tree
        private static void Condense(List<OctreeNode> stock, ref int nodeCount)
        {
            // Merges every node in the list: its children's sums and pixel counts move into it,
            // each removed child lowers nodeCount, and the node itself then counts as one leaf.
            int len = stock.Count;
            for (int listIndex = 0; listIndex < len; listIndex++)
            {
                var node = stock[listIndex];
                long sumR = 0, sumG = 0, sumB = 0;
                int leafCount = 0;
                for (int i = 0; i < 8; i++)
                {
                    var childNode = node.children[i];
                    if (childNode == null)
                        continue;
                    sumR += childNode.redSum;
                    sumG += childNode.greenSum;
                    sumB += childNode.blueSum;
                    leafCount += childNode.pixelCount;
                    nodeCount--;
                }

                node.children = null;

                node.redSum = sumR;
                node.greenSum = sumG;
                node.blueSum = sumB;
                node.pixelCount = leafCount;          //< heuristic*
                nodeCount++;
            }
        }

        /// <summary>
        /// Puts nodes with a single child first, then orders by ascending pixel count, then by
        /// descending child count.
        /// </summary>
        private static int CompareNodes(OctreeNode l, OctreeNode r)
        {
            if (l.childCount == 1)
            {
                if (r.childCount != 1) return -1;
                return 0;
            }
            else if (r.childCount == 1)
            {
                return 1;
            }
            else
            {
                int result = l.pixelCount - r.pixelCount;
                if (result == 0)
                    result = r.childCount - l.childCount;
                return result;
            }
        }


        /// <summary>
        /// Refreshes each node's pixelCount from its children, sorts the nodes with CompareNodes,
        /// then merges them in that order, so a node with k children lowers nodeCount by k - 1. It
        /// returns true as soon as nodeCount is at most colorMax; false means the whole level was
        /// merged.
        /// </summary>
        private static bool ReduceNodes(List<OctreeNode> nodes, ref int nodeCount, int colorMax)
        {
            int len = nodes.Count;
            for (int i = 0; i < len; i++)
            {
                var node = nodes[i];
                int leafCount2 = 0;
                for (int j = 0; j < 8; j++)
                {
                    var childNode = node.children[j];
                    if (childNode == null)
                        continue;
                    leafCount2 += childNode.pixelCount;
                }
                node.pixelCount = leafCount2;
            }
            nodes.Sort(CompareNodes);
            // Combine the nodes into children
            for (int i = 0; i < len; i++)
            {
                var node = nodes[i];
                long sumR = 0, sumG = 0, sumB = 0;
                for (int j = 0; j < 8; j++)
                {
                    var childNode = node.children[j];
                    if (childNode == null)
                        continue;
                    sumR += childNode.redSum;
                    sumG += childNode.greenSum;
                    sumB += childNode.blueSum;
                    nodeCount--;
                }
                node.children = null;
                node.redSum = sumR;
                node.greenSum = sumG;
                node.blueSum = sumB;
                nodeCount++;

                if (nodeCount <= colorMax)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Numbers the leaves in list order: a merged node is one entry, otherwise each present
        /// child is one, and each leaf's position is stored in its childCount.
        /// </summary>
        private static uint[] Traversal(List<OctreeNode> stock, int nodeCount)
        {
            var result = new uint[nodeCount];
            int p = 0;
            foreach (var node in stock)
            {
                if (node.children == null)
                {
                    result[p] = EvalColor(node);
                    node.childCount = p;
                    ++p;
                }
                else
                {
                    for (int i = 0; i < 8; i++)
                    {
                        var childNode = node.children[i];
                        if (childNode != null)
                        {
                            result[p] = EvalColor(childNode);
                            childNode.childCount = p;
                            ++p;
                        }
                    }
                }
            }
            return result;
        }

        // Calculates the average color
        private static uint EvalColor(OctreeNode node)
        {
            // Rounded average that adds half the count before dividing, so a sum of 5 over 2
            // pixels gives 3 rather than 2; alpha is always set to 0xff.
            int count = node.pixelCount;
            int count_2 = (count >> 1);

            uint r = (uint)((node.redSum + count_2) / count);
            uint g = (uint)((node.greenSum + count_2) / count);
            uint b = (uint)((node.blueSum + count_2) / count);
            return (r << 16) | (g << 8) | b | AlphaMask;
        }

    }
}
