/*
 * Draws a report shape control (rectangle, rounded rectangle or ellipse) with an optional filled
 * background and an outline, and saves and restores its settings. Designer drawing goes through
 * the explicit Draw, which offsets the inch-based bounds and hands device pixels to DrawLocal.
 * Page rendering goes through Render, which either emits vector primitives on the Page for a Solid
 * background style or draws DrawLocal into a bitmap for any other style. Corner radii are kept as
 * percentages, turned into inches by the RectRadius properties and into pixels where GDI+ draws.
 * WriteXml/ReadXml and QuickSave/QuickLoad work in pairs: each writer omits values equal to a
 * default and the matching reader restores that default, so the two sides of a pair must agree on
 * defaults and order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Graphics.Backdrop;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Report control that fills and outlines one of three shapes chosen by Style; its default 1 x
	/// 0.5 size in the DefaultSize attribute matches the size the constructor assigns.
	/// </summary>
	[ToolboxBitmap(typeof(Resources), "Resources.Shape.bmp"), DescriptionRes("Desc_Shape"), TypeConverter(typeof(ShapeConverter)), DefaultProperty("Style"), GrapeCity.QuaveRen.Controls.Design.DefaultSize(1, .5f), DisplayNameFromResource("ShapeDisplayName"), ToolboxItem(true)]
	public sealed class Shape : ARControl, IControlInternal
  {
    /// <summary>
    /// Passed unchanged as the last argument to the Page rounded-rectangle primitives in Render.
    /// </summary>
    private const float Precision = 0.01f;
    private BackgroundStyle _backgroundStyle;
    private ShapeType m_shape;
    /// <summary>
    /// Corner radii as percentages from 0 to 100; a corner left null falls back to Default. Radius
    /// in inches is min(Width, Height) / 200 * percent, so 100 gives half the shorter side. The
    /// initial Default of 10 is the value QuickSave treats as unchanged and QuickLoad restores.
    /// </summary>
    private CornersRadius _cornersRadius = new CornersRadius() { Default = 10f };
    /// <summary>
    /// With this Transparent value and a Solid background style, DrawLocal skips the fill entirely.
    /// </summary>
    private Color _backColor = Color.Transparent;
    private Color _backColor2 = Color.Black;
    private GradientStyle _gradientStyle = GradientStyle.Vertical;
    private System.Drawing.Drawing2D.HatchStyle _hatchStyle = System.Drawing.Drawing2D.HatchStyle.DottedGrid;
    private LineStyle m_lineStyle = LineStyle.Solid;
    private Color m_lineColor = Color.Black;
    /// <summary>
    /// Outline width in points; DrawLocal halves it before converting to pixels, while Render
    /// truncates it to a short for the page pen.
    /// </summary>
    private float m_lineWeight = 1f;

    /// <summary>
    /// Written first by QuickSave so QuickLoad knows which optional values follow; the bit values
    /// are part of the stored binary form, so renumbering them breaks existing data.
    /// </summary>
    enum QuickSaveFlags : uint
    {
      LINECOLOR = 0x0010,
      LINESTYLE = 0x0020,
      LINEWEIGHT = 0x0040,
      BACKCOLOR = 0x0080,
      SHAPE = 0x0100,
      ROUNDINGRADIUS = 0x0200,
      ROUNDINGRADIUSTOPLEFT = 0x0400,
      ROUNDINGRADIUSTOPRIGHT = 0x0800,
      ROUNDINGRADIUSBOTTOMRIGHT = 0x1000,
      ROUNDINGRADIUSBOTTOMLEFT = 0x2000
    }

    /// <summary>
    /// Radius of corner arc TopLeft
    /// </summary>
    private float RectRadiusTL { get { return Math.Min(Height, Width) / 200 * (_cornersRadius.TopLeft ?? _cornersRadius.Default ?? 0); } }

    /// <summary>
    /// Radius of corner arc TopRight
    /// </summary>
    private float RectRadiusTR { get { return Math.Min(Height, Width) / 200 * (_cornersRadius.TopRight ?? _cornersRadius.Default ?? 0); } }

    /// <summary>
    /// Radius of corner arc BottomRight
    /// </summary>
    private float RectRadiusBR { get { return Math.Min(Height, Width) / 200 * (_cornersRadius.BottomRight ?? _cornersRadius.Default ?? 0); } }

    /// <summary>
    /// Radius of corner arc BottomLeft
    /// </summary>
    private float RectRadiusBL { get { return Math.Min(Height, Width) / 200 * (_cornersRadius.BottomLeft ?? _cornersRadius.Default ?? 0); } }

    /// <summary>
    /// Initializes new instance of the <see cref="Shape"/>
    /// </summary>
    public Shape() { this.m_size = new SizeF(1f, .5f); }

    #region public properties

    /// <summary>
    /// Gets or sets the rounding radius for RoundRect shape
    /// </summary>
    [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CornersRadiusConverterPercent,GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), Category("Layout"), DescriptionRes("Desc_Shape_RoundingRadius")]
    public CornersRadius RoundingRadius
    {
      get { return this._cornersRadius; }
      set
      {
        // Every value must lie in 0..100. A null corner passes, because a lifted comparison
        // against null is false, and then uses Default when drawn. For example, TopLeft = 120
        // throws, while TopLeft = null with Default = 50 is accepted.
        CornersRadius cornersRadius = value;

        if (cornersRadius.Default > 100 && cornersRadius.Default != null || cornersRadius.Default < 0 && cornersRadius.Default != null)
          throw new ArgumentOutOfRangeException("RoundingRadius", value, Resources.RoundingRadiusException);
        if (cornersRadius.TopLeft > 100 && cornersRadius.TopLeft != null || cornersRadius.TopLeft < 0 && cornersRadius.TopLeft != null)
          throw new ArgumentOutOfRangeException("RoundingRadius", value, Resources.RoundingRadiusException);
        if (cornersRadius.TopRight > 100 && cornersRadius.TopRight != null || cornersRadius.TopRight < 0 && cornersRadius.TopRight != null)
          throw new ArgumentOutOfRangeException("RoundingRadius", value, Resources.RoundingRadiusException);
        if (cornersRadius.BottomLeft > 100 && cornersRadius.BottomLeft != null || cornersRadius.BottomLeft < 0 && cornersRadius.BottomLeft != null)
          throw new ArgumentOutOfRangeException("RoundingRadius", value, Resources.RoundingRadiusException);
        if (cornersRadius.BottomRight > 100 && cornersRadius.BottomRight != null || cornersRadius.BottomRight < 0 && cornersRadius.BottomRight != null)
          throw new ArgumentOutOfRangeException("RoundingRadius", value, Resources.RoundingRadiusException);

        // Assigned only after all five checks pass, so a rejected value leaves the previous radii
        // in effect.
        this._cornersRadius = value;
      }
    }
    #endregion

    /// <summary>
    /// Designer path: builds the inch rectangle from location and size, shifts it by the caller's
    /// offset, and converts it to device pixels through the site before drawing.
    /// </summary>
    void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
    {
      RectangleF rcItem = new RectangleF(m_location, m_size);
      rcItem.Offset(offsetP);
      DrawLocal(cache.Graphics, controlSite.ToDevice(rcItem));
    }

    /// <summary>
    /// Fills, then outlines, the shape inside a pixel rectangle. Render reuses it to paint its
    /// off-screen bitmap, so it relies only on the Graphics it is given.
    /// </summary>
    private void DrawLocal(Graphics g, Rectangle rect)
    {
      // Pen width in pixels from half the line weight, never below 1. At 96 dpi, 1 pt gives
      // 0.5/72*96 = 0.67, truncated to 0 and raised to 1; 4 pt gives 2/72*96 = 2.67, truncated to
      // 2.
      int lineWeight = Math.Max(1, PointsToPixels(LineWeight / 2f, g.DpiY));

      // A fill is needed when there is a visible back color or when the style is a gradient or
      // pattern that does not depend on BackColor alone.
      if (BackColor != Color.Transparent || BackgroundStyle != BackgroundStyle.Solid)
      {
        Brush brush = g.CreateBrush(BackgroundStyle, BackgroundPattern, GradientStyle, rect, BackColor, BackColor2);
        switch (m_shape)
        {
          case ShapeType.Rectangle:
            g.FillRectangle(brush, rect);
            break;
          // Each corner radius goes from inches to pixels with the horizontal DPI. For example, a
          // 1 x 0.5 inch shape with the default 10 percent gives 0.5/200*10 = 0.025 in, which is 2
          // px at 96 dpi.
          case ShapeType.RoundRect:
            g.FillRound(rect, brush, InchsToPixels(RectRadiusTL, g.DpiX),
              InchsToPixels(RectRadiusTR, g.DpiX), InchsToPixels(RectRadiusBR, g.DpiX),
              InchsToPixels(RectRadiusBL, g.DpiX));
            break;
          case ShapeType.Ellipse:
            g.FillEllipse(brush, rect);
            break;
        }

        brush.Dispose();
      }

      // Transparent line style means no outline; the fill above is still drawn.
      if (m_lineStyle != LineStyle.Transparent)
      {
        using (Pen pen = new Pen(LineColor, lineWeight))
        {
          switch (m_shape)
          {
            case ShapeType.Rectangle:
              // A plain rectangle goes through the same rounded, double-line-aware routine with
              // all four radii set to zero.
              g.DrawRoundWithDoubleLine(rect, pen, Convert.ToInt32(m_lineStyle), 0, 0, 0, 0);
              break;
            case ShapeType.RoundRect:
              g.DrawRoundWithDoubleLine(rect, pen, Convert.ToInt32(m_lineStyle), InchsToPixels(RectRadiusTL, g.DpiX),
                InchsToPixels(RectRadiusTR, g.DpiX), InchsToPixels(RectRadiusBR, g.DpiX),
                InchsToPixels(RectRadiusBL, g.DpiX));
              break;
            case ShapeType.Ellipse:
              // The line style is passed as its integer value so the helper can handle Double as
              // well as other dash styles.
              g.DrawEllipseDoubleLine(rect, pen, Convert.ToInt32(m_lineStyle));
              break;
          }
        }
      }
    }

    /// <summary>
    /// Truncates toward zero, so fractional pixels are dropped (0.025 in at 96 dpi gives 2, not
    /// 2.4); a null input gives 0.
    /// </summary>
    private static int InchsToPixels(float? inchs, float dpi)
    {
      return (int)((inchs ?? 0) * dpi);
    }

    /// <summary>
    /// Points are converted at 72 per inch and then scaled by dpi, again truncating; 9 pt at 96 dpi
    /// gives 12.
    /// </summary>
    private static int PointsToPixels(float? points, float dpi)
    {
      return (int)((points ?? 0) / 72 * dpi);
    }

    /// <summary>
    /// Output path: records the control on the page under its Name, then draws either vector
    /// primitives or a bitmap depending on BackgroundStyle.
    /// </summary>
    void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
    {
      RectangleF rcItem = new RectangleF(m_location, m_size);
      rcItem.Offset(pageOffset);

      // A Solid style is reported as a frame control drawn with vectors; any other style is
      // reported as an image control because it is emitted as a bitmap below.
      if (BackgroundStyle == BackgroundStyle.Solid)
        page.ControlInfoBegin(ControlType.HTMLFrameControl, Name, rcItem);
      else
        page.ControlInfoBegin(ControlType.HTMLImageControl, Name, rcItem);

      if (BackgroundStyle == BackgroundStyle.Solid)
      {
        // The page's drawing state is set before the primitives are called, so the draw calls
        // below use these colors, pen style and width.
        page.BackColor = BackColor;
        page.ForeColor = LineColor;
        page.PenStyle = (PenStyles)(byte)LineStyle;
        // Truncates, so a 1.5 pt line becomes a 1-unit pen and anything below 1 pt becomes 0.
        page.PenWidth = (short)m_lineWeight;

        switch (m_shape)
        {
          case ShapeType.Rectangle:
            if (LineStyle == LineStyle.Double)
              page.DrawRoundRectDoubleLine(rcItem.Left, rcItem.Top, rcItem.Width, rcItem.Height, 0, 0, 0, 0, Precision);
            else
            {
              // Half the weight in inches (weight/72/2). Inflating by minus half of that moves
              // each edge inward; with a 2 pt line, lineWidth is 2/144 in and each edge moves in
              // by 1/144 in.
              float lineWidth = m_lineWeight / 144;
              rcItem.Inflate(-lineWidth / 2, -lineWidth / 2);
              page.DrawRect(rcItem);
            }
            break;
          case ShapeType.RoundRect:
            // The rounded-rect primitives receive each inch radius doubled, with the corners
            // listed as top-left, top-right, bottom-left, bottom-right.
            if (LineStyle == LineStyle.Double)
              page.DrawRoundRectDoubleLine(rcItem.Left, rcItem.Top, rcItem.Width, rcItem.Height, RectRadiusTL * 2,
                RectRadiusTR * 2, RectRadiusBL * 2, RectRadiusBR * 2, Precision);
            else
              page.DrawRoundRect(rcItem.Left, rcItem.Top, rcItem.Width, rcItem.Height, RectRadiusTL * 2,
                RectRadiusTR * 2, RectRadiusBL * 2, RectRadiusBR * 2, Precision);
            break;
          case ShapeType.Ellipse:
            if (LineStyle == LineStyle.Double)
              page.DrawEllipseDoubleLine(rcItem.Left, rcItem.Top, rcItem.Width, rcItem.Height);
            else
              page.DrawEllipse(rcItem.Left, rcItem.Top, rcItem.Width, rcItem.Height);
            break;
        }
      }
      else if (BackgroundStyle != BackgroundStyle.Solid)
      {
        // Bitmap size in pixels from the inch size and the cache DPI, rounded up; a 1 x 0.5 inch
        // shape at 96 dpi gives 96 x 48.
        Rectangle rect = new Rectangle(0, 0, (int)Math.Ceiling(rcItem.Width * cache.DpiX), (int)Math.Ceiling(rcItem.Height * cache.DpiY));
        Bitmap bmp = new Bitmap(rect.Width, rect.Height);
        using (Graphics g = Graphics.FromImage(bmp))
        {
          // Same half-weight pixel width as DrawLocal, but computed with the bitmap Graphics' own
          // DPI.
          double lineWeight = Math.Max(1, PointsToPixels(LineWeight / 2f, g.DpiY));
          int lineWidth;
          // Inset used to keep the outline inside the bitmap. With a computed weight of 6, Double
          // gives max(1, round(6/3)) = 2, and other styles give max(2, round(6/2)) = 3; a weight
          // of 2 or less is used as it is.
          if (LineStyle == LineStyle.Double)
            lineWidth = Math.Max(1, (int)Math.Round(lineWeight / 3));
          else
            lineWidth = lineWeight > 2 ? Math.Max(2, (int)Math.Round(lineWeight / 2)) : (int)lineWeight;

          // Shrinks every side by lineWidth before drawing, so the bitmap is drawn into a
          // rectangle 2*lineWidth smaller in each direction.
          rect.Inflate(-lineWidth, -lineWidth);
          DrawLocal(g, rect);
        }

        // The bitmap is placed back over the original inch rectangle, so the page scales it to the
        // control's size.
        page.DrawImage(bmp, true, rcItem);
      }
      
    }

    /// <summary>
    /// Gets or sets the color of background
    /// </summary>
    [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), Category("Appearance"), DescriptionRes("Desc_Shape_BackColor"), DefaultValue(typeof(Color), "Transparent"), Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.Drawing.Design.UITypeEditor))]
    public Color BackColor
    {
      get { return this._backColor; }
      set { _backColor = value; }
    }

    /// <summary>
    /// Gets or sets the second color of background
    /// </summary>
    [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), Category("Appearance"), DescriptionRes("Desc_Shape_BackColor"), DefaultValue(typeof(Color), "Black"), Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.Drawing.Design.UITypeEditor))]
    public Color BackColor2
    {
      get { return this._backColor2; }
      set { this._backColor2 = value; }
    }

    /// <summary>
    /// Gets or sets the background style of the <see cref="Shape"/>.
    /// </summary>
    [NotifyParentProperty(true), RefreshPropertiesAttribute(RefreshProperties.All), DefaultValue(typeof(BackgroundStyle), "Solid"), DescriptionRes("Desc_Shape_BackStyle"), Category("Appearance")]
    public BackgroundStyle BackgroundStyle
    {
      set { _backgroundStyle = value; }
      get { return _backgroundStyle; }
    }

    /// <summary>
    /// Gets or sets the back gradient of the <see cref="Shape"/>
    /// </summary>
    [DefaultValue(typeof(GradientStyle), "Vertical"), Editor(typeof(GradientEditor), typeof(UITypeEditor)), DescriptionRes("Desc_Shape_GradientStyle"), Category("Appearance")]
    public GradientStyle GradientStyle
    {
      set { _gradientStyle = value; }
      get { return _gradientStyle; }
    }

    /// <summary>
    /// Gets or sets the back pattern of the <see cref="Shape"/>.
    /// </summary>
    [Category("Appearance"), DefaultValue(typeof(System.Drawing.Drawing2D.HatchStyle), "DottedGrid"), DescriptionRes("Desc_Shape_BackgroundPattern"), Editor(typeof(PatternEditor), typeof(UITypeEditor))]
    public System.Drawing.Drawing2D.HatchStyle BackgroundPattern
    {
      set { _hatchStyle = value; }
      get { return _hatchStyle; }
    }

    /// <summary>
    /// Gets or sets the style of lines
    /// </summary>
    [Category("Appearance"), DescriptionRes("Desc_Shape_LineStyle"), DefaultValue(typeof(LineStyle), "Solid")]
    public LineStyle LineStyle
    {
      get { return m_lineStyle; }
      set { m_lineStyle = value; }
    }

    /// <summary>
    /// Gets or sets color for lines
    /// </summary>
    [Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.Drawing.Design.UITypeEditor)), TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"), Category("Appearance"), DescriptionRes("Desc_Shape_LineColor"), DefaultValue(typeof(Color), "Black")]
    public Color LineColor
    {
      get { return m_lineColor; }
      set { m_lineColor = value; }
    }

    /// <summary>
    /// Gets or sets the weight of the lines enclosing <see cref="Shape"/> in points
    /// </summary>
    [Category("Appearance"), DescriptionRes("Desc_Shape_LineWeight"), DefaultValue(1f)]
    public float LineWeight
    {
      get { return m_lineWeight; }
      set { m_lineWeight = value; }
    }

    /// <summary>
    /// Gets or sets the shape for this control
    /// </summary>
    [Category("Appearance"), DescriptionRes("Desc_Shape_Style"), DefaultValue(typeof(ShapeType), "Rectangle")]
    public ShapeType Style
    {
      get { return m_shape; }
      set { m_shape = value; }
    }
    protected override bool WriteXml(XmlElement controlNode)
    {
      // The type attribute is written before the base data, so it is present even when the base
      // write fails and false is returned.
      ARUtils.WriteStringAttr(controlNode, "Type", "AR.Shape");
      if (!base.WriteXml(controlNode))
        return false;

      // White is treated as the default back color here, because ReadXml starts from White before
      // reading attributes.
      if (BackColor != Color.White)
        ARUtils.WriteI4Attr(controlNode, "BackColor", ARUtils.ColorToRGBInt(BackColor));

      if (BackColor2 != Color.Black)
        ARUtils.WriteI4Attr(controlNode, "BackColor2", ARUtils.ColorToRGBInt(BackColor2));

      if (BackgroundStyle != BackgroundStyle.Solid)
        ARUtils.WriteI4Attr(controlNode, "BackgroundStyle", (int) BackgroundStyle);

      if (GradientStyle != GradientStyle.Vertical)
        ARUtils.WriteI4Attr(controlNode, "GradientStyle", (int)GradientStyle);

      if (BackgroundPattern != System.Drawing.Drawing2D.HatchStyle.DottedGrid)
        ARUtils.WriteI4Attr(controlNode, "BackgroundPattern", (int)BackgroundPattern);

      // Marks an opaque back color. ReadXml turns the color Transparent unless BackStyle is 1. For
      // example, a Transparent color writes no BackStyle and loads back as Transparent; White
      // writes no BackColor but BackStyle 1, and loads back as White.
      if (_backColor != Color.Transparent && _backColor != Color.Empty)
        ARUtils.WriteI4Attr(controlNode, "BackStyle", 1);

      if (m_lineColor != Color.Black)
        ARUtils.WriteI4Attr(controlNode, "LineColor", ARUtils.ColorToRGBInt(m_lineColor));

      if (m_lineStyle != LineStyle.Solid)
        ARUtils.WriteI4Attr(controlNode, "LineStyle", (int) m_lineStyle);

      if (m_lineWeight != 1.0f)
        ARUtils.WriteSingleAttr(controlNode, "LineWeight", m_lineWeight);

      if (m_shape != ShapeType.Rectangle)
        ARUtils.WriteI4Attr(controlNode, "Shape", (int) m_shape);

      // Only a positive Default is written; 0 and null are both left out, and ReadXml then uses 0.
      if (_cornersRadius.Default.HasValue)
      {
        if (_cornersRadius.Default > 0 && _cornersRadius.Default != null)
          ARUtils.WriteSingleAttr(controlNode, "RoundingRadius", _cornersRadius.Default.Value);
      }

      // Each corner override is written only when set, so its absence means the corner falls back
      // to Default.
      if (_cornersRadius.TopLeft != null)
        ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusTL", _cornersRadius.TopLeft.Value);

      if (_cornersRadius.TopRight != null)
        ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusTR", _cornersRadius.TopRight.Value);

      if (_cornersRadius.BottomRight != null)
        ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusBR", _cornersRadius.BottomRight.Value);

      if (_cornersRadius.BottomLeft != null)
        ARUtils.WriteSingleAttr(controlNode, "RoundingRadiusBL", _cornersRadius.BottomLeft.Value);
      return true;
    }

    /// <summary>
    /// Restores every property from attributes, first resetting each one to the default that
    /// WriteXml omits, so values from an earlier state never leak through.
    /// </summary>
    protected override bool ReadXml(XmlNode controlNode)
    {
      // A change notification is raised even when the base read fails, so listeners still refresh.
      if (!base.ReadXml(controlNode))
      {
        RaiseOnComponentChanged();
        return false;
      }

      // Reused for every integer attribute, so each value is used only inside the branch where its
      // read succeeded.
      int intValue = 0;

      _backColor = Color.White;
      if (XmlNames.ReadInt32(controlNode, "BackColor", ref intValue))
        _backColor = ARUtils.RGBIntToColor(intValue);

      BackColor2 = Color.Black;
      if (XmlNames.ReadInt32(controlNode, "BackColor2", ref intValue))
        BackColor2 = ARUtils.RGBIntToColor(intValue);

      BackgroundStyle = BackgroundStyle.Solid;
      if (XmlNames.ReadInt32(controlNode, "BackgroundStyle", ref intValue))
        BackgroundStyle = (BackgroundStyle)intValue;

      GradientStyle = GradientStyle.Vertical;
      if (XmlNames.ReadInt32(controlNode, "GradientStyle", ref intValue))
        GradientStyle = (GradientStyle)intValue;

      BackgroundPattern = System.Drawing.Drawing2D.HatchStyle.DottedGrid;
      if (XmlNames.ReadInt32(controlNode, "BackgroundPattern", ref intValue))
        BackgroundPattern = (System.Drawing.Drawing2D.HatchStyle)intValue;

      // Runs after BackColor is read: a missing BackStyle, or any value other than 1, overrides
      // the color read above with Transparent.
      if (XmlNames.ReadInt32(controlNode, "BackStyle", ref intValue))
      {
        if (intValue != 1)
          _backColor = Color.Transparent;
      }
      else
        _backColor = Color.Transparent;

      m_lineColor = Color.Black;
      if (XmlNames.ReadInt32(controlNode, "LineColor", ref intValue))
        m_lineColor = ARUtils.RGBIntToColor(intValue);

      m_lineStyle = LineStyle.Solid;
      if (XmlNames.ReadInt32(controlNode, "LineStyle", ref intValue))
        m_lineStyle = (LineStyle) intValue;

      m_lineWeight = 1.0f;
      XmlNames.ReadSingle(controlNode, "LineWeight", ref m_lineWeight);

      m_shape = ShapeType.Rectangle;
      if (XmlNames.ReadInt32(controlNode, "Shape", ref intValue))
        m_shape = (ShapeType) intValue;

      float floatDefault = 0;
      float floatTL = 0;
      float floatBR = 0;
      float floatBL = 0;
      float floatTR = 0;

      // A missing RoundingRadius gives Default 0, not the constructor's 10, and missing corners
      // become null. The fields are assigned directly, so the RoundingRadius setter's 0..100 check
      // does not run here.
      _cornersRadius = new CornersRadius()
      {
        Default = XmlNames.ReadSingle(controlNode, "RoundingRadius", ref floatDefault) ? floatDefault : 0,
        TopLeft = XmlNames.ReadSingle(controlNode, "RoundingRadiusTL", ref floatTL) ? floatTL : (float?)null,
        TopRight = XmlNames.ReadSingle(controlNode, "RoundingRadiusTR", ref floatTR) ? floatTR : (float?)null,
        BottomRight = XmlNames.ReadSingle(controlNode, "RoundingRadiusBR", ref floatBR) ? floatBR : (float?)null,
        BottomLeft = XmlNames.ReadSingle(controlNode, "RoundingRadiusBL", ref floatBL) ? floatBL : (float?)null
      };

      // Raised once, after all fields are set, so listeners see the fully loaded state.
      RaiseOnComponentChanged();
      return true;
    }

    /// <summary>
    /// Compact binary form: after the base data, one flag word says which values differ from their
    /// defaults, and only those values follow. The flags cover the line settings, the back color,
    /// the shape and the radii.
    /// </summary>
    protected override void QuickSave(BinaryWriter binWriter)
    {
      base.QuickSave(binWriter);
      QuickSaveFlags flags = 0;

      if (m_lineColor != Color.Black) flags |= QuickSaveFlags.LINECOLOR;
      if (m_lineStyle != LineStyle.Solid) flags |= QuickSaveFlags.LINESTYLE;
      if (m_lineWeight != 1.0f) flags |= QuickSaveFlags.LINEWEIGHT;
      if (_backColor != Color.Transparent) flags |= QuickSaveFlags.BACKCOLOR;
      if (m_shape != ShapeType.Rectangle) flags |= QuickSaveFlags.SHAPE;
      // A null Default also sets the flag and is written as 0, so it loads back as 0 rather than
      // null.
      if (_cornersRadius.Default != 10 || _cornersRadius.Default == null) flags |= QuickSaveFlags.ROUNDINGRADIUS;

      if (_cornersRadius.TopLeft != null)
        flags |= QuickSaveFlags.ROUNDINGRADIUSTOPLEFT;
      if (_cornersRadius.TopRight != null)
        flags |= QuickSaveFlags.ROUNDINGRADIUSTOPRIGHT;
      if (_cornersRadius.BottomRight != null)
        flags |= QuickSaveFlags.ROUNDINGRADIUSBOTTOMRIGHT;
      if (_cornersRadius.BottomLeft != null)
        flags |= QuickSaveFlags.ROUNDINGRADIUSBOTTOMLEFT;
     
      // The flags go before any value, because QuickLoad must read them first to know which values
      // follow.
      binWriter.Write((uint)flags);

      // Values are written in flag-bit order; QuickLoad reads them in exactly this order, so
      // adding or reordering entries must change both methods together.
      if ((flags & QuickSaveFlags.LINECOLOR) != 0) binWriter.Write(m_lineColor.ToArgb());
      if ((flags & QuickSaveFlags.LINESTYLE) != 0) binWriter.Write((int)m_lineStyle);
      if ((flags & QuickSaveFlags.LINEWEIGHT) != 0) binWriter.Write(m_lineWeight);
      if ((flags & QuickSaveFlags.BACKCOLOR) != 0) binWriter.Write(_backColor.ToArgb());
      if ((flags & QuickSaveFlags.SHAPE) != 0) binWriter.Write((int)m_shape);
      if ((flags & QuickSaveFlags.ROUNDINGRADIUS) != 0) binWriter.Write(_cornersRadius.Default ?? 0);
      if ((flags & QuickSaveFlags.ROUNDINGRADIUSTOPLEFT) != 0) binWriter.Write(_cornersRadius.TopLeft.Value);
      if ((flags & QuickSaveFlags.ROUNDINGRADIUSTOPRIGHT) != 0) binWriter.Write(_cornersRadius.TopRight.Value);
      if ((flags & QuickSaveFlags.ROUNDINGRADIUSBOTTOMRIGHT) != 0) binWriter.Write(_cornersRadius.BottomRight.Value);
      if ((flags & QuickSaveFlags.ROUNDINGRADIUSBOTTOMLEFT) != 0) binWriter.Write(_cornersRadius.BottomLeft.Value);
    }

    /// <summary>
    /// Reads the flag word written by QuickSave, then for each bit either reads the next value or
    /// restores the default QuickSave omitted.
    /// </summary>
    protected override void QuickLoad(BinaryReader binReader)
    {
      base.QuickLoad(binReader);

      // Must follow base.QuickLoad so the reader is positioned at this control's own data.
      QuickSaveFlags flags = (QuickSaveFlags)binReader.ReadUInt32();

      if ((flags & QuickSaveFlags.LINECOLOR) != 0) m_lineColor = ReadColor(binReader);
      else m_lineColor = Color.Black;

      if ((flags & QuickSaveFlags.LINESTYLE) != 0) m_lineStyle = (LineStyle)binReader.ReadInt32();
      else m_lineStyle = LineStyle.Solid;

      if ((flags & QuickSaveFlags.LINEWEIGHT) != 0) m_lineWeight = binReader.ReadSingle();
      else m_lineWeight = 1.0f;

      if ((flags & QuickSaveFlags.BACKCOLOR) != 0) _backColor = ReadColor(binReader);
      else _backColor = Color.Transparent;

      if ((flags & QuickSaveFlags.SHAPE) != 0) m_shape = (ShapeType)binReader.ReadInt32();
      else m_shape = ShapeType.Rectangle;

      // 10 matches the field initializer, which is the value QuickSave leaves out.
      if ((flags & QuickSaveFlags.ROUNDINGRADIUS) != 0) _cornersRadius.Default = binReader.ReadSingle();
      else _cornersRadius.Default = 10; 

      // Corners without a flag are reset to null so they fall back to Default; values from an
      // earlier state are not kept.
      if ((flags & QuickSaveFlags.ROUNDINGRADIUSTOPLEFT) != 0) _cornersRadius.TopLeft = binReader.ReadSingle();
      else _cornersRadius.TopLeft = null;
      if ((flags & QuickSaveFlags.ROUNDINGRADIUSTOPRIGHT) != 0) _cornersRadius.TopRight = binReader.ReadSingle();
      else _cornersRadius.TopRight = null;
      if ((flags & QuickSaveFlags.ROUNDINGRADIUSBOTTOMRIGHT) != 0) _cornersRadius.BottomRight = binReader.ReadSingle();
      else _cornersRadius.BottomRight = null;
      if ((flags & QuickSaveFlags.ROUNDINGRADIUSBOTTOMLEFT) != 0) _cornersRadius.BottomLeft = binReader.ReadSingle();
      else _cornersRadius.BottomLeft = null;
    }
    #region Hidden Properties
    /// <summary>
    /// DataField is kept in the type but hidden from the property grid, from IntelliSense and from
    /// designer code generation.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
    public override string DataField
    {
      get { return base.DataField; }
      set { base.DataField = value; }
    }
    #endregion

  }
}
