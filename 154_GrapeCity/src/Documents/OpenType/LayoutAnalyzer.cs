/*
 * Turns the text tokens of a page, already grouped by text direction, into lines, paragraphs and a
 * page text map in reading order. Recognize runs a fixed pipeline over shared state. Tokens in
 * each group are first linked to the tokens that follow them, and chains of links become runs.
 * Runs are then merged, drop caps are attached, runs are clustered into lines, and lines are split
 * where the interline gap changes. All lines and standalone images are then sorted into Items,
 * lines are split again on alignment changes, and finally the text map is built. Each stage reads
 * the runs, lines and token links left by the stages before it, so the calls must stay in this
 * order.
 */
using GrapeCity.Documents.Pdf.Recognition;
using GrapeCity.Documents.Pdf;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace GrapeCity.Documents.OpenType
{
    internal class LayoutAnalyzer
    {
        /// <summary>
        /// One entry per text-direction group of the source analyzer, added by Recognize; each
        /// one's Cells, Runs and Lines are filled in by the later stages.
        /// </summary>
        public readonly List<Paragraph2> Groups = new List<Paragraph2>();
        /// <summary>
        /// Lines and image boxes in page reading order; filled and sorted by BuildReadingOrder,
        /// split further by SplitOnAlignmentChange, then read by BuildTextMap, which skips anything
        /// that is not a TextLine5.
        /// </summary>
        public readonly List<ILayoutBox> Items = new List<ILayoutBox>();

        /// <summary>
        /// Object-keyed dictionary with a typed lookup; Clone passes one instance of it to every
        /// Copy call.
        /// </summary>
        internal class PropertyBag2 : Dictionary<object, object>
        {
            /// <summary>
            /// The stored value is cast with (T), so a value of another type throws instead of
            /// returning false; a missing key yields default(T) and false.
            /// </summary>
            public bool TryGetValueAs<T>(object key, out T value)
            {
                object found;
                if (TryGetValue(key, out found))
                {
                    value = (T)found;
                    return true;
                }
                value = default(T);
                return false;
            }
        }

        /// <summary>
        /// Groups are copied before items, and all Copy calls for both lists receive the same map
        /// instance.
        /// </summary>
        public LayoutAnalyzer Clone()
        {
            var map = new PropertyBag2();
            var result = new LayoutAnalyzer();
            foreach (var group in Groups) result.Groups.Add(group.Copy(map));
            foreach (var item in Items) result.Items.Add(item.Copy(map));
            return result;
        }

        /// <summary>
        /// Bundles the options with the comparisons that the stages sort by, so each stage reads
        /// its coefficients from one place.
        /// </summary>
        private class LayoutContext
        {
            public readonly AdvancedRecognitionOptions Options;
            public readonly ReadingOrderComparer LineComparer;

            public LayoutContext(AdvancedRecognitionOptions options)
            {
                Options = options;
                // The column comparer uses CoefPrecision as its tolerance, the same coefficient
                // CompareByLineThenX uses for its same-line test.
                LineComparer = new ReadingOrderComparer(Options.CoefPrecision);
            }

            /// <summary>
            /// Math.Sign turns the float difference into -1, 0 or 1, so tokens with equal line box
            /// X compare as equal.
            /// </summary>
            public int CompareByX(TextToken a, TextToken b)
            {
                return Math.Sign(a.Data.LineBox.X - b.Data.LineBox.X);
            }
            public int CompareByTop(TextToken a, TextToken b)
            {
                return Math.Sign(a.Data.ColumnBox.Top - b.Data.ColumnBox.Top);
            }
            public int CompareByY(TextRun3 a, TextRun3 b)
            {
                RectangleF first = a.GetLayoutBounds();
                RectangleF second = b.GetLayoutBounds();
                return Math.Sign(first.Y - second.Y);
            }
            /// <summary>
            /// Tops closer than CoefPrecision times the smaller height count as one line, ordered
            /// by left edge; otherwise the higher box comes first. Example: precision 0.5 and
            /// heights 10 and 12 give a limit of 5. Tops 100 and 103 are on one line; tops 100 and
            /// 107 are ordered by top.
            /// </summary>
            public int CompareByLineThenX(TextRun3 a, TextRun3 b)
            {
                RectangleF first = a.GetOuterBounds();
                RectangleF second = b.GetOuterBounds();
                if (Math.Abs(first.Top - second.Top) < Options.CoefPrecision * Math.Min(first.Height, second.Height))
                    return Math.Sign(first.Left - second.Left);
                return Math.Sign(first.Top - second.Top);
            }

            /// <summary>
            /// Orders runs column-first. Layout X positions closer than Tolerance times the smaller
            /// em width of the two first tokens count as one column and are ordered top-down;
            /// otherwise the run further left comes first. Example: tolerance 0.5 and em widths 8
            /// and 10 give a limit of 4. X 50 and 53 are ordered by Y, while X 50 and 60 are
            /// ordered by X.
            /// </summary>
            public class ReadingOrderComparer : IComparer<TextRun3>
            {
                public readonly float Tolerance;
                public ReadingOrderComparer(float tolerance)
                {
                    this.Tolerance = tolerance;
                }
                public int Compare(TextRun3 a, TextRun3 b)
                {
                    RectangleF first = a.GetLayoutBounds();
                    RectangleF second = b.GetLayoutBounds();
                    if (Math.Abs(first.X - second.X) < Math.Min(a.First.Data.Attributes.EmWidth, b.First.Data.Attributes.EmWidth) * this.Tolerance)
                        return Math.Sign(first.Y - second.Y);
                    return Math.Sign(first.X - second.X);
                }
            }
        }

        /// <summary>
        /// Links each token to nearby tokens of the same Kind to its right in the same group,
        /// forming the successor graph that CreateLines, MergeLines, ProcessDropCaps and
        /// FindMergeCluster read.
        /// </summary>
        private void BuildTokenRelations(LayoutContext context)
        {
            float linearization = context.Options.CoefLinearization;
            float horzOverlay = context.Options.CoefHorzOverlay;
            foreach (var group in Groups)
            {
                // Sorting by left edge is what lets the inner scan look only forward (j > i) and
                // stop once the gap exceeds maxGap.
                group.Cells.Sort(context.CompareByX);
                for (int i = 0, count = group.Cells.Count; i < count; i++)
                {
                    TextToken token = group.Cells[i];
                    RectangleF box = token.Data.LineBox;
                    // The stop limit uses this token's own em width, while the link test below
                    // uses the smaller em width of the pair, so the two thresholds can differ.
                    float maxGap = token.Data.Attributes.EmWidth * linearization;
                    for (int j = i + 1; j < count; j++)
                    {
                        TextToken next = group.Cells[j];
                        RectangleF nextBox = next.Data.LineBox;
                        // Tokens of another Kind are passed over and never trigger the early stop.
                        if (token.Data.Kind == next.Data.Kind)
                        {
                            float gap = nextBox.Left - box.Right;
                            float overlap = BitFlags.OverlapRatio(box.Top, box.Bottom, nextBox.Top, nextBox.Bottom);
                            float size = Math.Min(token.Data.Attributes.EmWidth, next.Data.Attributes.EmWidth);
                            // A link needs a strictly positive gap below the smaller em width
                            // times the linearization coefficient. Example: coefficient 1.5 and em
                            // widths 8 and 10 accept gaps between 0 and 12. Touching or
                            // overlapping boxes, with gap <= 0, are never linked here.
                            if (gap > 0 && gap < size * linearization)
                            {
                                // A candidate inside the gap range whose overlap ratio is not
                                // positive is skipped, and the scan goes on to tokens further
                                // right.
                                if (!(overlap > 0))
                                    continue;
                                // If an existing successor already lies left of next, allowing
                                // horzOverlay em widths of overlap, and shares vertical range with
                                // it, next is reachable through that successor, so no direct link
                                // is added.
                                if (token.Successors != null)
                                {
                                    int k = 0;
                                    for (; k < token.Successors.Count; k++)
                                    {
                                        TextToken successor = token.Successors[k];
                                        RectangleF successorBox = successor.Data.LineBox;
                                        float distance = nextBox.Left - successorBox.Right;
                                        float successorOverlap = BitFlags.OverlapRatio(nextBox.Top, nextBox.Bottom, successorBox.Top, successorBox.Bottom);
                                        if (distance > -Math.Min(next.Data.Attributes.EmWidth, successor.Data.Attributes.EmWidth) * horzOverlay && successorOverlap > 0)
                                            break;
                                    }
                                    if (k < token.Successors.Count)
                                        continue;
                                }
                                token.AddSuccessor(next);
                                // A fully overlapping candidate at least as tall as this token
                                // ends the scan, so nothing further right is linked to this token.
                                // The test compares overlap to exactly 1.
                                if (box.Height <= nextBox.Height && overlap == 1)
                                    break;
                                continue;
                            }
                            // Tokens with gaps between the link limit and maxGap, and tokens with
                            // non-positive gaps, are neither linked nor allowed to stop the scan.
                            if (gap > maxGap)
                                break;
                        }
                    }
                    // Both link lists are put in ColumnBox.Top order. Later stages that take the
                    // first matching entry, or index 0, therefore favour the topmost neighbour.
                    if (token.Successors != null)
                        token.Successors.Sort(context.CompareByTop);
                    if (token.Predecessors != null)
                        token.Predecessors.Sort(context.CompareByTop);
                }
            }
        }

        /// <summary>
        /// Builds runs by walking successor chains. Each token not yet placed starts a run, and the
        /// walk keeps following the first successor, in top order, whose font size and top match
        /// within tolerance.
        /// </summary>
        private void CreateLines(LayoutContext context)
        {
            float precision = context.Options.CoefPrecision;
            foreach (var group in Groups)
            {
                for (int index = 0, count = group.Cells.Count; index < count; index++)
                {
                    // Skips tokens already placed in a run. Because cells are in X order, every
                    // new run starts at the leftmost token still free.
                    while (index < count && group.Cells[index].Block != null)
                        index++;
                    if (index >= count)
                        continue;
                    var run = new TextRun3();
                    group.Runs.Add(run);
                    TextToken token = group.Cells[index];
                    while (true)
                    {
                        run.Add(token);
                        token.Block = run;
                        if (token.Successors == null)
                            break;
                        int k = 0;
                        for (; k < token.Successors.Count; k++)
                        {
                            TextToken candidate = token.Successors[k];
                            // Example: precision 0.2 and font sizes 10 and 11 give a tolerance of
                            // 2. The sizes differ by 1 and pass, and the tops must then also
                            // differ by less than 2.
                            float tolerance = Math.Min(token.Data.Attributes.FontSize, candidate.Data.Attributes.FontSize) * precision;
                            if (Math.Abs(token.Data.Attributes.FontSize - candidate.Data.Attributes.FontSize) < tolerance && Math.Abs(token.Data.Top - candidate.Data.Top) < tolerance)
                                break;
                        }
                        // No compatible successor ends the run, and that token's remaining
                        // successor links stay in place for the later stages.
                        if (k >= token.Successors.Count)
                            break;
                        TextToken next = token.Successors[k];
                        // The followed link is removed from this token's successors before moving
                        // on, so the remaining links are the ones not used to build this run.
                        token.RemoveSuccessor(next);
                        token = next;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the one other run this run may be merged into. It gives null when any token has
        /// more than one predecessor or successor, when a linked neighbour itself branches in that
        /// direction, when links reach two different runs, or when no link leaves the run. Links
        /// that stay inside the run are ignored.
        /// </summary>
        private static TextRun3 FindMergeTarget(ref ParentRef a)
        {
            TextRun3 result = null;
            foreach (var token in a.Target)
            {
                int predecessors = token.PredecessorCount;
                int successors = token.SuccessorCount;
                if (predecessors > 1 || successors > 1)
                    return null;
                if (predecessors == 1)
                {
                    TextToken predecessor = token.Predecessors[0];
                    if (predecessor.SuccessorCount > 1)
                        return null;
                    TextRun3 predecessorRun = predecessor.Block;
                    if (predecessorRun != a.Target)
                    {
                        if (result == null)
                            result = predecessorRun;
                        else if (result != predecessorRun)
                            return null;
                    }
                }
                if (successors == 1)
                {
                    TextToken successor = token.Successors[0];
                    if (successor.PredecessorCount > 1)
                        return null;
                    TextRun3 successorRun = successor.Block;
                    if (successorRun != a.Target)
                    {
                        if (result == null)
                            result = successorRun;
                        else if (result != successorRun)
                            return null;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Merges runs into their single linked neighbour run until none can be merged; the wrapper
        /// struct only carries the run into FindMergeTarget by reference.
        /// </summary>
        private void MergeLines()
        {
            foreach (var group in Groups)
            {
                for (int index = 0; index < group.Runs.Count;)
                {
                    var parent = new ParentRef()
                    {
                        Target = group.Runs[index]
                    };
                    TextRun3 target = FindMergeTarget(ref parent);
                    if (target != null)
                    {
                        foreach (var token in parent.Target)
                        {
                            token.Block = target;
                            token.ClearRelations();
                            target.Add(token);
                        }
                        // Merged tokens are appended at the end, so the target is re-sorted by
                        // ColumnBox.X to restore left-to-right order.
                        target.Sort((a, b) => Math.Sign(a.Data.ColumnBox.X - b.Data.ColumnBox.X));
                        group.Runs.RemoveAt(index);
                        // Restarts from the first run because removal shifts indices, and the
                        // grown target may now qualify for a merge itself; this can take quadratic
                        // time in the number of runs.
                        index = 0;
                    }
                    else
                        index++;
                }
            }
        }
        /// <summary>
        /// True when any token in positions [a, b) of the run still has a predecessor or successor
        /// link.
        /// </summary>
        private static bool HasRelations(int a, int b, ref SiblingRef c)
        {
            for (int i = a; i < b; i++)
            {
                TextToken token = c.Subject[i];
                if (token.PredecessorCount > 0 || token.SuccessorCount > 0)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Attaches single-line runs, such as drop caps, to a neighbouring run. Runs are walked
        /// from last to first so RemoveAt never shifts a run that is still to be visited.
        /// </summary>
        private void ProcessDropCaps(LayoutContext context)
        {
            float precision = context.Options.CoefPrecision;
            foreach (var group in Groups)
            {
                for (int index = group.Runs.Count - 1; index >= 0; index--)
                {
                    var sibling = new SiblingRef()
                    {
                        Subject = group.Runs[index]
                    };
                    // First case: the first token is the only one with links, it has several
                    // predecessors and no successors, and every predecessor ends at the same
                    // ColumnBox right edge within tolerance.
                    if (sibling.Subject.First.PredecessorCount > 1 && sibling.Subject.First.SuccessorCount == 0 && !HasRelations(1, sibling.Subject.Count, ref sibling))
                    {
                        float right = sibling.Subject.First.Predecessors[0].Data.ColumnBox.Right;
                        float width = sibling.Subject.First.Predecessors[0].Data.Attributes.EmWidth;
                        int k = 1;
                        for (; k < sibling.Subject.First.Predecessors.Count; k++)
                        {
                            TextToken predecessor = sibling.Subject.First.Predecessors[k];
                            // Example: precision 0.2 and em widths 10 and 12 allow right edges to
                            // differ by up to 2.
                            if (Math.Abs(right - predecessor.Data.ColumnBox.Right) > Math.Min(width, predecessor.Data.Attributes.EmWidth) * precision)
                                break;
                        }
                        if (k >= sibling.Subject.First.Predecessors.Count)
                        {
                            // The run is appended to the run of the first predecessor, which is
                            // the topmost in the order BuildTokenRelations gave.
                            TextRun3 target = sibling.Subject.First.Predecessors[0].Block;
                            for (int i = 0; i < sibling.Subject.Count; i++)
                            {
                                TextToken token = sibling.Subject[i];
                                token.Block = target;
                                // The Attached flag is read back in BuildTextMap, which emits a
                                // leading stretch of attached tokens in a separate AppendLines
                                // call.
                                token.Style |= CellFlags.Attached;
                                token.ClearRelations();
                                target.Add(token);
                            }
                            group.Runs.RemoveAt(index);
                        }
                    }
                    else if (sibling.Subject.Last.SuccessorCount > 1 && sibling.Subject.First.PredecessorCount == 0 && !HasRelations(0, sibling.Subject.Count - 1, ref sibling))
                    {
                        // Second case, mirrored: only the last token has links, it fans out to
                        // several successors whose left edges line up within tolerance, and the
                        // first token has no predecessors, like a large initial to the left of
                        // several lines.
                        float left = sibling.Subject.Last.Successors[0].Data.ColumnBox.Left;
                        float width = sibling.Subject.Last.Successors[0].Data.Attributes.EmWidth;
                        int k = 1;
                        for (; k < sibling.Subject.Last.Successors.Count; k++)
                        {
                            TextToken successor = sibling.Subject.Last.Successors[k];
                            if (Math.Abs(left - successor.Data.ColumnBox.Left) > Math.Min(width, successor.Data.Attributes.EmWidth) * precision)
                                break;
                        }
                        if (k >= sibling.Subject.Last.Successors.Count)
                        {
                            TextRun3 target = sibling.Subject.Last.Successors[0].Block;
                            for (int i = 0; i < sibling.Subject.Count; i++)
                            {
                                TextToken token = sibling.Subject[i];
                                token.Block = target;
                                token.Style |= CellFlags.Attached;
                                token.ClearRelations();
                                // Insert(i, token) puts the moved tokens at the front of the
                                // topmost successor's run in their original order.
                                target.Insert(i, token);
                            }
                            group.Runs.RemoveAt(index);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Line-level counterpart of FindMergeTarget. It compares the Bounds of every token linked
        /// to any token in this line with the line itself, and returns the single other line found,
        /// or null when there is none or more than one.
        /// </summary>
        private static TextLine5 FindMergeCluster(ref GroupRef a)
        {
            TextLine5 result = null;
            foreach (TextRun3 run in a.Owner)
            {
                foreach (TextToken token in run)
                {
                    if (token.Predecessors != null)
                        foreach (TextToken predecessor in token.Predecessors)
                        {
                            TextLine5 candidate = predecessor.Bounds;
                            if (candidate != a.Owner)
                            {
                                if (result == null)
                                    result = candidate;
                                else if (result != candidate)
                                    return null;
                            }
                        }
                    if (token.Successors != null)
                        foreach (TextToken successor in token.Successors)
                        {
                            TextLine5 candidate = successor.Bounds;
                            if (candidate != a.Owner)
                            {
                                if (result == null)
                                    result = candidate;
                                else if (result != candidate)
                                    return null;
                            }
                        }
                }
            }

            return result;
        }

        /// <summary>
        /// Sorts a line's runs by layout Y, then groups them into bands whose vertical spans
        /// overlap, with each band's span growing as runs join. Example: spans [0,10], [5,15] and
        /// [20,30] form two bands, {A,B} and {C}. Each band of two or more runs is sorted
        /// column-first, and if no neighbouring pair overlaps horizontally, the band is fused into
        /// its first run.
        /// </summary>
        private void SortClusterRuns(TextLine5 a, LayoutContext b)
        {
            a.Sort(b.CompareByY);
            for (int index = 0; index < a.Count;)
            {
                RectangleF bounds = a[index].GetLayoutBounds();
                float top = bounds.Top;
                float bottom = bounds.Bottom;
                int start = index;
                index++;
                for (; index < a.Count; index++)
                {
                    RectangleF next = a[index].GetLayoutBounds();
                    // Strict comparisons, so spans that only touch start a new band.
                    if (!(top < next.Bottom && next.Top < bottom))
                        break;
                    top = Math.Min(top, next.Top);
                    bottom = Math.Max(bottom, next.Bottom);
                }
                if (index - start > 1)
                {
                    a.Sort(start, index - start, b.LineComparer);
                    int k = start;
                    for (; k < index - 1; k++)
                    {
                        RectangleF current = a[k].GetLayoutBounds();
                        RectangleF following = a[k + 1].GetLayoutBounds();
                        // Any horizontal overlap between neighbours means the runs are stacked,
                        // and the band is left unmerged.
                        if (current.Left < following.Right && following.Left < current.Right)
                            break;
                    }
                    if (k >= index - 1)
                    {
                        TextRun3 target = a[start];
                        int count = index - start - 1;
                        k = 0;
                        for (; k < count; k++)
                        {
                            // Always takes start + 1, because each RemoveAt shifts the next run of
                            // the band into that slot; the tokens join the target in column-first
                            // order.
                            TextRun3 run = a[start + 1];
                            foreach (TextToken token in run)
                            {
                                token.Block = target;
                                target.Add(token);
                            }
                            a.RemoveAt(start + 1);
                        }
                        // Scanning resumes right after the fused run, at the start of the next
                        // band.
                        index = start + 1;
                    }
                }
            }
        }

        /// <summary>
        /// A run paired with its outer bounds. Empty, with a null Item, stands for a position
        /// outside the line, which each alignment test handles explicitly.
        /// </summary>
        private struct NeighborCell
        {
            public static readonly NeighborCell Empty;
            public TextRun3 Item;
            public RectangleF Bounds;
            public NeighborCell(TextRun3 a)
            {
                this.Item = a;
                this.Bounds = a.GetOuterBounds();
            }
        }

        private struct ToleranceBox
        {
            public float Value;
        }

        /// <summary>
        /// Returns the run at an offset from the current index, or Empty when that falls outside
        /// the line.
        /// </summary>
        private static NeighborCell GetNeighbor(int a, ref LineRef b, ref IndexRef c)
        {
            int index = c.Index + a;
            if (index < 0 || index >= b.Line.Count)
                return NeighborCell.Empty;
            return new NeighborCell(b.Line[index]);
        }

        /// <summary>
        /// True when right edges differ by less than the tolerance times the smaller height, or
        /// when either side is missing. Example: tolerance 0.2 and heights 10 and 12 allow a
        /// difference below 2.
        /// </summary>
        private static bool IsRightAligned(ref NeighborCell a, ref NeighborCell b, ref ToleranceBox c)
        {
            if (a.Item == null || b.Item == null)
                return true;
            float height = Math.Min(a.Bounds.Height, b.Bounds.Height);
            return Math.Abs(a.Bounds.Right - b.Bounds.Right) < c.Value * height;
        }
        /// <summary>
        /// True when b's right edge lies beyond a's by more than the tolerance times the smaller
        /// height; a missing a gives false and a missing b gives true.
        /// </summary>
        private static bool ExtendsRight(ref NeighborCell a, ref NeighborCell b, ref ToleranceBox c)
        {
            if (a.Item == null)
                return false;
            if (b.Item == null)
                return true;
            float height = Math.Min(a.Bounds.Height, b.Bounds.Height);
            return b.Bounds.Right - a.Bounds.Right > c.Value * height;
        }
        /// <summary>
        /// Left-edge counterpart of IsRightAligned; a missing side also counts as aligned.
        /// </summary>
        private static bool IsLeftAligned(ref NeighborCell a, ref NeighborCell b, ref ToleranceBox c)
        {
            if (a.Item == null || b.Item == null)
                return true;
            float height = Math.Min(a.Bounds.Height, b.Bounds.Height);
            return Math.Abs(a.Bounds.Left - b.Bounds.Left) < c.Value * height;
        }
        /// <summary>
        /// True when a starts further right than b by more than the tolerance times the smaller
        /// height; a missing a gives false and a missing b gives true.
        /// </summary>
        private static bool IsIndented(ref NeighborCell a, ref NeighborCell b, ref ToleranceBox c)
        {
            if (a.Item == null)
                return false;
            if (b.Item == null)
                return true;
            float height = Math.Min(a.Bounds.Height, b.Bounds.Height);
            return a.Bounds.Left - b.Bounds.Left > c.Value * height;
        }

        /// <summary>
        /// Single-field wrappers that carry the line and the current position into GetNeighbor by
        /// reference.
        /// </summary>
        private struct LineRef
        {
            public TextLine5 Line;
        }
        private struct IndexRef
        {
            public int Index;
        }

        /// <summary>
        /// Groups each direction group's runs into lines in three phases. Unplaced runs are first
        /// gathered greedily around a seed run. Lines that share token links with exactly one other
        /// line are then merged. Finally each line's runs are ordered by SortClusterRuns.
        /// </summary>
        private void CreateClusters(LayoutContext context)
        {
            float precision = context.Options.CoefPrecision;
            float clustering = context.Options.CoefClustering;
            foreach (var group in Groups)
            {
                // Line-then-X order makes each seed the topmost-leftmost run not yet placed.
                group.Runs.Sort(context.CompareByLineThenX);
                var runs = group.Runs;
                int index = 0;
                for (; index < runs.Count;)
                {
                    while (index < runs.Count && runs[index].ParentLine != null)
                        index++;
                    if (index >= runs.Count)
                        break;
                    TextRun3 run = runs[index];
                    var cluster = new TextLine5()
                    {
                        Block = group
                    };
                    group.Lines.Add(cluster);
                    cluster.Add(run);
                    run.ParentLine = cluster;
                    // Only runs whose StartIndex equals the seed line's FirstIndex can join this
                    // line.
                    int firstIndex = cluster.FirstIndex;
                    RectangleF bounds = run.GetOuterBounds();
                    float height = run.ComputeAverageHeight(precision);
                    int next = index + 1;
                    for (; next < runs.Count;)
                    {
                        while (next < runs.Count && runs[next].ParentLine != null)
                            next++;
                        if (next >= runs.Count)
                            break;
                        TextRun3 candidate = runs[next];
                        if (candidate.StartIndex != firstIndex)
                        {
                            next++;
                            continue;
                        }
                        float candidateHeight = candidate.ComputeAverageHeight(precision);
                        // Average heights must match within precision. Example: precision 0.2 and
                        // heights 10 and 11 give a limit of 2, and the difference of 1 passes.
                        if (Math.Abs(height - candidateHeight) > precision * Math.Min(height, candidateHeight))
                        {
                            next++;
                            continue;
                        }
                        RectangleF candidateBounds = candidate.GetOuterBounds();
                        int k = 0;
                        for (; k < cluster.Count; k++)
                        {
                            TextRun3 member = cluster[k];
                            RectangleF memberBounds = member.GetOuterBounds();
                            if (candidateBounds.Left < memberBounds.Right && memberBounds.Left < candidateBounds.Right)
                            {
                                float distance;
                                // Vertical gap to a horizontally overlapping member; a negative
                                // value means the boxes overlap, and that always passes. Example:
                                // clustering 1.0 and heights 10 and 12 need a gap below 10.
                                if (candidateBounds.Top > memberBounds.Top)
                                    distance = candidateBounds.Top - memberBounds.Bottom;
                                else
                                    distance = memberBounds.Top - candidateBounds.Bottom;
                                if (distance < Math.Min(candidateBounds.Height, memberBounds.Height) * clustering)
                                    break;
                            }
                        }
                        if (k < cluster.Count)
                        {
                            candidate.ParentLine = cluster;
                            cluster.Add(candidate);
                            // After an addition the scan restarts just after the seed, since the
                            // new member may bring earlier rejected runs within reach.
                            next = index + 1;
                            continue;
                        }
                        next++;
                    }
                }
                // Second phase: absorbs lines into the one other line their remaining token links
                // reach, restarting from the first line after each merge because indices shift.
                index = 0;
                while (index < group.Lines.Count)
                {
                    var owner = new GroupRef()
                    {
                        Owner = group.Lines[index]
                    };
                    TextLine5 target = FindMergeCluster(ref owner);
                    if (target != null)
                    {
                        owner.Owner.ResolveCells();
                        foreach (TextRun3 member in owner.Owner)
                        {
                            member.ParentLine = target;
                            target.Add(member);
                        }
                        group.Lines.RemoveAt(index);
                        index = 0;
                    }
                    else
                        index++;
                }
                // Ordering runs comes last, after all merges, so added members are placed too.
                foreach (TextLine5 line in group.Lines)
                    SortClusterRuns(line, context);
            }
        }

        /// <summary>
        /// Moves the runs from index b to the end into a new line that has the same Block; a keeps
        /// runs [0, b), and b &gt;= Count yields an empty line.
        /// </summary>
        private static TextLine5 SplitCluster(TextLine5 a, int b)
        {
            TextLine5 result = new TextLine5()
            {
                Block = a.Block
            };
            while (b < a.Count)
            {
                TextRun3 run = a[b];
                run.ParentLine = result;
                result.Add(run);
                a.RemoveAt(b);
            }
            return result;
        }

        /// <summary>
        /// Splits lines of three or more runs at the first gap between runs that stands out from
        /// the rest. The average excludes the smallest and largest gap. A split needs a positive
        /// gap above that average that differs from it by more than CoefInterlineChange times the
        /// smaller neighbour height. Example: gaps 2, 2, 2, 12 with heights 10 and coefficient 0.5
        /// give an average of 2, and 12 - 2 = 10 &gt; 5, so the split falls before the fifth run.
        /// </summary>
        private void SplitOnInterlineChange(LayoutContext context)
        {
            float interlineChange = context.Options.CoefInterlineChange;
            var gaps = new List<float>();
            foreach (var group in Groups)
            {
                for (int index = 0; index < group.Lines.Count;)
                {
                    TextLine5 cluster = group.Lines[index];
                    if (cluster.Count < 3)
                    {
                        index++;
                        continue;
                    }
                    gaps.Clear();
                    float minGap = float.MaxValue;
                    int minIndex = -1;
                    float maxGap = float.MinValue;
                    int maxIndex = -1;
                    for (int i = 0; i < cluster.Count - 1; i++)
                    {
                        RectangleF current = cluster[i].GetOuterBounds();
                        RectangleF next = cluster[i + 1].GetOuterBounds();
                        float gap = next.Top - current.Bottom;
                        gaps.Add(gap);
                        // Strict comparisons keep the first occurrence of the minimum and of the
                        // maximum.
                        if (minGap > gap)
                        {
                            minGap = gap;
                            minIndex = i;
                        }
                        if (maxGap < gap)
                        {
                            maxGap = gap;
                            maxIndex = i;
                        }
                    }
                    float sum = 0;
                    for (int i = 0; i < gaps.Count; i++)
                        if (i != minIndex && i != maxIndex)
                            sum += gaps[i];
                    float average = sum / (gaps.Count - 2);
                    int splitAt = -1;
                    for (int i = 0; i < gaps.Count; i++)
                    {
                        // The threshold is scaled by the smaller of the two runs on either side of
                        // this gap.
                        float height = Math.Min(cluster[i].GetOuterBounds().Height, cluster[i + 1].GetOuterBounds().Height);
                        if (gaps[i] > 0 && gaps[i] > average && Math.Abs(average - gaps[i]) > height * interlineChange)
                        {
                            splitAt = i + 1;
                            break;
                        }
                    }
                    if (splitAt >= 0)
                    {
                        TextLine5 tail = SplitCluster(cluster, splitAt);
                        group.Lines.Insert(index + 1, tail);
                    }
                    // The tail is inserted at index + 1 and visited next, so it can be split
                    // again.
                    index++;
                }
            }
        }

        /// <summary>
        /// Adds every group's lines, plus the images not flagged as intersecting text, to Items,
        /// then sorts by GetMinOffset. Ties are broken by top edge, and tops that are nearly equal
        /// are ordered by left edge. Items is appended to and not cleared.
        /// </summary>
        private void BuildReadingOrder(LayoutContext context)
        {
            foreach (Paragraph2 group in Groups)
            {
                Items.AddRange(group.Lines);
                if (group.Source.Images != null)
                    foreach (ImageSegment image in group.Source.Images)
                    {
                        if ((image.Flags & Pdf.Recognition.Core.ImageFlags.IntersectsWithText) == 0)
                            Items.Add(new SnapshotBox(image));
                    }
            }
            Items.Sort((a, b) =>
            {
                int order = Math.Sign(a.GetMinOffset() - b.GetMinOffset());
                if (order != 0)
                    return order;
                RectangleF first = a.GetQuadrilateral().ToRect();
                RectangleF second = b.GetQuadrilateral().ToRect();
                float dy = first.Top - second.Top;
                if (FloatCompare.NearlyEqual(dy, 0))
                    return Math.Sign(first.Left - second.Left);
                return Math.Sign(dy);
            });
        }

        /// <summary>
        /// Splits lines of three or more runs where the edge pattern changes, testing every
        /// position from 1 to Count-2 against its neighbours. At most one split is made per visit,
        /// and the tail, inserted next in Items, is examined in turn.
        /// </summary>
        private void SplitOnAlignmentChange(LayoutContext context)
        {
            var tolerance = new ToleranceBox()
            {
                Value = context.Options.CoefPrecision
            };
            for (int index = 0; index < Items.Count;)
            {
                var line = new LineRef()
                {
                    Line = Items[index] as TextLine5
                };
                if (line.Line == null || line.Line.Count < 3)
                {
                    index++;
                    continue;
                }
                int splitAt = -1;
                var current = new IndexRef()
                {
                    Index = 1
                };
                while (current.Index < line.Line.Count - 1)
                {
                    NeighborCell prev3 = GetNeighbor(-3, ref line, ref current);
                    NeighborCell prev2 = GetNeighbor(-2, ref line, ref current);
                    NeighborCell prev1 = GetNeighbor(-1, ref line, ref current);
                    NeighborCell cell = GetNeighbor(0, ref line, ref current);
                    NeighborCell next1 = GetNeighbor(1, ref line, ref current);
                    NeighborCell next2 = GetNeighbor(2, ref line, ref current);
                    // Right-edge pattern: prev3 and prev2 end together, prev1 ends elsewhere and
                    // next1 reaches further right, while cell and next1 end together; cell starts
                    // the tail. This can't fire at index 1, because prev2 is missing there and
                    // counts as aligned.
                    if (!IsRightAligned(ref prev2, ref prev1, ref tolerance) && !IsRightAligned(ref prev1, ref next1, ref tolerance) && ExtendsRight(ref prev1, ref next1, ref tolerance) && IsRightAligned(ref prev3, ref prev2, ref tolerance) && IsRightAligned(ref cell, ref next1, ref tolerance))
                    {
                        splitAt = current.Index;
                        break;
                    }
                    // Left-edge pattern: cell starts further right than next1 and at a different
                    // left edge from prev1, while prev2 with prev1 and next1 with next2 share left
                    // edges. At index 1 the missing prev2 counts as aligned.
                    if (!IsLeftAligned(ref prev1, ref cell, ref tolerance) && !IsLeftAligned(ref cell, ref next1, ref tolerance) && IsIndented(ref cell, ref next1, ref tolerance) && IsLeftAligned(ref prev2, ref prev1, ref tolerance) && IsLeftAligned(ref next1, ref next2, ref tolerance))
                    {
                        splitAt = current.Index;
                        break;
                    }
                    current.Index++;
                }
                if (splitAt != -1)
                {
                    TextLine5 tail = SplitCluster(line.Line, splitAt);
                    Items.Insert(index + 1, tail);
                }
                index++;
            }
        }

        /// <summary>
        /// State shared across the AppendLines calls for one run: the chunks emitted so far and the
        /// spacing coefficient.
        /// </summary>
        private struct RunBuild
        {
            public List<CharClassifier.TextChunk> Fragments;
            public float Spacing;
        }

        /// <summary>
        /// Current paragraph and current attribute segment. Segment is reset per paragraph only, so
        /// neighbouring runs of a paragraph with similar attributes share one segment.
        /// </summary>
        private struct BuildState
        {
            public TextRun2 Segment;
            public TextParagraph2 Line;
        }

        /// <summary>
        /// Per-run state: Position numbers the chunks within the run, Source is the run and Token
        /// is the TextLine2 being filled.
        /// </summary>
        private struct ChunkState
        {
            public int Position;
            public TextRun3 Source;
            public TextLine2 Token;
        }

        /// <summary>
        /// Creates a character with advance c and length of b, wraps it in a chunk indexed by the
        /// run's running Position, and records it both in the fragment and in the chunk list.
        /// </summary>
        private static CharClassifier.TextChunk AddFragment(TextRunFragment a, string b, float c, Glyph d, ref RunBuild e, ref ChunkState f)
        {
            var ch = new TextChar();
            ch.Advance = c;
            ch.Length = b.Length;
            var chunk = new CharClassifier.TextChunk();
            chunk.Char = ch;
            chunk.Text = b;
            chunk.Index = f.Position;
            f.Position++;
            a.Add(ch);
            e.Fragments.Add(chunk);
            return chunk;
        }

        /// <summary>
        /// Emits tokens [a, a + b) of the run. First it takes the common top and bottom of their
        /// padded boxes, so every fragment started here shares one vertical extent. Between tokens
        /// it inserts a space chunk when the gap exceeds Spacing times the larger em width, for
        /// example above 3 with spacing 0.3 and em widths 10 and 8. It also inserts one for a
        /// synthetic token followed by a spaced one with the same Id; otherwise the gap is added to
        /// the last character's advance.
        /// </summary>
        private static void AppendLines(int a, int b, ref RunBuild c, ref BuildState d, ref ChunkState e)
        {
            float top = float.MaxValue;
            float bottom = float.MinValue;
            for (int i = 0; i < b; i++)
            {
                RectangleF box = e.Source[i + a].Data.GetPaddedBox();
                top = Math.Min(top, box.Top);
                bottom = Math.Max(bottom, box.Bottom);
            }

            TextRunFragment fragment = null;
            for (int i = 0; i < b; i++)
            {
                TextLine4 line = e.Source[i + a].Data;
                // A fragment already present on this line means some earlier token was emitted,
                // and the code reads it at index i + a - 1.
                if (e.Token.Count > 0)
                {
                    fragment = e.Token[e.Token.Count - 1];

                    TextLine4 previous = e.Source[i + a - 1].Data;
                    float gap = line.ColumnBox.X - previous.ColumnBox.Right;
                    if (gap > c.Spacing * Math.Max(previous.Attributes.EmWidth, line.Attributes.EmWidth))
                        AddFragment(fragment, " ", gap, null, ref c, ref e);
                    else if (previous.Id == line.Id && previous.IsSynthetic && line.IsSpaced)
                        AddFragment(fragment, " ", gap, null, ref c, ref e);
                    else
                        fragment[fragment.Count - 1].Advance += gap;
                    // The fragment grows by the gap whether or not a space was inserted.
                    fragment.Bounds.Width += gap;
                }
                // A new fragment starts at the first token and whenever attributes differ from the
                // current segment beyond the 0.000666 tolerance; a new segment is created only
                // when there is none yet or it differs too.
                if (fragment == null || !d.Segment.RunAttrs.IsSimilar(line.Attributes, 0.000666f))
                {
                    if (d.Segment == null || !d.Segment.RunAttrs.IsSimilar(line.Attributes, 0.000666f))
                    {
                        d.Segment = new TextRun2();
                        d.Line.RunList.Add(d.Segment);
                        d.Segment.OwnerParagraph = d.Line;
                        d.Segment.RunAttrs = line.Attributes;
                    }
                    fragment = new TextRunFragment();
                    e.Token.Add(fragment);
                    d.Segment.Add(fragment);
                    fragment.OwnerLine = e.Token;
                    fragment.OwnerRun = d.Segment;
                    fragment.Top = line.Top;
                    fragment.Bounds = line.GetPaddedBox();
                    // The shared top and bottom replace the token's own vertical extent.
                    fragment.Bounds.Y = top;
                    fragment.Bounds.Height = bottom - top;
                    fragment.Matrix = line.Transform;
                    for (int k = 0; k < line.Count; k++)
                    {
                        Glyph glyph = line[k];
                        AddFragment(fragment, CharClassifier.GetCharText(glyph), glyph.Spacing, glyph, ref c, ref e);
                    }
                    // The new fragment's Bounds already covers this token's padded box, so the
                    // width-growing loop below is skipped.
                    continue;
                }
                for (int k = 0; k < line.Count; k++)
                {
                    Glyph glyph = line[k];
                    fragment.Bounds.Width += glyph.Spacing;
                    AddFragment(fragment, CharClassifier.GetCharText(glyph), glyph.Spacing, glyph, ref c, ref e);
                }
            }
        }

        /// <summary>
        /// Produces one TextParagraph2 per line in Items and one TextLine2 per run, appending their
        /// text to a single string. Paragraphs are separated by CRLF and runs by a space, and every
        /// TextChar gets its offset in the final text.
        /// </summary>
        private PageTextMap BuildTextMap(Page a, LayoutContext b)
        {
            var build = new RunBuild();
            build.Spacing = b.Options.CoefSpacing;
            var map = new PageTextMap(a);
            var rotations = new Dictionary<float, TextRotation2>();
            var text = new StringBuilder();
            build.Fragments = new List<CharClassifier.TextChunk>();
            for (int i = 0; i < Items.Count; i++)
            {
                var state = new BuildState();
                if (!(Items[i] is TextLine5 cluster))
                    continue;
                if (text.Length > 0)
                    text.Append("\r\n");
                state.Line = new TextParagraph2();
                map.paragraphs.Add(state.Line);
                state.Line.PageText = map;
                state.Line.StartIndex = text.Length;
                // Paragraphs with the same source angle share one TextRotation2 instance.
                if (!rotations.TryGetValue(cluster.Block.Source.Angle, out TextRotation2 rotation))
                {
                    rotation = new TextRotation2(cluster.Block.Source.Angle);
                    rotations.Add(cluster.Block.Source.Angle, rotation);
                }
                state.Line.Transform = rotation;
                // Resetting the segment keeps attribute runs from spanning two paragraphs.
                state.Segment = null;
                for (int j = 0; j < cluster.Count; j++)
                {
                    var chunk = new ChunkState();
                    chunk.Source = cluster[j];
                    if (j > 0)
                        text.Append(" ");
                    chunk.Token = new TextLine2();
                    chunk.Token.Paragraph = state.Line;
                    chunk.Token.TextStart = text.Length;
                    build.Fragments.Clear();
                    chunk.Position = 0;
                    int attached = 0;
                    // Counts the leading tokens flagged Attached. Emitting them in a separate call
                    // gives them their own vertical extent, so it is not merged with the rest of
                    // the run.
                    for (; attached < chunk.Source.Count && (chunk.Source[attached].Style & CellFlags.Attached) != 0; attached++) ;
                    if (attached > 0)
                        AppendLines(0, attached, ref build, ref state, ref chunk);
                    AppendLines(attached, chunk.Source.Count - attached, ref build, ref state, ref chunk);
                    // The chunks are reordered before offsets are assigned, so each offset
                    // reflects the final text order.
                    CharClassifier.Reorder(build.Fragments);
                    foreach (var fragment in build.Fragments)
                    {
                        fragment.Char.Offset = text.Length;
                        text.Append(fragment.Text);
                    }
                    chunk.Token.TextLength = text.Length - chunk.Token.TextStart;
                    map.Add(chunk.Token);
                    state.Line.Add(chunk.Token);
                }
                state.Line.Length = text.Length - state.Line.StartIndex;
                state.Line.ComputeBounds();
            }
            map.text = text.ToString();
            return map;
        }
        /// <summary>
        /// Runs the pipeline on the page's direction groups, calling the optional progress handler
        /// after each stage with that stage's identifier, and returns the text map.
        /// </summary>
        public PageTextMap Recognize(Page a, TextLayoutAnalyzer b, AdvancedRecognitionOptions c, ProgressHandler d)
        {
            var context = new LayoutContext(c);
            foreach (var source in b.TextDirectionGroups) Groups.Add(new Paragraph2(source));
            this.BuildTokenRelations(context);
            d?.Invoke(this, ProcessingStage2.TokenRelations);
            this.CreateLines(context);
            d?.Invoke(this, ProcessingStage2.LinesCreated);
            this.MergeLines();
            d?.Invoke(this, ProcessingStage2.LinesMerged);
            this.ProcessDropCaps(context);
            d?.Invoke(this, ProcessingStage2.DropCapProcessed);
            this.CreateClusters(context);
            d?.Invoke(this, ProcessingStage2.ClustersCreated);
            this.SplitOnInterlineChange(context);
            d?.Invoke(this, ProcessingStage2.InterlineChange);
            this.BuildReadingOrder(context);
            d?.Invoke(this, ProcessingStage2.PageReadingOrder);
            this.SplitOnAlignmentChange(context);
            d?.Invoke(this, ProcessingStage2.ParagraphsCreated);
            return this.BuildTextMap(a, context);
        }
        /// <summary>
        /// Single-field wrappers that pass a run or line by reference into FindMergeTarget,
        /// HasRelations and FindMergeCluster.
        /// </summary>
        private struct ParentRef
        {
            public TextRun3 Target;
        }
        private struct SiblingRef
        {
            public TextRun3 Subject;
        }
        private struct GroupRef
        {
            public TextLine5 Owner;
        }
    }
}
