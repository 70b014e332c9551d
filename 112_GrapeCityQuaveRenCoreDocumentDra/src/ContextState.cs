/*
 * Tracks the drawing state of a GDI-style metafile replay and maps logical coordinates to output
 * coordinates. Pen, font, brush, colors, mapping mode, window and viewport settings live in one
 * ContextState value. Save copies that value onto a stack and Restore pops it back. The transform
 * matrices, current path, current point, frame and mask sit outside that value, so they are not
 * saved or restored with it. A separate stack of shallow handle-table copies lets
 * RestoreHandleTable dispose objects added since the matching SaveHandleTable. Point mapping
 * applies the anisotropic window-to-viewport step, then the Transform matrix, then per-axis unit
 * factors; ScaleTransform is used only by the ScaleTransform* methods.
 */
namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Drawing;
  using GrapeCity.Documents.Drawing;

  internal sealed class MetafileContext : IDisposable
  {
    /// <summary>
    /// Current attribute set; being a struct, it is copied whole when Save takes a snapshot and
    /// replaced whole when Restore pops one.
    /// </summary>
    private ContextState m_contextStateData;
    private byte[] m_mask;
    private IPath m_currentPath;
    private bool m_isPathUnderConstruction;
    private PointF m_currentPoint;
    private SizeF m_frame;
    private System.Numerics.Matrix3x2 matrix2D = System.Numerics.Matrix3x2.Identity;
    private System.Numerics.Matrix3x2 ScaleMatrix2D = System.Numerics.Matrix3x2.Identity;
    /// <summary>
    /// Objects indexed by metafile handle; RestoreHandleTable replaces this list with a saved one
    /// rather than clearing it.
    /// </summary>
    private ArrayList m_handleTable = new ArrayList();
    /// <summary>
    /// Shallow copies of HandleTable taken by SaveHandleTable; the objects in them are the same
    /// instances as in the live table.
    /// </summary>
    private readonly Stack<ArrayList> handleTableStack = new Stack<ArrayList>();
    /// <summary>
    /// Snapshots pushed by Save, most recent on top.
    /// </summary>
    private readonly Stack<ContextState> states = new Stack<ContextState>();
    /// <summary>
    /// Clip regions; Save records this stack's depth in the snapshot's ClipCount.
    /// </summary>
    private readonly Stack<IClipRegion> clips = new Stack<IClipRegion>();

    public MetafileContext()
    {
      // Starting attributes: black brush, pen and text, white background, 9-point Arial and the
      // text map mode. Window and viewport extents start empty, so anisotropic mapping divides by
      // zero and yields infinite or NaN coordinates until a window extent is set.
      m_contextStateData = new ContextState(
        brush: new SolidBrush(Color.Black),
        font: new GdiFont(
          "Arial",
          9f,
          GrapeCity.Documents.Text.FontStyle.Regular,
          GrapeCity.Documents.Text.TextDecorations.None,
          false,
          0),
        pen: new GrapeCity.Documents.Drawing.Pen(Color.Black),
        mapMode: GrapeCity.Documents.Metafile.Tools.MapMode.Text,
        textColor: Color.Black,
        backColor: Color.White,
        textAlign: GrapeCity.Documents.Metafile.Tools.GdiTextAlign.TA_TOP,
        backgroundFillMode: GrapeCity.Documents.Metafile.Tools.GdiBackgroundFillMode.Transparent,
        polyFillMode: GrapeCity.Documents.Metafile.Tools.GdiPolyFillMode.Winding,
        windowExtent: Size.Empty,
        viewportExtent: Size.Empty,
        windowOrg: Point.Empty,
        viewportOrg: Point.Empty,
        dwRop: GrapeCity.Documents.Metafile.Tools.ROP2.NOP,
        clipCount: 0);
    }

    public void Save()
    {
      // The copy gets the present depth of Clips, not the live ClipCount, so Restore can report
      // how many clips were active at this save.
      this.states.Push(this.m_contextStateData.Snapshot(this.clips.Count));
    }

    /// <summary>
    /// A negative value pops that many saved states, e.g. -2 pops two. A positive value pops until
    /// only that many remain: with 5 saved and relative 2, three are popped and the third-saved
    /// state becomes current. Zero or an empty stack changes nothing. A negative value larger than
    /// the stack depth calls Pop on an empty stack, which throws InvalidOperationException.
    /// </summary>
    public int Restore(int relative)
    {
      int count = this.states.Count;
      if (count > 0)
      {
        if (relative < 0)
        {
          for (int i = relative; i < 0; i++)
          {
            this.m_contextStateData = this.states.Pop();
          }
        }
        else if (relative > 0)
        {
          for (int i = count; i > relative; i--)
          {
            this.m_contextStateData = this.states.Pop();
          }
        }
      }
      // The result is the Clips depth recorded when the now-current state was saved, 0 for the
      // initial state, or whatever ResetClip left.
      return this.m_contextStateData.ClipCount;
    }

    public void SaveHandleTable()
    {
      // Copies references only, so later additions to or removals from HandleTable leave the saved
      // list as it was.
      ArrayList arrayList = new ArrayList();
      foreach (object obj in HandleTable)
      {
        arrayList.Add(obj);
      }
      this.handleTableStack.Push(arrayList);
    }

    public void RestoreHandleTable()
    {
      if (this.handleTableStack.Count > 0)
      {
        // Every object in the current table that is not shared with the saved copy is disposed
        // before the saved list replaces it, so the restored entries stay usable.
        ArrayList saved = this.handleTableStack.Pop();
        foreach (object obj in m_handleTable)
        {
          // Contains compares with Equals and scans the saved list for each entry, so this pass
          // costs the product of both list sizes.
          if (saved.Contains(obj))
            continue;
          IDisposable disposable = obj as IDisposable;
          if (disposable != null)
          {
            disposable.Dispose();
          }
        }
        m_handleTable = saved;
      }
    }

    /// <summary>
    /// get/set       The current drawing attribute mask
    /// </summary>
    public byte[] Mask
    {
      get
      {
        return m_mask;
      }
      set
      {
        m_mask = value;
      }
    }

    /// <summary>
    /// Exposes the live stack itself, so callers can push and pop on it directly; Save reads its
    /// Count.
    /// </summary>
    public Stack<IClipRegion> Clips
    {
      get
      {
        return this.clips;
      }
    }

    public ArrayList HandleTable
    {
      get
      {
        return m_handleTable;
      }
    }

    public IPath CurrentPath
    {
      get
      {
        return this.m_currentPath;
      }
      set
      {
        this.m_currentPath = value;
      }
    }

    public bool IsPathUnderConstruction
    {
      get
      {
        return this.m_isPathUnderConstruction;
      }
      set
      {
        this.m_isPathUnderConstruction = value;
      }
    }

    public PointF CurrentPoint
    {
      get
      {
        return this.m_currentPoint;
      }
      set
      {
        this.m_currentPoint = value;
      }
    }

    public SizeF Frame
    {
      get
      {
        return this.m_frame;
      }
      set
      {
        this.m_frame = value;
      }
    }

    public System.Numerics.Matrix3x2 Transform
    {
      get
      {
        return this.matrix2D;
      }
      set
      {
        this.matrix2D = value;
      }
    }

    public System.Numerics.Matrix3x2 ScaleTransform
    {
      get
      {
        return this.ScaleMatrix2D;
      }
      set
      {
        this.ScaleMatrix2D = value;
      }
    }

    /// <summary>
    /// These accessors read and write fields of the current ContextState in place, so a later
    /// Restore that pops an earlier snapshot undoes the change.
    /// </summary>
    public GrapeCity.Documents.Drawing.Pen Pen
    {
      get { return m_contextStateData.Pen; }
      set { m_contextStateData.Pen = value; }
    }

    public GdiFont Font
    {
      get { return m_contextStateData.Font; }
      set { m_contextStateData.Font = value; }
    }

    public Brush Brush
    {
      get { return m_contextStateData.Brush; }
      set { m_contextStateData.Brush = value; }
    }

    public GrapeCity.Documents.Metafile.Tools.ROP2 Rop2
    {
      get { return m_contextStateData.Rop2; }
      set { m_contextStateData.Rop2 = value; }
    }

    public GrapeCity.Documents.Metafile.Tools.MapMode MapMode
    {
      get { return m_contextStateData.MapMode; }
      set { m_contextStateData.MapMode = value; }
    }

    public Color TextColor
    {
      get { return m_contextStateData.TextColor; }
      set { m_contextStateData.TextColor = value; }
    }

    public Color BackColor
    {
      get { return m_contextStateData.BackColor; }
      set { m_contextStateData.BackColor = value; }
    }

    public GrapeCity.Documents.Metafile.Tools.GdiTextAlign TextAlign
    {
      get { return m_contextStateData.TextAlign; }
      set { m_contextStateData.TextAlign = value; }
    }

    public GrapeCity.Documents.Metafile.Tools.GdiBackgroundFillMode BackgroundFillMode
    {
      get { return m_contextStateData.BackgroundFillMode; }
      set { m_contextStateData.BackgroundFillMode = value; }
    }

    public GrapeCity.Documents.Metafile.Tools.GdiPolyFillMode PolyFillMode
    {
      get { return m_contextStateData.PolyFillMode; }
      set { m_contextStateData.PolyFillMode = value; }
    }


    public Size WindowExtent
    {
      get { return m_contextStateData.WindowExtent; }
      set { m_contextStateData.WindowExtent = value; }
    }
    public Size ViewportExtent
    {
      get { return m_contextStateData.ViewportExtent; }
      set { m_contextStateData.ViewportExtent = value; }
    }
    public Point WindowOrigin
    {
      get { return m_contextStateData.WindowOrigin; }
      set { m_contextStateData.WindowOrigin = value; }
    }

    public Point ViewportOrigin
    {
      get { return m_contextStateData.ViewportOrigin; }
      set { m_contextStateData.ViewportOrigin = value; }
    }

    /// <summary>
    /// Only zeroes the count in the current state; the Clips stack keeps its entries.
    /// </summary>
    public void ResetClip()
    {
      m_contextStateData.ClipCount = 0;
    }

    /// <summary>
    /// Only the current path is released; handle-table objects and saved snapshots are left alone.
    /// </summary>
    public void Dispose()
    {
      (CurrentPath as IDisposable)?.Dispose();
    }

    /// <summary>
    /// In anisotropic mode the width is scaled by the horizontal viewport-to-window ratio, then by
    /// M11 and the units factor, and raised to at least 1. Example: width 2, viewport width 200,
    /// window width 100 and M11 0.5 give 2 × 2 × 0.5 = 2; a width of 0 comes out as 1. Only M11 is
    /// read, so vertical scale and rotation terms do not change the result.
    /// </summary>
    public float TransformedPenWidth
    {
      get
      {
        double width = this.Pen.Width;
        if (this.MapMode == GrapeCity.Documents.Metafile.Tools.MapMode.AnIsotropic)
        {
          width *= ((double)this.ViewportExtent.Width / (double)this.WindowExtent.Width);
        }

        width *= this.Transform.M11 * GetUnitsPerInch();
        // A zero window width makes the ratio infinite, or NaN if the viewport width is also zero,
        // and this comparison does not lower either.
        if (width < 1.0)
          width = 1.0;
        return (float)width;
      }
    }

    private float GetUnitsPerInch()
    {
      switch (MapMode)
      {
        case GrapeCity.Documents.Metafile.Tools.MapMode.Text:
        case GrapeCity.Documents.Metafile.Tools.MapMode.AnIsotropic:
          return 1f;
        default:
          return 1f;
      }
    }

    private float GetVerticalUnitsPerInch()
    {
      switch (MapMode)
      {
        case GrapeCity.Documents.Metafile.Tools.MapMode.Text:
        case GrapeCity.Documents.Metafile.Tools.MapMode.AnIsotropic:
          return 1f;
        default:
          return 1f;
      }
    }

    /// <summary>
    /// Transform a point from logical coordinates to device coordinates
    /// </summary>
    /// <param name="point">point to transform</param>
    /// <returns></returns>
    public PointF ScaleTransformPoint(PointF point)
    {
      // Applies only ScaleTransform, without the anisotropic step, the Transform matrix or the
      // unit factors.
      return ScaleMatrix2D.Transform(point);
    }

    /// <summary>
    /// Transform points from logical coordinates to device coordinates
    /// </summary>
    /// <param name="points">points to transform</param>
    public void ScaleTransformPoints(PointF[] points)
    {
      // Overwrites the caller's array in place.
      for (int i = 0; i < points.Length; ++i)
      {
        points[i] = ScaleMatrix2D.Transform(points[i]);
      }
    }

    /// <summary>
    /// Transform a point from logical coordinates to device coordinates
    /// </summary>
    /// <param name="point">point to transform</param>
    /// <returns></returns>
    public PointF TransformPoint(PointF point)
    {
      // With a vertical font both the window-to-viewport step and the Transform matrix are
      // skipped, leaving only the unit factors.
      if (!Font.IsVertical)
        point = TransformBeforeCoordinateSystemTransformation(point);
      float unitsPerInch = GetUnitsPerInch();
      float verticalUnitsPerInch = GetVerticalUnitsPerInch();
      point.X *= unitsPerInch;
      point.Y *= verticalUnitsPerInch;
      return point;
    }

    private PointF TransformBeforeCoordinateSystemTransformation(PointF pt)
    {
      if (MapMode == GrapeCity.Documents.Metafile.Tools.MapMode.AnIsotropic)
      {
        // deltaVE/deltaWE is the scale factor from GDI logical coords to device coords.
        // scale factor and dimensions here are calculated according to doc for SetWindowExtEx():
        //  https://msdn.microsoft.com/en-us/library/windows/desktop/dd145060(v=vs.85).aspx

        float deltaVE_X = (float)m_contextStateData.ViewportOrigin.X - (float)m_contextStateData.WindowOrigin.X;
        float deltaVE_Y = (float)m_contextStateData.ViewportOrigin.Y - (float)m_contextStateData.WindowOrigin.Y;
        float scaleVE_WE_X = (float)m_contextStateData.ViewportExtent.Width / (float)m_contextStateData.WindowExtent.Width;
        float scaleVE_WE_Y = (float)m_contextStateData.ViewportExtent.Height / (float)m_contextStateData.WindowExtent.Height;
        // Example: viewport origin (10,0), window origin (0,0), viewport extent (200,100) and
        // window extent (100,100) map (5,5) to ((5+10)×2, (5+0)×1) = (30,5) before the matrix.
        pt = new PointF((pt.X + deltaVE_X) * scaleVE_WE_X, (pt.Y + deltaVE_Y) * scaleVE_WE_Y);
      }

      return matrix2D.Transform(pt);
    }


    public void TransformPoints(PointF[] points)
    {
      int count = points.Length;
      // An empty array returns here without reading Font or MapMode.
      if (count == 0)
        return;

      if (!Font.IsVertical)
      {
        // The offsets and ratios are computed once for the whole batch, and each point ends up as
        // TransformPoint would map it.
        if (MapMode == GrapeCity.Documents.Metafile.Tools.MapMode.AnIsotropic)
        {
          // deltaVE/deltaWE is the scale factor from GDI logical coords to device coords.
          // scale factor and dimensions here are calculated according to doc for SetWindowExtEx():
          //  https://msdn.microsoft.com/en-us/library/windows/desktop/dd145060(v=vs.85).aspx

          float deltaVE_X = (float)m_contextStateData.ViewportOrigin.X - (float)m_contextStateData.WindowOrigin.X;
          float deltaVE_Y = (float)m_contextStateData.ViewportOrigin.Y - (float)m_contextStateData.WindowOrigin.Y;
          float scaleVE_WE_X = (float)m_contextStateData.ViewportExtent.Width / (float)m_contextStateData.WindowExtent.Width;
          float scaleVE_WE_Y = (float)m_contextStateData.ViewportExtent.Height / (float)m_contextStateData.WindowExtent.Height;

          for (int i = 0; i < count; ++i)
          {
            points[i] = new PointF((points[i].X + deltaVE_X) * scaleVE_WE_X, (points[i].Y + deltaVE_Y) * scaleVE_WE_Y);
          }
        }

        // This matrix step runs in every mode for a non-vertical font, after the anisotropic step
        // when that applied.
        for (int i = 0; i < count; ++i)
        {
          points[i] = matrix2D.Transform(points[i]);
        }
      }

      float unitsPerInch = GetUnitsPerInch();
      float verticalUnitsPerInch = GetVerticalUnitsPerInch();

      for (int i = 0; i < count; ++i)
      {
        points[i].X *= unitsPerInch;
        points[i].Y *= verticalUnitsPerInch;
      }
    }

    public RectangleF TransformRectangle(RectangleF rect)
    {
      // Only the top-left and bottom-right corners are mapped, giving an axis-aligned result.
      // FromLTRB does not reorder them, so a mirroring transform yields a negative width or
      // height.
      PointF[] points = new PointF[2] { rect.Location, new PointF(rect.Right, rect.Bottom) };
      TransformPoints(points);
      return RectangleF.FromLTRB(points[0].X, points[0].Y, points[1].X, points[1].Y);
    }

    public RectangleF TransformRectangleToInches(RectangleF rect)
    {
      PointF[] points = new PointF[2] { rect.Location, new PointF(rect.Right, rect.Bottom) };
      // Skips the window-to-viewport step and the Transform matrix, applying only the per-axis
      // unit factors.
      TransformPointsToInches(points);
      return RectangleF.FromLTRB(points[0].X, points[0].Y, points[1].X, points[1].Y);
    }

    private void TransformPointsToInches(PointF[] points)
    {
      float unitsPerInch = GetUnitsPerInch();
      float verticalUnitsPerInch = GetVerticalUnitsPerInch();

      int count = points.Length;
      for (int i = 0; i < count; ++i)
      {
        points[i].X *= unitsPerInch;
        points[i].Y *= verticalUnitsPerInch;
      }
    }

    public PointF TransformPointScaleOnly(PointF point)
    {
      // Subtracting the mapped origin removes the translation, leaving only scaling. Example with
      // an X ratio of 2 and an origin offset of 10: 5 maps to 30, the origin maps to 20, and the
      // result is 10. Unlike TransformPoint, this ignores Font.IsVertical.
      point = this.TransformBeforeCoordinateSystemTransformation(point);
      var originTransformed = this.TransformBeforeCoordinateSystemTransformation(PointF.Empty);
      return point - new SizeF(originTransformed);
    }

    /// <summary>
    /// Value type holding the attributes that Save and Restore swap; assigning it copies every
    /// field.
    /// </summary>
    public struct ContextState
    {
      public Brush Brush;
      public GdiFont Font;
      public GrapeCity.Documents.Drawing.Pen Pen;
      public GrapeCity.Documents.Metafile.Tools.MapMode MapMode;
      public Color TextColor;
      public Color BackColor;
      public GrapeCity.Documents.Metafile.Tools.GdiTextAlign TextAlign;
      public GrapeCity.Documents.Metafile.Tools.GdiBackgroundFillMode BackgroundFillMode;
      public GrapeCity.Documents.Metafile.Tools.GdiPolyFillMode PolyFillMode;
      public Size WindowExtent;
      public Size ViewportExtent;
      public Point WindowOrigin;
      public Point ViewportOrigin;
      public GrapeCity.Documents.Metafile.Tools.ROP2 Rop2;

      /// <summary>
      /// Depth of Clips recorded by Save; ResetClip sets it to 0 on the current state.
      /// </summary>
      public int ClipCount;

      public ContextState(
        Brush brush,
        GdiFont font,
        GrapeCity.Documents.Drawing.Pen pen,
        GrapeCity.Documents.Metafile.Tools.MapMode mapMode,
        Color textColor,
        Color backColor,
        GrapeCity.Documents.Metafile.Tools.GdiTextAlign textAlign,
        GrapeCity.Documents.Metafile.Tools.GdiBackgroundFillMode backgroundFillMode,
        GrapeCity.Documents.Metafile.Tools.GdiPolyFillMode polyFillMode,
        Size windowExtent,
        Size viewportExtent,
        Point windowOrg,
        Point viewportOrg,
        GrapeCity.Documents.Metafile.Tools.ROP2 dwRop,
        int clipCount)
      {
        this.Brush = brush;
        this.Font = font;
        this.Pen = pen;
        this.MapMode = mapMode;
        this.TextColor = textColor;
        this.BackColor = backColor;
        this.TextAlign = textAlign;
        this.BackgroundFillMode = backgroundFillMode;
        this.PolyFillMode = polyFillMode;
        this.WindowExtent = windowExtent;
        this.ViewportExtent = viewportExtent;
        this.WindowOrigin = windowOrg;
        this.ViewportOrigin = viewportOrg;
        this.Rop2 = dwRop;
        this.ClipCount = clipCount;
      }

      /// <summary>
      /// Returns a field-for-field copy, except that ClipCount takes the given value.
      /// </summary>
      public ContextState Snapshot(int clipCount)
      {
        return new ContextState(
          this.Brush, this.Font, this.Pen, this.MapMode, this.TextColor, this.BackColor,
          this.TextAlign, this.BackgroundFillMode, this.PolyFillMode, this.WindowExtent, this.ViewportExtent, this.WindowOrigin, this.ViewportOrigin, this.Rop2, clipCount
        );
      }
    }
  }
}
