/*
 * Draws report controls onto the designer surface through one of two renderer strategies. The Draw
 * extension picks a GDI-text or GC-text renderer from the compatibility mode, then a type switch
 * sends the control to the matching Render method. A shared base renderer draws rich text,
 * subreports, shapes, pictures, charts and barcodes the same way in both modes, while each
 * subclass draws text boxes, labels, report info, check boxes, input fields, OLE objects and
 * custom controls its own way. Most methods shift the control's Location by offsetP, convert the
 * rectangle to device pixels through the control site, fill the background, and then save, clip
 * and restore the Graphics state around the content.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Numerics;
using GrapeCity.QuaveRen.ComponentModel.Design;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Design.Win;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.DynamicTypeModel;
using GrapeCity.QuaveRen.Win;
using System.Drawing.Drawing2D;
using SizeF = System.Drawing.SizeF;
using PointF = System.Drawing.PointF;
using WrapMode = GrapeCity.QuaveRen.Document.Section.WrapMode;
using GrapeCity.QuaveRen.Win.Services;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Rendering.Export;
using StandardRenderersFactory = GrapeCity.QuaveRen.Rendering.Tools.RenderersFactory;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.BarCodes.Drawing;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using DesignBarcodeDrawingDevice = GrapeCity.QuaveRen.BarCodes.Drawing.DrawingDevice;
using GrapeCity.QuaveRen.BarCodes;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.SectionReportModel.Design
{
  /// <summary>
  /// Helper class covers top level functions of drawing component on the designer surface.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  static internal class DesignTimeRenderer
  {
    /// <summary>
    /// Twips per inch. Pixel rectangles are divided by DPI and multiplied by this to get the twip
    /// rectangles that the barcode, HTML and canvas drawing code take; 96 px at 96 DPI gives 1440
    /// twips.
    /// </summary>
    private const float TwipsPerInch = 1440;
    /// <summary>
    /// Converts point values to twips for StringFormatEx spacing, so a CharacterSpacing of 2 pt
    /// becomes 40.
    /// </summary>
    private const float TwipsPerPoint = 20;
    /// <summary>
    /// Side of the check square, in the same units as the control bounds, which the code scales by
    /// DPI as inches. It is passed to CalcContentAlignment as both the width and the height.
    /// </summary>
    private const float CHECKBOX_SIZE = 0.125f;
    /// <summary>
    /// Points per inch. Dividing a point value (border, padding, spacing, check size) by it gives
    /// inches, which are then scaled by DPI to pixels.
    /// </summary>
    private const float INCHTOPOINT = 72f;
    /// <summary>
    /// Multiplier for border widths in the rich text, subreport and GDI report-info paths. Since
    /// 0.013888889 × 72 ≈ 1, multiplying by it gives about the same inset as dividing by
    /// INCHTOPOINT in the other paths.
    /// </summary>
    private const float PADDING = 0.013888889f;

    #region Private Methods

    /// <summary>
    /// Entry point for drawing one control. GdiCompatible uses the shared GDI renderer and any
    /// other mode uses the shared GC renderer. offsetP is added to the control's Location before
    /// device conversion, and cache supplies the Graphics and DPI that every renderer reads.
    /// </summary>
    internal static void Draw(this ARControl control, IARControlSite controlSite, GraphicsCache cache, PointF offsetP, CompatibilityModes compatibilityMode, IFontResolver fontResolver)
    {
      var renderer = compatibilityMode == CompatibilityModes.GdiCompatible
        ? GdiRenderer
        : GcRenderer;

      // With a font resolver in GC mode, a new renderer is built for this call so text gets fonts
      // through a CustomFontsFactory over that resolver; the shared GcRenderer is left untouched.
      // In GdiCompatible mode the resolver is ignored.
      if (compatibilityMode == CompatibilityModes.GcCompatible && fontResolver != null)
      {
        renderer = new GcTextDesignTimeRenderer(new CustomFontsFactory(fontResolver));
      }

      Draw(control, controlSite, cache, offsetP, renderer);
    }

    /// <summary>
    /// Dispatches on the runtime type of the control, and the first matching case wins. If one
    /// listed type derives from another, the case order decides which method runs. A control of
    /// none of these types draws nothing. The GDI renderer also calls this overload directly for
    /// report controls hosted in a CustomControl, passing itself so they keep the same renderer.
    /// </summary>
    private static void Draw(this ARControl control, IARControlSite controlSite, GraphicsCache cache, PointF offsetP, IDesignTimeRenderer renderer)
    {
      switch (control)
      {
        case Barcode barcode:
          renderer.RenderBarcode(barcode, controlSite, cache, offsetP);
          break;
        case ChartControl chart:
          renderer.RenderChart(chart, controlSite, cache, offsetP);
          break;
        case CheckBox checkBox:
          renderer.RenderCheckBox(checkBox, controlSite, cache, offsetP);
          break;
        case CustomControl customControl:
          renderer.RenderCustomControl(customControl, controlSite, cache, offsetP);
          break;
        case Label label:
          renderer.RenderLabel(label, controlSite, cache, offsetP);
          break;
        case OleObject object0:
          renderer.RenderOleObject(object0, controlSite, cache, offsetP);
          break;
        case Picture picture:
          renderer.RenderPicture(picture, controlSite, cache, offsetP);
          break;
        case ReportInfo reportInfo:
          renderer.RenderReportInfo(reportInfo, controlSite, cache, offsetP);
          break;
        case Shape shape:
          renderer.RenderShape(shape, controlSite, cache, offsetP);
          break;
        case SubReport subReport:
          renderer.RenderSubReport(subReport, controlSite, cache, offsetP);
          break;
        case TextBox textBox:
          renderer.RenderTextBox(textBox, controlSite, cache, offsetP);
          break;
        case RichTextBox richTextBox:
          renderer.RenderRTB(richTextBox, controlSite, cache, offsetP);
          break;
        case InputField inputField:
          renderer.RenderInputField(inputField, controlSite, cache, offsetP);
          break;
      }
    }

    #endregion // Private Methods

    /// <summary>
    /// Shared instances reused by every Draw call in their mode. GcRenderer has no fonts factory,
    /// so it falls back to DesignTimeFontFactory. It reads the line-breaking setting once, when
    /// this static field is initialized.
    /// </summary>
    private static readonly IDesignTimeRenderer GdiRenderer = new GdiTextDesignTimeRenderer();
    private static readonly IDesignTimeRenderer GcRenderer = new GcTextDesignTimeRenderer();

    /// <summary>
    /// One method per supported control kind; Draw's type switch maps each control to exactly one
    /// of them.
    /// </summary>
    private interface IDesignTimeRenderer
    {
      void RenderBarcode(Barcode barcode, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      void RenderChart(ChartControl chartControl, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      void RenderCheckBox(CheckBox checkBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      void RenderCustomControl(CustomControl customControl, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      void RenderLabel(Label label, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      void RenderOleObject(OleObject oleObject, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      void RenderPicture(Picture picture, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      void RenderReportInfo(ReportInfo reportInfo, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      void RenderShape(Shape shape, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      void RenderSubReport(SubReport subReport, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      void RenderTextBox(TextBox textBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      void RenderRTB(RichTextBox rtb, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      void RenderInputField(InputField inputField, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
    }

    /// <summary>
    /// Holds the drawing that does not depend on the text engine: rich text, subreports, shapes,
    /// pictures, charts and barcodes. Text-bearing controls, OLE objects and custom controls are
    /// left abstract for the GC and GDI subclasses.
    /// </summary>
    private abstract class DesignTimeRendererBase : IDesignTimeRenderer
    {
      public abstract void RenderOleObject(OleObject oleObject, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      public abstract void RenderCustomControl(CustomControl customControl, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      public abstract void RenderTextBox(TextBox textBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      public abstract void RenderCheckBox(CheckBox checkBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      public abstract void RenderReportInfo(ReportInfo reportInfo, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      public abstract void RenderLabel(Label label, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);
      public abstract void RenderInputField(InputField inputField, IARControlSite controlSite, GraphicsCache cache, PointF offsetP);

      /// <summary>
      /// Draws the HTML content of a rich text box. The caller saves state before calling, and the
      /// finally block restores it. This undoes both the clip and the translation set here, even if
      /// drawing throws.
      /// </summary>
      private void RenderRTBHtml(RichTextBox rtb, Graphics g, System.Drawing.Rectangle devRect, PointF location, GraphicsState state)
      {
        rtb.EnsureMeasured();
        try
        {
          // Clips to the control's device rectangle so HTML overflow does not paint over
          // neighbouring controls.
          g.IntersectClip(devRect);

          // e[0] and e[3] are the X and Y scale entries (M11 and M22) of the current matrix. They
          // are used to remove the matrix offset in page units and to turn that offset back into
          // inches.
          System.Drawing.Drawing2D.Matrix m = g.Transform;
          float[] e = m.Elements;

          // GdiCanvas works only with translation, the rest of transformation uses pageUnitSize internally
          g.TranslateTransform(-m.OffsetX / e[0], -m.OffsetY / e[3]);
          // The removed device offset is added back into the item's own location, in twips: offset
          // pixels divided by DPI and scale, plus the control location in inches, times 1440. For
          // example, OffsetX 96, DpiX 96, scale 1 and location.X 0.5 give (1 + 0.5) × 1440 = 2160
          // twips.
          rtb.HtmlItem.Location = new PointF(((m.OffsetX / (g.DpiX * e[0])) + location.X) * TwipsPerInch, ((m.OffsetY / (g.DpiY * e[3])) + location.Y) * TwipsPerInch);

          // The canvas works in inches on the same Graphics, so what it draws falls under the
          // translation and clip set above.
          var drawCanvas = GraphicsCanvasFactory.Create(g, GlobalFonts.Fonts, new GraphicsCanvasFactory.CanvasSettings { GraphicsUnit = GraphicsUnit.Inch, ImageConverterService = ImageConverterService.Instance, LineBreaking = GrapeCity.QuaveRen.Configuration.SettingsExtensions.LineBreaking });
          rtb.HtmlItem.Draw(new GrapeCity.QuaveRen.Drawing.GraphicsRenderContext(new TargetDevice(TargetDeviceKind.Win, InteractivityType.Interactive, null, false, false), drawCanvas, rtb.MetricsProvider, StandardRenderersFactory.Instance, null, null, true, true, true));

          (drawCanvas as IDisposable)?.Dispose();
        }
        finally
        {
          g.Restore(state);
        }
      }

      /// <summary>
      /// Draws RTF content. As in the HTML path, the state saved by the caller is restored in
      /// finally, including on the early return.
      /// </summary>
      private void RenderRTBRtf(RichTextBox rtb, Graphics g, System.Drawing.Rectangle devRect, PointF location, GraphicsState state)
      {
        try
        {
          g.IntersectClip(devRect);
          // For any rendering type other than OnServer, RichTextService rasterises the RTF at the
          // device rectangle's size in inches (pixels divided by DPI). The bitmap is drawn at the
          // rectangle's top-left, and the return skips the object-based path.
          if (rtb.RtfRenderingType != RichTextRenderingType.OnServer)
          {
            using (var stream = new MemoryStream(RichTextService.Instance.RenderBitmap(rtb.RTF, devRect.Width / g.DpiX, true, 0, devRect.Height / g.DpiY, g.DpiY).Data))
            {
              using (var image = Bitmap.FromStream(stream, false, false))
              {
                g.DrawImage(image, devRect.Location);
              }
              return;
            }
          }

          // The OnServer path draws only when EvviRio is set. Multiline is copied onto it first so
          // it wraps as the control does.
          if (rtb.EvviRio != null)
          {
            rtb.EvviRio.Multiline = rtb.Multiline;
            ((IRichTextRenderer)rtb.EvviRio).Render(g, location, rtb.Width, 0, rtb.Height);
          }
        }
        finally
        {
          g.Restore(state);
        }
      }

      /// <summary>
      /// Fills the background over the whole device rectangle, then picks one content path: the
      /// HTML item when present, otherwise RTF, but only in GdiCompatible mode. With neither, only
      /// the background is drawn.
      /// </summary>
      public void RenderRTB(RichTextBox rtb, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        Graphics graphics = cache.Graphics;
        RectangleF r = new RectangleF(rtb.Location, rtb.Size);
        r.Offset(offsetP);
        Rectangle devRect = controlSite.ToDevice(r);

        // Shrinks the content rectangle by the border on each side so content starts inside it.
        // The device rectangle used for the background and the clip keeps the full size.
        rtb.CompensateForBorder(out var borderWidth, out var borderHeight);
        r.Inflate(-PADDING * borderWidth, -PADDING * borderHeight);
        PointF rtbLocation = r.Location;
        if (rtb.BackColor != Color.Transparent && rtb.BackColor != Color.Transparent && rtb.BackColor != Color.Empty)
        {
          graphics.FillRectangle(new SolidBrush(rtb.BackColor), devRect); // background
        }

        // This state is handed to the chosen helper, which restores it when it finishes.
        var state = graphics.Save();

        if (rtb.HtmlItem != null)
        {
          RenderRTBHtml(rtb, graphics, devRect, rtbLocation, state);
        }
        else if (rtb.CompatibilityMode == CompatibilityModes.GdiCompatible)
        {
          RenderRTBRtf(rtb, graphics, devRect, rtbLocation, state);
        }
      }

      /// <summary>
      /// Shows the subreport only by its ReportName, in 10 pt Arial, trimmed with an ellipsis to
      /// the inset bounds. With no name nothing is drawn at all, not even a background.
      /// </summary>
      public void RenderSubReport(SubReport subReport, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        if (string.IsNullOrEmpty(subReport.ReportName))
        {
          return;
        }
        RectangleF r = new RectangleF(subReport.Location, subReport.Size);
        r.Offset(offsetP);
        subReport.CompensateForBorder(out var borderWidth, out var borderHeight);
        r.Inflate(-PADDING * borderWidth, -PADDING * borderHeight);

        using (Font drawFont = new Font("Arial", 10, FontStyle.Regular))
        using (StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic))
        {
          stringFormat.Trimming = StringTrimming.EllipsisCharacter;
          // The inset rectangle is in inches, so each edge is multiplied by the cache DPI to reach
          // pixels.
          cache.Graphics.DrawString(subReport.ReportName, drawFont, SystemBrushes.ControlText,
            new RectangleF(r.X * cache.DpiX, r.Y * cache.DpiY, r.Width * cache.DpiX, r.Height * cache.DpiY));
        }
      }

      /// <summary>
      /// Fills and then strokes a rectangle, rounded rectangle or ellipse in device pixels. Corner
      /// radii are inch values, turned into pixels with the X DPI for all four corners.
      /// </summary>
      public void RenderShape(Shape shape, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        RectangleF r = new RectangleF(shape.Location, shape.Size);
        r.Offset(offsetP);
        Graphics graphics = cache.Graphics;
        // Pen width is half the line weight, converted from points to pixels, but at least 1. At
        // 96 DPI a 3 pt line gives 1.5 / 72 × 96 = 2 px. A 1 pt line gives 0.67, which truncates
        // to 0, so 1 is used.
        float borderWidth = Math.Max(1, PointsToPixels(shape.LineWeight / 2, graphics.DpiY));
        var devRect = controlSite.ToDevice(r);
        // A fill is drawn when the colour is not transparent, or when the background style is not
        // Solid, because gradient and pattern brushes are built from BackColor2 and the pattern as
        // well.
        if (shape.BackColor != Color.Transparent || shape.BackgroundStyle != BackgroundStyle.Solid)
        {
          var brush = graphics.CreateBrush(shape.BackgroundStyle, shape.BackgroundPattern.ToGdi(), shape.GradientStyle, devRect, shape.BackColor, shape.BackColor2);
          switch (shape.Style)
          {
            case ShapeType.Rectangle:
              graphics.FillRectangle(brush, devRect);
              break;
            case ShapeType.RoundRect:
              graphics.FillRound(devRect, brush, InchsToPixels(shape.RectRadiusTL, graphics.DpiX), InchsToPixels(shape.RectRadiusTR, graphics.DpiX), InchsToPixels(shape.RectRadiusBR, graphics.DpiX), InchsToPixels(shape.RectRadiusBL, graphics.DpiX));
              break;
            case ShapeType.Ellipse:
              graphics.FillEllipse(brush, devRect);
              break;
          }
          brush.Dispose();
        }
        // LineStyle is cast to int and passed to the double-line helpers, which choose the stroke
        // from it. An unlisted shape style returns without stroking.
        if (shape.LineStyle != LineStyle.None)
        {
          using (Pen pen = new Pen(shape.LineColor, borderWidth))
          {
            switch (shape.Style)
            {
              default:
                return;
              case ShapeType.Rectangle:
                graphics.DrawRoundWithDoubleLine(devRect, pen, (int)shape.LineStyle, 0, 0, 0, 0);
                return;
              case ShapeType.RoundRect:
                graphics.DrawRoundWithDoubleLine(devRect, pen, (int)shape.LineStyle, InchsToPixels(shape.RectRadiusTL, graphics.DpiX), InchsToPixels(shape.RectRadiusTR, graphics.DpiX), InchsToPixels(shape.RectRadiusBR, graphics.DpiX), InchsToPixels(shape.RectRadiusBL, graphics.DpiX));
                return;
              case ShapeType.Ellipse:
                graphics.DrawEllipseDoubleLine(devRect, pen, (int)shape.LineStyle);
                return;
            }
          }
        }
      }

      /// <summary>
      /// Truncates to whole pixels, and a null value counts as 0; 0.25 in at 96 DPI gives 24.
      /// </summary>
      static int InchsToPixels(float? inchs, float dpi) => (int)(inchs.GetValueOrDefault() * dpi);

      /// <summary>
      /// Converts points to whole pixels by way of inches, and null counts as 0; 36 pt at 96 DPI
      /// gives 48.
      /// </summary>
      static int PointsToPixels(float? points, float dpi) => (int)(points.GetValueOrDefault() / INCHTOPOINT * dpi);

      /// <summary>
      /// Converts to a float device rectangle without rounding and leaves all content layout to
      /// PictureDesignTimeRenderer.
      /// </summary>
      public void RenderPicture(Picture picture, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        RectangleF r = new RectangleF(picture.Location, picture.Size);
        r.Offset(offsetP);
        Graphics graphics = cache.Graphics;
        RectangleF r2 = controlSite.ToDeviceF(r);
        PictureDesignTimeRenderer.DrawContent(graphics, r2, picture);
      }

      /// <summary>
      /// Draws the chart clipped to its device rectangle with anti-aliasing. The last argument
      /// tells the chart renderer whether the control is in GC-compatible mode.
      /// </summary>
      public void RenderChart(ChartControl chart, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        RectangleF rf = new RectangleF(chart.Location, chart.Size);
        rf.Offset(offsetP);
        Rectangle r = controlSite.ToDevice(rf);
        Graphics g = cache.Graphics;
        var state = g.Save();
        // The clip is cloned and put back explicitly as well as through the saved state. The clone
        // is disposed only after both have run.
        Region oldClip = g.Clip.Clone();
        g.IntersectClip(r);
        var oldSmoothingMode = g.SmoothingMode;
        g.SmoothingMode = SmoothingMode.AntiAlias;
        GdiChartRenderer.Instance.DrawContent(chart.CoreChart, true, g, Rectangle.Round(r), Rectangle.Round(r), null, chart.CompatibilityMode == CompatibilityModes.GcCompatible);
        g.SmoothingMode = oldSmoothingMode;
        g.Clip = oldClip;
        g.Restore(state);
        oldClip.Dispose();
      }

      /// <summary>
      /// Uses two rectangles: the barcode's own bounds for clipping and drawing, and separate
      /// background bounds for the fill and for any error message.
      /// </summary>
      public void RenderBarcode(Barcode barcode, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        Graphics graphics = cache.Graphics;

        RectangleF rf = barcode.GetBarcodeBounds();
        rf.Offset(offsetP);
        var r = controlSite.ToDevice(rf);

        var rfBg = barcode.GetBgBounds();
        rfBg.Offset(offsetP);
        Rectangle devBgRect = controlSite.ToDevice(rfBg);

        if (barcode.BackColor != Color.Transparent && barcode.BackColor != Color.Empty)
        {
          using (var bgBrush = new SolidBrush(barcode.BackColor))
          {
            graphics.FillRectangle(bgBrush, devBgRect);
          }
        }

        // state doubles as a flag. The error paths restore it early and set it to null, so it is
        // restored at most once.
        var state = graphics.Save();
        try
        {
          graphics.IntersectClip(r);
          // Device pixels are converted to twips for the barcode engine; X = 48 px at 96 DPI gives
          // 720 twips.
          var rectF = new RectangleF(r.X * TwipsPerInch / graphics.DpiX, r.Y * TwipsPerInch / graphics.DpiY, r.Width * TwipsPerInch / graphics.DpiX, r.Height * TwipsPerInch / graphics.DpiY);

          // The first callback builds the drawing device for the bounds the engine chooses. The
          // second runs when the barcode cannot be drawn in the space, and replaces it with a
          // black box holding a white error message over the background area.
          barcode.RenderImpl(rectF,
            dcBounds => new DesignBarcodeDrawingDevice(graphics, barcode, dcBounds),
            () =>
            {
              graphics.Restore(state); // cancel clipping
              state = null;
              graphics.FillRectangle(Brushes.Black, devBgRect);
              graphics.DrawString(CommonResources.ErrBarcodeFit, barcode.Font.ToGdi(), Brushes.White, devBgRect);
            }
          );
        }
        catch (Exception exception)
        {
          graphics.Restore(state); // cancel clipping
          state = null;
          // Any exception produces a light grey box with the barcode's error text for that
          // exception, drawn unclipped over the background area.
          graphics.FillRectangle(Brushes.LightGray, devBgRect);
          graphics.DrawString(Barcode.GetErrorMessage(exception), barcode.Font.ToGdi(), Brushes.Black, devBgRect);
        }

        // Reached with a non-null state only when neither error path ran.
        if (state != null)
          graphics.Restore(state);
      }
    }

    /// <summary>
    /// Draws text-bearing controls through an IDrawingCanvas built over the designer Graphics, with
    /// fonts from the given factory or from DesignTimeFontFactory. Each text method builds a
    /// StringFormatEx from the control's properties and converts the text rectangle to pixels.
    /// DrawString then converts that rectangle to twips.
    /// </summary>
    private sealed class GcTextDesignTimeRenderer : DesignTimeRendererBase
    {
      private readonly IFontsFactory _fontsFactory;
      private readonly LineBreakingAlgorithm _lineBreaking;

      /// <summary>
      /// A null factory stays null and is replaced on each draw by DesignTimeFontFactory.Instance.
      /// The line-breaking setting is read once here, so later changes to it do not reach this
      /// instance.
      /// </summary>
      public GcTextDesignTimeRenderer(IFontsFactory fontsFactory = null)
      {
        _fontsFactory = fontsFactory;
        _lineBreaking = GrapeCity.QuaveRen.Configuration.SettingsExtensions.LineBreaking;
      }

      /// <summary>
      /// Draws a white placeholder with "OLE: " and the class name in the system default font. With
      /// no class, only the white box shows.
      /// </summary>
      public override void RenderOleObject(OleObject oleObject, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        RectangleF location = new RectangleF(oleObject.Location, oleObject.Size);
        location.Offset(offsetP);

        var rect = controlSite.ToDeviceF(location);

        cache.Graphics.FillRectangle(Brushes.White, rect);

        if (oleObject.Class != null)
        {
          cache.Graphics.DrawString("OLE: " + oleObject.Class, SystemFonts.DefaultFont, Brushes.Black, rect, StringFormat.GenericDefault);
        }
      }

      /// <summary>
      /// Draws a white placeholder with the hosted type's assembly-qualified name; the hosted
      /// control itself is not drawn in this mode.
      /// </summary>
      public override void RenderCustomControl(CustomControl customControl, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        RectangleF location = new RectangleF(customControl.Location, customControl.Size);
        location.Offset(offsetP);

        var rect = controlSite.ToDeviceF(location);

        cache.Graphics.FillRectangle(Brushes.White, rect);

        if (customControl.Type != null)
        {
          cache.Graphics.DrawString(customControl.Type.AssemblyQualifiedName, SystemFonts.DefaultFont, Brushes.Black, rect, StringFormat.GenericDefault);
        }
      }

      /// <summary>
      /// The background is drawn first, before the empty-text check, so an empty text box still
      /// shows its colour.
      /// </summary>
      public override void RenderTextBox(TextBox textBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        var graphics = cache.Graphics;

        RectangleF bounds = new RectangleF(textBox.Location, textBox.Size);
        bounds.Offset(offsetP);

        var rect = controlSite.ToDevice(bounds);
        if (textBox.BackColor != Color.Transparent && textBox.BackColor != Color.Empty)
        {
          using (var solidBrush = new SolidBrush(textBox.BackColor))
          {
            graphics.FillRectangle(solidBrush, rect);
          }
        }

        if (string.IsNullOrEmpty(textBox.Text))
        {
          return;
        }

        // Border and padding are in points. Divided by 72 they become inches and are removed from
        // the bounds, which are then scaled to pixels. For X = 1 in and a Left padding of 7.2 pt
        // at 96 DPI, the text starts at (1 + 0.1) × 96 = 105.6 px.
        textBox.CompensateForBorder(out float borderWidth, out float borderHeight);
        bounds.Inflate(-borderWidth / INCHTOPOINT, -borderHeight / INCHTOPOINT);

        var padding = textBox.Padding;
        bounds = new RectangleF((bounds.X + padding.Left / INCHTOPOINT) * cache.DpiX, (bounds.Y + padding.Top / INCHTOPOINT) * cache.DpiY, (bounds.Width - padding.Horizontal / INCHTOPOINT) * cache.DpiX, (bounds.Height - padding.Vertical / INCHTOPOINT) * cache.DpiY);

        var text = RText.NormalizeLineFeeds(textBox.Text);

        var format = new Drawing.StringFormatEx();
        // Justify carries its own justify mode: Interword and InterCharacter map directly, and any
        // other value becomes Distributed. Other alignments map Left to Near, Right to Far, and
        // everything else to Center.
        if (textBox.Alignment == TextAlignment.Justify)
        {
          format.Alignment = Drawing.StringAlignmentEx.Justify;
          format.TextJustify = textBox.TextJustify == TextJustify.Interword ? Drawing.TextJustify.Interword : textBox.TextJustify == TextJustify.InterCharacter ? Drawing.TextJustify.InterCharacter : Drawing.TextJustify.Distributed;
        }
        else
        {
          format.Alignment = textBox.Alignment == TextAlignment.Left ? Drawing.StringAlignmentEx.Near : textBox.Alignment == TextAlignment.Right ? Drawing.StringAlignmentEx.Far : Drawing.StringAlignmentEx.Center;
        }

        // Single-line controls never wrap and keep only the first line that has visible text.
        // Multi-line controls map WordWrap and CharWrap and treat any other mode as no wrapping.
        if (!textBox.MultiLine)
        {
          format.WrapMode = Drawing.WrapMode.NoWrapping;
          text = GetOneLineText(text);
        }
        else
        {
          format.WrapMode = textBox.WrapMode == WrapMode.WordWrap ? Drawing.WrapMode.WordWrapping : textBox.WrapMode == WrapMode.CharWrap ? Drawing.WrapMode.CharWrapping : Drawing.WrapMode.NoWrapping;
        }

        format.IsRightToLeft = textBox.RightToLeft;
        // Spacing values are in points and the canvas expects twips, so both are multiplied by 20.
        format.CharacterSpacing = textBox.CharacterSpacing * TwipsPerPoint;
        format.LineSpacing = textBox.LineSpacing * TwipsPerPoint;
        format.LineAlignment = textBox.VerticalAlignment == VerticalTextAlignment.Top ? Drawing.StringLineAlignmentEx.Near : textBox.VerticalAlignment == VerticalTextAlignment.Bottom ?
          Drawing.StringLineAlignmentEx.Far : Drawing.StringLineAlignmentEx.Center;
        // Vertical text is applied only when MinCondenseRate is exactly 100.
        if (textBox.MinCondenseRate == 100)
        {
          format.IsVertical = textBox.VerticalText;
        }

        // Clips to the full device rectangle, not the inset text bounds, so text may run over
        // padding but not outside the control. The state is restored after drawing.
        var state = cache.Graphics.Save();
        cache.Graphics.IntersectClip(rect);

        var drawCanvas = GraphicsCanvasFactory.Create(cache.Graphics, _fontsFactory ?? DesignTimeFontFactory.Instance, new GraphicsCanvasFactory.CanvasSettings
        {
          LineBreaking = _lineBreaking
        });

        using (var brush = drawCanvas.CreateSolidBrush(textBox.ForeColor))
        {
          DrawString(drawCanvas, text, textBox.Font, brush, format, bounds, cache.Graphics.DpiX, cache.Graphics.DpiY);
        }

        cache.Graphics.Restore(state);
      }

      /// <summary>
      /// Follows the text box flow with four differences: the text falls back to the control's Name
      /// when Text is empty, padding is not applied, character and line spacing are not applied,
      /// and Justify always uses interword justification.
      /// </summary>
      public override void RenderReportInfo(ReportInfo reportInfo, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        var graphics = cache.Graphics;

        // The offset is added to Location directly; the rectangle is then inset and converted as
        // in the other text paths.
        RectangleF bounds = new RectangleF(reportInfo.Location + new SizeF(offsetP), reportInfo.Size);
        Rectangle rect = controlSite.ToDevice(bounds);
        if (reportInfo.BackColor != Color.Transparent && reportInfo.BackColor != Color.Empty)
        {
          using (Brush solidBrush = new SolidBrush(reportInfo.BackColor))
          {
            graphics.FillRectangle(solidBrush, rect);
          }
        }

        string text = reportInfo.Text;
        if (string.IsNullOrEmpty(text))
        {
          text = reportInfo.Name;
        }

        if (string.IsNullOrEmpty(text))
        {
          return;
        }
        text = RText.NormalizeLineFeeds(text);

        reportInfo.CompensateForBorder(out float borderWidth, out float borderHeight);
        bounds.Inflate(-borderWidth / INCHTOPOINT, -borderHeight / INCHTOPOINT);
        bounds = new RectangleF(bounds.X * cache.DpiX, bounds.Y * cache.DpiY, bounds.Width * cache.DpiX, bounds.Height * cache.DpiY);

        var format = new Drawing.StringFormatEx();
        if (reportInfo.Alignment == TextAlignment.Justify)
        {
          format.Alignment = Drawing.StringAlignmentEx.Justify;
          format.TextJustify = Drawing.TextJustify.Interword;
        }
        else
        {
          format.Alignment = reportInfo.Alignment == TextAlignment.Left ? Drawing.StringAlignmentEx.Near : reportInfo.Alignment == TextAlignment.Right ? Drawing.StringAlignmentEx.Far : Drawing.StringAlignmentEx.Center;
        }
        if (!reportInfo.MultiLine)
        {
          format.WrapMode = Drawing.WrapMode.NoWrapping;
          text = GetOneLineText(text);
        }
        else
        {
          format.WrapMode = reportInfo.WrapMode == WrapMode.WordWrap ? Drawing.WrapMode.WordWrapping : reportInfo.WrapMode == WrapMode.CharWrap ? Drawing.WrapMode.CharWrapping : Drawing.WrapMode.NoWrapping;
        }

        format.IsRightToLeft = reportInfo.RightToLeft;
        format.LineAlignment = reportInfo.VerticalAlignment == VerticalTextAlignment.Top ? Drawing.StringLineAlignmentEx.Near : reportInfo.VerticalAlignment == VerticalTextAlignment.Bottom ?
          Drawing.StringLineAlignmentEx.Far : Drawing.StringLineAlignmentEx.Center;

        var state = cache.Graphics.Save();
        cache.Graphics.IntersectClip(rect);

        var drawCanvas = GraphicsCanvasFactory.Create(cache.Graphics, _fontsFactory ?? DesignTimeFontFactory.Instance, new GraphicsCanvasFactory.CanvasSettings
        {
          LineBreaking = _lineBreaking
        });

        using (var brush = drawCanvas.CreateSolidBrush(reportInfo.ForeColor))
        {
          DrawString(drawCanvas, text, reportInfo.Font, brush, format, bounds, cache.Graphics.DpiX, cache.Graphics.DpiY);
        }

        cache.Graphics.Restore(state);
      }

      /// <summary>
      /// State is saved before anything is drawn and restored at the end. The restore also undoes
      /// the smoothing mode that the check mark helper sets.
      /// </summary>
      public override void RenderInputField(InputField inputField, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        var state = cache.Graphics.Save();
        RectangleF bounds = new RectangleF(inputField.Location, inputField.Size);
        bounds.Offset(offsetP);
        Rectangle rect = controlSite.ToDevice(bounds);

        if (inputField.BackColor != Color.Transparent && inputField.BackColor != Color.Empty)
        {
          using (SolidBrush solidBrush = new SolidBrush(inputField.BackColor))
          {
            cache.Graphics.FillRectangle(solidBrush, rect);
          }
        }
        // The border inset is applied whenever a border style is set, even if the width is 0.
        if (inputField.BorderStyle != InputBorderStyle.None)
        {
          bounds.Inflate(-inputField.BorderWidth / INCHTOPOINT, -inputField.BorderWidth / INCHTOPOINT);
        }
        // Bounds are converted to pixels here, so both helpers below receive pixel rectangles.
        bounds = new RectangleF(bounds.X * cache.DpiX, bounds.Y * cache.DpiY, bounds.Width * cache.DpiX, bounds.Height * cache.DpiY);

        if (inputField is InputFieldText textInputField && !string.IsNullOrEmpty(textInputField.Text))
        {
          RenderTextInputField(textInputField, cache, bounds);
        }

        // An unchecked check box field draws no mark; only the background and border show.
        if (inputField is InputFieldCheckBox checkBoxInputField && checkBoxInputField.Checked)
        {
          RenderCheckBoxInputField(checkBoxInputField, cache, bounds);
        }

        // The border is drawn last, over the content, and only when it has a style, a non-zero
        // width and a visible colour. Its pen width is converted from points to pixels, so 1.5 pt
        // at 96 DPI gives 2 px.
        if (inputField.BorderStyle != InputBorderStyle.None &&
          inputField.BorderWidth != 0 &&
          inputField.BorderColor != Color.Transparent &&
          inputField.BorderColor != Color.Empty)
        {
          using (Pen borderPen = new Pen(inputField.BorderColor, (inputField.BorderWidth / INCHTOPOINT) * cache.Graphics.DpiX))
          {
            borderPen.DashStyle = InputFieldBorderStyleToDashStyle(inputField.BorderStyle);
            cache.Graphics.DrawRectangle(borderPen, rect);
          }
        }

        cache.Graphics.Restore(state);
      }

      /// <summary>
      /// Text input fields are always centred vertically. Multi-line fields wrap by character;
      /// single-line fields keep only the first line with visible text.
      /// </summary>
      private void RenderTextInputField(InputFieldText inputField, GraphicsCache cache, RectangleF bounds)
      {
        var text = RText.NormalizeLineFeeds(inputField.Text);
        var format = new Drawing.StringFormatEx
        {
          Alignment = TextAlignmentToStringAlignmentEx(inputField.Alignment),
          LineAlignment = Drawing.StringLineAlignmentEx.Center
        };
        if (!inputField.MultiLine)
        {
          format.WrapMode = Drawing.WrapMode.NoWrapping;
          text = GetOneLineText(text);
        }
        else
        {
          format.WrapMode = Drawing.WrapMode.CharWrapping;
        }

        var drawCanvas = GraphicsCanvasFactory.Create(cache.Graphics, _fontsFactory ?? DesignTimeFontFactory.Instance, new GraphicsCanvasFactory.CanvasSettings
        {
          LineBreaking = _lineBreaking
        });

        using (var brush = drawCanvas.CreateSolidBrush(inputField.ForeColor))
        {
          DrawString(drawCanvas, text, inputField.Font, brush, format, bounds, cache.Graphics.DpiX, cache.Graphics.DpiY);
        }
      }

      /// <summary>
      /// Draws a two-segment tick centred in the bounds. CheckSize is in points and becomes pixels
      /// with the X DPI. If the bounds are smaller than the tick square in either direction,
      /// nothing is drawn.
      /// </summary>
      private void RenderCheckBoxInputField(InputFieldCheckBox inputField, GraphicsCache cache, RectangleF bounds)
      {
        var size = (inputField.CheckSize / INCHTOPOINT) * cache.Graphics.DpiX;

        if (bounds.Width < size || bounds.Height < size)
          return;

        PointF location = default(PointF);
        location.X = bounds.Left + (bounds.Width / 2) - (size / 2);
        location.Y = bounds.Top + (bounds.Height / 2) - (size / 2);

        // Tick geometry uses fractions of the square. For size 20 the offsets are 10, 6.67 and 4,
        // giving points (x+4, y+10), (x+6.67, y+16) and (x+16, y+4): a short stroke down, then a
        // long stroke up to the right.
        var quotient = size / 2;
        var dividend = size / 3;
        var divisor = size / 5;

        var p1 = new PointF(location.X + divisor, location.Y + size - quotient);
        var p2 = new PointF(location.X + dividend, location.Y + size - divisor);
        var p3 = new PointF(location.X + size - divisor, location.Y + divisor);

        // SmoothingMode is changed on the shared Graphics; restoring the caller's saved state
        // resets it.
        cache.Graphics.SmoothingMode = SmoothingMode.HighQuality;
        using (Pen borderPen = new Pen(inputField.ForeColor, 2f))
        {
          cache.Graphics.DrawLine(borderPen, p1, p2);
          cache.Graphics.DrawLine(borderPen, p2, p3);
        }
      }

      /// <summary>
      /// Unrecognised values fall back to Near, the same as Left.
      /// </summary>
      private Drawing.StringAlignmentEx TextAlignmentToStringAlignmentEx(InputTextAlign textAlignment)
      {
        switch (textAlignment)
        {
          case InputTextAlign.Left:
            return Drawing.StringAlignmentEx.Near;
          case InputTextAlign.Center:
            return Drawing.StringAlignmentEx.Center;
          case InputTextAlign.Right:
            return Drawing.StringAlignmentEx.Far;
          default:
            return Drawing.StringAlignmentEx.Near;
        }
      }
      /// <summary>
      /// Only Dashed changes the pattern; every other style is drawn solid.
      /// </summary>
      private DashStyle InputFieldBorderStyleToDashStyle(InputBorderStyle inputBorderStyle)
      {
        switch (inputBorderStyle)
        {
          case InputBorderStyle.Solid:
            return DashStyle.Solid;
          case InputBorderStyle.Dashed:
            return DashStyle.Dash;
          default:
            return DashStyle.Solid;
        }
      }

      /// <summary>
      /// Works like the text box, with rotation added. When MinCondenseRate is 100 and Angle is
      /// non-zero, the text rectangle and the canvas transform are replaced so the text is drawn
      /// rotated inside the label.
      /// </summary>
      public override void RenderLabel(Label label, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        var graphics = cache.Graphics;

        RectangleF boundsBase = new RectangleF(label.Location, label.Size);
        boundsBase.Offset(offsetP);
        Rectangle rect = controlSite.ToDevice(boundsBase);

        if (label.BackColor != Color.Transparent && label.BackColor != Color.Empty)
        {
          using (var solidBrush = new SolidBrush(label.BackColor))
          {
            graphics.FillRectangle(solidBrush, rect);
          }
        }

        if (string.IsNullOrEmpty(label.Text))
        {
          return;
        }

        label.CompensateForBorder(out float borderWidth, out float borderHeight);
        // A copy is inset, so the untouched device rectangle stays available for the background
        // and the clip.
        var bounds = boundsBase;
        bounds.Inflate(-borderWidth / INCHTOPOINT, -borderHeight / INCHTOPOINT);

        var padding = label.Padding;
        bounds = new RectangleF((bounds.X + padding.Left / INCHTOPOINT) * cache.DpiX, (bounds.Y + padding.Top / INCHTOPOINT) * cache.DpiY, (bounds.Width - padding.Horizontal / INCHTOPOINT) * cache.DpiX, (bounds.Height - padding.Vertical / INCHTOPOINT) * cache.DpiY);

        var text = RText.NormalizeLineFeeds(label.Text);

        var format = new Drawing.StringFormatEx();
        if (label.Alignment == TextAlignment.Justify)
        {
          format.Alignment = Drawing.StringAlignmentEx.Justify;
          format.TextJustify = label.TextJustify == TextJustify.Interword ? Drawing.TextJustify.Interword : label.TextJustify == TextJustify.InterCharacter ? Drawing.TextJustify.InterCharacter : Drawing.TextJustify.Distributed;
        }
        else
        {
          format.Alignment = label.Alignment == TextAlignment.Left ? Drawing.StringAlignmentEx.Near : label.Alignment == TextAlignment.Right ? Drawing.StringAlignmentEx.Far : Drawing.StringAlignmentEx.Center;
        }

        if (!label.MultiLine)
        {
          format.WrapMode = Drawing.WrapMode.NoWrapping;
          text = GetOneLineText(text);
        }
        else
        {
          format.WrapMode = label.WrapMode == WrapMode.WordWrap ? Drawing.WrapMode.WordWrapping : label.WrapMode == WrapMode.CharWrap ? Drawing.WrapMode.CharWrapping : Drawing.WrapMode.NoWrapping;
        }

        format.IsRightToLeft = label.RightToLeft;
        format.CharacterSpacing = label.CharacterSpacing * TwipsPerPoint;
        format.LineSpacing = label.LineSpacing * TwipsPerPoint;
        format.LineAlignment = label.VerticalAlignment == VerticalTextAlignment.Top ? Drawing.StringLineAlignmentEx.Near : label.VerticalAlignment == VerticalTextAlignment.Bottom ?
          Drawing.StringLineAlignmentEx.Far : Drawing.StringLineAlignmentEx.Center;

        var state = cache.Graphics.Save();
        cache.Graphics.IntersectClip(rect);
        var drawCanvas = GraphicsCanvasFactory.Create(cache.Graphics, _fontsFactory ?? DesignTimeFontFactory.Instance, new GraphicsCanvasFactory.CanvasSettings
        {
          LineBreaking = _lineBreaking
        });

        var currentDrawRect = bounds;
        var currentTransform = drawCanvas.Transform;
        if (label.MinCondenseRate == 100)
        {
          format.IsVertical = label.VerticalText;
          if (label.Angle != 0)
          {
            // The unrotated text size is measured with the GDI font. Both this size and the bounds
            // are mapped through the canvas transform into device units.
            var textSize = cache.Graphics.MeasureString(label.Text, label.Font.ToGdi());
            float textWidth = textSize.Width;
            float textHeight = textSize.Height;

            var dtMatrix = drawCanvas.Transform;
            var devBoundsBase = MatrixTransformer.Transform(dtMatrix, bounds);
            var devTextSize = MatrixTransformer.Transform(dtMatrix, new SizeF(textWidth, textHeight));

            // The rotated text is capped at the bounds size. For 200 × 50 bounds and 80 × 20 text,
            // the capped rectangle stays 80 × 20.
            float rotatedWidth = Math.Min(devTextSize.Width, devBoundsBase.Width);
            float rotatedHeight = Math.Min(devTextSize.Height, devBoundsBase.Height);

            // Angle is in tenths of a degree and is negated before the conversion to radians, so
            // 900 gives 90 degrees and a rotation of -π/2. The bounding box of the rotated capped
            // rectangle, 20 × 80 in the example, is what gets aligned.
            var rotationDt = Matrix3x2.CreateRotation((float)(-label.Angle / 10f * Math.PI / 180));
            var computedRotatedTextRect = MatrixTransformer.TransformToQuadrilateral(rotationDt, new RectangleF(0, 0, rotatedWidth, rotatedHeight)).ToRect();

            // These offsets place the rotated box within the bounds according to alignment. Right
            // or Bottom puts it against the far edge, Center or Middle puts it halfway, and
            // anything else leaves it at 0.
            float horOffset = label.Alignment == TextAlignment.Right ? devBoundsBase.Width - computedRotatedTextRect.Width :
              label.Alignment == TextAlignment.Center ? (devBoundsBase.Width - computedRotatedTextRect.Width) / 2 : 0;

            float verOffset = label.VerticalAlignment == VerticalTextAlignment.Bottom ? devBoundsBase.Height - computedRotatedTextRect.Height :
              label.VerticalAlignment == VerticalTextAlignment.Middle ? (devBoundsBase.Height - computedRotatedTextRect.Height) / 2 : 0;

            // The unrotated rectangle is centred on the rotated box's centre. In the example, X =
            // 0 + 10 - 40 = -30 and Y = 0 + 40 - 10 = 30 relative to the bounds, so its centre
            // (10, 40) matches the centre of the box.
            var textRect = new RectangleF(devBoundsBase.Location.X + horOffset + (computedRotatedTextRect.Width / 2) - (rotatedWidth / 2),
              devBoundsBase.Location.Y + verOffset + (computedRotatedTextRect.Height / 2) - (rotatedHeight / 2), rotatedWidth, rotatedHeight);
            var logicalRotatedTextRect = textRect;
            // The device rectangle is mapped back to canvas coordinates. If the transform cannot
            // be inverted, the device rectangle is used as is.
            if (Matrix3x2.Invert(dtMatrix, out var invertDt))
            {
              logicalRotatedTextRect = MatrixTransformer.Transform(invertDt, logicalRotatedTextRect);
            }

            var rotationCenter = new PointF(textRect.X + textRect.Width / 2, textRect.Y + textRect.Height / 2);
            var t = Matrix3x2.CreateTranslation(-rotationCenter.X, -rotationCenter.Y);
            var revertT = Matrix3x2.CreateTranslation(rotationCenter.X, rotationCenter.Y);
            currentDrawRect = logicalRotatedTextRect;
            // With System.Numerics row vectors, the left factor applies first. The point goes
            // through the canvas transform, then a move of the centre to the origin, the rotation,
            // and the move back, so the text turns about its own centre.
            currentTransform = dtMatrix * t * rotationDt * revertT;
          }
        }
        drawCanvas.Transform = currentTransform;
        using (var brush = drawCanvas.CreateSolidBrush(label.ForeColor))
        {
          DrawString(drawCanvas, text, label.Font, brush, format, currentDrawRect, cache.Graphics.DpiX, cache.Graphics.DpiY);
        }

        cache.Graphics.Restore(state);
      }

      /// <summary>
      /// Lays out a fixed-size check square and a text area with CalcContentAlignment. It draws the
      /// square and an optional tick in device pixels, then draws the text clipped to the control.
      /// </summary>
      public override void RenderCheckBox(CheckBox checkBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        RectangleF boundsBase = new RectangleF(checkBox.Location, checkBox.Size);
        boundsBase.Offset(offsetP);
        Rectangle rect = controlSite.ToDevice(boundsBase);

        if (checkBox.BackColor != Color.Transparent && checkBox.BackColor != Color.Empty)
        {
          using (SolidBrush solidBrush = new SolidBrush(checkBox.BackColor))
          {
            cache.Graphics.FillRectangle(solidBrush, rect);
          }
        }

        // format stays null when there is no text, and that ends the method after the check square
        // is drawn.
        Drawing.StringFormatEx format = null;
        if (!string.IsNullOrEmpty(checkBox.Text))
        {
          format = new Drawing.StringFormatEx();
          // CheckAlignment sets both the horizontal and the vertical text alignment; the two
          // switches read its column and its row.
          switch (checkBox.CheckAlignment)
          {
            case ContentAlignment.TopLeft:
            case ContentAlignment.MiddleLeft:
            case ContentAlignment.BottomLeft:
              format.Alignment = Drawing.StringAlignmentEx.Near;
              break;

            case ContentAlignment.TopRight:
            case ContentAlignment.MiddleRight:
            case ContentAlignment.BottomRight:
              format.Alignment = Drawing.StringAlignmentEx.Far;
              break;

            case ContentAlignment.TopCenter:
            case ContentAlignment.MiddleCenter:
            case ContentAlignment.BottomCenter:
              format.Alignment = Drawing.StringAlignmentEx.Center;
              break;
          }

          switch (checkBox.CheckAlignment)
          {
            case ContentAlignment.TopLeft:
            case ContentAlignment.TopCenter:
            case ContentAlignment.TopRight:
              format.LineAlignment = Drawing.StringLineAlignmentEx.Near;
              break;

            case ContentAlignment.MiddleLeft:
            case ContentAlignment.MiddleCenter:
            case ContentAlignment.MiddleRight:
              format.LineAlignment = Drawing.StringLineAlignmentEx.Center;
              break;

            case ContentAlignment.BottomLeft:
            case ContentAlignment.BottomCenter:
            case ContentAlignment.BottomRight:
              format.LineAlignment = Drawing.StringLineAlignmentEx.Far;
              break;
          }
          format.WrapMode = checkBox.WrapMode == WrapMode.WordWrap ? Drawing.WrapMode.WordWrapping : checkBox.WrapMode == WrapMode.CharWrap ? Drawing.WrapMode.CharWrapping : Drawing.WrapMode.NoWrapping;
        }

        RectangleF checkRectBase = default(RectangleF), txtRectBase = default(RectangleF);
        // Splits the control bounds, in inches, into checkRectBase and txtRectBase, using the
        // check square size and the value 0.025f.
        checkBox.CalcContentAlignment(boundsBase, checkBox.CheckAlignment, new SizeF(CHECKBOX_SIZE, CHECKBOX_SIZE), 0.025f, ref checkRectBase, ref txtRectBase);

        checkBox.CompensateForBorder(out float borderWidth, out float borderHeight);
        txtRectBase.Inflate(-borderWidth / INCHTOPOINT, -borderHeight / INCHTOPOINT);
        var padding = checkBox.Padding;
        // Padding applies only to the text rectangle, which is converted to pixels here. The check
        // rectangle stays in inches until ToDeviceF.
        txtRectBase = new RectangleF((txtRectBase.X + padding.Left / INCHTOPOINT) * cache.DpiX, (txtRectBase.Y + padding.Top / INCHTOPOINT) * cache.DpiY, (txtRectBase.Width - padding.Horizontal / INCHTOPOINT) * cache.DpiX, (txtRectBase.Height - padding.Vertical / INCHTOPOINT) * cache.DpiY);
        var checkRect = controlSite.ToDeviceF(checkRectBase);

        // The square is drawn only when it fits inside the control's device rectangle in both
        // directions.
        if (checkRect.Width <= rect.Width && checkRect.Height <= rect.Height)
        {
          using (Pen borderPen = new Pen(checkBox.ForeColor, 1))
          {
            cache.Graphics.DrawRectangle(borderPen, checkRect.Left, checkRect.Top, checkRect.Width, checkRect.Height);
            if (checkBox.Checked)
            {
              // The tick is drawn three times, each pass one pixel higher, inside a square inset
              // by 2 pixels. This gives a stroke three pixels thick.
              checkRect.Inflate(-2, -2);
              for (int i = 0; i < 3; i++)
              {
                Point p1 = new Point((int)(1 + checkRect.Left + checkRect.Width / 3 - 2), 3 + (int)(checkRect.Bottom - 4 - 1 - i));
                Point p2 = new Point((int)(1 + checkRect.Left + checkRect.Width / 3), 3 + (int)(checkRect.Bottom - 3 - i));
                Point p3 = new Point(p2.X + (int)(checkRect.Width) / 2, p2.Y - (int)(checkRect.Width) / 2);
                cache.Graphics.DrawLine(borderPen, p1, p2);
                cache.Graphics.DrawLine(borderPen, p2, p3);
              }
            }
          }
        }

        if (format == null)
        {
          return;
        }

        var rect1 = txtRectBase;
        var state = cache.Graphics.Save();
        cache.Graphics.IntersectClip(rect);

        var drawCanvas = GraphicsCanvasFactory.Create(cache.Graphics, _fontsFactory ?? DesignTimeFontFactory.Instance, new GraphicsCanvasFactory.CanvasSettings
        {
          LineBreaking = _lineBreaking
        });
        using (var brush = drawCanvas.CreateSolidBrush(checkBox.ForeColor))
        {
          DrawString(drawCanvas, RText.NormalizeLineFeeds(checkBox.Text), checkBox.Font, brush, format, rect1, cache.Graphics.DpiX, cache.Graphics.DpiY);
        }

        cache.Graphics.Restore(state);
      }

      /// <summary>
      /// Returns text without line feeds unchanged. Otherwise it joins the segments up to and
      /// including the first one with visible characters, so leading blank lines are dropped but
      /// their whitespace is kept: "\n  \nAbc\nDef" becomes "  Abc". If every segment is blank, all
      /// of them are joined.
      /// </summary>
      private static string GetOneLineText(string text)
      {
        if (text.Contains("\n"))
        {
          var strSource = new System.Text.StringBuilder();
          string[] strArray = text.Split(new[] { '\n' });
          foreach (string str in strArray)
          {
            strSource.Append(str);
            if (!string.IsNullOrWhiteSpace(str))
              break;
          }

          text = strSource.ToString();
        }
        return text;
      }

      /// <summary>
      /// Turns the document font into a canvas FontInfo: underline and strikeout become
      /// decorations, italic and bold become style and weight, and OriginalFontName is preferred
      /// over Name when set. The pixel rectangle is divided by DPI and multiplied by 1440, so 105.6
      /// px at 96 DPI becomes 1584 twips.
      /// </summary>
      private static void DrawString(GrapeCity.QuaveRen.Drawing.IDrawingCanvas canvas, string text, Document.Drawing.Font font, GrapeCity.QuaveRen.Drawing.BrushEx brush, GrapeCity.QuaveRen.Drawing.StringFormatEx format, RectangleF outRect, float dpiX, float dpiY)
      {
        GrapeCity.QuaveRen.Drawing.FontDecoration fontTextDecoration = GrapeCity.QuaveRen.Drawing.FontDecoration.None;
        if ((font.Style & FontStyle.Underline) != 0)
        {
          fontTextDecoration |= GrapeCity.QuaveRen.Drawing.FontDecoration.Underline;
        }
        if ((font.Style & FontStyle.Strikeout) != 0)
        {
          fontTextDecoration |= GrapeCity.QuaveRen.Drawing.FontDecoration.LineThrough;
        }
        var fontInfo = new GrapeCity.QuaveRen.Drawing.FontInfo(string.IsNullOrEmpty(font.OriginalFontName) ? font.Name : font.OriginalFontName, font.SizeInPoints, (font.Style & FontStyle.Italic) != 0 ?
          GrapeCity.QuaveRen.Drawing.FontStyle.Italic : GrapeCity.QuaveRen.Drawing.FontStyle.Normal, (font.Style & FontStyle.Bold) != 0 ?
          GrapeCity.QuaveRen.Drawing.FontWeight.Bold : GrapeCity.QuaveRen.Drawing.FontWeight.Normal, fontTextDecoration);

        RectangleF newOutRect = new RectangleF(outRect.X * TwipsPerInch / dpiX, outRect.Y * TwipsPerInch / dpiY, outRect.Width *
          TwipsPerInch / dpiX, outRect.Height * TwipsPerInch / dpiY);

        canvas.DrawString(text, fontInfo, brush, newOutRect, format);
      }
    }

    /// <summary>
    /// Draws text-bearing controls with RText, using bounds in inches and the GraphicsCache. OLE
    /// objects are drawn through a metafile, and custom controls either as nested report controls
    /// or as bitmaps.
    /// </summary>
    private class GdiTextDesignTimeRenderer : DesignTimeRendererBase
    {
      /// <summary>
      /// The OLE content is recorded into a metafile whose frame runs from (0, 0) to the far corner
      /// of the device rectangle. Drawing it at (0, 0) therefore places it exactly on the control,
      /// and the clip keeps it inside.
      /// </summary>
      public override void RenderOleObject(OleObject oleObject, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        var renderer = OleObjectRenderer.Instance;
        RectangleF location = new RectangleF(oleObject.Location, oleObject.Size);
        location.Offset(offsetP);

        Rectangle rect = controlSite.ToDevice(location);

        var g = cache.Graphics;
        GraphicsState state = g.Save();
        Region oldClip = g.Clip.Clone();
        g.IntersectClip(rect);

        RectangleF rfBounds = new RectangleF(0f, 0f, (float)rect.Location.X + rect.Width, (float)rect.Y + rect.Height);
        IntPtr hdc = g.GetHdc();
        Metafile mf = new Metafile(hdc, rfBounds, MetafileFrameUnit.Pixel);
        g.ReleaseHdc(hdc);
        // Background and content are drawn into the metafile in device coordinates. The metafile
        // is replayed onto the designer Graphics after its own Graphics is disposed.
        var offscreen = Graphics.FromImage(mf);

        if (oleObject.BackColor != Color.Empty && oleObject.BackColor != Color.Transparent)
        {
          using (Brush brush = new SolidBrush(oleObject.BackColor))
          {
            offscreen.FillRectangle(brush, rect);
          }
        }

        switch (oleObject.SizeMode)
        {
          case SizeModes.Stretch:
            renderer.DrawContent(oleObject, offscreen, rect, rect);
            break;
          // Zoom keeps the content's aspect ratio. When the content is relatively taller, the
          // width is scaled to the box height and centred horizontally; otherwise the height is
          // scaled to the box width and centred vertically. For a 2 × 1 in box and 1 × 1 in
          // content, the ratios are 0.5 and 1, so the width becomes 1 in, centred.
          case SizeModes.Zoom:
            SizeF contentSize = oleObject.ContentSize;
            float widthRatio = contentSize.Width / oleObject.Size.Width;
            float heightRatio = contentSize.Height / oleObject.Size.Height;
            Rectangle contentRect;
            // A near-zero content dimension gives a zero extent instead of dividing by zero.
            const float eps = 1e-10f;
            if (widthRatio < heightRatio)
            {
              float width = contentSize.Height > eps ? (float)((double)oleObject.Size.Height / (double)contentSize.Height * (double)contentSize.Width) : 0.0f;
              SizeF sizeF = controlSite.ToDeviceF(new SizeF(width, 0.0f));
              contentRect = rect;
              contentRect.X = (int)(rect.Left + ((double)rect.Width - (double)sizeF.Width) / 2.0);
              contentRect.Width = (int)sizeF.Width;
            }
            else
            {
              float height = contentSize.Width > eps ? (float)((double)oleObject.Size.Width / (double)contentSize.Width * (double)contentSize.Height) : 0.0f;
              SizeF sizeF = controlSite.ToDeviceF(new SizeF(0.0f, height));
              contentRect = rect;
              contentRect.Y = (int)(rect.Top + ((double)rect.Height - (double)sizeF.Height) / 2.0);
              contentRect.Height = (int)sizeF.Height;
            }
            renderer.DrawContent(oleObject, offscreen, contentRect, rect);
            break;
          // Clip draws the content at its own size, moved according to PictureAlignment.
          // Alignments without a case here, top-left among them, leave it at the top-left corner.
          case SizeModes.Clip:
            Rectangle destRect = rect;
            SizeF sizeF1 = controlSite.ToDeviceF(oleObject.ContentSize);
            destRect.Width = (int)sizeF1.Width;
            destRect.Height = (int)sizeF1.Height;
            switch (oleObject.PictureAlignment)
            {
              case PictureAlignment.TopRight:
                destRect.Offset((int)((double)rect.Width - (double)sizeF1.Width), 0);
                break;
              case PictureAlignment.Center:
                destRect.Offset((int)(rect.Width - sizeF1.Width) / 2, (int)(rect.Height - sizeF1.Height) / 2);
                break;
              case PictureAlignment.BottomLeft:
                destRect.Offset(0, (int)(rect.Height - sizeF1.Height));
                break;
              case PictureAlignment.BottomRight:
                destRect.Offset((int)((double)rect.Width - (double)sizeF1.Width), (int)(rect.Height - sizeF1.Height));
                break;
            }
            renderer.DrawContent(oleObject, offscreen, destRect, rect);
            break;
        }
        offscreen.Dispose();
        g.DrawImage(mf, new PointF(0f, 0f));
        mf.Dispose();
        // The clip is set back before the state is restored, and the cloned region is disposed
        // only afterwards.
        g.Clip = oldClip;
        g.Restore(state);
        oldClip.Dispose();
      }

      /// <summary>
      /// A null control draws nothing. A hosted report control is drawn through Draw with this same
      /// renderer, so it also uses GDI text drawing. Any other control is painted onto a bitmap
      /// that is then scaled into the device rectangle.
      /// </summary>
      public override void RenderCustomControl(CustomControl customControl, IARControlSite controlSite, GraphicsCache cache,
        PointF offsetP)
      {
        if (customControl.Control == null)
          return;
        if (customControl.Control is ARControl control)
        {
          control.Draw(controlSite, cache, offsetP, this);
          return;
        }
        // The bitmap uses 96 pixels per inch of control size regardless of the designer DPI, so
        // 1.5 × 0.5 in gives 144 × 48. A size that truncates to zero in either direction skips
        // drawing.
        Size size = new Size((int)((double)customControl.Size.Width * 96.0), (int)((double)customControl.Size.Height * 96.0));
        if (size.Width <= 0 || size.Height <= 0)
          return;
        Rectangle bitmapRect = new Rectangle(0, 0, size.Width, size.Height);
        using (Bitmap img = new Bitmap(size.Width, size.Height))
        {
          RectangleF r = new RectangleF(customControl.Location, customControl.Size);
          r.Offset(offsetP);
          RectangleF deviceF = controlSite.ToDeviceF(r);
          try
          {
            CustomControlRenderer.Instance.DrawControlOnImage((object)customControl.Control, (Image)img, bitmapRect);
            cache.Graphics.DrawImage((Image)img, deviceF);
          }
          catch (Exception ex)
          {
            // A failure while painting the control is shown in its place as the exception message
            // and stack trace on white.
            cache.Graphics.FillRectangle(Brushes.White, deviceF);
            cache.Graphics.DrawString(ex.Message + "\n\r" + ex.StackTrace, new Font("Arial", 10f), Brushes.Black, deviceF);
          }
        }
      }

      /// <summary>
      /// Fills the background, sets up RText from the control's properties, and formats it to the
      /// inset width in inches. It then renders into bounds that GetTextRectWithSkipCode adjusts
      /// from the formatted lines, the logical lines and the paragraph width.
      /// </summary>
      public override void RenderTextBox(TextBox textBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        var graphics = cache.Graphics;

        RectangleF bounds = new RectangleF(textBox.Location, textBox.Size);
        bounds.Offset(offsetP);
        Rectangle rect = controlSite.ToDevice(bounds);
        if (textBox.BackColor != Color.Transparent && textBox.BackColor != Color.Empty)
        {
          using (SolidBrush solidBrush = new SolidBrush(textBox.BackColor))
          {
            graphics.FillRectangle(solidBrush, rect);
          }
        }

        if (string.IsNullOrEmpty(textBox.Text))
        {
          return;
        }

        RText rText = new RText(RText.NormalizeLineFeeds(textBox.Text), textBox.Font.ToGdi(), textBox.ForeColor);
        rText.Padding = textBox.Padding.ToGdiPadding();
        rText.Alignment = textBox.Alignment;
        rText.VertAlignment = textBox.VerticalAlignment;
        rText.TextJustify = textBox.TextJustify;
        rText.MultiLine = textBox.MultiLine;
        rText.WrapMode = textBox.WrapMode;
        rText.Kinsoku = textBox.Kinsoku;
        rText.RightToLeft = textBox.RightToLeft;
        // RText takes spacing in inches, so point values are divided by 72.
        rText.CharacterSpacing = textBox.CharacterSpacing / INCHTOPOINT;
        if (textBox.MinCondenseRate == 100)
        {
          rText.VerticalText = textBox.VerticalText;
        }

        rText.LineSpacing = textBox.LineSpacing / INCHTOPOINT;
        textBox.CompensateForBorder(out float borderWidth, out float borderHeight);
        bounds.Inflate(-borderWidth / INCHTOPOINT, -borderHeight / INCHTOPOINT);
        rText.FormatText(cache, bounds.Width);
        // A null line list is treated as no lines.
        string[] lines = rText.GetLines() ?? new string[] { };
        // A single formatted line set to Justify is drawn left-aligned, except with Distributed
        // justification, which keeps Justify.
        if (lines.Length == 1 && rText.Alignment == TextAlignment.Justify && textBox.TextJustify != TextJustify.Distributed)
        {
          rText.Alignment = TextAlignment.Left;
        }
        bounds = textBox.GetTextRectWithSkipCode(lines, rText.GetLogicalLines(0), rText.GetParagraphSize(cache, bounds.Width).Width, bounds);
        rText.Render(cache, bounds);
      }

      /// <summary>
      /// Falls back to Name for empty text, as the GC renderer does. No padding, spacing, vertical
      /// text or justify mode is set, and a single justified line is drawn left-aligned.
      /// </summary>
      public override void RenderReportInfo(ReportInfo reportInfo, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        var graphics = cache.Graphics;
        RectangleF bounds = new RectangleF(reportInfo.Location + new SizeF(offsetP), reportInfo.Size);
        Rectangle rect = controlSite.ToDevice(bounds);
        if (reportInfo.BackColor != Color.Transparent && reportInfo.BackColor != Color.Empty)
        {
          using (Brush solidBrush = new SolidBrush(reportInfo.BackColor))
          {
            graphics.FillRectangle(solidBrush, rect);
          }
        }

        string text1 = reportInfo.Text;
        if (string.IsNullOrEmpty(text1))
        {
          text1 = reportInfo.Name;
        }

        if (string.IsNullOrEmpty(text1))
        {
          return;
        }
        RText rText = new RText(RText.NormalizeLineFeeds(text1), reportInfo.Font.ToGdi(), reportInfo.ForeColor);
        rText.Alignment = reportInfo.Alignment;
        rText.VertAlignment = reportInfo.VerticalAlignment;
        rText.MultiLine = reportInfo.MultiLine;
        rText.WrapMode = reportInfo.WrapMode;
        rText.Kinsoku = reportInfo.Kinsoku;
        rText.RightToLeft = reportInfo.RightToLeft;
        reportInfo.CompensateForBorder(out float borderWidth, out float borderHeight);
        // PADDING × 72 ≈ 1, so this inset matches the points-to-inches inset used in the other
        // paths.
        bounds.Inflate(-PADDING * borderWidth, -PADDING * borderHeight);
        rText.FormatText(cache, bounds.Width);
        string[] rtextLines = rText.GetLines() ?? new string[] { };
        if (rtextLines.Length == 1 && rText.Alignment == TextAlignment.Justify)
        {
          rText.Alignment = TextAlignment.Left;
        }
        // for designer purposes
        rText.m_bFormatted = false;
        rText.Render(cache, bounds);
      }

      /// <summary>
      /// Unlike the GC renderer, the bounds stay in inches for the text helper. The check mark
      /// helper receives them converted to a device rectangle.
      /// </summary>
      public override void RenderInputField(InputField inputField, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        var state = cache.Graphics.Save();
        RectangleF bounds = new RectangleF(inputField.Location, inputField.Size);
        bounds.Offset(offsetP);
        Rectangle rect = controlSite.ToDevice(bounds);

        if (inputField.BackColor != Color.Transparent && inputField.BackColor != Color.Empty)
        {
          using (SolidBrush solidBrush = new SolidBrush(inputField.BackColor))
          {
            cache.Graphics.FillRectangle(solidBrush, rect);
          }
        }
        if (inputField.BorderStyle != InputBorderStyle.None)
        {
          bounds.Inflate(-inputField.BorderWidth / INCHTOPOINT, -inputField.BorderWidth / INCHTOPOINT);
        }

        if (inputField is InputFieldText textInputField && !string.IsNullOrEmpty(textInputField.Text))
        {
          RenderTextInputField(textInputField, cache, bounds);
        }

        if (inputField is InputFieldCheckBox checkBoxInputField && checkBoxInputField.Checked)
        {
          RenderCheckBoxInputField(checkBoxInputField, cache, controlSite.ToDevice(bounds));
        }

        if (inputField.BorderStyle != InputBorderStyle.None &&
          inputField.BorderWidth != 0 &&
          inputField.BorderColor != Color.Transparent &&
          inputField.BorderColor != Color.Empty)
        {
          // Pen width is converted from points to pixels, as in the GC renderer.
          using (Pen borderPen = new Pen(inputField.BorderColor, (inputField.BorderWidth / INCHTOPOINT) * cache.Graphics.DpiX))
          {
            borderPen.DashStyle = InputFieldBorderStyleToDashStyle(inputField.BorderStyle);
            cache.Graphics.DrawRectangle(borderPen, rect);
          }
        }

        cache.Graphics.Restore(state);
      }

      /// <summary>
      /// Alignment is matched by name, ignoring case, so each InputTextAlign name must also exist
      /// in TextAlignment or Enum.Parse throws. Text is centred vertically and wraps by character
      /// only when multi-line.
      /// </summary>
      private void RenderTextInputField(InputFieldText inputField, GraphicsCache cache, RectangleF bounds)
      {
        RText rText = new RText(RText.NormalizeLineFeeds(inputField.Text), inputField.Font.ToGdi(), inputField.ForeColor);
        rText.Alignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), inputField.Alignment.ToString(), true);
        rText.VertAlignment = VerticalTextAlignment.Middle;
        rText.MultiLine = inputField.MultiLine;
        rText.WrapMode = inputField.MultiLine ? WrapMode.CharWrap : WrapMode.NoWrap;
        rText.FormatText(cache, bounds.Width);
        // for designer purposes
        rText.m_bFormatted = false;
        rText.Render(cache, bounds);
      }

      /// <summary>
      /// Uses the same tick geometry and size check as the GC renderer's version, on a device
      /// rectangle.
      /// </summary>
      private void RenderCheckBoxInputField(InputFieldCheckBox inputField, GraphicsCache cache, RectangleF bounds)
      {
        var size = (inputField.CheckSize / INCHTOPOINT) * cache.Graphics.DpiX;

        if (bounds.Width < size || bounds.Height < size)
          return;

        PointF location = default(PointF);
        location.X = bounds.Left + (bounds.Width / 2) - (size / 2);
        location.Y = bounds.Top + (bounds.Height / 2) - (size / 2);

        var quotient = size / 2;
        var dividend = size / 3;
        var divisor = size / 5;

        var p1 = new PointF(location.X + divisor, location.Y + size - quotient);
        var p2 = new PointF(location.X + dividend, location.Y + size - divisor);
        var p3 = new PointF(location.X + size - divisor, location.Y + divisor);

        cache.Graphics.SmoothingMode = SmoothingMode.HighQuality;
        using (Pen borderPen = new Pen(inputField.ForeColor, 2f))
        {
          cache.Graphics.DrawLine(borderPen, p1, p2);
          cache.Graphics.DrawLine(borderPen, p2, p3);
        }
      }

      private DashStyle InputFieldBorderStyleToDashStyle(InputBorderStyle inputBorderStyle)
      {
        switch (inputBorderStyle)
        {
          case InputBorderStyle.Solid:
            return DashStyle.Solid;
          case InputBorderStyle.Dashed:
            return DashStyle.Dash;
          default:
            return DashStyle.Solid;
        }
      }

      /// <summary>
      /// Angle and vertical text are passed only when MinCondenseRate is 100. Angle is in tenths of
      /// a degree, so 900 becomes a TextAngle of 90.
      /// </summary>
      public override void RenderLabel(Label label, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        var graphics = cache.Graphics;
        RectangleF boundsBase = new RectangleF(label.Location, label.Size);
        boundsBase.Offset(offsetP);
        Rectangle rect = controlSite.ToDevice(boundsBase);
        if (label.BackColor != Color.Transparent && label.BackColor != Color.Empty)
        {
          using (SolidBrush solidBrush = new SolidBrush(label.BackColor))
          {
            graphics.FillRectangle(solidBrush, rect);
          }
        }

        if (string.IsNullOrEmpty(label.Text))
        {
          return;
        }

        RText rText = new RText(RText.NormalizeLineFeeds(label.Text), label.Font.ToGdi(), label.ForeColor);
        rText.Padding = label.Padding.ToGdiPadding();
        rText.Alignment = label.Alignment;
        rText.TextJustify = label.TextJustify;
        rText.MultiLine = label.MultiLine;
        if (label.MinCondenseRate == 100)
        {
          rText.VerticalText = label.VerticalText;
          rText.TextAngle = (float)(label.Angle / 10f);
        }

        rText.WrapMode = label.WrapMode;
        rText.Kinsoku = label.Kinsoku;
        rText.RightToLeft = label.RightToLeft;
        rText.CharacterSpacing = label.CharacterSpacing / INCHTOPOINT;
        rText.LineSpacing = label.LineSpacing / INCHTOPOINT;
        rText.VertAlignment = label.VerticalAlignment;
        label.CompensateForBorder(out float borderWidth, out float borderHeight);
        // RText receives the bounds in inches with only the border removed; padding is given to it
        // as a property instead of being subtracted from the bounds as the GC renderer does.
        boundsBase.Inflate(-borderWidth / INCHTOPOINT, -borderHeight / INCHTOPOINT);
        rText.FormatText(cache, boundsBase.Width);
        string[] lines = rText.GetLines() ?? new string[] { };
        if (lines.Length == 1 && rText.Alignment == TextAlignment.Justify && label.TextJustify != TextJustify.Distributed)
        {
          rText.Alignment = TextAlignment.Left;
        }
        rText.m_bFormatted = false;
        rText.Render(cache, boundsBase);
      }

      /// <summary>
      /// Uses the same layout as the GC renderer: CheckAlignment sets RText's alignment on both
      /// axes, CalcContentAlignment splits the bounds, and the check square is drawn only if it
      /// fits. The text is always multi-line and is rendered in inches after the check square, with
      /// no clip.
      /// </summary>
      public override void RenderCheckBox(CheckBox checkBox, IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
      {
        RectangleF boundsBase = new RectangleF(checkBox.Location, checkBox.Size);
        boundsBase.Offset(offsetP);
        Rectangle rect = controlSite.ToDevice(boundsBase);
        if (checkBox.BackColor != Color.Transparent && checkBox.BackColor != Color.Empty)
        {
          using (SolidBrush solidBrush = new SolidBrush(checkBox.BackColor))
          {
            cache.Graphics.FillRectangle(solidBrush, rect);
          }
        }

        RText rText = null;
        if (!string.IsNullOrEmpty(checkBox.Text))
        {
          rText = new RText(RText.NormalizeLineFeeds(checkBox.Text), checkBox.Font.ToGdi(), checkBox.ForeColor);
          rText.Padding = checkBox.Padding.ToGdiPadding();

          switch (checkBox.CheckAlignment)
          {
            case ContentAlignment.TopLeft:
            case ContentAlignment.MiddleLeft:
            case ContentAlignment.BottomLeft:
              rText.Alignment = TextAlignment.Left;
              break;

            case ContentAlignment.TopRight:
            case ContentAlignment.MiddleRight:
            case ContentAlignment.BottomRight:
              rText.Alignment = TextAlignment.Right;
              break;

            case ContentAlignment.TopCenter:
            case ContentAlignment.MiddleCenter:
            case ContentAlignment.BottomCenter:
              rText.Alignment = TextAlignment.Center;
              break;
          }

          switch (checkBox.CheckAlignment)
          {
            case ContentAlignment.TopLeft:
            case ContentAlignment.TopCenter:
            case ContentAlignment.TopRight:
              rText.VertAlignment = VerticalTextAlignment.Top;
              break;

            case ContentAlignment.MiddleLeft:
            case ContentAlignment.MiddleCenter:
            case ContentAlignment.MiddleRight:
              rText.VertAlignment = VerticalTextAlignment.Middle;
              break;

            case ContentAlignment.BottomLeft:
            case ContentAlignment.BottomCenter:
            case ContentAlignment.BottomRight:
              rText.VertAlignment = VerticalTextAlignment.Bottom;
              break;
          }
          rText.MultiLine = true;
        }

        RectangleF checkRectBase = default(RectangleF), txtRectBase = default(RectangleF);
        checkBox.CalcContentAlignment(boundsBase, checkBox.CheckAlignment, new SizeF(CHECKBOX_SIZE, CHECKBOX_SIZE), 0.025f, ref checkRectBase, ref txtRectBase);
        checkBox.CompensateForBorder(out float borderWidth, out float borderHeight);
        txtRectBase.Inflate(-borderWidth / INCHTOPOINT, -borderHeight / INCHTOPOINT);
        var checkRect = controlSite.ToDeviceF(checkRectBase);

        if (checkRect.Width <= rect.Width && checkRect.Height <= rect.Height)
        {
          using (Pen borderPen = new Pen(checkBox.ForeColor, 1))
          {
            cache.Graphics.DrawRectangle(borderPen, checkRect.Left, checkRect.Top, checkRect.Width, checkRect.Height);
            if (checkBox.Checked)
            {
              checkRect.Inflate(-2, -2);
              for (int i = 0; i < 3; i++)
              {
                Point p1 = new Point((int)(1 + checkRect.Left + checkRect.Width / 3 - 2), 3 + (int)(checkRect.Bottom - 4 - 1 - i));
                Point p2 = new Point((int)(1 + checkRect.Left + checkRect.Width / 3), 3 + (int)(checkRect.Bottom - 3 - i));
                Point p3 = new Point(p2.X + (int)(checkRect.Width) / 2, p2.Y - (int)(checkRect.Width) / 2);
                cache.Graphics.DrawLine(borderPen, p1, p2);
                cache.Graphics.DrawLine(borderPen, p2, p3);
              }
            }
          }
        }

        if (rText != null)
        {
          // Wrap mode and Kinsoku are set only just before rendering, and only when text exists.
          rText.WrapMode = checkBox.WrapMode;
          rText.Kinsoku = checkBox.Kinsoku;
          rText.Render(cache, txtRectBase);
        }
      }
    }
  }
}
