using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Drawing
{
  /// <summary>
  /// Caches glyphs paths to speed up rendering at the cost of memory overhead.
  /// </summary>
  /// <seealso cref="T:GrapeCity.Documents.Drawing.IGlyphPathCache" />
  /// <seealso cref="T:System.IDisposable" />
  [EditorBrowsable(EditorBrowsableState.Never)]
  internal class GlyphPathCache : IGlyphPathCache, IDisposable
  {
    #region Dispose
    /// <summary>
    /// Disposes every cached path for every font; the dictionary is then dropped, so any later
    /// GetGlyphPath call on this instance fails.
    /// </summary>
    public void Dispose()
    {
      foreach (Dictionary<ushort, IPath> dict in _glyphPathDictDict.Values)
      {
        foreach (var path in dict.Values)
          path.Dispose();
      }
      _glyphPathDictDict = null;
    }
    #endregion

    #region Implementation

    /// <summary>
    /// Reused one-element buffers so a single glyph can be passed to the multi-glyph path builders
    /// without allocating per miss; this makes the cache unsafe for concurrent callers.
    /// </summary>
    ushort[] _glyphs1 = new ushort[1];
    float[] _size1 = new float[1];
    float[] _len1 = new float[1];
    /// <summary>
    /// Passed as the advances array for a single glyph; with length 1 its value is only added after
    /// the glyph, so the glyph always sits at the origin.
    /// </summary>
    float[] _displ1 = new float[1];


    /// <summary>
    /// Dictionary of fonts -> Dictionary of glyph indices to Paths.
    /// </summary>
    Dictionary<object, Dictionary<ushort, IPath>> _glyphPathDictDict =
      new Dictionary<object, Dictionary<ushort, IPath>>();
    #endregion

    /// <summary>
    /// Gets the path of a glyph, building and caching it on first use.
    /// </summary>
    public IPath GetGlyphPath(GcGraphics graphics, Text.Font font, ushort glyphIndex)
    {
      Dictionary<ushort, IPath> glyphPathDict;
      // The outer key is the font object itself, so two distinct font instances for the same face
      // get separate glyph dictionaries.
      if (!_glyphPathDictDict.TryGetValue(font, out glyphPathDict))
      {
        glyphPathDict = new Dictionary<ushort, IPath>();
        _glyphPathDictDict.Add(font, glyphPathDict);
      }

      IPath glyphPath;
      if (!glyphPathDict.TryGetValue(glyphIndex, out glyphPath))
      {
        _glyphs1[0] = glyphIndex;
        // Built at origin and unscaled (units scaled to one em), so one cached path can be reused
        // at any position; the caller supplies placement via the transform.
        glyphPath = graphics.CreateGlyphsPath(font, _glyphs1, _displ1, 1);

        // The cache owns this path and disposes it in Dispose; callers must not dispose what
        // GetGlyphPath returns.
        glyphPathDict.Add(glyphIndex, glyphPath);
      }

      return glyphPath;
    }
    /// <summary>
    /// Gets the path of a glyph, building and caching it on first use.
    /// </summary>
    public IPath GetGlyphPath(GcGraphics graphics, Text.CffTable font, ushort glyphIndex)
    {
      Dictionary<ushort, IPath> glyphPathDict;
      if (!_glyphPathDictDict.TryGetValue(font, out glyphPathDict))
      {
        glyphPathDict = new Dictionary<ushort, IPath>();
        _glyphPathDictDict.Add(font, glyphPathDict);
      }

      IPath glyphPath;
      if (!glyphPathDict.TryGetValue(glyphIndex, out glyphPath))
      {
        _glyphs1[0] = glyphIndex;
        glyphPath = graphics.CreateGlyphsPath(font, _glyphs1, _displ1, 1);

        glyphPathDict.Add(glyphIndex, glyphPath);
      }

      return glyphPath;
    }
    /// <summary>
    /// Gets the path of a glyph, building and caching it on first use.
    /// </summary>
    public IPath GetGlyphPath(GcGraphics graphics, Text.Type1Font font, ushort glyphIndex)
    {
      Dictionary<ushort, IPath> glyphPathDict;
      if (!_glyphPathDictDict.TryGetValue(font, out glyphPathDict))
      {
        glyphPathDict = new Dictionary<ushort, IPath>();
        _glyphPathDictDict.Add(font, glyphPathDict);
      }

      IPath glyphPath;
      if (!glyphPathDict.TryGetValue(glyphIndex, out glyphPath))
      {
        _glyphs1[0] = glyphIndex;
        glyphPath = graphics.CreateGlyphsPath(font, _glyphs1, _displ1, 1);

        glyphPathDict.Add(glyphIndex, glyphPath);
      }

      return glyphPath;
    }
  }
}
