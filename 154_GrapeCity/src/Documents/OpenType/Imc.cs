/*
 * Two per-font glyph caches turn outlines into bitmaps sized at one bit per pixel and keep them in
 * 60 buckets, one for each pixel size from 4 through 63. GetGlyphs holds a lock on the cache while
 * it looks each code up in that size's GlyphBucket. On a miss it renders the glyph through
 * BuildPath and RenderGlyph, and it stamps every entry it returns with a running counter. When the
 * entry total reaches its limit, Compact keeps only the most recently stamped entries; if the
 * counter wraps to zero, the cache is emptied instead. Each GlyphBucket keeps a prefix sorted by
 * code plus a short unsorted tail, and the two comparers order entries by code and by stamp.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType;

/// <summary>
/// Caches rendered glyph masks for CFF font outlines.
/// </summary>
internal class CffGlyphCache
{
    /// <summary>
    /// Entry total at which the next miss calls Compact before rendering. The test uses ==, so
    /// count must never start above this value.
    /// </summary>
    private readonly int maxCount;
    /// <summary>
    /// How many of the most recently stamped entries Compact keeps. If fewer exist, all of them are
    /// kept.
    /// </summary>
    private readonly int retainCount;
    /// <summary>
    /// One bucket per size, indexed by size minus 4. A slot stays null until that size is first
    /// requested.
    /// </summary>
    private readonly GlyphBucket[] buckets;
    private readonly CffTable table;
    /// <summary>
    /// Access counter, raised once for every glyph returned and copied into that entry, so Compact
    /// can tell recent entries from old ones. Compact and Clear reset it to zero.
    /// </summary>
    private uint stamp;
    /// <summary>
    /// Total entries across all buckets. Compact sizes its gather array from this value, so it must
    /// equal the sum of the bucket counts.
    /// </summary>
    private int count;

    private const int MinSize = 4;

    private const int MaxSize = 63;

    private const int BucketCount = 60;

    /// <summary>
    /// With the defaults, a full cache holds 1200 entries and a compaction keeps 400 of them.
    /// </summary>
    internal CffGlyphCache(CffTable cffTable, int maxEntries = 1200, int retainEntries = 400)
    {
        table = cffTable;
        buckets = new GlyphBucket[60];
        maxCount = maxEntries;
        retainCount = retainEntries;
    }

    /// <summary>
    /// Only sizes 4 through 63 have a bucket, and 63 is also the largest value the six-bit
    /// GlyphEntry.Size can hold. Callers should check this before calling GetGlyphs.
    /// </summary>
    internal static bool IsCachedCode(int size)
    {
        if (size <= 63)
        {
            return size >= 4;
        }
        return false;
    }

    /// <summary>
    /// Fills glyphs[0..length) with entries for codes[0..length) at one size, rendering and adding
    /// any entry that is missing. A later Compact may drop these entries from the cache, but the
    /// references already written to glyphs stay usable.
    /// </summary>
    internal void GetGlyphs(int size, ushort[] codes, GlyphEntry[] glyphs, int length)
    {
        lock (this)
        {
            // The unsigned cast turns a size below 4 into a huge index, so an out-of-range size
            // throws on the array access rather than reading the wrong bucket.
            uint index = (uint)(size - 4);
            GlyphBucket bucket = buckets[index];
            for (int i = 0; i < length; i++)
            {
                int code = codes[i];
                GlyphEntry entry = null;
                if (bucket != null)
                {
                    int found = bucket.IndexOfCode(code);
                    if (found >= 0)
                    {
                        entry = bucket.Entries[found];
                    }
                }
                else
                {
                    // A newly created bucket is empty, so the code is known to be missing and is
                    // rendered below.
                    bucket = new GlyphBucket();
                    buckets[index] = bucket;
                }
                if (entry == null)
                {
                    // Compacting before the add keeps count at or below maxCount. With the
                    // defaults, a miss at count 1200 first trims the cache to 400 entries and then
                    // adds the new one, leaving 401. Compact never nulls buckets, so the local
                    // bucket reference stays valid.
                    if (count == maxCount)
                    {
                        Compact();
                    }
                    entry = RenderGlyph(code, size);
                    bucket.Add(entry);
                    count++;
                }
                // Once the counter wraps past uint.MaxValue to zero, stamps can no longer be
                // ordered. The cache is then emptied, only the current entry is put back, and it
                // takes stamp 0.
                stamp++;
                if (stamp == 0)
                {
                    Clear(removeBuckets: false);
                    bucket.Add(entry);
                    count++;
                }
                entry.Stamp = stamp;
                glyphs[i] = entry;
            }
        }
    }

    /// <summary>
    /// Builds the scaled outline, finds the integer bounds of its flattened figures, and fills the
    /// mask one row at a time. An empty outline, a set of figures none of which flatten, or an
    /// empty box each give an entry with IsRendered false and no bitmap.
    /// </summary>
    private unsafe GlyphEntry RenderGlyph(int code, int size)
    {
        GlyphEntry entry = new GlyphEntry(code, 3, size, emboldened: false, skewed: false);
        // Outline units are scaled by size and then by a further 3. The same 3 is passed to the
        // entry as its quality.
        float scaleX = table.CharSpaceToEmX * size * 3f;
        float scaleY = table.CharSpaceToEmY * size * 3f;
        global::GrapeCity.Documents.Imaging.PathBuilder pathBuilder = BuildPath(code, scaleX, scaleY);
        if (pathBuilder == null)
        {
            return entry;
        }
        IFigure[] figures = pathBuilder.ToPath(FillMode.Winding).Figures;
        // The first figure that flattens sets the bounds, and later figures can only widen them.
        // Figures whose Flatten returns false are left out.
        float minX = 0f;
        float maxX = 0f;
        float minY = 0f;
        float maxY = 0f;
        int figureCount = 0;
        for (int i = 0; i < figures.Length; i++)
        {
            IFigure figure = figures[i];
            if (!figure.Flatten())
            {
                continue;
            }
            if (figureCount != 0)
            {
                if (minX > figure.TransformedMinX)
                {
                    minX = figure.TransformedMinX;
                }
                if (maxX < figure.TransformedMaxX)
                {
                    maxX = figure.TransformedMaxX;
                }
                if (minY > figure.TransformedMinY)
                {
                    minY = figure.TransformedMinY;
                }
                if (maxY < figure.TransformedMaxY)
                {
                    maxY = figure.TransformedMaxY;
                }
            }
            else
            {
                minX = figure.TransformedMinX;
                maxX = figure.TransformedMaxX;
                minY = figure.TransformedMinY;
                maxY = figure.TransformedMaxY;
            }
            figureCount++;
        }
        if (figureCount == 0)
        {
            return entry;
        }
        // Each bound gets one pixel of padding and is then truncated toward zero. For example,
        // minX -2.3 gives left -3, minX 0.2 gives left 0, and maxX 10.2 gives right 11.
        int left = (int)((minX < 0.5f) ? (minX - 1f) : minX);
        int right = (int)((!(maxX < -0.5f)) ? (maxX + 1f) : maxX);
        int top = (int)((minY < 0.5f) ? (minY - 1f) : minY);
        int bottom = (int)((!(maxY < -0.5f)) ? (maxY + 1f) : maxY);
        int width = right - left;
        int height = bottom - top;
        if (width <= 0 || height <= 0)
        {
            return entry;
        }
        // The mask is at least 6 by 6. The width is then rounded up to a multiple of 8 so each row
        // is a whole number of bytes; for example, width 13 becomes 16, which is 2 bytes per row.
        if (width < 6)
        {
            width = 6;
        }
        if (height < 6)
        {
            height = 6;
        }
        width = (width + 7) & 0x7FFFFFF8;
        entry.IsRendered = true;
        entry.Left = (short)left;
        // Top stores the negated top bound, while Left keeps the bound's own sign.
        entry.Top = (short)(-top);
        entry.Width = (ushort)width;
        entry.Height = (ushort)height;
        entry.Bitmap = new byte[(width >> 3) * height];
        // Contours come from figures with a positive MaxIntersections, which need not be the same
        // figures that Flatten accepted. Slots past contourCount stay null.
        PointF[][] contours = new PointF[figureCount][];
        int contourCount = 0;
        int totalIntersections = 0;
        for (int j = 0; j < figures.Length; j++)
        {
            IFigure figure = figures[j];
            int maxIntersections = figure.MaxIntersections;
            if (maxIntersections <= 0)
            {
                continue;
            }
            PointF[] transformedPoints = figure.TransformedPoints;
            // The points are shifted in place so the box's top-left corner becomes (0,0). This
            // changes the figure's own TransformedPoints array.
            for (int k = 0; k < transformedPoints.Length; k++)
            {
                ref PointF reference = ref transformedPoints[k];
                reference.X -= left;
                reference.Y -= top;
            }
            contours[contourCount++] = transformedPoints;
            totalIntersections += maxIntersections;
        }
        // These buffers are sized to the total MaxIntersections of all kept contours and are
        // reused for every row.
        float[] intersections = new float[totalIntersections];
        bool[] directions = new bool[totalIntersections];
        fixed (byte* bytes = entry.Bitmap)
        {
            byte* dst = bytes;
            for (int y = 0; y < height; y++)
            {
                // Each row is sampled at its vertical centre, y + 0.5. The count returned by
                // PixelOps.r is read as pairs of values in intersections. Each value is rounded to
                // the nearest column (3.4 gives 3, 3.6 gives 4), and the pair is passed to
                // PixelOps.ad with the row pointer as a start column and a length.
                int found = PixelOps.r(contours, intersections, directions, (float)y + 0.5f);
                for (int m = 0; m < found; m += 2)
                {
                    int x0 = (int)(intersections[m] + 0.5f);
                    int x1 = (int)(intersections[m + 1] + 0.5f);
                    PixelOps.ad(dst, x0, x1 - x0);
                }
                // Moves dst forward by one row, which is width / 8 bytes.
                dst += width >> 3;
            }
        }
        return entry;
    }

    /// <summary>
    /// Converts the glyph's segment list into closed figures at the given scale, or returns null
    /// when the list is empty. FloatRect segments become cubic curves, Extent segments become
    /// lines, and Offset2 segments start a new figure; any other type is skipped.
    /// </summary>
    private global::GrapeCity.Documents.Imaging.PathBuilder BuildPath(int code, float scaleX, float scaleY)
    {
        FloatPair[] points = table.CharStrings[code].b(table);
        if (points.Length == 0)
        {
            return null;
        }
        global::GrapeCity.Documents.Imaging.PathBuilder pathBuilder = new global::GrapeCity.Documents.Imaging.PathBuilder(8, false);
        for (int i = 0; i < points.Length; i++)
        {
            FloatPair point = points[i];
            float x = (float)point.First * scaleX;
            float y = (float)point.Second * scaleY;
            // FloatRect is tested first. Its Width/Height pair gives the first control point, its
            // X/Y pair the second, and First/Second the end point.
            if (point is FloatRect curve)
            {
                float x1 = (float)curve.Width * scaleX;
                float y1 = (float)curve.Height * scaleY;
                float x2 = (float)curve.X * scaleX;
                float y2 = (float)curve.Y * scaleY;
                pathBuilder.AddCubicBezier(new PointF(x1, y1), new PointF(x2, y2), new PointF(x, y));
            }
            else if (point is Extent)
            {
                pathBuilder.AddLine(x, y);
            }
            else if (point is Offset2)
            {
                // Before a new figure begins, the open one is closed if it has segments and
                // dropped if it holds only a start point. This way, repeated moves add no empty
                // figures.
                if (pathBuilder.FigureStarted)
                {
                    if (pathBuilder.FigureHasSegments)
                    {
                        pathBuilder.EndFigure(true);
                    }
                    else
                    {
                        pathBuilder.CancelFigure();
                    }
                }
                pathBuilder.BeginFigure(x, y);
            }
        }
        // The last figure is closed or dropped by the same rule, because no further Offset2 comes
        // after it.
        if (pathBuilder.FigureStarted)
        {
            if (pathBuilder.FigureHasSegments)
            {
                pathBuilder.EndFigure(true);
            }
            else
            {
                pathBuilder.CancelFigure();
            }
        }
        return pathBuilder;
    }

    /// <summary>
    /// Keeps the retainCount most recently stamped entries, drops the rest, and rebuilds every
    /// bucket. It empties all buckets into one array, sorts that array by ascending stamp, and puts
    /// the newest tail back.
    /// </summary>
    private void Compact()
    {
        GlyphEntry[] entries = new GlyphEntry[count];
        int copied = 0;
        for (int i = 0; i < 60; i++)
        {
            GlyphBucket bucket = buckets[i];
            if (bucket != null)
            {
                int bucketCount = bucket.Count;
                if (bucketCount > 0)
                {
                    Array.Copy(bucket.Entries, 0, entries, copied, bucketCount);
                    Array.Clear(bucket.Entries, 0, bucketCount);
                    bucket.Count = 0;
                    bucket.SortedCount = 0;
                    copied += bucketCount;
                }
            }
        }
        Array.Sort(entries, 0, count, new GlyphStampComparer());
        // For example, count 1200 with retainCount 400 gives first 800, so entries 800 through
        // 1199 survive. With count 300, first would be -100; it is clamped to 0 and count stays
        // 300.
        int first = count - retainCount;
        count = retainCount;
        if (first < 0)
        {
            count += first;
            first = 0;
        }
        for (int i = first; i < entries.Length; i++)
        {
            GlyphEntry entry = entries[i];
            // Kept entries restart at stamp 0, because the counter is reset below. Each entry
            // returns to the bucket it came from, whose array already held at least that many
            // entries, so no growth is needed.
            entry.Stamp = 0u;
            GlyphBucket target = buckets[entry.Size - 4];
            target.Entries[target.Count] = entry;
            target.Count++;
        }
        GlyphCodeComparer comparer = new GlyphCodeComparer();
        for (int i = 0; i < 60; i++)
        {
            GlyphBucket bucket = buckets[i];
            if (bucket != null)
            {
                int bucketCount = bucket.Count;
                // Buckets with more than five entries are sorted by code so IndexOfCode can use
                // binary search on them. Smaller buckets stay entirely unsorted, which fits within
                // the seven-entry tail that IndexOfCode scans.
                if (bucketCount > 5)
                {
                    Array.Sort(bucket.Entries, 0, bucketCount, comparer);
                    bucket.SortedCount = bucketCount;
                }
            }
        }
        stamp = 0u;
    }

    /// <summary>
    /// Empties the cache. With removeBuckets the buckets themselves are released; otherwise they
    /// keep their arrays and capacity and only their contents are cleared.
    /// </summary>
    internal void Clear(bool removeBuckets)
    {
        if (removeBuckets)
        {
            Array.Clear(buckets, 0, 60);
        }
        else
        {
            for (int i = 0; i < 60; i++)
            {
                GlyphBucket bucket = buckets[i];
                if (bucket != null && bucket.Count > 0)
                {
                    Array.Clear(bucket.Entries, 0, bucket.Count);
                    bucket.Count = 0;
                    bucket.SortedCount = 0;
                }
            }
        }
        count = 0;
        stamp = 0u;
    }
}

/// <summary>
/// Caches rendered glyph masks for Type 1 fonts.
/// </summary>
internal class Type1GlyphCache
{
    private readonly int maxCount;
    private readonly int retainCount;
    /// <summary>
    /// Same layout as in CffGlyphCache: one bucket for each size from 4 through 63, indexed by size
    /// minus 4 and created on first use.
    /// </summary>
    private readonly GlyphBucket[] buckets;
    private readonly Type1Font font;
    private uint stamp;
    private int count;

    private const int MinSize = 4;

    private const int MaxSize = 63;

    private const int BucketCount = 60;

    /// <summary>
    /// The defaults match CffGlyphCache: at most 1200 entries, and 400 kept by each compaction.
    /// </summary>
    internal Type1GlyphCache(Type1Font type1Font, int maxEntries = 1200, int retainEntries = 400)
    {
        font = type1Font;
        buckets = new GlyphBucket[60];
        maxCount = maxEntries;
        retainCount = retainEntries;
    }

    internal static bool IsCachedCode(int size)
    {
        if (size <= 63)
        {
            return size >= 4;
        }
        return false;
    }

    /// <summary>
    /// Follows the same steps as CffGlyphCache.GetGlyphs: look up each code, compact at maxCount,
    /// render on a miss, then stamp. A wrap of the stamp to zero clears the cache and re-adds only
    /// the current entry.
    /// </summary>
    internal void GetGlyphs(int size, ushort[] codes, GlyphEntry[] glyphs, int length)
    {
        lock (this)
        {
            // A size outside 4 through 63 throws here, because the unsigned index falls outside
            // the 60 buckets.
            uint index = (uint)(size - 4);
            GlyphBucket bucket = buckets[index];
            for (int i = 0; i < length; i++)
            {
                int code = codes[i];
                GlyphEntry entry = null;
                if (bucket != null)
                {
                    int found = bucket.IndexOfCode(code);
                    if (found >= 0)
                    {
                        entry = bucket.Entries[found];
                    }
                }
                else
                {
                    bucket = new GlyphBucket();
                    buckets[index] = bucket;
                }
                if (entry == null)
                {
                    if (count == maxCount)
                    {
                        Compact();
                    }
                    entry = RenderGlyph(code, size);
                    bucket.Add(entry);
                    count++;
                }
                stamp++;
                if (stamp == 0)
                {
                    Clear(removeBuckets: false);
                    bucket.Add(entry);
                    count++;
                }
                entry.Stamp = stamp;
                glyphs[i] = entry;
            }
        }
    }

    /// <summary>
    /// Uses the same rasterization as the CFF cache; only the scale factors differ, taken from the
    /// font's s and t fields times size times 3. An outline with no drawable area gives an
    /// unrendered entry.
    /// </summary>
    private unsafe GlyphEntry RenderGlyph(int code, int size)
    {
        GlyphEntry entry = new GlyphEntry(code, 3, size, emboldened: false, skewed: false);
        float scaleX = font.s * size * 3f;
        float scaleY = font.t * size * 3f;
        global::GrapeCity.Documents.Imaging.PathBuilder pathBuilder = BuildPath(code, scaleX, scaleY);
        if (pathBuilder == null)
        {
            return entry;
        }
        IFigure[] figures = pathBuilder.ToPath(FillMode.Winding).Figures;
        float minX = 0f;
        float maxX = 0f;
        float minY = 0f;
        float maxY = 0f;
        int figureCount = 0;
        for (int i = 0; i < figures.Length; i++)
        {
            IFigure figure = figures[i];
            if (!figure.Flatten())
            {
                continue;
            }
            if (figureCount != 0)
            {
                if (minX > figure.TransformedMinX)
                {
                    minX = figure.TransformedMinX;
                }
                if (maxX < figure.TransformedMaxX)
                {
                    maxX = figure.TransformedMaxX;
                }
                if (minY > figure.TransformedMinY)
                {
                    minY = figure.TransformedMinY;
                }
                if (maxY < figure.TransformedMaxY)
                {
                    maxY = figure.TransformedMaxY;
                }
            }
            else
            {
                minX = figure.TransformedMinX;
                maxX = figure.TransformedMaxX;
                minY = figure.TransformedMinY;
                maxY = figure.TransformedMaxY;
            }
            figureCount++;
        }
        if (figureCount == 0)
        {
            return entry;
        }
        // For example, minY -0.4 gives top -1 and maxY 7.6 gives bottom 8, so the box has height
        // 9.
        int left = (int)((minX < 0.5f) ? (minX - 1f) : minX);
        int right = (int)((!(maxX < -0.5f)) ? (maxX + 1f) : maxX);
        int top = (int)((minY < 0.5f) ? (minY - 1f) : minY);
        int bottom = (int)((!(maxY < -0.5f)) ? (maxY + 1f) : maxY);
        int width = right - left;
        int height = bottom - top;
        if (width <= 0 || height <= 0)
        {
            return entry;
        }
        if (width < 6)
        {
            width = 6;
        }
        if (height < 6)
        {
            height = 6;
        }
        // For example, the minimum width 6 becomes 8 here, giving one byte per row.
        width = (width + 7) & 0x7FFFFFF8;
        entry.IsRendered = true;
        entry.Left = (short)left;
        entry.Top = (short)(-top);
        entry.Width = (ushort)width;
        entry.Height = (ushort)height;
        entry.Bitmap = new byte[(width >> 3) * height];
        PointF[][] contours = new PointF[figureCount][];
        int contourCount = 0;
        int totalIntersections = 0;
        for (int j = 0; j < figures.Length; j++)
        {
            IFigure figure = figures[j];
            int maxIntersections = figure.MaxIntersections;
            if (maxIntersections <= 0)
            {
                continue;
            }
            PointF[] transformedPoints = figure.TransformedPoints;
            for (int k = 0; k < transformedPoints.Length; k++)
            {
                ref PointF reference = ref transformedPoints[k];
                reference.X -= left;
                reference.Y -= top;
            }
            contours[contourCount++] = transformedPoints;
            totalIntersections += maxIntersections;
        }
        float[] intersections = new float[totalIntersections];
        bool[] directions = new bool[totalIntersections];
        fixed (byte* bytes = entry.Bitmap)
        {
            byte* dst = bytes;
            for (int y = 0; y < height; y++)
            {
                // Rows are sampled at y + 0.5. The pairs of values from intersections are rounded
                // to columns and passed as a start column and a length.
                int found = PixelOps.r(contours, intersections, directions, (float)y + 0.5f);
                for (int m = 0; m < found; m += 2)
                {
                    int x0 = (int)(intersections[m] + 0.5f);
                    int x1 = (int)(intersections[m + 1] + 0.5f);
                    PixelOps.ad(dst, x0, x1 - x0);
                }
                dst += width >> 3;
            }
        }
        return entry;
    }

    /// <summary>
    /// Same segment-to-figure conversion as CffGlyphCache.BuildPath, but the segment list is read
    /// from font.n[code].Segments.
    /// </summary>
    private global::GrapeCity.Documents.Imaging.PathBuilder BuildPath(int code, float scaleX, float scaleY)
    {
        FloatPair[] points = font.n[code].Segments;
        if (points.Length == 0)
        {
            return null;
        }
        global::GrapeCity.Documents.Imaging.PathBuilder pathBuilder = new global::GrapeCity.Documents.Imaging.PathBuilder(8, false);
        for (int i = 0; i < points.Length; i++)
        {
            FloatPair point = points[i];
            float x = (float)point.First * scaleX;
            float y = (float)point.Second * scaleY;
            if (point is FloatRect curve)
            {
                float x1 = (float)curve.Width * scaleX;
                float y1 = (float)curve.Height * scaleY;
                float x2 = (float)curve.X * scaleX;
                float y2 = (float)curve.Y * scaleY;
                pathBuilder.AddCubicBezier(new PointF(x1, y1), new PointF(x2, y2), new PointF(x, y));
            }
            else if (point is Extent)
            {
                pathBuilder.AddLine(x, y);
            }
            else if (point is Offset2)
            {
                if (pathBuilder.FigureStarted)
                {
                    if (pathBuilder.FigureHasSegments)
                    {
                        pathBuilder.EndFigure(true);
                    }
                    else
                    {
                        pathBuilder.CancelFigure();
                    }
                }
                pathBuilder.BeginFigure(x, y);
            }
        }
        if (pathBuilder.FigureStarted)
        {
            if (pathBuilder.FigureHasSegments)
            {
                pathBuilder.EndFigure(true);
            }
            else
            {
                pathBuilder.CancelFigure();
            }
        }
        return pathBuilder;
    }

    /// <summary>
    /// Same compaction as in CffGlyphCache: gather every entry, sort by stamp, keep the newest
    /// retainCount, reset their stamps, and re-sort large buckets by code.
    /// </summary>
    private void Compact()
    {
        GlyphEntry[] entries = new GlyphEntry[count];
        int copied = 0;
        for (int i = 0; i < 60; i++)
        {
            GlyphBucket bucket = buckets[i];
            if (bucket != null)
            {
                int bucketCount = bucket.Count;
                if (bucketCount > 0)
                {
                    Array.Copy(bucket.Entries, 0, entries, copied, bucketCount);
                    Array.Clear(bucket.Entries, 0, bucketCount);
                    bucket.Count = 0;
                    bucket.SortedCount = 0;
                    copied += bucketCount;
                }
            }
        }
        Array.Sort(entries, 0, count, new GlyphStampComparer());
        // For example, count 1200 with retainCount 400 keeps the 400 entries that have the highest
        // stamps.
        int first = count - retainCount;
        count = retainCount;
        if (first < 0)
        {
            count += first;
            first = 0;
        }
        for (int i = first; i < entries.Length; i++)
        {
            GlyphEntry entry = entries[i];
            entry.Stamp = 0u;
            GlyphBucket target = buckets[entry.Size - 4];
            target.Entries[target.Count] = entry;
            target.Count++;
        }
        GlyphCodeComparer comparer = new GlyphCodeComparer();
        for (int i = 0; i < 60; i++)
        {
            GlyphBucket bucket = buckets[i];
            if (bucket != null)
            {
                int bucketCount = bucket.Count;
                if (bucketCount > 5)
                {
                    Array.Sort(bucket.Entries, 0, bucketCount, comparer);
                    bucket.SortedCount = bucketCount;
                }
            }
        }
        stamp = 0u;
    }

    /// <summary>
    /// Resets the entry total and the stamp in both modes, so later compactions see a consistent
    /// count.
    /// </summary>
    internal void Clear(bool removeBuckets)
    {
        if (removeBuckets)
        {
            Array.Clear(buckets, 0, 60);
        }
        else
        {
            for (int i = 0; i < 60; i++)
            {
                GlyphBucket bucket = buckets[i];
                if (bucket != null && bucket.Count > 0)
                {
                    Array.Clear(bucket.Entries, 0, bucket.Count);
                    bucket.Count = 0;
                    bucket.SortedCount = 0;
                }
            }
        }
        count = 0;
        stamp = 0u;
    }
}

/// <summary>
/// Holds the entries for one size. Positions below SortedCount are ordered by code, and the
/// positions from there up to Count form an unsorted tail of at most seven entries.
/// </summary>
internal class GlyphBucket
{
    private GlyphEntry[] entries;
    private int count;
    private int sortedCount;

    internal GlyphEntry[] Entries
    {
        get
        {
            return entries;
        }
        set
        {
            entries = value;
        }
    }

    internal int Count
    {
        get
        {
            return count;
        }
        set
        {
            count = value;
        }
    }

    internal int SortedCount
    {
        get
        {
            return sortedCount;
        }
        set
        {
            sortedCount = value;
        }
    }

    /// <summary>
    /// Starts with room for 48 entries. Add grows the array by half each time it fills, so capacity
    /// goes 48, 72, 108.
    /// </summary>
    internal GlyphBucket()
    {
        Entries = new GlyphEntry[48];
    }

    /// <summary>
    /// Returns the position of code, or -1. It first checks the unsorted tail with an unrolled scan
    /// that covers up to 7 entries, then searches the sorted prefix.
    /// </summary>
    internal int IndexOfCode(int code)
    {
        GlyphEntry[] array = Entries;
        int index = SortedCount;
        int remaining = Count - index;
        if (remaining >= 4)
        {
            if (array[index].Code == code)
            {
                return index;
            }
            if (array[index + 1].Code == code)
            {
                return index + 1;
            }
            if (array[index + 2].Code == code)
            {
                return index + 2;
            }
            if (array[index + 3].Code == code)
            {
                return index + 3;
            }
            remaining -= 4;
            index += 4;
        }
        if (remaining >= 2)
        {
            if (array[index].Code == code)
            {
                return index;
            }
            if (array[index + 1].Code == code)
            {
                return index + 1;
            }
            remaining -= 2;
            index += 2;
        }
        if (remaining > 0 && array[index].Code == code)
        {
            return index;
        }
        // The binary search finds the last sorted entry whose code is at most code. Searching 7 in
        // codes 3, 7, 9: mid 1 moves low to 2, mid 2 moves index to 1, and entry 1 matches.
        int low = 0;
        index = SortedCount - 1;
        while (low <= index)
        {
            int mid = (low + index) >> 1;
            if (code < array[mid].Code)
            {
                index = mid - 1;
            }
            else
            {
                low = mid + 1;
            }
        }
        if (index >= 0 && array[index].Code == code)
        {
            return index;
        }
        return -1;
    }

    /// <summary>
    /// Appends without checking whether the code is already present. GetGlyphs adds an entry only
    /// after IndexOfCode misses, or right after Clear.
    /// </summary>
    internal void Add(GlyphEntry entry)
    {
        GlyphEntry[] array = Entries;
        int capacity = array.Length;
        int used = Count;
        if (capacity == used)
        {
            // Each growth takes half the capacity and multiplies it by 3, and then the used
            // entries are copied across.
            capacity = (capacity >> 1) * 3;
            array = new GlyphEntry[capacity];
            Array.Copy(Entries, 0, array, 0, used);
            Entries = array;
        }
        array[used] = entry;
        used++;
        // Once the unsorted tail reaches 8 entries, the whole used range is sorted by code and
        // marked sorted. This keeps the tail within the 7 entries that IndexOfCode checks.
        if (used - SortedCount >= 8)
        {
            Array.Sort(array, 0, used, new GlyphCodeComparer());
            SortedCount = used;
        }
        Count = used;
    }
}

/// <summary>
/// One cached glyph mask and where to place it. sizeFlags packs the size in bits 0 to 5, emboldened
/// in bit 6 and skewed in bit 7. qualityFlags packs the quality in bits 0 to 5, pending in bit 6
/// and rendered in bit 7.
/// </summary>
internal class GlyphEntry
{
    private byte[] bitmap;
    private uint stamp;
    /// <summary>
    /// Stored as ushort, so a code above 65535 keeps only its low 16 bits.
    /// </summary>
    private readonly ushort code;
    private ushort width;
    private ushort height;
    private short left;
    private short top;
    private byte sizeFlags;
    private byte qualityFlags;

    public int Code => code;

    public int Quality => qualityFlags & 0x3F;

    public int Size => sizeFlags & 0x3F;

    public bool IsEmboldened => (sizeFlags & 0x40) != 0;

    public bool IsSkewed
    {
        get
        {
            return (sizeFlags & 0x80u) != 0;
        }
        set
        {
            if (value)
            {
                sizeFlags |= 128;
            }
            else
            {
                sizeFlags &= 127;
            }
        }
    }

    public bool IsRendered
    {
        get
        {
            return (qualityFlags & 0x80u) != 0;
        }
        set
        {
            if (value)
            {
                qualityFlags |= 128;
            }
            else
            {
                qualityFlags &= 127;
            }
        }
    }

    public bool IsPending
    {
        get
        {
            return (qualityFlags & 0x40u) != 0;
        }
        set
        {
            if (value)
            {
                qualityFlags |= 64;
            }
            else
            {
                qualityFlags &= 191;
            }
        }
    }

    public uint Stamp
    {
        get
        {
            return stamp;
        }
        set
        {
            stamp = value;
        }
    }

    public ushort Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }

    public ushort Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }

    public byte[] Bitmap
    {
        get
        {
            return bitmap;
        }
        set
        {
            bitmap = value;
        }
    }

    public short Left
    {
        get
        {
            return left;
        }
        set
        {
            left = value;
        }
    }

    public short Top
    {
        get
        {
            return top;
        }
        set
        {
            top = value;
        }
    }

    /// <summary>
    /// quality and size are stored as given, so a value above 63 would spill into the flag bits.
    /// The emboldened and skewed bits are ORed into size before it is stored.
    /// </summary>
    internal GlyphEntry(int code, int quality, int size, bool emboldened, bool skewed)
    {
        this.code = (ushort)code;
        qualityFlags = (byte)quality;
        if (emboldened)
        {
            size |= 64;
        }
        if (skewed)
        {
            size |= 128;
        }
        sizeFlags = (byte)size;
    }
}

/// <summary>
/// Compares glyph entries by glyph code.
/// </summary>
internal class GlyphCodeComparer : IComparer<GlyphEntry>
{
    /// <summary>
    /// The subtraction cannot overflow, because both codes come from ushort values between 0 and
    /// 65535.
    /// </summary>
    public int Compare(GlyphEntry a, GlyphEntry b)
    {
        return a.Code - b.Code;
    }
}

/// <summary>
/// Compares glyph entries by their last access stamp.
/// </summary>
internal class GlyphStampComparer : IComparer<GlyphEntry>
{
    /// <summary>
    /// Compares explicitly instead of subtracting, because the difference of two uint stamps would
    /// wrap around and give the wrong sign.
    /// </summary>
    public int Compare(GlyphEntry a, GlyphEntry b)
    {
        uint first = a.Stamp;
        uint second = b.Stamp;
        if (first < second)
        {
            return -1;
        }
        if (first > second)
        {
            return 1;
        }
        return 0;
    }
}
