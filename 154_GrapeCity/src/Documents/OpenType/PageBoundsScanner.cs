/*
 * Measures the area that a PDF page's content actually covers, and can copy that content into a
 * new stream shifted to the measured box. PageBoundsScanner replays the content in device space at
 * 72 dpi. It grows MinX/MinY/MaxX/MaxY from painted paths, image quads and text layout quads, each
 * clipped by the top of a region stack. Path paints push onto m_regions and state restores pop it.
 * It also records the position and matrix of the first concatenate-matrix operator, and the
 * position of the first nonzero-only fill.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Spec;

using Color = System.Drawing.Color;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;
using Region = GrapeCity.Documents.Imaging.Region;
using FillMode = GrapeCity.Documents.Drawing.FillMode;
using Quadrilateral = GrapeCity.Documents.Common.Quadrilateral;
using Page = GrapeCity.Documents.Pdf.Page;
using RegionFigure = GrapeCity.Documents.OpenType.PathFigure;

namespace GrapeCity.Documents.OpenType
{
  /// <summary>
  /// ページを描いている区域を取得するためのクラス
  /// </summary>
  internal class PageBoundsScanner : ContentStreamRenderer
  {
    /// <summary>
    /// When true, the first nonzero-only fill is recorded but not added to the bounds.
    /// </summary>
    readonly bool m_isRect = false;
    /// <summary>
    /// Stays -1 if no concatenate-matrix operator is seen; both public methods then return empty
    /// results.
    /// </summary>
    private long m_contentStart;
    private Matrix3x2 m_contentMatrix;
    private long m_contentEnd;

    /// <summary>
    /// They start at opposite extremes so the first point sets all four. If nothing is measured,
    /// the box stays inverted and has negative width.
    /// </summary>
    public float MinX, MaxX, MinY, MaxY;

    private List<Region> m_regions = new List<Region>();

    public PageBoundsScanner(
      ContentStreamParser reader, Matrix3x2 matrix, PageResources docDefaults, bool isRect)
      : base(reader, matrix, docDefaults, ErrorMode.Default, null)
    {
      m_isRect = isRect;
      m_contentStart = -1;
      m_contentEnd = -1;
      MinX = float.MaxValue;
      MinY = float.MaxValue;
      MaxX = float.MinValue;
      MaxY = float.MinValue;
    }

    /// <summary>
    /// Closed region figures are built from line points and cubic curves, each figure carrying the
    /// transform m. Even-odd maps to Alternate and any other rule to Winding; segments of other
    /// types are dropped.
    /// </summary>
    private Region CreateRegion(PathState path, FillRule fillMode, Matrix3x2 m)
    {
      var figures = new RegionFigure[path.Figures.Count];
      for (int i = 0; i < figures.Length; i++)
      {
        var pd = path.Figures[i];
        var instructions = new List<IPathSegment>(pd.Segments.Count);
        for (int j = 0; j < pd.Segments.Count; j++)
        {
          var pi = pd.Segments[j];
          if (pi is LineSegment line)
            instructions.Add(new PointSegment(new PointF(line.X, line.Y)));
          else if (pi is CurveSegment curve)
            instructions.Add(new CubicBezierSegment(new PointF(curve.Control1X, curve.Control1Y),
              new PointF(curve.Control2X, curve.Control2Y),
              new PointF(curve.EndX, curve.EndY)));
        }
        figures[i] = new RegionFigure(new PointF(pd.StartX, pd.StartY))
        {
          Segments = instructions,
          Closed = true,
          Transform = m
        };
      }

      return new Region(fillMode == FillRule.EvenOdd ? FillMode.Alternate : FillMode.Winding, figures);
    }

    private void SetTempLTRB(PointF pt)
    {
      MinX = Math.Min(MinX, pt.X);
      MinY = Math.Min(MinY, pt.Y);
      MaxX = Math.Max(MaxX, pt.X);
      MaxY = Math.Max(MaxY, pt.Y);
    }

    /// <summary>
    /// Clips the region by the top of the stack before measuring. The figures carry their own
    /// transforms, so flattening uses identity.
    /// </summary>
    private void SetTempLTRB(Region region)
    {
      if (m_regions.Count > 0)
      {
        region.CombineWithRegion(m_regions[m_regions.Count - 1], RegionCombineMode.Intersect, true);
      }
      region.FlattenFigures(Matrix3x2.Identity);
      SetTempLTRB(new PointF(region.MinX, region.MinY));
      SetTempLTRB(new PointF(region.MaxX, region.MaxY));
    }

    /// <summary>
    /// With no active region the four corners are added directly; otherwise the quad becomes a
    /// closed polygon and is clipped first.
    /// </summary>
    private void SetTempLTRB(Quadrilateral quad)
    {
      if (m_regions.Count > 0)
      {
        var instractions = new List<IPathSegment>(3);
        instractions.Add(new PointSegment(quad.B));
        instractions.Add(new PointSegment(quad.C));
        instractions.Add(new PointSegment(quad.D));
        RegionFigure figure = new RegionFigure(quad.A)
        {
          Segments = instractions,
          Closed = true,
          Transform = Matrix3x2.Identity
        };
        var region = new Region(new IFigure[] { figure });
        SetTempLTRB(region);
      }
      else
      {
        SetTempLTRB(quad.A);
        SetTempLTRB(quad.B);
        SetTempLTRB(quad.C);
        SetTempLTRB(quad.D);
      }
    }

    /// <summary>
    /// 取得更新後的當前剪裁區域
    /// </summary>
    private void SetCurrentClipRegion()
    {
      var path = pathState;
      if (path == null || path.Figures.Count <= 0)
        return;

      // The current path is measured with the even-odd rule under the current matrix.
      Region region = CreateRegion(pathState, FillRule.EvenOdd, graphicsState.Matrix);
      SetTempLTRB(region);
    }

    protected override void OnPathPaint(PathState path, FillRule fillMode)
    {
      // Each paint pushes its region intersected with the previous top, so the top holds the
      // cumulative intersection.
      Region region = CreateRegion(path, fillMode, graphicsState.Matrix);
      if (m_regions.Count > 0)
      {
        region.CombineWithRegion(m_regions[m_regions.Count - 1], RegionCombineMode.Intersect, Matrix3x2.Identity);
      }
      m_regions.Add(region);
    }

    protected override void OnStateRestored()
    {
      // Drops the most recently added region.
      m_regions.RemoveAt(m_regions.Count - 1);
    }

    protected override void ConcatenateMatrix(Matrix3x2 ctm)
    {
      base.ConcatenateMatrix(ctm);
      // Only the first concatenate-matrix operator is recorded; CropContent restarts its copy at
      // this offset.
      if (m_contentStart < 0)
      {
        m_contentMatrix = ctm;
        m_contentStart = ((PdfObjectParserBase)parser).Source.Position - 1;
      }
    }

    protected override void OnImage(PdfName name, PdfImageBase instIma)
    {
      if (instIma == null)
        return;

      // Maps (x, y) to (x, 1 − y) in unit image space, e.g. (0, 0) to (0, 1). Then the current
      // matrix takes the unit square's corners to the image's device quad.
      Matrix3x2 flipY = new Matrix3x2(1, 0, 0, -1, 0, 1);
      Matrix3x2 currentState = Matrix3x2.Multiply(flipY, State.Matrix);
      Quadrilateral quad = Drawing.Extensions.Transform(currentState, new RectangleF(0, 0, 1, 1));
      SetTempLTRB(quad);
    }

    protected override void OnPathPainted(bool stroke, FillRule? fillMode)
    {
      // Operators that neither stroke nor fill add nothing.
      if (!stroke && !fillMode.HasValue)
        return;

      // The first fill with nonzero rule and no stroke records the content end offset.
      if (m_contentEnd < 0 && !stroke && fillMode == FillRule.NonZero)
      {
        m_contentEnd = ((PdfObjectParserBase)parser).Source.Position - 1;
        if (m_isRect)
          return;
      }

      SetCurrentClipRegion();
    }

    protected override void OnTextArray(PdfArray array)
    {
      if (graphicsState.Font == null)
        return;

      // Text is laid out to get its quad; no font or an empty layout adds nothing.
      var quad = graphicsState.Font.Layout(this, array, true, PdfOperatorPosition.Empty);
      if (quad == null || quad.Count <= 0)
        return;
      SetTempLTRB(quad.GetQuadrilateral());
    }


    /// <summary>
    /// 獲取實際圖像所在的區域
    /// </summary>
    public static RectangleF GetContentBounds(Page page, bool isRect)
    {
      // Returns Empty for a page with no content or no concatenate-matrix operator; otherwise
      // returns the raw box, which can be inverted.
      using (var content = page.GetStream())
      {
        if (content == null)
          return RectangleF.Empty;

        var docDefaults = page.Resources;

        var reader = new ContentStreamParser2(page.Doc, content, true, docDefaults);
        // At 72 dpi, device units equal PDF points.
        var userToDeviceMatrix = page.GetUserToDeviceMatrix(72, 72, false);
        var translator = new PageBoundsScanner(reader, userToDeviceMatrix, docDefaults, isRect);
        translator.Initialize();
        if (translator.m_contentStart < 0)
          return RectangleF.Empty;
        return RectangleF.FromLTRB(translator.MinX, translator.MinY, translator.MaxX, translator.MaxY);
      }
    }

    public static void CropContent(Page page, bool isRect, out RectangleF rect, out System.IO.Stream stream)
    {
      // Both outputs stay empty when there is no content, no concatenate-matrix operator, or a box
      // without positive size.
      rect = RectangleF.Empty;
      stream = null;
      using (var content = page.GetStream())
      {
        if (content == null)
          return;

        var docDefaults = page.Resources;

        var reader = new ContentStreamParser2(page.Doc, content, true, docDefaults);
        var userToDeviceMatrix = page.GetUserToDeviceMatrix(72, 72, false);
        var translator = new PageBoundsScanner(reader, userToDeviceMatrix, docDefaults, isRect);
        translator.Initialize();
        if (translator.m_contentStart < 0)
          return;
        rect = RectangleF.FromLTRB(translator.MinX, translator.MinY, translator.MaxX, translator.MaxY);
        if (rect.Width <= 0 || rect.Height <= 0)
          return;

        stream = new MemoryStream();
        ContentWriter writer = new ContentWriter(page.Doc, stream, null, false);

        // Keeps the scale and rotation of the first recorded matrix but replaces its translation
        // with (−MinX, MaxY). For example, a box with left edge 50 and top 700 gives (−50, 700).
        userToDeviceMatrix = translator.m_contentMatrix;
        userToDeviceMatrix.M31 = -translator.MinX;
        userToDeviceMatrix.M32 = translator.MaxY;

        writer.Push();
        writer.Write(userToDeviceMatrix);
        writer.WriteOp(PdfTokens.ConcatMatrix);

        // Black fill and stroke colours are set ahead of the copied content.
        writer.Push();
        writer.WriteColor(Color.Black);
        writer.WriteOp(PdfTokens.FillColorRgb);

        writer.Push();
        writer.WriteColor(Color.Black);
        writer.WriteOp(PdfTokens.StrokeColorRgb);

        // Copies the page content from the recorded offset to its end, after the new preamble;
        // bytes before that offset are not copied.
        content.Seek(translator.m_contentStart, SeekOrigin.Begin);
        writer.WriteContent(content, false);
        writer.Flush();

        // Rewound so the caller reads from the start; the caller owns the returned MemoryStream.
        stream.Seek(0, SeekOrigin.Begin);
      }
    }
  }
}
