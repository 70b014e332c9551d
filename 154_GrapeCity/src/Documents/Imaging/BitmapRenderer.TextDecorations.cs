/*
 * Renders one text line's glyph runs into the bitmap, then draws their strikethrough and underline
 * segments. A first pass groups adjacent decorated runs that share a line section and baseline
 * into DecorationRun entries, with position and thickness averaged by run length. The second pass
 * draws each run: tab leaders, cached glyph bitmaps, hinted outlines, generic outline paths, color
 * glyphs and strokes. It then draws the decoration slice, walking a cursor through the lists built
 * by the first pass, so the first pass must finish first. The caller's two lists are cleared and
 * refilled, and the renderer's transform is briefly reset during hinted fills.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using static GrapeCity.Documents.Drawing.GcGraphics;
using Pen = GrapeCity.Documents.Drawing.Pen;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Imaging;

// ReSharper disable RedundantArgumentDefaultValue
namespace GrapeCity.Documents.Imaging
{
  public partial class BitmapRenderer
  {
    #region text & fonts

    private void BuildDecorationRuns(TextLayout _textLayout, float _layoutScale, TextLine _textLine, float _x, float _y,
      RectangleF _rect, List<DecorationRun> _strikethroughs, List<DecorationRun> _underlines) 
    {
      // Scratch buffers for glyph ids and cache entries, shared by all runs of the line and grown
      // only when a run needs more room.
      GlyphEntry[] _glyph1 = null;
      ushort[] _glyphs = null;
      // Per-code-point flags, used below to keep runs whose first code point is Arabic out of the
      // bitmap cache.
      var _flags = _textLayout.CodePointFlags;
      int _glyphsCap = 0;

      // Hinting weight: 3 by default, 1 for light hinting and 5 for full hinting. It is passed to
      // the glyph cache and multiplies the ppem key for the hinting interpreter.
      int _weight = 3;
      if (UseLightHinting)
        _weight = 1;
      else if (UseFullHinting)
        _weight = 5;


      DecorationRun _strikethroughRun = null;
      DecorationRun _underlineRun = null;

      // Both output lists are filled from scratch, and the indices they store refer to this line's
      // glyph runs.
      _strikethroughs.Clear();
      _underlines.Clear();

      LineSection _prevLineSection = null;
      float _prevBaselineOffset = 0;

      var _glyphRuns = _textLine.GlyphRuns;

      // cache underlines and strikethroughs
      for (int _glyphRunIndex = 0; _glyphRunIndex < _glyphRuns.Length; _glyphRunIndex++)
      {
        var _glyphRun = _glyphRuns[_glyphRunIndex];
        // Empty runs are skipped in both passes, so they never break or join a decoration group.
        if (_glyphRun.Length <= 0)
          continue;
        var _textFormat = _glyphRun.Format;
        // A run with neither decoration ends any open group, so the next decorated run starts a
        // new one.
        if (!(_textFormat.UnderlineOrDoubleUnderline || _textFormat.Strikethrough))
        { // reset run
          _strikethroughRun = null;
          _underlineRun = null;
          continue;
        }
        var _font = _textFormat.Font;
        // Scale from font design units to output units. It turns the font's decoration metrics and
        // glyph offsets into layout distances.
        float _k = _glyphRun.FontUnitsToSize * _layoutScale;
        // Start and end trims are taken only for left-to-right runs that have glyphs; otherwise
        // the offsets stay zero.
        bool _hasWidth = !_glyphRun.RightToLeft && _glyphRun.GlyphCount > 0;

        if (!_textFormat.Strikethrough)
          _strikethroughRun = null;
        else
        {
          // A new group starts after a gap, on a change of line section, or when the baseline
          // moves by 0.5 or more (a shift up or down). Smaller baseline jitter keeps the line
          // continuous.
          if (_strikethroughRun == null || _glyphRun.LineSection != _prevLineSection || 
            Math.Abs(_glyphRun.BaselineOffset - _prevBaselineOffset) >= 0.5)
          {
            _strikethroughRun = new DecorationRun()
            {
              startIndex = _glyphRunIndex,
              endIndex = _glyphRunIndex,
              position = _font.StrikethroughPosition * _k,
              thickness = _font.StrikethroughThickness * _k,
              length = _glyphRun.Length
            };
            if (_hasWidth)
            {
              // The start trim comes from the first glyph's placement and is applied only on the
              // group's first run. The end trim is applied only on its last run.
              _strikethroughRun.startOffset = _glyphRun.FirstGlyph.XPlacement * _k;
              _strikethroughRun.endOffset = (_glyphRun.LastGlyph.GlyphAdvance - _glyphRun.LastGlyph.RunIndex) * _k;
            }
            _strikethroughs.Add(_strikethroughRun);
          }
          else
          { // update existing look
            // Extends the group with a length-weighted average. For example, old length 30 at
            // position 4 joined by new length 10 at position 8 gives (4*30 + 8*10)/40 = 5. The end
            // trim and endIndex always move to the newest run.
            float _old = _strikethroughRun.length;
            float _new = _glyphRun.Length;
            float _invLen = 1.0f / (_old + _new);
            _strikethroughRun.position = (_strikethroughRun.position * _old + _font.StrikethroughPosition * _k * _new) * _invLen;
            _strikethroughRun.thickness = (_strikethroughRun.thickness * _old + _font.StrikethroughThickness * _k * _new) * _invLen;
            _strikethroughRun.length = _old + _new;
            _strikethroughRun.endOffset = _hasWidth ? (_glyphRun.LastGlyph.GlyphAdvance - _glyphRun.LastGlyph.RunIndex) * _k : 0;
            _strikethroughRun.endIndex = _glyphRunIndex;
          }
        }

        // Underline grouping follows the same rules as strikethrough, using the font's underline
        // metrics. Double underline shares this group.
        if (!_textFormat.UnderlineOrDoubleUnderline)
          _underlineRun = null;
        else
        {
          if (_underlineRun == null || _glyphRun.LineSection != _prevLineSection || 
            Math.Abs(_glyphRun.BaselineOffset - _prevBaselineOffset) >= 0.5)
          {
            _underlineRun = new DecorationRun()
            {
              startIndex = _glyphRunIndex,
              endIndex = _glyphRunIndex,
              position = _font.UnderlinePosition * _k,
              thickness = _font.UnderlineThickness * _k,
              length = _glyphRun.Length,
            };
            if (_hasWidth)
            {
              _underlineRun.startOffset = _glyphRun.FirstGlyph.XPlacement * _k;
              _underlineRun.endOffset = (_glyphRun.LastGlyph.GlyphAdvance - _glyphRun.LastGlyph.RunIndex) * _k;
            }
            _underlines.Add(_underlineRun);
          }
          else
          { // update existing look
            float _old = _underlineRun.length;
            float _new = _glyphRun.Length;
            float _invLen = 1.0f / (_old + _new);
            _underlineRun.position = (_underlineRun.position * _old + _font.UnderlinePosition * _k * _new) * _invLen;
            _underlineRun.thickness = (_underlineRun.thickness * _old + _font.UnderlineThickness * _k * _new) * _invLen;
            _underlineRun.length = _old + _new;
            _underlineRun.endOffset = _hasWidth ? (_glyphRun.LastGlyph.GlyphAdvance - _glyphRun.LastGlyph.RunIndex) * _k : 0;
            _underlineRun.endIndex = _glyphRunIndex;
          }
        }
        // Previous line section and baseline are recorded only for decorated runs, because
        // undecorated runs already reset both groups.
        _prevBaselineOffset = _glyphRun.BaselineOffset;
        _prevLineSection = _glyphRun.LineSection;
      }


      int _idxStrikethroughCur = 0;
      int _idxUnderlineCur = 0;
      // Decoration cursors start at the first group of each list and only move forward as run
      // indices grow.
      _strikethroughRun = _strikethroughs.Count > 0 ? _strikethroughs[0] : null;
      _underlineRun = _underlines.Count > 0 ? _underlines[0] : null;

      for (int _glyphRunIndex = 0; _glyphRunIndex < _glyphRuns.Length; _glyphRunIndex++)
      {
        var _glyphRun = _glyphRuns[_glyphRunIndex];
        if (_glyphRun.Length <= 0)
          continue;
        var _textFormat = _glyphRun.Format;
        Font _font = _textFormat.Font;
        // Font tables are created per run and shared by the cache, hinting and outline paths
        // below.
        var _fontTables = _font.CreateFontTables();
        Drawing.Brush _fillBrush = _textFormat.FillBrush;
        Pen _strokePen = _textFormat.StrokePen;
        // A stroke pen with zero alpha counts as no pen.
        if (_strokePen != null && _strokePen.Color.A == 0)
          _strokePen = null;


        /////////////////////////
        uint _solidFillColor = 0;
        // ForeColor is kept only when its alpha is non-zero; otherwise _defaultColor becomes 0.
        // That zero also suppresses tab leaders and all decorations for this run.
        uint _defaultColor = (uint)_textFormat.ForeColor.ToArgb();
        bool _solidFill = false; // this includes only when alpha != 0
        if ((_defaultColor & 0xff000000) != 0)
          _solidFill = true;
        else
          _defaultColor = 0;

        // Palette drawing applies only to color fonts with a palette, and it is turned off by a
        // solid brush, a hollow format or any other brush.
        bool _paletted = _textFormat.Palette != null && _font.IsColorFont;

        var _solidBrush = _fillBrush as SolidBrush;
        // A solid brush becomes a plain color and is cleared as a brush. Fills below use
        // _solidFillColor when it is non-zero, else _defaultColor.
        if (_solidBrush != null)
        {
          _solidFillColor = (uint)_solidBrush.Color.ToArgb();
          if (0 != (_solidFillColor & 0xff000000))
            _solidFill = true;
          else
            _solidFillColor = 0;
          _paletted = false;
          _fillBrush = null;
        }
        // Hollow text is drawn only as an outline. Without its own pen it gets a ForeColor pen
        // whose width is the format pen's width or the nominal width. With no visible ForeColor,
        // the whole run is skipped, decorations included.
        if (_textFormat.Hollow)
        {
          _paletted = false;
          if (_strokePen == null)
          {
            if (_defaultColor == 0)
              continue;
            _strokePen = new Pen(_textFormat.ForeColor, _textFormat.StrokePen != null ? _textFormat.StrokePen.Width : PixelOps.GetNominalPenWidth(_textFormat, _textLayout));
          }
        }

        // A non-solid brush disables palette drawing. A run with no fill, palette or visible
        // stroke is skipped entirely, so its decorations are skipped too.
        if (_fillBrush != null)
        {
          _paletted = false;
        }
        else if (!(_solidFill || _paletted || _strokePen != null))
          continue;

        var _inlineObject = _glyphRun.InlineObject;
        var _width = _glyphRun.Length * _layoutScale;

        float _k = _glyphRun.FontUnitsToSize * _layoutScale;

        // Run origin in output space: the horizontal offset and the baseline, both scaled by the
        // layout scale and shifted by _x/_y.
        float _offset = _glyphRun.Offset * _layoutScale + _x;
        float _baselineOffset = (_textLine.Position + _glyphRun.BaselineOffset) * _layoutScale + _y;

        // Italic or bold is synthesized when the format asks for it but the font lacks it.
        // Synthesized bold is used only without a stroke pen and for weight classes below 600.
        bool _fakeItalic = _textFormat.FontItalic && !_font.IsItalicOrOblique;
        bool _fakeBold = _strokePen == null && _textFormat.FontBold && !_font.FontBold && _font.WeightClass < 600;
        bool _rtl = _glyphRun.RightToLeft;

        if (_glyphRun.IsTab)
        {
          var _leader = _glyphRun.TabStopLeader;
          // A tab leader is filled with ForeColor only when it is visible, even when the run is
          // hollow.
          if (_leader != TabStopLeader.None && _defaultColor != 0)
          {
            // when hollow here, then _color is the FC
            var _path = CreateTabLeaderPath(_font, _leader, _rtl, _k, _width, _offset, _baselineOffset);
            if (_path != null)
            {
              FillPath(_path, _defaultColor);
            }
          }
        }
        else if (_inlineObject == null)
        {
          // Glyph-space transform, built right to left: optional horizontal character-width scale,
          // then optional skew (italic angle converted from degrees to radians), then translation
          // to the run origin.
          Matrix3x2 _t = Matrix3x2.CreateTranslation(_offset, _baselineOffset);
          if (_textFormat.HasCharWidthScaling)
          {
            _t = Matrix3x2.CreateScale(_textFormat.CharWidthFactor, 1) * _t;
          }
          if (_fakeItalic)
          {
            _t = Matrix3x2.CreateSkew(_font.ItalicAngle * 0.017453292f, 0) * _t;
          }
          Drawing.Pen _penForBold = null;
          if (_fakeBold)
          {
            // Pen for synthesized bold is 2% of the font size in output units. For example, 12 pt
            // at resolution 96 becomes 12*96/72 = 16, giving a pen of 0.32.
            var _fontSize = (float)_textFormat.FontSize * _textLayout.FontScaleFactor;
            if (!_textFormat.FontSizeInGraphicUnits)
              _fontSize *= _textLayout.Resolution / 72;
            var _penSize = _fontSize * 0.02f; // outline ~2% of the font size
            _penForBold = new Drawing.Pen(_penSize);
          }

          GraphicsPath _path = null;

          var _hint = _font.EnableHinting && _textFormat.EnableFontHinting;

          if (!_textFormat.Hollow)
          {
            if (!_paletted)
            {
              bool _rendered = false;
              if (_hint || _textFormat.UseBitmapCache)
              {
                // Full transform including the renderer's transform. The fast paths below inspect
                // it to find its scale.
                var _skT = _t * transform;
                GlyphBitmapDrawer _bitmapRenderer = null;
                GlyphPathBuilder _pathBuilder = null;
                float _size = 0f;
                int _emSize = 0;
                // Fast paths are tried only for plain solid fills with no brush, no fake bold and
                // no stroke. Otherwise _emSize stays 0 and the generic route is used.
                if (_solidFill && _fillBrush == null && !_fakeBold && _strokePen == null)
                {
                  // An axis-aligned transform with equal scales (within 0.02) picks one renderer
                  // and path builder by the sign of M11. A 90-degree rotation, with M11 and M22
                  // near zero and M12 close to -M21, picks by the sign of M12. Any other transform
                  // leaves _size at 0.
                  if (Math.Abs(_skT.M12) < 0.0001f && Math.Abs(_skT.M21) < 0.0001f &&
                      Math.Abs(_skT.M11 - _skT.M22) < 2e-2f)
                  {
                    if (_skT.M11 > 0.0001f)
                    {
                      _bitmapRenderer = DrawGlyphRunHorizontal;
                      _pathBuilder = BuildGlyphRunOutline;
                      _size = _skT.M11;
                    }
                    else if (_skT.M11 < -0.0001f)
                    {
                      _bitmapRenderer = RenderGlyphRunHorizontal;
                      _pathBuilder = BuildHorizontalRunPath;
                      _size = -_skT.M11;
                    }
                  }
                  else if (Math.Abs(_skT.M11) < 0.0001f && Math.Abs(_skT.M22) < 0.0001f &&
                     Math.Abs(_skT.M12 + _skT.M21) < 2e-2f)
                  {
                    if (_skT.M12 > 0.0001f)
                    {
                      _bitmapRenderer = RenderGlyphRunRotated;
                      _pathBuilder = BuildVerticalRunPath;
                      _size = _skT.M12;
                    }
                    else if (_skT.M12 < -0.0001f)
                    {
                      _bitmapRenderer = DrawHorizontalGlyphs;
                      _pathBuilder = BuildVerticalRunPathReversed;
                      _size = -_skT.M12;
                    }
                  }
                  _size *= _k;
                  // Rounded pixel size of the em. For example, _size 0.012 with 1000 units per em
                  // gives 12 + 0.5, which truncates to 12.
                  _emSize = (int)(_size * _font.UnitsPerEm + 0.5f);
                }
                if (_emSize != 0)
                {
                  var _firstGlyph = _glyphRun.FirstGlyph;
                  // The bitmap cache needs no width scaling, caching enabled in both the format
                  // and the font, and a cacheable ppem.
                  if (!_textFormat.HasCharWidthScaling && _textFormat.UseBitmapCache && _font.UseBitmapCache && GlyphCache.IsCacheablePpem(_emSize))
                  { // do not cache Arabic glyphs
                    int _ind = _firstGlyph.CodePointIndex;
                    // A negative code point index has no flags and is still cached.
                    if (_ind < 0 || (_flags[_ind] & CodePointFlags.Arabic) == 0)
                    {
                      var _cache = _font.CacheObject as GlyphCache 
                        ?? _font.GetOrCreateCacheObject(() => new GlyphCache(1200, 400)) as GlyphCache;
                      if (_cache != null)
                      {
                        var _cnt = _glyphRun.GlyphCount;
                        if (_cnt > _glyphsCap)
                        {
                          // Buffers grow to the larger of the need and 1.5 times the old capacity
                          // (halved with integer division). For example, capacity 6 and a run of 7
                          // give max(7, 9) = 9.
                          _glyphsCap = Math.Max(_cnt, (_glyphsCap / 2) * 3);
                          _glyph1 = new GlyphEntry[_glyphsCap];
                          _glyphs = new ushort[_glyphsCap];
                        }
                        var _glyph = _firstGlyph;
                        for (int _i = 0; _i < _cnt; _i++)
                        {
                          _glyphs[_i] = _glyph.GlyphIndex;
                          _glyph = _glyph.NextGlyph;
                        }
                        _cache.LoadGlyphs(_fontTables, _emSize, _weight, _hint, _textFormat.AllowFontSbits, _glyphs, _glyph1, _cnt);
                        // Cached bitmaps are placed with the full transform's translation and the
                        // positive scale. The fill color is the solid brush color if set, else
                        // ForeColor.
                        _bitmapRenderer(_glyph1, _glyphRun, _solidFillColor != 0 ? _solidFillColor : _defaultColor, _skT.M31, _skT.M32, _size);
                        _rendered = true;
                      }
                    }
                  }
                  
                  if (!_rendered && _hint)
                  { // try custom hinting
                    // Hinting interpreter keyed by the font and ppem times weight. A new one is
                    // created when none is available, and a failed initialization marks it
                    // invalidated so it draws nothing.
                    HintingInterpreter _glyphCache = HintingInterpreter.Acquire(_font, _emSize * _weight);
                    if (_glyphCache == null)
                    {
                      try
                      {
                        _glyphCache = new HintingInterpreter(_fontTables);
                        _glyphCache.Initialize(_emSize * _weight);
                      }
                      catch (Exception)
                      {
                        _glyphCache?.Invalidate();
                      }
                    }
                    if (_glyphCache != null)
                    {
                      try
                      {
                        if (!_glyphCache.IsInvalidated)
                        {
                          EnsureFontTables(_fontTables);
                          // The path is built already in device space from the full transform's
                          // offsets and scale. The renderer transform is therefore set to identity
                          // for the fill and restored in finally, even if the fill throws.
                          var _pb = _pathBuilder(_glyphRun, _glyphCache, _fontTables, _size, _skT.M31, _skT.M32, _weight);
                          _path = _pb.ToPath(FillMode.Winding, Matrix3x2.Identity);
                          var _savedTransform = transform;
                          transform = Matrix3x2.Identity;
                          try
                          {
                            FillPath(_path, _solidFillColor != 0 ? _solidFillColor : _defaultColor);
                          }
                          finally
                          {
                            transform = _savedTransform;
                          }
                          _rendered = true;
                        }
                      }
                      finally
                      {
                        // The interpreter is handed back to the font even when it was invalidated
                        // or drawing failed.
                        _glyphCache.CacheInstance(_font);
                      }
                    }
                  }
                }
              }

              // Generic route: the glyph outline is placed by _t and filled with the color or the
              // brush over _rect.
              if (!_rendered && (_solidFill || _fillBrush != null))
              { // generic route, not cached or hinted
                var _pb = BuildGlyphRunPath(_glyphRun, _font, _fontTables, _hint, _k);
                _path = _pb.ToPath(FillMode.Winding, _t);
                if (!_fakeBold)
                {
                  if (_fillBrush == null)
                  {
                    FillPath(_path, _solidFillColor != 0 ? _solidFillColor : _defaultColor);
                  }
                  else
                    FillPath(_path, _fillBrush, _rect);
                }
                else
                {
                  // Fake bold fills the union of the outline widened by the bold pen and the
                  // outline itself.
                  var _region = new Region(_path.Widen(_penForBold), false);
                  _region.CombineWithPath(_path, RegionCombineMode.Union, false);
                  if (_fillBrush == null)
                  {
                    FillRegion(_region, _solidFillColor != 0 ? _solidFillColor : _defaultColor);
                  }
                  else
                    FillRegion(_region, _fillBrush, _rect);
                }
              }
            }
            else if(!_font.PostScript)
            {
              // Color glyphs are drawn per font flavour: PostScript-outline fonts take the second
              // call.
              DrawColorGlyphRun(_glyphRun, _fontTables, _k, _defaultColor, _textFormat.Palette, _t, _penForBold);
            }
            else
            {
              DrawColorGlyphRunCff(_glyphRun, _fontTables, _k, _defaultColor, _textFormat.Palette, _t, _penForBold);
            }
          }

          if (_strokePen != null)
          {
            // Stroke pens rule out the cached and hinted branches, so any existing path here came
            // from the generic route in _t space. Otherwise the outline is built now.
            if (_path == null)
            {
              var _outline = BuildGlyphRunPath(_glyphRun, _font, _fontTables, _hint, _k);
              _path = _outline.ToPath(FillMode.Winding, _t);
            }
            var _region = new Region(_path.Widen(_strokePen), false);

            FillRegion(_region, _strokePen.Color);
          }
          
        }


        ///////////////////////////
        /// strikethrough & underline
        if (_defaultColor != 0)
        {
          // For right-to-left runs the decoration spans _width to the left of the run offset.
          if (_rtl)
            _offset -= _width;
          if (_textFormat.Strikethrough)
          {
            // Advances the cursor to the group covering this run. The first pass made a group for
            // every non-empty decorated run, so one with endIndex at or past this index exists.
            while (_strikethroughRun.endIndex < _glyphRunIndex)
              _strikethroughRun = _strikethroughs[++_idxStrikethroughCur];
            float _lineY = _baselineOffset - _strikethroughRun.position;
            float _x1 = _offset;
            // Start and end trims apply only at the ends of a group, so a group spanning several
            // runs draws as one continuous line.
            if (_strikethroughRun.startIndex == _glyphRunIndex)
              _x1 += _strikethroughRun.startOffset;
            float _x2 = _offset + _width;
            if (_strikethroughRun.endIndex == _glyphRunIndex)
              _x2 -= _strikethroughRun.endOffset;
            var _pathRun = CreateLinePath(new PointF(_x1, _lineY), new PointF(_x2, _lineY), _strikethroughRun.thickness);
            FillPath(_pathRun, _defaultColor);
          }

          if (_textFormat.UnderlineOrDoubleUnderline)
          {
            while (_underlineRun.endIndex < _glyphRunIndex)
              _underlineRun = _underlines[++_idxUnderlineCur];
            float _lineY = _baselineOffset - _underlineRun.position;
            float _x1 = _offset;
            if (_underlineRun.startIndex == _glyphRunIndex)
              _x1 += _underlineRun.startOffset;
            float _x2 = _offset + _width;
            if (_underlineRun.endIndex == _glyphRunIndex)
              _x2 -= _underlineRun.endOffset;
            GraphicsPath _pathRun;
            if (!_textFormat.DoubleUnderline)
              _pathRun = CreateLinePath(new PointF(_x1, _lineY), new PointF(_x2, _lineY), _underlineRun.thickness);
            else
            { // fake underlines
              float _halfWidth = _underlineRun.thickness * 0.5f;
              float _yTop = _lineY - _halfWidth * 1.5f;
              float _yBottom = _lineY + _halfWidth * 1.5f;
              _pathRun = CreateLinePath(new PointF(_x1, _yTop), new PointF(_x2, _yTop), _halfWidth);
              FillPath(_pathRun, _defaultColor);
              _pathRun = CreateLinePath(new PointF(_x1, _yBottom), new PointF(_x2, _yBottom), _halfWidth);
            }
            FillPath(_pathRun, _defaultColor);
          }
        }

      }
    }


    #endregion
  }
}
