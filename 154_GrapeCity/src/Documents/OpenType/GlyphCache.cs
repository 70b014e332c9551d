/*
 * Caches 1-bit glyph bitmaps for pixel sizes 4 to 63 at quality levels 1, 3 and 5. It fills them
 * either from embedded bitmap strikes or by flattening and scan-filling TrueType or CFF outlines,
 * with optional hinting. LoadGlyphs is the entry point: under a lock on the instance, it looks up
 * each requested glyph in the bucket for its size, re-renders entries whose flags or hinting mode
 * no longer match, creates missing ones, stamps each with a running counter and writes it to
 * results. When the entry count reaches its limit, ReleaseItems keeps only the entries that sort
 * last by stamp and re-sorts the buckets; when the counter wraps, ClearCache empties everything.
 * The hinting interpreter found during one call is shared through _scaler and passed to
 * CacheInstance when the call ends.
 */
using System;
using System.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
  /// <summary>
  /// Entries live in GlyphBucket objects, one per size and quality pair, grouped into three lazily
  /// created arrays of 60 buckets each.
  /// </summary>
  internal class GlyphCache
  {
    #region Private Constants ///////////////////////////////////////
    /// <summary>
    /// IsCacheablePpem accepts only sizes in this range, and every bucket array is indexed by mid -
    /// 4, so mid 4 maps to index 0 and mid 63 to index 59.
    /// </summary>
    private const int MinGetGlyphIndexSize = 4;
    private const int MaxGetGlyphIndexSize = 63;
    /// <summary>
    /// 63 - 4 + 1 = 60 buckets per quality array.
    /// </summary>
    private const int SlotBitmapArrayLength = MaxGetGlyphIndexSize - MinGetGlyphIndexSize + 1;
    /// <summary>
    /// Limits nesting of composite bitmap components: DrawMonochromeBitComponentGlyphData fails
    /// once level reaches 5.
    /// </summary>
    private const int MaxDrawLevel = 5;

    #endregion Private Constants ///////////////////////////////////////

    #region Instance Fields ///////////////////////////////////////
    /// <summary>
    /// Adding code checks for equality with this value before each add and calls ReleaseItems when
    /// the limit is hit.
    /// </summary>
    private readonly int _maxCachedItemCount;
    /// <summary>
    /// Number of entries ReleaseItems keeps. With the constructor defaults, the cache grows to 1200
    /// entries and is then cut back to 400.
    /// </summary>
    private readonly int _keptItemCount;

    // indexはGetGlyphIndexへのサイズ。indexはmid - 4で計算。
    private GlyphBucket[] _slotBitmaps1;
    /// <summary>
    /// The quality 3 and quality 5 arrays are created only when a call first asks for that quality.
    /// The quality 1 array also holds embedded-bitmap entries on the bitmap-preferring path,
    /// whatever quality was requested.
    /// </summary>
    private GlyphBucket[] _slotBitmaps3;
    private GlyphBucket[] _slotBitmaps5;
    /// <summary>
    /// Hinting interpreter for the current LoadGlyphs call. It is cleared at the start of the call
    /// and set by CreateCachedFontItems, so every hinted glyph in one call uses the same
    /// interpreter.
    /// </summary>
    private HintingInterpreter _scaler;

    /// <summary>
    /// Incremented once per returned glyph, and its value becomes that entry's Stamp. ReleaseItems
    /// and ClearCache reset it to 0.
    /// </summary>
    private uint _counter;
    /// <summary>
    /// Counts adds across all buckets. ReleaseItems relies on it equalling the sum of all bucket
    /// counts, because it sizes its gather array and its sort by this value.
    /// </summary>
    private int _cachedItemCount;
    #endregion Instance Fields ///////////////////////////////////////

    #region Constructors ///////////////////////////////////////
    internal GlyphCache(int maxCachedGlyphs = 1200, int keptGlyphs = 400)
    {
      _maxCachedItemCount = maxCachedGlyphs;
      _keptItemCount = keptGlyphs;
    }

    #endregion Constructors ///////////////////////////////////////

    #region Public Static Methods ///////////////////////////////////////
    /// <summary>
    /// For example, 3 gives false, 4 and 63 give true, and 64 gives false. LoadGlyphs indexes
    /// bucket arrays with mid - 4 without checking, so callers must pass a size this accepts.
    /// </summary>
    internal static bool IsCacheablePpem(int mid)
    {
      return mid <= MaxGetGlyphIndexSize && mid >= MinGetGlyphIndexSize;
    }

    #endregion Public Static Methods ///////////////////////////////////////

    #region Protected Methods ///////////////////////////////////////

    /// <summary>
    /// Gets glyph for specified parameters.
    /// </summary>
    internal void LoadGlyphs(
      FontTables tables, int mid, int quality,
      bool useHinting, bool preferBitmapGlyphs,
      ushort[] glyphIndexes, GlyphEntry[] results, int length)
    {
      // Loaded lazily. Below it is searched at mid - 1, the same size value GetBitmapGlyphInternal
      // matches against strike records, and a hit for the glyph sends it to the embedded-bitmap
      // path.
      CoverageTable ppemTable = tables.EblcPpemData;
      GlyphBucket[] slotBitmaps = null;
      // The lock serializes every read and write of the buckets, the counters and _scaler for the
      // whole batch.
      lock (this)
      {
        // Clearing _scaler makes this call acquire an interpreter for its own size, mid * quality,
        // which stays constant for the whole call.
        _scaler = null;
        try
        {
          // Embedded bitmaps are looked up first, in the quality 1 buckets. Outline renderings at
          // the requested quality are the fallback.
          if (preferBitmapGlyphs && tables.Font.HasEblcPpemTable)
          {
            // This path always needs the quality 1 array, because embedded bitmaps are stored
            // there even when quality is 3 or 5.
            if (_slotBitmaps1 == null)
            {
              _slotBitmaps1 = new GlyphBucket[SlotBitmapArrayLength];
              // fallbackに使うために、必要になったタイミングでEblcテーブルを強制的にロード。
              if (ppemTable == null)
              {
                tables.LoadTables(TableTag.EblcPpem);
                ppemTable = tables.EblcPpemData;
              }
            }

            // Only qualities 1, 3 and 5 have bucket arrays.
            if (quality == 1)
              slotBitmaps = _slotBitmaps1;
            else if (quality == 3)
            {
              slotBitmaps = _slotBitmaps3;
              if (slotBitmaps == null)
              {
                slotBitmaps = new GlyphBucket[SlotBitmapArrayLength];
                _slotBitmaps3 = slotBitmaps;
              }
            }
            else if (quality == 5)
            {
              slotBitmaps = _slotBitmaps5;
              if (slotBitmaps == null)
              {
                slotBitmaps = new GlyphBucket[SlotBitmapArrayLength];
                _slotBitmaps5 = slotBitmaps;
              }
            }

            // glyphSlot is the quality 1 bucket for this size and fallbackSlots is the bucket for
            // the requested quality. When quality is 1 they are the same bucket.
            var glyphSlot = _slotBitmaps1[mid - 4];

            var fallbackSlots = slotBitmaps[mid - 4];

            for (int i = 0; i < length; i++)
            {
              var glyph = glyphIndexes[i];
              GlyphEntry b = null;
              bool isFallback = false;

              if (glyphSlot != null)
              {
                int index = glyphSlot.IndexOfCode(glyph);
                if (index >= 0)
                {
                  b = glyphSlot.Entries[index];
                  // Entries with IsEmboldened set are returned as they are. Other entries may be
                  // rebuilt first.
                  if (!b.IsEmboldened)
                  {
                    // An IsSkewed entry gets another try at the embedded bitmap. If that fails and
                    // the hinting mode differs, the outline is re-rendered. Otherwise the flag is
                    // cleared so the retry is not repeated on later calls.
                    if (b.IsSkewed)
                    {
                      // Load new item
                      var newOne = GetBitmapGlyphInternal(tables, glyph, mid);
                      if (newOne != null)
                        b = newOne;
                      else if (b.IsPending != useHinting)
                        b = CreateCachedFontItems(tables, glyph, mid, b.Quality, useHinting, false);
                      else
                        b.IsSkewed = false;
                      glyphSlot.Entries[index] = b;
                    }
                    else if (b.IsPending != useHinting)
                    {
                      b = CreateCachedFontItems(tables, glyph, mid, b.Quality, useHinting, false);
                      glyphSlot.Entries[index] = b;
                    }
                  }
                }
              }
              if (b == null)
              {
                // Skipped for quality 1, because fallbackSlots is then the bucket that was just
                // searched.
                if (fallbackSlots != null && quality != 1)
                {
                  int index = fallbackSlots.IndexOfCode(glyph);
                  if (index >= 0)
                  {
                    b = fallbackSlots.Entries[index];
                    // An IsSkewed entry found here is not returned directly; it is routed to the
                    // embedded-bitmap attempt below.
                    if (b.IsSkewed)
                      isFallback = true;
                    else if (b.IsPending != useHinting)
                    {
                      b = CreateCachedFontItems(tables, glyph, mid, quality, useHinting, false);
                      fallbackSlots.Entries[index] = b;
                    }
                  }
                }

                // Not cached at either level. The glyph still takes the embedded-bitmap path if
                // the ppem table lists it for this size.
                if (b == null)
                {
                  // use EBT
                  if (ppemTable == null)
                  {
                    tables.LoadTables(TableTag.EblcPpem);
                    ppemTable = tables.EblcPpemData;
                  }

                  int match = ppemTable.IndexOf(mid - 1);
                  if (match >= 0 && ppemTable.Records[match].Contains(glyph))
                    isFallback = true;
                }

                // Embedded bitmaps are stored in the quality 1 bucket. If the cache is full, it is
                // trimmed before the add so this add does not push the count past the limit.
                if (isFallback)
                {
                  if (_cachedItemCount == _maxCachedItemCount)
                    ReleaseItems();

                  if (glyphSlot == null)
                  {
                    glyphSlot = new GlyphBucket();
                    _slotBitmaps1[mid - 4] = glyphSlot;
                  }

                  // Returns null when there is no EBDT data, no strike for this size, no image for
                  // the glyph, or too few bytes. In that case the code below renders the outline
                  // instead.
                  b = GetBitmapGlyphInternal(tables, glyph, mid);
                  if (b != null)
                  {
                    glyphSlot.Add(b);
                    _cachedItemCount++;
                  }
                }
                // フォールバックに失敗したら通常の字を出力する。
                if (b == null)
                {
                  // Processing for when a normal font does not exist in Slot.
                  if (_cachedItemCount == _maxCachedItemCount)
                    ReleaseItems();
                  if (fallbackSlots == null)
                  {
                    fallbackSlots = new GlyphBucket();
                    slotBitmaps[mid - 4] = fallbackSlots;
                  }
                  // Outline rendering at the requested quality, with useFallback false.
                  b = CreateCachedFontItems(tables, glyph, mid, quality, useHinting, false);
                  fallbackSlots.Add(b);
                  _cachedItemCount++;
                }
              }

              // After 2^32 increments the uint wraps to 0. ClearCache then empties every bucket,
              // and the current entry is re-added so the entry being returned stays cached.
              _counter++;
              if (_counter == 0)
              {
                ClearCache(false);
                fallbackSlots.Add(b);
                _cachedItemCount++;
              }
              // ReleaseItems orders entries by this stamp to decide which ones survive.
              b.Stamp = _counter;
              results[i] = b;
            }
          }
          else
          {
            // Without the bitmap preference, each size and quality pair uses a single bucket.
            if (quality == 1)
            {
              slotBitmaps = _slotBitmaps1;
              if (slotBitmaps == null)
              {
                slotBitmaps = new GlyphBucket[SlotBitmapArrayLength];
                _slotBitmaps1 = slotBitmaps;
              }
            }
            else if (quality == 3)
            {
              slotBitmaps = _slotBitmaps3;
              if (slotBitmaps == null)
              {
                slotBitmaps = new GlyphBucket[SlotBitmapArrayLength];
                _slotBitmaps3 = slotBitmaps;
              }
            }
            else if (quality == 5)
            {
              slotBitmaps = _slotBitmaps5;
              if (slotBitmaps == null)
              {
                slotBitmaps = new GlyphBucket[SlotBitmapArrayLength];
                _slotBitmaps5 = slotBitmaps;
              }
            }

            var slot = slotBitmaps[mid - 4];

            for (int i = 0; i < length; i++)
            {
              var glyph = glyphIndexes[i];
              GlyphEntry b = null;

              if (slot != null)
              {
                int index = slot.IndexOfCode(glyph);
                if (index >= 0)
                {
                  b = slot.Entries[index];
                  // Entries with IsEmboldened set, or rendered with a different hinting mode, are
                  // re-rendered from the outline. IsSkewed is carried over as useFallback.
                  if (b.IsEmboldened || b.IsPending != useHinting)
                  {
                    b = CreateCachedFontItems(tables, glyph, mid, quality, useHinting, b.IsSkewed);
                    slot.Entries[index] = b;
                  }
                }
              }
              else
              {
                slot = new GlyphBucket();
                slotBitmaps[mid - 4] = slot;
              }

              if (b == null)
              {
                bool isFallback = false;
                // The ppem table is loaded only when the font has one. If it lists the glyph at
                // this size, the new outline entry is created with useFallback set.
                if (ppemTable == null && tables.Font.HasEblcPpemTable)
                {
                  tables.LoadTables(TableTag.EblcPpem);
                  ppemTable = tables.EblcPpemData;
                }
                if (ppemTable != null)
                {
                  int match = ppemTable.IndexOf(mid - 1);
                  if (match >= 0 && ppemTable.Records[match].Contains(glyph))
                    isFallback = true;
                }
                if (_cachedItemCount == _maxCachedItemCount)
                  ReleaseItems();

                // The new entry is added to the bucket, which was created above if it was missing.
                b = CreateCachedFontItems(tables, glyph, mid, quality, useHinting, isFallback);
                slot.Add(b);
                _cachedItemCount++;
              }

              _counter++;
              if (_counter == 0)
              {
                ClearCache(false);
                slot.Add(b);
                _cachedItemCount++;
              }
              b.Stamp = _counter;
              results[i] = b;
            }
          }
        }
        finally
        {
          // Runs even if rendering threw. It passes the interpreter used by this call, if any, to
          // CacheInstance with the font.
          _scaler?.CacheInstance(tables.Font);
        }
      }
    }

    /// <summary>
    /// Renders one glyph outline into a 1-bit entry. It gets a path (hinted through the interpreter
    /// when requested and usable, otherwise unhinted TrueType or CFF), flattens the figures, takes
    /// integer bounds, allocates rows padded to whole bytes and fills spans row by row. An outline
    /// with no path, no flattened figures or empty bounds yields an entry with no rendered bitmap.
    /// </summary>
    private GlyphEntry CreateCachedFontItems(FontTables tables, int glyphIndex, int mid, int quality, bool useHinting, bool useFallback)
    {
      GlyphEntry data = new GlyphEntry(glyphIndex, quality, mid, false, useFallback);

      var font = tables.Font;
      // The outline is rendered at mid times quality. For example, mid 12 at quality 3 renders at
      // size 36.
      int size = mid * quality;

      // Minimum bitmap width and height: 2 * quality, so 6 at quality 3.
      int bitMapMinMg = quality << 1;

      GrapeCity.Documents.Imaging.PathBuilder pb = null;
      bool scaled = false;
      if (useHinting)
      {
        // LoadGlyphs compares this flag with useHinting to detect entries rendered in the other
        // mode.
        data.IsPending = true;

        HintingInterpreter scaler = _scaler;
        if (scaler == null)
        {
          // If no cached interpreter exists for this font and size, a new one is built from the
          // tables. If its construction or Initialize throws, the instance, if any, is invalidated
          // so later code skips it.
          scaler = HintingInterpreter.Acquire(font, size);
          if (scaler == null)
          {
            try
            {
              scaler = new HintingInterpreter(tables);
              scaler.Initialize(size);
            }
            catch (Exception)
            {
              scaler?.Invalidate();
            }
          }
          // Stored even when invalidated, so later glyphs in the same call do not retry building
          // it.
          _scaler = scaler;
        }
        if (scaler != null)
        {
          if (!scaler.IsInvalidated)
          {
            try
            {
              // A hinted load that throws leaves scaled false, and the unhinted path below is
              // used. A null path returned without throwing still counts as scaled, so no unhinted
              // retry happens.
              pb = GetGlyphPathScaled(scaler, tables, glyphIndex);
              scaled = true;
            }
            catch (Exception)
            {

            }
          }
        }
      }

      if (!scaled)
      {
        // For example, size 36 on a 2048-unit em gives a scale of 36 / 2048 = 0.017578125.
        float scale = (float)size / (float)font.UnitsPerEm;
        pb = font.PostScript ? GetGlyphPathCff(tables, glyphIndex, scale) : GetGlyphPathTrueType(tables, glyphIndex, scale);
      }

      if (pb == null)
        return data;

      var path = pb.ToPath(GrapeCity.Documents.Drawing.FillMode.Winding);
      var faaa = path.Figures;
      float path_MinX = 0;
      float path_MaxX = 0;
      float path_MinY = 0;
      float path_MaxY = 0;
      int numFigures = 0;
      // Takes the union of the bounds of figures whose Flatten returns true. The first such figure
      // seeds the bounds, so the origin is not included by default.
      for (int i = 0; i < faaa.Length; i++)
      {
        var fig = faaa[i];
        if (fig.Flatten())
        {
          if (numFigures != 0)
          {
            if (path_MinX > fig.TransformedMinX) path_MinX = fig.TransformedMinX;
            if (path_MaxX < fig.TransformedMaxX) path_MaxX = fig.TransformedMaxX;
            if (path_MinY > fig.TransformedMinY) path_MinY = fig.TransformedMinY;
            if (path_MaxY < fig.TransformedMaxY) path_MaxY = fig.TransformedMaxY;
          }
          else
          {
            path_MinX = fig.TransformedMinX;
            path_MaxX = fig.TransformedMaxX;
            path_MinY = fig.TransformedMinY;
            path_MaxY = fig.TransformedMaxY;
          }
          numFigures++;
        }
      }
      if (numFigures == 0)
        return data;
      // Bounds are padded outward and truncated toward zero. MinX 2.3 gives left 2, MinX 0.2 gives
      // (int)(-0.8) = 0, and MinX -1.2 gives (int)(-2.2) = -2. MaxX 10.2 gives right 11, and MaxX
      // -0.7 gives 0.
      int left = (int)(path_MinX < 0.5f ? path_MinX - 1 : path_MinX);
      int right = (int)(path_MaxX < -0.5f ? path_MaxX : path_MaxX + 1);
      int top = (int)(path_MinY < 0.5f ? path_MinY - 1 : path_MinY);
      int bottom = (int)(path_MaxY < -0.5f ? path_MaxY : path_MaxY + 1);

      int width = right - left;
      int height = bottom - top;

      if (width <= 0 || height <= 0)
        return data;

      if (width < bitMapMinMg) width = bitMapMinMg;
      if (height < bitMapMinMg) height = bitMapMinMg;
      // Width is rounded up to a multiple of 8 so each row is whole bytes. For example, left 2 and
      // right 11 give width 9, which becomes 16, a 2-byte row stride.
      width = (width + 7) & ~7;

      data.IsRendered = true;
      data.Left = (short)left;
      // The TrueType and CFF loaders negate font y, so y grows downward. The negated minimum y is
      // then the glyph's highest point above the baseline.
      data.Top = (short)(-top);
      data.Width = (ushort)width;
      data.Height = (ushort)height;
      // For example, width 16 and height 12 give 2 * 12 = 24 bytes.
      data.Bitmap = new byte[(width >> 3) * height];

      PointF[][] xs = new PointF[numFigures][];
      int numPoints = 0;
      int figures = 0;
      // Points of figures with MaxIntersections above zero are shifted so the bitmap's top-left
      // corner becomes the origin. The summed MaxIntersections sizes the scratch arrays xxs and
      // eds.
      for (int j = 0; j < faaa.Length; j++)
      {
        var fig = faaa[j];
        int max = fig.MaxIntersections;
        if (max > 0)
        {
          var g = fig.TransformedPoints;
          for (int i = 0; i < g.Length; i++)
          {
            ref var point = ref g[i];
            point.X -= left;
            point.Y -= top;
          }
          xs[figures] = g;
          numPoints += max;
          figures++;
        }
      }
      float[] xxs = new float[numPoints];
      bool[] eds = new bool[numPoints];
      unsafe
      {
        fixed (byte* bitss = data.Bitmap)
        {
          byte* bits = bitss;
          for (int j = 0; j < height; j++)
          {
            // Each row is sampled at its pixel centre, j + 0.5. The returned count of values in
            // xxs is consumed in pairs, each pair giving the start and end x of a filled run.
            var num = PixelOps.r(xs, xxs, eds, j + 0.5f);
            for (int i = 0; i < num; i += 2)
            {
              // Both ends are rounded to the nearest column, and the run is passed as a start
              // column and a length.
              int x1 = (int)(xxs[i] + 0.5f);
              int x2 = (int)(xxs[i + 1] + 0.5f);

              PixelOps.ad(bits, x1, x2 - x1);
            }
            // Moves to the next row using the byte stride width / 8.
            bits += width >> 3;
          }
        }
      }
      return data;
    }

    /// <summary>
    /// Loads the glyph's points through the hinting interpreter and turns its contours into
    /// figures. Returns null when FillGlyphPoints yields nothing.
    /// </summary>
    private GrapeCity.Documents.Imaging.PathBuilder GetGlyphPathScaled(HintingInterpreter scaler, FontTables tables, int glyf)
    {
      GrapeCity.Documents.Imaging.PathBuilder b = null;

      BitmapRenderer.EnsureFontTables(tables);
      GlyphLoader.ContourRange[] paths = BitmapRenderer.FillGlyphPoints(tables, glyf, scaler);
      if (paths != null)
      {
        b = new GrapeCity.Documents.Imaging.PathBuilder(paths.Length, false);
        BitmapRenderer.AddContourFigures(scaler, b, paths);
      }
      return b;
    }

    private GrapeCity.Documents.Imaging.PathBuilder GetGlyphPathTrueType(FontTables fontTables, int glyph, float scale)
    {
      GlyphLoader.GlyphBase glyphPath = null;
      // The glyf data is loaded on first use. The method returns null if the table is still
      // missing, the glyph has no entry, or it has no contours.
      GlyphLoader glyfTable = fontTables.GlyfDrawData;
      if (glyfTable == null)
      {
        fontTables.LoadTables(TableTag.GlyfDraw);
        glyfTable = fontTables.GlyfDrawData;
      }
      if (glyfTable != null)
        glyphPath = glyfTable.Glyphs[glyph];
      if (glyphPath == null)
        return null;

      glyphPath.EnsureLoaded();
      var contours = glyphPath.Contours;
      int c_cnts = contours.Length;
      if (c_cnts == 0)
        return null;
      GrapeCity.Documents.Imaging.PathBuilder figureBuilder = new GrapeCity.Documents.Imaging.PathBuilder(c_cnts, false);
      var isOn = glyphPath.OnCurveBits;
      for (int i = 0; i < c_cnts; i++)
      {
        var contour = contours[i];
        int st = contour.startPoint;
        int end = contour.endPoint;
        float curX;
        float curY;
        // The figure starts at the first point if it passes the OnCurveBits test, and the loop
        // then skips it. Failing that, it starts at the last point, which the loop then drops. If
        // neither passes, it starts at the midpoint of the two.
        if (PixelOps.a(isOn, st))
        {
          curX = glyphPath.GetX(st) * scale;
          curY = -glyphPath.GetY(st) * scale;
          st++;
        }
        else if (PixelOps.a(isOn, end))
        {
          curX = glyphPath.GetX(end) * scale;
          curY = -glyphPath.GetY(end) * scale;
          end--;
        }
        else
        {
          curX = (glyphPath.GetX(st) + glyphPath.GetX(end)) * scale / 2f;
          curY = -(glyphPath.GetY(st) + glyphPath.GetY(end)) * scale / 2f;
        }
        figureBuilder.BeginFigure(curX, curY);

        for (int j = st; j <= end; j++)
        {
          float x1 = glyphPath.GetX(j) * scale;
          float y1 = -glyphPath.GetY(j) * scale;
          // A point passing the test gets a straight line. An off-curve point followed by an
          // on-curve one gets a quadratic to that point, which is then skipped.
          if (PixelOps.a(isOn, j))
          {
            figureBuilder.AddLine(x1, y1);
            continue;
          }
          else if (j < end)
          {
            float x2 = glyphPath.GetX(j + 1) * scale;
            float y2 = -glyphPath.GetY(j + 1) * scale;
            if (PixelOps.a(isOn, j + 1))
            {
              figureBuilder.AddQuadraticBezier(new PointF(x1, y1), new PointF(x2, y2));
              j++;
              continue;
            }
            else
            {
              // Two off-curve points in a row imply an on-curve point halfway between them. For
              // example, (10,0) and (20,0) give a curve ending at (15,0).
              figureBuilder.AddQuadraticBezier(new PointF(x1, y1), new PointF((x1 + x2) / 2f, (y1 + y2) / 2f));
            }
          }
          else
          {
            // A trailing off-curve point curves back to the figure's start point.
            figureBuilder.AddQuadraticBezier(new PointF(x1, y1), new PointF(curX, curY));
          }
        }
        figureBuilder.EndFigure(true);
      }
      return figureBuilder;
    }

    /// <summary>
    /// The CFF or CFF2 table is loaded on first use. The glyph's FloatPair list comes from its
    /// charstring, and an empty or missing list yields null. The initial capacity of 8 figures is
    /// only a starting size.
    /// </summary>
    private GrapeCity.Documents.Imaging.PathBuilder GetGlyphPathCff(FontTables tables, int glyphIndex, float scaleFactor)
    {
      FloatPair[] glyphBuilder = null;
      GrapeCity.Documents.Imaging.PathBuilder b;
      if (!tables.Font.HasCff2Table)
      {
        CffTable table1 = tables.CffData;
        if (table1 == null)
        {
          tables.LoadTables(TableTag.CFF);
          table1 = tables.CffData;
        }
        if (table1 != null)
        {
          glyphBuilder = table1.CharStrings[glyphIndex].b(table1);
        }
      }
      else
      {
        CffFont table2 = tables.Cff2Data;
        if (table2 == null)
        {
          tables.LoadTables(TableTag.CFF2);
          table2 = tables.Cff2Data;
        }
        if (table2 != null)
          glyphBuilder = table2.CharStrings2[glyphIndex].a(table2);
      }
      if (glyphBuilder == null || glyphBuilder.Length == 0)
        return null;
      const int Capacity = 8;
      b = new GrapeCity.Documents.Imaging.PathBuilder(Capacity, false);
      for (int i = 0; i < glyphBuilder.Length; i++)
      {
        FloatPair seg = glyphBuilder[i];
        var x = seg.First * scaleFactor;
        var y = -seg.Second * scaleFactor;
        // For a FloatRect, Width/Height and X/Y are the two control points and First/Second is the
        // end point, all scaled, with y negated.
        if (seg is FloatRect curveTo)
        {
          var x1 = curveTo.Width * scaleFactor;
          var y1 = -curveTo.Height * scaleFactor;
          var x2 = curveTo.X * scaleFactor;
          var y2 = -curveTo.Y * scaleFactor;
          b.AddCubicBezier(new PointF(x1, y1), new PointF(x2, y2), new PointF(x, y));
        }
        else if (seg is Extent)
        {
          // Draw a line.
          b.AddLine(x, y);
        }
        else if (seg is Offset2)
        {
          // A new figure first closes the open one if it has segments, or cancels it if it is
          // empty, so lone move points leave no figures.
          if (b.FigureStarted)
          {
            if (b.FigureHasSegments)
              b.EndFigure(true);
            else
              b.CancelFigure();
          }
          b.BeginFigure(x, y);
        }
      }
      // The last open figure is closed or cancelled by the same rule.
      if (b.FigureStarted)
      {
        if (b.FigureHasSegments)
          b.EndFigure(true);
        else
          b.CancelFigure();
      }
      return b;
    }

    /// <summary>
    /// Builds a quality 1 entry from embedded bitmap data. It picks the first strike whose Weight
    /// and Depth both equal mid - 1, with LookupClass 1 and the lowest Priority bit set, finds the
    /// glyph's image with ImageBits, and decodes it by format. Any missing table, strike or image,
    /// or too few bytes, returns null. Every decoded bitmap is passed through TrimData.
    /// </summary>
    private GlyphEntry GetBitmapGlyphInternal(FontTables tables, int glyph, int mid)
    {
      GlyphEntry entry;
      GlyphEntry data;
      entry = new GlyphEntry(glyph, 1, mid, true, true);
      mid--;
      OpenTypeLayoutTable eTable = tables.EbdtData;
      if (eTable == null)
      {
        tables.LoadTables(TableTag.EBDT);
        eTable = tables.EbdtData;
        if (eTable == null)
          return default;
      }
      OpenTypeLayoutTable.LookupSubtable[] sets = null;

      foreach (OpenTypeLayoutTable.LookupEntry match in eTable.Entries)
      {
        if (match.Weight == mid && match.Depth == mid && match.LookupClass == 1 && (match.Priority & 1) != 0)
        {
          sets = match.Subtables;
          break;
        }
      }
      if (sets == null)
        return default;
      OpenTypeTags.AdjustmentRecord metrics;
      var map = ImageBits(sets, glyph, out metrics);
      if (map == null)
        return default;
      switch (map.Format)
      {
        // Formats 1 and 6 store rows already padded to whole bytes. For example, width 10 is
        // rounded to 16 and height 12 gives (16 >> 3) * 12 = 24 bytes, which are copied as they
        // are.
        case 1:
          OpenTypeTags.ShortAdjustmentRecord m = map.Header;

          int w = (m.secondValue + 7) & ~7;
          int h = m.firstValue;
          int length = (w >> 3) * h;

          if (length > 0 && map.Bytes.Length >= length)
          {
            entry.Bitmap = CopyMonochrome(map.Bytes, length);
            entry.Width = (ushort)w;
            entry.Height = (ushort)m.firstValue;
            entry.Left = m.offsetX;
            entry.Top = m.offsetY;
            TrimData(entry);
          }
          else
          {
            data = null;
            return data;
          }
          break;
        // Formats 2, 5 and 7 pack rows with no padding. For example, 10 by 12 pixels is 120 bits,
        // which is 15 source bytes, and CopyBitAligned expands this to 2 bytes per row, 24 bytes
        // in total.
        case 2:
          m = map.Header;
          w = m.secondValue;
          h = m.firstValue;
          length = (w * h + 7) >> 3;
          if (length > 0 && map.Bytes.Length >= length)
          {
            entry.Bitmap = CopyBitAligned(map.Bytes, w, h);
            entry.Width = (ushort)((w + 7) & ~7);
            entry.Height = m.firstValue;
            entry.Left = m.offsetX;
            entry.Top = m.offsetY;
            TrimData(entry);
          }
          else
          {
            data = null;
            return data;
          }
          break;
        case 5:
          // Format 5 takes its metrics from the subtable, through ImageBits, rather than from the
          // image record, and fails if the subtable has none.
          if (metrics == null)
          {
            return default;
          }
          w = metrics.secondValue;
          h = metrics.leadingValue;
          length = (w * h + 7) >> 3;
          if (length > 0 && map.Bytes.Length >= length)
          {
            entry.Bitmap = CopyBitAligned(map.Bytes, w, h);
            entry.Width = (ushort)((w + 7) & ~7);
            entry.Height = metrics.leadingValue;
            entry.Left = metrics.offsetX;
            entry.Top = metrics.offsetY;
            TrimData(entry);
          }
          else
          {
            data = null;
            return data;
          }
          break;
        case 6:
          metrics = map.Coverage;
          w = (metrics.secondValue + 7) & ~7;
          h = metrics.leadingValue;
          length = (w >> 3) * h;
          if (length > 0 && map.Bytes.Length >= length)
          {
            entry.Bitmap = CopyMonochrome(map.Bytes, length);
            entry.Width = (ushort)w;
            entry.Height = metrics.leadingValue;
            entry.Left = metrics.offsetX;
            entry.Top = metrics.offsetY;
            TrimData(entry);
          }
          else
          {
            data = null;
            return data;
          }
          break;
        case 7:
          metrics = map.Coverage;
          w = metrics.secondValue;
          h = metrics.leadingValue;
          length = (w * h + 7) >> 3;
          if (length > 0 && map.Bytes.Length >= length)
          {
            entry.Bitmap = CopyBitAligned(map.Bytes, w, h);
            entry.Width = (ushort)((w + 7) & ~7);
            entry.Height = metrics.leadingValue;
            entry.Left = metrics.offsetX;
            entry.Top = metrics.offsetY;
            TrimData(entry);
          }
          else
          {
            data = null;
            return data;
          }
          break;
        // Formats 8 and 9 are composites. A zeroed bitmap of the composite's size is filled by
        // OR-ing in each component, and any component that fails makes the whole glyph fail.
        case 8:
          m = map.Header;
          w = (m.secondValue + 7) & ~7;
          h = m.firstValue;
          length = (w >> 3) * h;
          if (length > 0)
          {
            entry.Bitmap = new byte[length];
            for (int i = 0; i < map.Anchors.Length; i++)
              if (!DrawMonochromeBitComponentGlyphData(map.Anchors[i], sets, entry.Bitmap,
                w, h, 0, 0, 0))
              {
                data = null;
                return data;
              }

            entry.Width = (ushort)w;
            entry.Height = m.firstValue;
            entry.Left = m.offsetX;
            entry.Top = m.offsetY;
            TrimData(entry);
          }
          else
          {
            data = null;
            return data;
          }
          break;
        case 9:
          metrics = map.Coverage;
          w = (metrics.secondValue + 7) & ~7;
          h = metrics.leadingValue;
          length = (w >> 3) * h;
          if (length > 0)
          {
            entry.Bitmap = new byte[length];
            for (int i = 0; i < map.Anchors.Length; i++)
              if (!DrawMonochromeBitComponentGlyphData(map.Anchors[i], sets, entry.Bitmap,
                w, h, 0, 0, 0))
              {
                data = null;
                return data;
              }

            entry.Width = (ushort)w;
            entry.Height = metrics.leadingValue;
            entry.Left = metrics.offsetX;
            entry.Top = metrics.offsetY;
            TrimData(entry);
          }
          else
          {
            data = null;
            return data;
          }
          break;
      }
      // A format outside the listed cases is returned with its bitmap fields left as the
      // constructor set them.
      data = entry;
      return data;
    }

    #endregion Protected Methods ///////////////////////////////////////

    #region Private Static Methods ///////////////////////////////////////

    /// <summary>
    /// Removes blank rows from the top only; width, bottom rows and Left stay unchanged. It locates
    /// the first non-zero byte, converts its offset into a row, and either drops the bitmap when
    /// every byte is zero or copies the rows from that row down.
    /// </summary>
    private static unsafe void TrimData(GlyphEntry data)
    {
      int fSize = data.Width >> 3;
      int lSize = data.Height;
      int top = -1;
      fixed (byte* bits = data.Bitmap)
      {
        byte* cur = bits;
        uint* c_pos32 = (uint*)cur;
        int c = fSize * lSize;
        bool flag = false;
        // Scans four bytes per step. When a word is non-zero, its bytes are checked in memory
        // order to point cur at the first non-zero byte.
        while (c >= 4)
        {
          if ((*c_pos32) != 0)
          {
            cur = (byte*)c_pos32;
            if (*cur == 0)
            {
              if (cur[1] != 0)
              {
                cur++;
              }
              else if (cur[2] != 0)
              {
                cur += 2;
              }
              else
              {
                cur += 3;
              }
            }
            flag = true;
            break;
          }
          c -= 4;
          c_pos32++;
        }
        // Bytes left over after the last whole word, fewer than four, are scanned one at a time.
        if (!flag)
        {
          cur = (byte*)c_pos32;
          while (c != 0)
          {
            if (*cur != 0)
            {
              flag = true;
              break;
            }
            c--;
            cur++;
          }
        }
        if (flag)
        {
          long increment2 = (long)cur - (long)bits;
          // For example, with a 2-byte stride, a first non-zero byte at offset 7 means row 3.
          top = (int)(increment2 / fSize);
        }
      }
      if (top < 0)
      {
        data.Bitmap = null;
        return;
      }
      // Continuing the example with height 12: 9 rows are kept and Top drops by 3, so the shifted
      // bitmap still lines up with the glyph's position.
      if (top > 0)
      {
        int size = lSize - top;
        byte[] newArray = new byte[size * fSize];
        fixed (byte* bits = data.Bitmap, dstC = newArray)
        {
          PixelOps.fw((bits + (top * fSize)), dstC, size * fSize);
        }
        data.Bitmap = newArray;
        data.Height = (ushort)size;
        data.Top -= (short)top;
      }
      data.IsRendered = true;
    }

    /// <summary>
    /// Get image bitmap from specified sets and glyph. Returns bitmap and its metrics.
    /// Would return null if fail to get bitmap.
    /// </summary>
    private static OpenTypeLayoutTable.LookupRecord ImageBits(OpenTypeLayoutTable.LookupSubtable[] sets, int glyph, out OpenTypeTags.AdjustmentRecord metrics)
    {
      // Scans subtables in order. For formats below 4, the image is indexed directly by glyph -
      // StartGlyph, and a null record lets the search move on to the next subtable. Higher formats
      // binary-search records that must be sorted by GlyphId. The subtable's Coverage is returned
      // as metrics.
      for (int i = 0; i < sets.Length; i++)
      {
        var set = sets[i];
        if (glyph >= set.StartGlyph && glyph <= set.EndGlyph)
        {
          OpenTypeLayoutTable.LookupRecord[] tables = set.Records;
          if (set.Format < 4)
          {
            OpenTypeLayoutTable.LookupRecord table = tables[glyph - set.StartGlyph];
            if (table != null)
            {
              metrics = set.Coverage;
              return table;
            }
          }
          else
          {
            int min = 0;
            int tableLength = tables.Length;
            int max = tableLength - 1;
            while (max >= min)
            {
              // Lower-bound search. For GlyphIds [3, 7, 9] and glyph 7, min and max converge so
              // that min is 1, and tables[1] matches.
              var target = (min + max) >> 1;
              if (tables[target].GlyphId < glyph)
              {
                min = target + 1;
              }
              else
              {
                max = target - 1;
              }
            }
            if (min < tableLength)
            {
              var t = tables[min];
              if (t.GlyphId == glyph)
              {
                metrics = set.Coverage;
                return t;
              }
            }
          }
        }
      }
      metrics = null;
      return null;
    }

    /// <summary>
    /// src must hold at least length bytes; every caller checks this before calling.
    /// </summary>
    private static unsafe byte[] CopyMonochrome(byte[] src, int length)
    {
      byte[] ret = new byte[length];
      fixed (byte* @in = src, @out = ret)
      {
        PixelOps.fw(@in, @out, length);
        PixelOps.fs(@out, length);
      }
      return ret;
    }

    /// <summary>
    /// Expands bit-packed rows into rows padded to whole bytes. buf accumulates bits, bufCount
    /// counts the valid ones, and ss counts the source bits not yet read. Each source byte is
    /// looked up in PixelOps.ikv and shifted in above the buffered bits.
    /// </summary>
    private static unsafe byte[] CopyBitAligned(byte[] src, int width, int height)
    {
      byte[] ret = new byte[((width + 7) >> 3) * height];

      int ss = width * height;

      fixed (byte* s = src, d = ret)
      {
        byte* cur = s;
        byte* dest = d;

        uint buf = 0u;
        int bufCount = 0;

        for (int i = 0; i < height; i++)
        {
          int x = width;
          while (x != 0)
          {
            // Refilling only when fewer than 8 bits remain, and adding at most 24, keeps bufCount
            // under 32 so the uint never overflows.
            if (bufCount < 8)
            {
              if (ss < 24)
              {
                while (ss >= 8)
                {
                  buf |= (uint)(PixelOps.ikv[*cur]) << bufCount;
                  bufCount += 8;
                  ss -= 8;
                  cur++;
                }
                // The final partial source byte counts only its remaining ss bits.
                if (ss > 0)
                {
                  buf |= (uint)(PixelOps.ikv[*cur]) << bufCount;
                  bufCount += ss;
                  ss = 0;
                }
              }
              else
              {
                buf |= (uint)(PixelOps.ikv[*cur]) << bufCount;
                bufCount += 8;
                buf |= (uint)(PixelOps.ikv[cur[1]]) << bufCount;
                bufCount += 8;
                buf |= (uint)(PixelOps.ikv[cur[2]]) << bufCount;
                bufCount += 8;
                ss -= 24;
                cur += 3;
              }
            }

            // A full byte of row pixels is written when at least 8 remain. The final partial byte
            // is masked to x bits, and only x bits are consumed, so the next row continues from
            // the following bit. For example, width 10 writes 8 bits, then 2 bits masked with 3.
            if (x >= 8)
            {
              *dest = (byte)buf;
              dest++;
              buf >>= 8;
              bufCount -= 8;
              x -= 8;
            }
            else
            {
              *dest = (byte)(buf & ((1 << x) - 1));
              dest++;
              buf >>= x;
              bufCount -= x;
              x = 0;
            }
          }
        }

      }
      return ret;
    }

    /// <summary>
    /// <para>Copies bitmap glyph component data using specific copier.</para>
    /// </summary>
    private unsafe bool DrawMonochromeBitComponentGlyphData(OpenTypeLayoutTable.GlyphAdjustment map, OpenTypeLayoutTable.LookupSubtable[] sets,
      byte[] target, int targetWidth, int targetHeight, int dx, int dy, int level)
    {
      if (level >= MaxDrawLevel)
      {
        return false;
      }
      byte[] matrix = null;
      int width = 0;
      int height = 0;
      OpenTypeLayoutTable.LookupRecord component = ImageBits(sets, map.Glyph, out OpenTypeTags.AdjustmentRecord metrics);
      if (component == null)
      {
        return false;
      }
      switch (component.Format)
      {
        case 1:
          {
            OpenTypeTags.ShortAdjustmentRecord m = component.Header;
            width = m.secondValue;
            height = m.firstValue;
            int length = ((width + 7) >> 3) * height;

            if (length > 0 && component.Bytes.Length >= length)
            {
              matrix = CopyMonochrome(component.Bytes, length);
            }
          }
          break;
        case 2:
          {
            OpenTypeTags.ShortAdjustmentRecord m = component.Header;
            width = m.secondValue;
            height = m.firstValue;
            int length = (width * height + 7) >> 3;
            if (length > 0 && component.Bytes.Length >= length)
            {
              matrix = CopyBitAligned(component.Bytes, width, height);
            }
          }
          break;
        case 5:
          {
            OpenTypeTags.AdjustmentRecord m = metrics;
            if (m == null)
            {
              return false;
            }
            width = m.secondValue;
            height = m.leadingValue;
            int length = (width * height + 7) >> 3;
            if (length > 0 && component.Bytes.Length >= length)
            {
              matrix = CopyBitAligned(component.Bytes, width, height);
            }
          }
          break;
        case 6:
          {
            OpenTypeTags.AdjustmentRecord m = component.Coverage;
            width = m.secondValue;
            height = m.leadingValue;
            int length = ((width + 7) >> 3) * height;
            if (length > 0 && component.Bytes.Length >= length)
            {
              matrix = CopyMonochrome(component.Bytes, length);
            }
          }
          break;
        case 7:
          {
            OpenTypeTags.AdjustmentRecord m = component.Coverage;
            width = m.secondValue;
            height = m.leadingValue;
            int length = (width * height + 7) >> 3;
            if (length > 0 && component.Bytes.Length >= length)
            {
              matrix = CopyBitAligned(component.Bytes, width, height);
            }
          }
          break;
        case 8:
        case 9:
          {
            for (int i = 0; i < component.Anchors.Length; i++)
            {
              // A nested composite passes on its own offset, so the offsets of every level add up.
              if (!DrawMonochromeBitComponentGlyphData(component.Anchors[i], sets, target, targetWidth, targetHeight, dx + map.XOffset, dy - map.YOffset, level + 1))
              {
                return false;
              }
            }
            return true;
          }

      }
      if (matrix == null)
      {
        return false;
      }

      int sx = 0;
      int sy = 0;
      int x = dx + map.XOffset;
      // XOffset and YOffset are applied in opposite directions: x is added and y subtracted. For
      // example, YOffset 3 with dy 0 gives y = -3, so the component's top 3 rows are clipped.
      int y = dy - map.YOffset;
      int w = width;
      int h = height;

      // Clips to the target. For example, width 10 at x = -3 keeps 7 columns starting at source
      // column 3, and x becomes 0.
      if (x < 0) { w += x; sx = -x; x = 0; }
      if (y < 0) { h += y; sy = -y; y = 0; }
      if (x + w > targetWidth) { w = targetWidth - x; }
      if (y + h > targetHeight) { h = targetHeight - y; }
      if (w <= 0 || h <= 0)
      {
        return true;
      }

      // From here on, w is the exclusive end column in the target.
      w += x;
      int dw = targetWidth >> 3;
      int sw = (width + 7) >> 3;

      fixed (byte* s = matrix, d = target)
      {
        byte* src = s + (sy * sw);
        byte* dest = d + (y * dw);

        for (int j = 0; j < h; j++)
        {
          int curSX = sx;
          for (int i = x; i < w; i++)
          {
            // Both bitmaps keep pixel i at bit (i & 7) of byte i >> 3, lowest bit first.
            if ((src[curSX >> 3] & (1 << (curSX & 7))) != 0)
              dest[i >> 3] |= (byte)(1 << (i & 7));
            curSX++;
          }
          dest += dw;
          src += sw;
        }
      }
      return true;
    }
    #endregion Private Static Methods ///////////////////////////////////////

    #region Instance Methods ///////////////////////////////////////
    /// <summary>
    /// Gathers every entry from all buckets into one array and empties the buckets. It sorts the
    /// array with GlyphStampComparer, puts back only the last _keptItemCount entries with their
    /// stamps reset, then re-sorts the larger buckets by glyph code.
    /// </summary>
    private void ReleaseItems()
    {
      var arrArr = new GlyphEntry[_cachedItemCount];
      int num = 0;
      for (int i = 0; i < SlotBitmapArrayLength; i++)
      {
        var slot = _slotBitmaps1?[i];
        if (slot != null)
        {
          var length = slot.Count;
          if (length > 0)
          {
            Array.Copy(slot.Entries, 0, arrArr, num, length);
            Array.Clear(slot.Entries, 0, length);
            slot.Count = 0;
            slot.SortedCount = 0;
            num += length;
          }
        }
        slot = _slotBitmaps3?[i];
        if (slot != null)
        {
          var length = slot.Count;
          if (length > 0)
          {
            Array.Copy(slot.Entries, 0, arrArr, num, length);
            Array.Clear(slot.Entries, 0, length);
            slot.Count = 0;
            slot.SortedCount = 0;
            num += length;
          }
        }
        slot = _slotBitmaps5?[i];
        if (slot != null)
        {
          var length = slot.Count;
          if (length > 0)
          {
            Array.Copy(slot.Entries, 0, arrArr, num, length);
            Array.Clear(slot.Entries, 0, length);
            slot.Count = 0;
            slot.SortedCount = 0;
            num += length;
          }
        }
      }
      Array.Sort<GlyphEntry>(arrArr, 0, _cachedItemCount, new GlyphStampComparer());
      // For example, 1200 cached and 400 kept gives startIndex 800, so entries 800 to 1199
      // survive. With 300 cached, startIndex is -100, the count becomes 300 and all entries are
      // kept.
      int startIndex = _cachedItemCount - _keptItemCount;
      _cachedItemCount = _keptItemCount;
      if (startIndex < 0)
      {
        _cachedItemCount += startIndex;
        startIndex = 0;
      }
      for (int i = startIndex; i < arrArr.Length; i++)
      {
        GlyphEntry data = arrArr[i];
        // Survivors restart at stamp 0 and the counter is reset below, so entries stamped
        // afterwards sort after them.
        data.Stamp = 0U;
        GlyphBucket[] slots = null;
        switch (data.Quality)
        {
          case 1:
            slots = _slotBitmaps1;
            break;
          case 3:
            slots = _slotBitmaps3;
            break;
          case 5:
            slots = _slotBitmaps5;
            break;
        }
        // Each entry goes back to the bucket chosen by its Quality and by Size - 4.
        var slot2 = slots[data.Size - 4];
        var num3 = slot2.Count;
        slot2.Entries[num3] = data;
        slot2.Count = (num3 + 1);
      }
      var codeComparer = new GlyphCodeComparer();
      for (int j = 0; j < SlotBitmapArrayLength; j++)
      {
        var glyphSlot = _slotBitmaps1?[j];

        if (glyphSlot != null)
        {
          int l = glyphSlot.Count;
          // Only buckets with more than 5 entries are sorted, and SortedCount is recorded for
          // those. Smaller buckets keep SortedCount 0.
          if (l > 5)
          {
            Array.Sort<GlyphEntry>(glyphSlot.Entries, 0, l, codeComparer);
            glyphSlot.SortedCount = l;
          }
        }
        glyphSlot = _slotBitmaps3?[j];
        if (glyphSlot != null)
        {
          int k = glyphSlot.Count;
          if (k > 5)
          {
            Array.Sort<GlyphEntry>(glyphSlot.Entries, 0, k, codeComparer);
            glyphSlot.SortedCount = k;
          }
        }
        glyphSlot = _slotBitmaps5?[j];
        if (glyphSlot != null)
        {
          int m = glyphSlot.Count;
          if (m > 5)
          {
            Array.Sort<GlyphEntry>(glyphSlot.Entries, 0, m, codeComparer);
            glyphSlot.SortedCount = m;
          }
        }
      }

      _counter = 0U;
    }


    /// <summary>
    /// With releaseCache true, the bucket arrays are dropped and LoadGlyphs recreates them lazily.
    /// With false, the arrays and bucket objects are kept but emptied. Either way the entry count
    /// and counter go back to 0.
    /// </summary>
    internal void ClearCache(bool releaseCache)
    {
      if (releaseCache)
      {
        _slotBitmaps1 = null;
        _slotBitmaps3 = null;
        _slotBitmaps5 = null;
      }
      else
      {
        for (int i = 0; i < SlotBitmapArrayLength; i++)
        {
          var glyphSlot = _slotBitmaps1?[i];

          if (glyphSlot != null && glyphSlot.Count > 0)
          {
            Array.Clear(glyphSlot.Entries, 0, glyphSlot.Count);
            glyphSlot.Count = 0;
            glyphSlot.SortedCount = 0;
          }
          glyphSlot = _slotBitmaps3?[i];
          if (glyphSlot != null && glyphSlot.Count > 0)
          {
            Array.Clear(glyphSlot.Entries, 0, glyphSlot.Count);
            glyphSlot.Count = 0;
            glyphSlot.SortedCount = 0;
          }
          glyphSlot = _slotBitmaps5?[i];
          if (glyphSlot != null && glyphSlot.Count > 0)
          {
            Array.Clear(glyphSlot.Entries, 0, glyphSlot.Count);
            glyphSlot.Count = 0;
            glyphSlot.SortedCount = 0;
          }
        }
      }
      _cachedItemCount = 0;
      _counter = 0U;
    }
    #endregion Instance Methods ///////////////////////////////////////
  }
}
