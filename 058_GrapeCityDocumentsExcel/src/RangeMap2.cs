/*
 * Maps a two-dimensional cell area to value sequences. Bands are column ranges kept in Start
 * order, and each band holds sorted row spans (Regions) that carry an ItemSequence of values.
 * Sweep-merge routines walk two maps band by band and, inside overlapping bands, span by span:
 * UnionWith adds values through CombineSegments, IntersectWith and ApplyAccumulator keep only the
 * cells both sides cover, and Overlay removes another map's values through Intersect. New output
 * bands are folded into an adjacent predecessor that has an equal span list. InsertGap and
 * CollapseGap move bands when columns open or close, ShiftFrom and RemoveGap move row spans inside
 * every band, and Bounds caches the enclosing rectangle until a rebuild clears it.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The sweeps below read bands and spans in list order and compare each one only with the
    /// latest output item. They therefore rely on both the band list and each span list being
    /// sorted by Start and not overlapping.
    /// </summary>
    internal class RangeMap2<T0> : IEquatable<RangeMap2<T0>> where T0 : IComparable<T0>, IEquatable<T0>
    {
        /// <summary>
        /// Column ranges in ascending order. Null and an empty list both count as empty. UnionWith,
        /// IntersectWith, ApplyAccumulator and Overlay replace the whole list with a newly built
        /// one.
        /// </summary>
        public List<TextRegion<T0>> Bands;

        /// <summary>
        /// Cache flag for bounds. UnionWith, IntersectWith, ApplyAccumulator and Overlay clear it
        /// when they rebuild Bands.
        /// </summary>
        bool boundsValid;
        CellRange4 bounds;

        public bool IsEmpty => Bands == null || Bands.Count == 0;

        //纵横交叉范围
        public CellRange4 Bounds
        {
            get
            {
                // The column edges come from the first band's Start and the last band's End. The
                // row edges are the smallest first-span Start and the largest last-span End over
                // all bands, so Regions[0] of every band is read. For example, bands [0,3) with
                // span [2,5) and [3,6) with spans [1,4),[7,9) give Row 1, Column 0, RowCount 8,
                // ColumnCount 6. An empty map gives a default CellRange4.
                if (!boundsValid)
                {
                    boundsValid = true;
                    if (IsEmpty)
                    {
                        bounds = new CellRange4();
                    }
                    else
                    {
                        int left = Bands[0].Start, right = Bands[Bands.Count - 1].End;
                        int top = Bands[0].Regions[0].Start, bottom = Bands[0].Regions[Bands[0].Regions.Count - 1].End;
                        for (int i = 1; i < Bands.Count; i++)
                        {
                            if (top > Bands[i].Regions[0].Start)
                            {
                                top = Bands[i].Regions[0].Start;
                            }

                            int biasBottom = Bands[i].Regions[Bands[i].Regions.Count - 1].End;
                            if (bottom < biasBottom)
                            {
                                bottom = biasBottom;
                            }
                        }

                        bounds = new CellRange4() { Row = top, Column = left, RowCount = bottom - top, ColumnCount = right - left };
                    }
                }

                return bounds;
            }
        }

        public void Clear()
        {
            // Keeps the list instance; a null Bands stays null.
            Bands?.Clear();
        }

        public void TrimBands()
        {
            // Only releases spare capacity in each band's span list and in Bands. The contents
            // stay the same.
            if (Bands != null)
            {
                foreach (var i in Bands)
                {
                    i.Regions.TrimExcess();
                }

                Bands.TrimExcess();
            }
        }

        public IDictionary<ItemSequence<T0>, IntervalList> GetValueMap()
        {
            // Groups cells by their value sequence. Each band/span pair becomes one rectangle,
            // with rows from the span and columns from the band, and is added to the IntervalList
            // for that sequence. Equal sequences in different bands share one dictionary entry
            // through ItemSequence equality. The key is cloned on first insert so the dictionary
            // does not hold the span's own sequence object. A null Bands returns an empty
            // dictionary.
            var sl = new Dictionary<ItemSequence<T0>, IntervalList>();
            if (Bands == null)
            {
                return sl;
            }

            for (int i = 0; i < Bands.Count; i++)
            {
                TextRegion<T0> item = Bands[i];
                for (int j = 0; j < item.Regions.Count; j++)
                {
                    SpanWithItems<T0> orItem = item.Regions[j];
                    CellRange4 rng = new CellRange4(orItem.Start, item.Start, orItem.Length, item.Length);
                    IntervalList ranges = null;
                    if (!sl.TryGetValue(orItem.Items, out ranges))
                    {
                        ranges = new IntervalList();
                        sl.Add(orItem.Items.Clone(), ranges);
                    }

                    ranges.AddRegion(rng);
                }
            }

            return sl;
        }

        /// <summary>
        /// 以当前区域为基础，将和<paramref name="a"/>指定的单维度范围重合的部分合并，如果是空范围则直接克隆指定的范围的数据
        /// </summary>
        /// <param name="a"></param>
        public void UnionWith(RangeMap2<T0> a)//and
        {
            // Cells covered by either map are kept. Where both maps cover a cell, CombineSegments
            // combines the value sequences. An empty a changes nothing, and an empty map here
            // becomes a band-by-band clone of a.
            if (a.IsEmpty)
            {
                return;
            }

            boundsValid = false;

            if (IsEmpty)
            {
                Bands = new List<TextRegion<T0>>();
                foreach (var i in a.Bands)
                {
                    Bands.Add(i.Clone());
                }

                return;
            }

            // Merge sweep. Bands from both maps are taken in Start order, with this map winning
            // ties, and each is compared with last, the latest output band. Bands taken from a are
            // placed into the output and reshaped in place rather than cloned, so a's band objects
            // can end up shared with this map and changed by it. The initial last is only a
            // placeholder; it is read only once nClip has an entry.
            var nClip = new List<TextRegion<T0>>();
            int ci1 = 0, ci2 = 0;
            TextRegion<T0> last = new TextRegion<T0>();

            while (ci1 < Bands.Count || ci2 < a.Bands.Count)
            {
                TextRegion<T0> n;
                // isSour records whether n came from this map. That decides the argument order of
                // CombineSegments and so the order of the combined values.
                bool isSour = true;

                if (ci1 < Bands.Count)
                {
                    if (ci2 < a.Bands.Count)
                    {
                        TextRegion<T0> c1 = Bands[ci1], c2 = a.Bands[ci2];
                        if (c1.Start <= c2.Start)
                        {
                            n = c1;
                            ci1++;
                        }
                        else
                        {
                            n = c2;
                            ci2++;
                            isSour = false;
                        }
                    }
                    else
                    {
                        n = Bands[ci1];
                        ci1++;
                    }
                }
                else
                {
                    n = a.Bands[ci2];
                    ci2++;
                    isSour = false;
                }

                // n starts at or after the end of the last output band, so there is no overlap and
                // n is appended as it is. Bands that merely touch are not folded here, even when
                // their spans are equal.
                if (nClip.Count == 0 || n.Start > last.End)
                {
                    nClip.Add(n);
                    last = n;
                }
                else if (n.Start == last.End)
                {
                    nClip.Add(n);
                    last = n;
                }
                else
                {
                    // The bands overlap. c3 is the combined span list for the shared columns.
                    List<SpanWithItems<T0>> c3;
                    if (isSour)
                    {
                        c3 = CombineSegments(n.Regions, last.Regions);
                    }
                    else
                    {
                        c3 = CombineSegments(last.Regions, n.Regions);
                    }

                    // n adds no new values to last's spans. Only n's columns past last.End, if
                    // any, are kept, and they are moved to start at last.End.
                    if (SegmentsEqual(c3, last.Regions))
                    {
                        if (n.End > last.End)
                        {
                            n.SetRange(last.End, n.End);
                            nClip.Add(n);
                            last = n;
                        }
                    }
                    else if (n.Start == last.Start)
                    {
                        if (n.End < last.End)
                        {
                            // Same start, and n is narrower. The shared columns [n.Start, n.End)
                            // take c3, and last shrinks to the remaining columns. If the band
                            // before last touches it and already holds c3, that band is widened
                            // instead of inserting n. For example, last [0,10) with spans R and n
                            // [0,4) give [0,4) with c3, then [4,10) with R.
                            if (nClip.Count > 1 && nClip[nClip.Count - 2].End == nClip[nClip.Count - 1].Start && SegmentsEqual(nClip[nClip.Count - 2].Regions, c3))
                            {
                                nClip[nClip.Count - 2].Length += n.Length;
                                last.SetRange(n.End, last.End);
                            }
                            else
                            {
                                n.Regions = c3;
                                nClip.Insert(nClip.Count - 1, n);
                                last.SetRange(n.End, last.End);
                            }
                        }
                        else if (n.End == last.End)
                        {
                            // Same start and end. Normally last simply takes c3. If the touching
                            // band before it already holds c3, that band absorbs the width and
                            // last is removed.
                            if (nClip.Count > 1 && nClip[nClip.Count - 2].End == nClip[nClip.Count - 1].Start && SegmentsEqual(nClip[nClip.Count - 2].Regions, c3))
                            {
                                nClip[nClip.Count - 2].Length += n.Length;
                                last = nClip[nClip.Count - 2];
                                nClip.RemoveAt(nClip.Count - 1);
                            }
                            else
                            {
                                last.Regions = c3;
                            }
                        }
                        else
                        {
                            // n extends past last. Last's whole width takes c3, and n's extra
                            // columns [last.End, n.End) follow with n's own spans. When the
                            // touching predecessor already holds c3, it absorbs last's width and
                            // the last object is reused for that remainder.
                            if (nClip.Count > 1 && nClip[nClip.Count - 2].End == nClip[nClip.Count - 1].Start && SegmentsEqual(nClip[nClip.Count - 2].Regions, c3))
                            {
                                nClip[nClip.Count - 2].Length += last.Length;
                                last.SetRange(last.End, n.End);
                                last.Regions = n.Regions;
                            }
                            else
                            {
                                last.Regions = c3;
                                n.SetRange(last.End, n.End);
                                nClip.Add(n);
                                last = n;
                            }
                        }
                    }
                    else if (n.End < last.End)
                    {
                        // n starts inside last and ends before it, so last is split in three:
                        // [last.Start, n.Start) with its own spans, n's columns with c3, and a new
                        // band over [n.End, old end) with a new list of last's spans. For example,
                        // last [0,10) with R and n [4,6) give [0,4) R, [4,6) c3, [6,10) R.
                        var ld = last.End;
                        last.Length = n.Start - last.Start;
                        n.Regions = c3;
                        nClip.Add(n);
                        last = new TextRegion<T0>() { Regions = new List<SpanWithItems<T0>>(last.Regions) };
                        last.SetRange(n.End, ld);
                        nClip.Add(last);
                    }
                    else if (n.End == last.End)
                    {
                        // n ends where last ends. Last is cut back to n.Start, and n carries c3 to
                        // the common end.
                        last.Length = n.Start - last.Start;
                        n.Regions = c3;
                        nClip.Add(n);
                        last = n;
                    }
                    else
                    {
                        // n runs past last. Last is cut at n.Start, a new band covers the overlap
                        // [n.Start, old end) with c3, and n keeps its own spans from the old end
                        // on.
                        var ld = last.End;
                        last.Length = n.Start - last.Start;
                        nClip.Add(new TextRegion<T0>() { Start = n.Start, Length = ld - n.Start, Regions = c3 });
                        n.SetRange(ld, n.End);
                        nClip.Add(n);
                        last = n;
                    }
                }
            }

            Bands = nClip;
        }

        /// <summary>
        /// 以当前区域为基础，将和<paramref name="a"/>指定的单维度范围重合的部分合并，如果是空范围则直接克隆指定的范围的数据
        /// </summary>
        /// <param name="a"></param>
        public void MergeSource(RunList<T0> a)//and
        {
            // FromSources turns the run list into a map with one value per span, and UnionWith
            // merges it in, so each covered cell gains that value.
            UnionWith(FromSources(a));
        }

        /// <summary>
        /// 以当前区域为基础，将和<paramref name="a"/>指定的单维度范围重合的部分合并为<paramref name="b"/>的值，如果是空范围则直接克隆指定的范围的数据
        /// </summary>
        /// <param name="a"></param>
        public void SetValue(CellRange4 a, T0 b)//and
        {
            // Builds a map with one band and one span over a, taking columns from a.Column and
            // rows from a.Row, with the single value b. The union then adds b to the values those
            // cells already hold rather than replacing them.
            TextRegion<T0> or = new TextRegion<T0>();
            or.Start = a.Column;
            or.Length = a.ColumnCount;
            or.Regions = new List<SpanWithItems<T0>>();
            or.Regions.Add(new SpanWithItems<T0>() { Start = a.Row, Length = a.RowCount, Items = new ItemSequence<T0>(b) });
            RangeMap2<T0> zz = new RangeMap2<T0>();
            zz.Bands = new List<TextRegion<T0>>();
            zz.Bands.Add(or);
            UnionWith(zz);
        }
        /// <summary>
        /// Merges two row-span lists sorted by Start; rows covered by both carry the values of
        /// both, and a wins ties in the sweep. Only clones of input spans are stored and changed,
        /// so neither input list nor its spans are modified. Touching spans with equal values are
        /// joined. For example, a [0,10){x} and b [5,8){y} give [0,5){x}, [5,8){x,y}, [8,10){x}.
        /// </summary>
        public static List<SpanWithItems<T0>> CombineSegments(List<SpanWithItems<T0>> a, List<SpanWithItems<T0>> b)
        {
            List<SpanWithItems<T0>> nClip = new List<SpanWithItems<T0>>();
            int ci1 = 0, ci2 = 0;
            SpanWithItems<T0> last = new SpanWithItems<T0>();

            while (ci1 < a.Count || ci2 < b.Count)
            {
                SpanWithItems<T0> n;
                bool isSour = true;
                if (ci1 < a.Count)
                {
                    if (ci2 < b.Count)
                    {
                        if (a[ci1].Start <= b[ci2].Start)
                        {
                            n = a[ci1];
                            ci1++;
                        }
                        else
                        {
                            n = b[ci2];
                            ci2++;
                            isSour = false;
                        }
                    }
                    else
                    {
                        n = a[ci1];
                        ci1++;
                    }
                }
                else
                {
                    n = b[ci2];
                    ci2++;
                    isSour = false;
                }

                // There is a gap before n, so a new output span starts as a clone of n.
                if (nClip.Count == 0 || n.Start > last.End)
                {
                    last = n.Clone();
                    nClip.Add(last);
                }
                else if (n.Start == last.End)
                {
                    if (ValueEquals(n.Items, last.Items))
                    {
                        last.End = n.End;
                    }
                    else
                    {
                        last = n.Clone();
                        nClip.Add(last);
                    }
                }
                else
                {
                    // The spans overlap. v is the combined sequence: n's values come first when n
                    // came from a, otherwise last's values come first.
                    ItemSequence<T0> v;
                    if (isSour)
                    {
                        v = n.Items.Clone();
                        v.AddAll(last.Items);
                    }
                    else
                    {
                        v = last.Items.Clone();
                        v.AddAll(n.Items);
                    }

                    // n runs past last's end. The overlap takes v, and a clone of n continues from
                    // last's old end. If n starts later than last, last is first cut back to
                    // n.Start, and a separate piece holds v.
                    if (n.End > last.End)
                    {
                        if (n.Start == last.Start)
                        {
                            last.Items = v;
                            SpanWithItems<T0> nv = n.Clone();
                            nv.Start = last.End;
                            last = nv;
                            nClip.Add(last);
                        }
                        else
                        {
                            var s1 = n.Clone();
                            s1.Start = last.End;
                            last.End = n.Start;
                            var fm = new SpanWithItems<T0>();
                            fm.SetBounds(last.End, s1.Start);
                            fm.Items = v;
                            nClip.Add(fm);
                            last = s1;
                            nClip.Add(last);
                        }

                    }
                    else
                    {
                        // n ends within last. The overlapped rows take v, and whatever part of
                        // last lies before or after n keeps last's values, so last can split into
                        // up to three pieces.
                        if (n.Start == last.Start && n.End == last.End)
                        {
                            last.Items = v;
                        }
                        else
                        {
                            if (n.Start == last.Start)
                            {
                                // Same start. Last now begins at n.End, and the v piece is
                                // inserted ahead of it to keep the list ordered.
                                last.Start = n.End;
                                var s1 = n.Clone();
                                s1.Items = v;
                                nClip.Insert(nClip.Count - 1, s1);
                            }
                            else if (n.End == last.End)
                            {
                                last.End = n.Start;
                                last = n.Clone();
                                last.Items = v;
                                nClip.Add(last);
                            }
                            else
                            {
                                var s1 = last.Clone();
                                var s2 = n.Clone();
                                last.End = n.Start;
                                s2.Items = v;
                                nClip.Add(s2);
                                s1.Start = n.End;
                                nClip.Add(s1);
                                last = s1;
                            }
                        }
                    }
                }
            }

            return nClip;
        }
        /// <summary>
        /// Each page of the run list becomes a band over the page's Start and Length. Each entry in
        /// page.Values becomes a row span with a one-item sequence built from its Tag. Order is
        /// copied as it is, so the sweeps expect the input to be sorted already.
        /// </summary>
        public static RangeMap2<T0> FromSources(RunList<T0> a)
        {
            RangeMap2<T0> b = new RangeMap2<T0>();
            b.Bands = new List<TextRegion<T0>>();
            foreach (var page in a)
            {
                TextRegion<T0> szSrc = new TextRegion<T0>();
                szSrc.Start = page.Start;
                szSrc.Length = page.Length;

                szSrc.Regions = new List<SpanWithItems<T0>>();

                foreach (var item in page.Values)
                {
                    szSrc.Regions.Add(new SpanWithItems<T0>() { Start = item.Start, Length = item.Length, Items = new ItemSequence<T0>(item.Tag) });
                }

                b.Bands.Add(szSrc);
            }

            return b;
        }
        /// <summary>
        /// Order-sensitive comparison. The lists are equal only when they have the same count and
        /// the spans at each index are equal under the span's Equals. Band folding uses this test.
        /// </summary>
        internal static bool SegmentsEqual(List<SpanWithItems<T0>> a, List<SpanWithItems<T0>> b)
        {
            if (a.Count != b.Count)
            {
                return false;
            }

            for (int i = 0; i < a.Count; i++)
            {
                if (!a[i].Equals(b[i]))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Two null sequences are equal; a null sequence and a non-null one are not.
        /// </summary>
        internal static bool ValueEquals(ItemSequence<T0> a, ItemSequence<T0> b)
        {
            if (a == null)
            {
                return b == null;
            }

            return a.Equals(b);
        }
        /// <summary>
        /// Compacts a span list in place. Spans with Length 0 or less are dropped. A span that
        /// starts exactly at the end of the previous kept span and has equal values is folded into
        /// it by adding its length. j indexes the last kept span; kept spans are copied down over
        /// freed slots, and the tail is cut off. For example, [0,2){x}, [2,2), [2,5){x}, [6,7){y}
        /// becomes [0,5){x}, [6,7){y}.
        /// </summary>
        static void Remv(List<SpanWithItems<T0>> a)
        {
            int j = -1;
            for (int i = 0; i < a.Count; i++)
            {
                if (a[i].Length > 0)
                {
                    if (j >= 0 && a[i].Start == a[j].End && a[i].Items.Equals(a[j].Items))
                    {
                        a[j].Length += a[i].Length;
                    }
                    else
                    {
                        j++;
                        if (i > j)
                        {
                            a[j] = a[i];
                        }
                    }
                }
            }

            if (j < 0)
            {
                a.Clear();
            }
            else
            {
                if (j < a.Count - 1)
                {
                    a.RemoveRange(j + 1, a.Count - j - 1);
                }
            }
        }

        /// <summary>
        /// 是否与区域相交
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public bool Intersects(CellRange4 a)
        {
            // Returns true as soon as a band's columns overlap a's (Start < EndColumn and End >
            // FirstColumn) and one of that band's spans overlaps a's rows the same way.
            for (int i = 0; i < Bands.Count; i++)
            {
                var rng1 = Bands[i];
                if (rng1.Start < a.EndColumn && rng1.End > a.FirstColumn)
                {
                    for (int j = 0; j < rng1.Regions.Count; j++)
                    {
                        var rng2 = rng1.Regions[j];
                        if (rng2.Start < a.EndRow && rng2.End > a.FirstRow)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 单维度，保留与a重合的部分
        /// </summary>
        /// <param name="a"></param>
        public void IntersectWith(RangeMap2<T0> a)
        {
            // Keeps only cells covered by both maps. Each cell holds this map's values filtered to
            // those also present in a's cell, as done by the two-list Remv. An empty map here is
            // left as it is, while an empty a sets Bands to null.
            if (IsEmpty)
            {
                return;
            }

            boundsValid = false;

            if (a.IsEmpty)
            {
                if (!IsEmpty)
                {
                    Bands = null;
                }

                return;
            }

            var nClip = new List<TextRegion<T0>>();
            int ci1 = 0, ci2 = 0;

            // The loop stops when either list runs out, since nothing beyond it can overlap.
            while (ci1 < Bands.Count && ci2 < a.Bands.Count)
            {
                TextRegion<T0> s1 = Bands[ci1];
                bool isSour = false;
                TextRegion<T0> s2 = a.Bands[ci2];


                // s2 is made the band that ends first. The code swaps when this map's band ends
                // first and advances the list that band came from, so the overlap is [max start,
                // s2.End) and the other band stays for the next pair. isSour marks s2 as this
                // map's band, so Remv still gets this map's spans first. For example, this [0,10)
                // against a [4,6),[8,12) yields [4,6), then [8,10).
                if (s1.End < s2.End)
                {
                    var v = s2;
                    s2 = s1;
                    s1 = v;
                    ci1++;
                    isSour = true;
                }
                else
                {
                    ci2++;
                }

                if (s2.End > s1.Start)
                {
                    int l = Math.Max(s2.Start, s1.Start);
                    int x = s2.End - l;
                    var rng = new TextRegion<T0>();
                    rng.Start = l;
                    rng.Length = x;
                    if (isSour)
                    {
                        rng.Regions = Remv(s2.Regions, s1.Regions);
                    }
                    else
                    {
                        rng.Regions = Remv(s1.Regions, s2.Regions);
                    }

                    // A band whose spans all vanish is dropped. A band that touches the previous
                    // output with an equal span list widens that band instead of being added.
                    if (rng.Regions.Count > 0)
                    {
                        if (nClip.Count > 0 && nClip[nClip.Count - 1].End == rng.Start && SegmentsEqual(nClip[nClip.Count - 1].Regions, rng.Regions))
                        {
                            nClip[nClip.Count - 1].Length += rng.Length;
                        }
                        else
                        {
                            nClip.Add(rng);
                        }
                    }
                }
            }

            Bands = nClip;
        }

        /// <summary>
        /// 单维度，保留与区域a重合的部分
        /// </summary>
        /// <param name="a"></param>
        public void RestrictTo(CellRange4 a)
        {
            // Clips this map to rectangle a by intersecting with a map that has one band and one
            // span covering a's columns and rows.
            TextRegion<T0> or = new TextRegion<T0>();
            or.Start = a.Column;
            or.Length = a.ColumnCount;
            or.Regions = new List<SpanWithItems<T0>>();
            or.Regions.Add(new SpanWithItems<T0>() { Start = a.Row, Length = a.RowCount });
            RangeMap2<T0> zz = new RangeMap2<T0>();
            zz.Bands = new List<TextRegion<T0>>();
            zz.Bands.Add(or);
            IntersectWith(zz);
        }

        /// <summary>
        /// 单维度，保留与区域a重合的部分
        /// </summary>
        /// <param name="a"></param>
        internal void ApplyAccumulator(IntervalList a)
        {
            // Clips this map to the cells listed in a, whose entries are column spans, each with a
            // RangeSet of rows in Formats. Values are kept; only the covered rows survive. An
            // empty a sets Bands to null.
            if (IsEmpty)
            {
                return;
            }

            boundsValid = false;

            if (a.IsEmpty)
            {
                if (!IsEmpty)
                {
                    Bands = null;
                }

                return;
            }

            var nClip = new List<TextRegion<T0>>();
            int ci1 = 0, ci2 = 0;

            while (ci1 < Bands.Count && ci2 < a.Count)
            {
                TextRegion<T0> s1 = Bands[ci1];
                TextSpan s2 = a[ci2];

                // The side that ends first is advanced, with a's span on ties, and pairs that do
                // not overlap are skipped. The overlap is [max start, min end). For example, band
                // [0,10) against spans [2,4) and [6,12) yields [2,4) and [6,10).
                if (s1.End >= s2.End)
                {
                    ci2++;

                    if (s2.End <= s1.Start)
                    {
                        continue;
                    }
                }
                else
                {
                    ci1++;
                    if (s1.End <= s2.Start)
                    {
                        continue;
                    }
                }

                int l = Math.Max(s2.Start, s1.Start);
                int x = Math.Min(s2.End, s1.End) - l;
                var rng = new TextRegion<T0>();
                rng.Start = l;
                rng.Length = x;
                rng.Regions = Remv(s1.Regions, s2.Formats);

                // Dropping and folding work the same way as in IntersectWith.
                if (rng.Regions.Count > 0)
                {
                    if (nClip.Count > 0 && nClip[nClip.Count - 1].End == rng.Start && SegmentsEqual(nClip[nClip.Count - 1].Regions, rng.Regions))
                    {
                        nClip[nClip.Count - 1].Length += rng.Length;
                    }
                    else
                    {
                        nClip.Add(rng);
                    }
                }
            }

            Bands = nClip;
        }

        /// <summary>
        /// Intersects two sorted span lists. Only rows present in both survive, and they carry the
        /// values of a's span narrowed by IntersectWith against the other span's values. The sweep
        /// matches IntersectWith: the span ending first decides the overlap end. The one-list Remv
        /// then drops empty-length pieces and joins touching equal ones.
        /// </summary>
        static List<SpanWithItems<T0>> Remv(List<SpanWithItems<T0>> a, List<SpanWithItems<T0>> b)
        {
            List<SpanWithItems<T0>> nClip = new List<SpanWithItems<T0>>();
            int ci1 = 0, ci2 = 0;
            bool isSour = false;

            while (ci1 < a.Count && ci2 < b.Count)
            {
                isSour = false;

                SpanWithItems<T0> s1 = a[ci1];
                SpanWithItems<T0> s2 = b[ci2];

                if (s1.End < s2.End)
                {
                    var v = s2;
                    s2 = s1;
                    s1 = v;
                    ci1++;
                    isSour = true;
                }
                else
                {
                    ci2++;
                }

                if (s2.End > s1.Start)
                {
                    int l = Math.Max(s2.Start, s1.Start);
                    int x = s2.End - l;
                    ItemSequence<T0> v;
                    if (isSour)
                    {
                        v = s2.Items.Clone();
                        v.IntersectWith(s1.Items);
                    }
                    else
                    {
                        v = s1.Items.Clone();
                        v.IntersectWith(s2.Items);
                    }

                    nClip.Add(new SpanWithItems<T0>() { Start = l, Length = x, Items = v });
                }
            }

            Remv(nClip);

            return nClip;
        }

        /// <summary>
        /// Clips span list a to the row intervals of b and keeps a cloned copy of a's values on
        /// each overlapping piece. A span that crosses several intervals yields several pieces, and
        /// the result is not compacted. For example, [0,10){x} against [2,3),[5,7) gives [2,3){x},
        /// [5,7){x}.
        /// </summary>
        static List<SpanWithItems<T0>> Remv(List<SpanWithItems<T0>> a, RangeSet b)
        {
            List<SpanWithItems<T0>> nClip = new List<SpanWithItems<T0>>();

            for (int i = 0, k = 0; i < a.Count && k < b.Count;)
            {
                SpanWithItems<T0> s1 = a[i];
                IndexSpan s2 = b[k];

                if (s1.End >= s2.End)
                {
                    k++;
                    if (s2.End <= s1.Start)
                    {
                        continue;
                    }
                }
                else
                {
                    i++;
                    if (s1.End <= s2.Start)
                    {
                        continue;
                    }
                }

                int l = Math.Max(s2.Start, s1.Start);
                int x = Math.Min(s2.End, s1.End) - l;
                nClip.Add(new SpanWithItems<T0>() { Start = l, Length = x, Items = s1.Items.Clone() });
            }

            return nClip;
        }

        public void PaintValue(CellRange4 a, T0 b)
        {
            // Removes value b from every cell inside rectangle a. A map with one band and one span
            // holding b is passed to Overlay, which subtracts its values; cells left with no
            // values disappear.
            TextRegion<T0> or = new TextRegion<T0>();
            or.Start = a.Column;
            or.Length = a.ColumnCount;
            or.Regions = new List<SpanWithItems<T0>>();
            or.Regions.Add(new SpanWithItems<T0>() { Start = a.Row, Length = a.RowCount, Items = new ItemSequence<T0>(b) });
            RangeMap2<T0> zz = new RangeMap2<T0>();
            zz.Bands = new List<TextRegion<T0>>();
            zz.Bands.Add(or);
            Overlay(zz);
        }

        /// <summary>
        /// 计算当前单元格区域<paramref name="a"/>的交集，目标位置往源位置方向扩展
        /// </summary>
        /// <param name="a"></param>
        public void Overlay(RangeMap2<T0> a)
        {
            // Subtracts a's values from the cells both maps cover, and leaves other cells
            // untouched. No work is done when either map is empty or when the two Bounds
            // rectangles do not meet.
            if (IsEmpty || a.IsEmpty)
            {
                return;
            }

            if (!Bounds.Intersects(a.Bounds))
            {
                return;
            }

            boundsValid = false;

            var nClip = new List<TextRegion<T0>>();
            int ci1 = 0, ci2 = 0;
            // s1 is the band of this map being processed, and null means fetch the next one. s2 is
            // the current band of a, and null means advance to a later one.
            TextRegion<T0> s1 = null;
            TextRegion<T0> s2 = a.Bands[0];

            while (true)
            {

                if (s1 == null)
                {
                    bool first = true;
                    // Copies this map's bands that lie wholly before s2. Only the first goes
                    // through AddClp, because it may touch the last piece already output.
                    for (; ci1 < Bands.Count && Bands[ci1].End <= s2.Start; ci1++)
                    {
                        if (first)
                        {
                            first = false;
                            AddClp(nClip, Bands[ci1]);
                        }
                        else
                        {
                            nClip.Add(Bands[ci1]);
                        }
                    }
                    if (ci1 == Bands.Count)
                    {
                        break;
                    }

                    s1 = Bands[ci1];
                    ci1++;
                }

                if (s2 == null || s2.End <= s1.Start)
                {
                    // Skips a's bands that end at or before s1. When a runs out, s1 and all
                    // remaining bands of this map are copied unchanged.
                    while (ci2 < a.Bands.Count && a.Bands[ci2].End <= s1.Start)
                    {
                        ci2++;
                    }

                    if (ci2 == a.Bands.Count)
                    {
                        AddClp(nClip, s1);
                        for (; ci1 < Bands.Count; ci1++)
                        {
                            nClip.Add(Bands[ci1]);
                        }
                        break;
                    }

                    s2 = a.Bands[ci2];
                    ci2++;
                }

                if (s1.End <= s2.Start)
                {
                    AddClp(nClip, s1);
                    s1 = null;
                    continue;
                }

                // c3 is s1's row spans with s2's values removed, as computed by Intersect. If
                // nothing changed, s1 is output whole when it ends within s2. Otherwise s1 is kept
                // and s2 is dropped so the next band of a gets compared.
                var c3 = Intersect(s1.Regions, s2.Regions);

                if (SegmentsEqual(s1.Regions, c3))
                {
                    if (s1.End <= s2.End)
                    {
                        AddClp(nClip, s1);
                        s1 = null;
                    }
                    else
                    {
                        s2 = null;
                    }
                    continue;
                }

                // s1 starts before s2. Its columns before s2.Start keep their spans, and the
                // overlap gets c3, which is omitted when no values are left. Any columns of s1
                // past s2.End stay in s1 for the next round. For example, s1 [0,10) against s2
                // [3,5) yields [0,3) unchanged and [3,5) with c3, and s1 becomes [5,10).
                if (s1.Start < s2.Start)
                {
                    if (s1.End <= s2.End)
                    {
                        AddClp(nClip, new TextRegion<T0> { Start = s1.Start, Length = s2.Start - s1.Start, Regions = new List<SpanWithItems<T0>>(s1.Regions) });
                        if (c3.Count > 0)
                        {
                            nClip.Add(new TextRegion<T0> { Start = s2.Start, Length = s1.End - s2.Start, Regions = c3 });
                        }
                        s1 = null;
                    }
                    else
                    {
                        AddClp(nClip, new TextRegion<T0> { Start = s1.Start, Length = s2.Start - s1.Start, Regions = new List<SpanWithItems<T0>>(s1.Regions) });
                        if (c3.Count > 0)
                        {
                            nClip.Add(new TextRegion<T0> { Start = s2.Start, Length = s2.End - s2.Start, Regions = c3 });
                        }
                        s1.SetRange(s2.End, s1.End);
                    }
                }
                else
                {
                    // s1 starts at or inside s2. The overlap up to the nearer end gets c3, and any
                    // rest of s1 carries on.
                    if (s1.End > s2.End)
                    {
                        if (c3.Count > 0)
                        {
                            AddClp(nClip, new TextRegion<T0> { Start = s1.Start, Length = s2.End - s1.Start, Regions = c3 });
                        }
                        s1.SetRange(s2.End, s1.End);
                    }
                    else
                    {
                        if (c3.Count > 0)
                        {
                            AddClp(nClip, new TextRegion<T0> { Start = s1.Start, Length = s1.Length, Regions = c3 });
                        }
                        s1 = null;
                    }
                }
            }

            Bands = nClip;
        }

        /// <summary>
        /// Returns a's spans with b's values taken out where they overlap. Parts outside b are
        /// copied, and overlapped parts get a's values minus b's via ExceptWith; they are dropped
        /// when nothing is left, and the result is compacted. If either list is empty, a itself is
        /// returned rather than a copy. For example, a [0,10){x,y} and b [3,5){y} give [0,3){x,y},
        /// [3,5){x}, [5,10){x,y}.
        /// </summary>
        static List<SpanWithItems<T0>> Intersect(List<SpanWithItems<T0>> a, List<SpanWithItems<T0>> b)
        {
            if (a.Count == 0 || b.Count == 0)
            {
                return a;
            }

            var nClip = new List<SpanWithItems<T0>>();
            int ci1 = 0, ci2 = 0;

            // A zero Length for s1 tells the loop to fetch the next span of a. While part of the
            // span remains, s1 is moved forward to s2.End.
            SpanWithItems<T0> s1 = new SpanWithItems<T0>();

            SpanWithItems<T0> s2 = b[0];

            while (true)
            {
                if (s1.Length == 0)
                {
                    for (; ci1 < a.Count && a[ci1].End <= s2.Start; ci1++)
                    {
                        nClip.Add(a[ci1]);
                    }
                    if (ci1 == a.Count)
                    {
                        break;
                    }
                    s1 = a[ci1];
                }

                while (ci2 < b.Count && b[ci2].End <= s1.Start)
                {
                    ci2++;
                }

                // No span of b reaches s1, so s1 and the rest of a are copied unchanged.
                if (ci2 == b.Count)
                {
                    nClip.Add(s1);
                    ci1++;
                    for (; ci1 < a.Count; ci1++)
                    {
                        nClip.Add(a[ci1]);
                    }

                    break;
                }

                s2 = b[ci2];

                if (s1.Start < s2.Start)
                {
                    nClip.Add(new SpanWithItems<T0>() { Start = s1.Start, Length = s2.Start - s1.Start, Items = s1.Items.Clone() });
                }

                var v = s1.Items.Clone();
                v.ExceptWith(s2.Items);
                if (!v.IsEmpty)
                {
                    nClip.Add(new SpanWithItems<T0>() { Start = s2.Start, Length = Math.Min(s1.End, s2.End) - s2.Start, Items = v });
                }

                if (s1.End > s2.End)
                {
                    s1.SetBounds(s2.End, s1.End);
                }
                else
                {
                    s1.Length = 0;
                    ci1++;
                }
            }

            Remv(nClip);

            return nClip;
        }
        /// <summary>
        /// Appends a band, or widens the previous band when it ends exactly where item starts and
        /// has an equal span list, so neighbours with the same contents stay one band.
        /// </summary>
        static void AddClp(IList<TextRegion<T0>> lst, TextRegion<T0> item)
        {
            if (lst.Count > 0 && lst[lst.Count - 1].End == item.Start && SegmentsEqual(lst[lst.Count - 1].Regions, item.Regions))
            {
                lst[lst.Count - 1].Length += item.Length;
            }
            else
            {
                lst.Add(item);
            }
        }

        /// <summary>
        /// 当开单元格出插入单元格时，多行情况下，需要移动当前行中第x列的range
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public void ShiftFrom(int a, int b)//insert-l
        {
            // Opens a gap of b rows at row a inside every band; the bands themselves are not
            // moved. Spans that start at or after a move down by b; for example, with a = 5 and b
            // = 2, span [6,8) becomes [8,10). A span with a strictly inside it is divided at a,
            // and the later spans are moved down by b.
            if (IsEmpty)
            {
                return;
            }

            foreach (var sg in Bands)
            {
                int idx = -1;
                for (int i = 0; i < sg.Regions.Count; i++)
                {
                    if (sg.Regions[i].End > a)
                    {
                        idx = i;
                        break;
                    }
                }

                if (idx >= 0)
                {
                    if (a <= sg.Regions[idx].Start)
                    {
                        for (int j = idx; j < sg.Regions.Count; j++)
                        {
                            var rng = sg.Regions[j];
                            rng.Start += b;
                            sg.Regions[j] = rng;
                        }
                    }
                    else
                    {
                        SpanWithItems<T0> rng = sg.Regions[idx];
                        var rng2 = rng;
                        rng.Length = a - rng.Start;
                        rng2.Length = rng2.End - a;
                        rng2.Start = a + b;
                        sg.Regions[idx] = rng;
                        sg.Regions.Insert(idx + 1, rng2);
                        for (int j = idx + 2; j < sg.Regions.Count; j++)
                        {
                            var rng1 = sg.Regions[j];
                            rng1.Start += b;
                            sg.Regions[j] = rng1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 当删除单元格时，多行情况下，需要删除当前行中第x列的range
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public void RemoveGap(int a, int b)//remv-l
        {
            // Deletes rows [a, a + b) from every band and moves the spans after the gap up by b.
            // idx is the first span ending after a, and idxn is the first span ending after a + b.
            // Which branch runs depends on whether some span reaches past the gap and whether it
            // is the same span that reaches into it.
            if (IsEmpty)
            {
                return;
            }

            int ed = a, edn = a + b;
            foreach (var item in Bands)
            {
                int idx = -1, idxn = -1;
                for (int i = 0; i < item.Regions.Count; i++)
                {
                    if (idx == -1 && item.Regions[i].End > a)
                    {
                        idx = i;
                    }

                    if (idxn == -1 && item.Regions[i].End > edn)
                    {
                        idxn = i;
                        break;
                    }
                }

                if (idx != -1)
                {
                    if (idxn == -1)
                    {
                        if (item.Regions[idx].Start < ed)
                        {
                            var v = item.Regions[idx];
                            v.Length -= b;
                            item.Regions[idx] = v;
                            idx++;
                        }
                        item.Regions.RemoveRange(idx, item.Regions.Count - idx);
                    }
                    else if (idx == idxn)
                    {
                        // A single span covers the gap or begins inside it, and it loses the
                        // deleted rows. For example, with a = 4 and b = 3, [2,10) becomes [2,7)
                        // and [5,10) becomes [4,7).
                        if (item.Regions[idx].Start < ed)
                        {
                            var v = item.Regions[idx];
                            v.Length -= b;
                            item.Regions[idx] = v;
                        }
                        else
                        {
                            var v = item.Regions[idx];
                            v.Length = v.End - edn;
                            v.Start = ed;
                            item.Regions[idx] = v;
                        }
                        for (int i = idx + 1; i < item.Regions.Count; i++)
                        {
                            var v = item.Regions[i];
                            v.Start -= b;
                            item.Regions[i] = v;
                        }
                    }
                    else
                    {
                        // The gap crosses several spans. The span before it is cut at a, and the
                        // span after it is moved to start at a + b; spans in between are removed.
                        // The span after the gap is folded into the kept span before it when their
                        // values match and they meet once the gap closes. For example, [0,5){x},
                        // [6,12){x} with a = 3 and b = 5 give [0,7){x}.
                        if (item.Regions[idx].Start < ed)
                        {
                            var fm = item.Regions[idx];
                            fm.Length = ed - fm.Start;
                            item.Regions[idx] = fm;
                            idx++;
                        }
                        if (item.Regions[idxn].Start < edn)
                        {
                            var v = item.Regions[idxn];
                            v.Length = v.End - edn;
                            v.Start = edn;
                            item.Regions[idxn] = v;
                        }

                        if (idx > 0 && item.Regions[idx - 1].Items.Equals(item.Regions[idxn].Items) && item.Regions[idx - 1].End + b == item.Regions[idxn].Start)
                        {
                            item.Regions[idx - 1].Length += item.Regions[idxn].Length;
                            idxn++;
                        }

                        if (idxn > idx)
                        {
                            item.Regions.RemoveRange(idx, idxn - idx);
                        }
                        for (int i = idx; i < item.Regions.Count; i++)
                        {
                            var v = item.Regions[i];
                            v.Start -= b;
                            item.Regions[i] = v;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 当开单元格出插入单元格时，插入新行、需要移动Range
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public void InsertGap(int a, int b)//insert
        {
            // Opens a gap of b columns at column a. The first band ending after a and all later
            // bands move right by b. A band that straddles a keeps its left part, and a clone
            // takes the rest after the gap; for example, [3,8) with a = 5 and b = 2 becomes [3,5)
            // and [7,10). If no band ends after a, nothing changes.
            int idx = -1;
            for (int i = 0; i < Bands.Count; i++)
            {
                if (Bands[i].End > a)
                {
                    idx = i;
                    break;
                }
            }

            if (idx == -1)
            {
                return;
            }

            int i1;
            if (Bands[idx].Start >= a)
            {
                for (i1 = idx; i1 < Bands.Count; i1++)
                {
                    Bands[i1].Start += b;
                }

                return;
            }

            var cp = Bands[idx].Clone();
            Bands[idx].Length = a - Bands[idx].Start;
            cp.Length = cp.End - a;
            cp.Start = a + b;
            Bands.Insert(idx + 1, cp);

            for (int i = idx + 2; i < Bands.Count; i++)
            {
                Bands[i].Start += b;
            }
        }

        /// <summary>
        /// 删除单元格时，删除行后、需要移动Range
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        public void CollapseGap(int a, int b)//remove
        {
            // Deletes columns [a, a + b) and moves later bands left by b, using the same idx/idxn
            // scheme as RemoveGap but on bands. A band cut at a keeps its left part, a band
            // crossing a + b keeps its right part, bands in between are removed, and two bands
            // meeting across the closed gap are joined when Equals holds. For example, [0,4) and
            // [4,9) with a = 2 and b = 4 give [0,2) and [2,5) when they are not Equal.
            var n = a + b;
            int idx = -1, idxn = -1;
            for (int i = 0; i < Bands.Count; i++)
            {
                if (idx == -1 && Bands[i].End > a)
                {
                    idx = i;
                }

                if (idxn == -1)
                {
                    if (Bands[i].End > n)
                    {
                        idxn = i;
                        break;
                    }
                }
            }

            if (idx == -1)
            {
                return;
            }

            if (idxn == -1)
            {
                // No band reaches past the gap. Bands from idx on are removed, and one that starts
                // before a keeps its columns up to a.
                if (Bands[idx].Start < a)
                {
                    Bands[idx].Length = a - Bands[idx].Start;
                    idx++;
                }
                Bands.RemoveRange(idx, Bands.Count - idx);
            }
            else if (idxn == idx)
            {
                if (Bands[idxn].Start < a)
                {
                    Bands[idxn].Length -= b;
                }
                else
                {
                    Bands[idxn].Length = Bands[idxn].End - n;
                    Bands[idxn].Start = a;
                }
                for (int i = idxn + 1; i < Bands.Count; i++)
                {
                    Bands[i].Start -= b;
                }
            }
            else
            {
                if (Bands[idx].Start < a)
                {
                    Bands[idx].Length = a - Bands[idx].Start;
                    idx++;
                }
                if (Bands[idxn].Start < n)
                {
                    Bands[idxn].Length = Bands[idxn].End - n;
                    Bands[idxn].Start = n;
                }

                if (idx > 0 && Bands[idx - 1].End + b == Bands[idxn].Start && Bands[idx - 1].Equals(Bands[idxn]))
                {
                    Bands[idx - 1].Length += Bands[idxn].Length;
                    idxn++;
                }

                if (idxn > idx)
                {
                    Bands.RemoveRange(idx, idxn - idx);
                }

                for (int i = idx; i < Bands.Count; i++)
                {
                    Bands[i].Start -= b;
                }
            }
        }

        public IList<T0> ValueAt(int a, int b)
        {
            // Looks up the values of one cell: b is compared with band column ranges and a with
            // row spans. It returns the Items.Items of the matching span, or a new empty list on a
            // miss or an empty map.
            if (Bands == null || Bands.Count == 0)
            {
                return new List<T0>();
            }

            for (int i = 0; i < Bands.Count; i++)
            {
                var rg1 = Bands[i];
                if (b >= rg1.End)
                {
                    break;
                }

                if (b >= rg1.Start)
                {
                    var lst = rg1.Regions;
                    for (int j = 0; j < lst.Count; j++)
                    {
                        var rg2 = lst[j];

                        if (a >= rg2.End)
                        {
                            return new List<T0>();
                        }

                        if (a >= rg2.Start)
                        {
                            return rg2.Items.Items;
                        }
                    }

                    break;
                }
            }

            return new List<T0>();
        }

        public RangeMap2<T0> Clone()
        {
            // Clones each band. The bounds cache is not copied, so the copy computes Bounds on
            // first use.
            RangeMap2<T0> e = new RangeMap2<T0>();
            e.Bands = new List<TextRegion<T0>>(Bands.Count);
            foreach (var item in Bands)
            {
                e.Bands.Add(item.Clone());
            }

            return e;
        }

        public bool Equals(RangeMap2<T0> a)
        {
            // A null Bands and an empty list count as equal. Otherwise both maps need the same
            // number of bands, each equal under the band's Equals in order. The bounds cache is
            // not compared.
            if (a == null)
            {
                return false;
            }

            if (Bands == null || Bands.Count == 0)
            {
                if (a.Bands == null || a.Bands.Count == 0)
                {
                    return true;
                }

                return false;
            }
            else
            {
                if (a.Bands == null || a.Bands.Count != Bands.Count)
                {
                    return false;
                }
            }

            for (int i = 0; i < Bands.Count; i++)
            {
                if (!Bands[i].Equals(a.Bands[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
