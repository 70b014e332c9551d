/*
 * Measures and draws a barcode described by BarcodeOptions onto a GcGraphics surface.
 * CalculateLayout configures a reused BarEngine through buildBarCode, and build2DBarCode for a GS1
 * composite part. It measures that engine with a MeasuringDevice that discards drawing and records
 * each piece's offsets in BarcodeLayoutMetrics. Draw recomputes the layout, applies the size-mode
 * check or scaling, and aligns the result in the target rectangle with calcPt. It then draws
 * through a RenderingDevice that rotates rectangles about the barcode centre and queues captions
 * until it is disposed. The two engines and the text layout are shared state that every measure or
 * draw call reconfigures, so calls on one instance must not overlap.
 */
using GrapeCity.Documents.Barcode;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.DataMatrix
{
  internal class BarcodeRenderer
  {
    private BarcodeOptions _option;
    private TextFormat textFormat;
    private GcGraphics gcGraphics;
    private TextLayout textLayout;
    /// <summary>
    /// Reference resolution for option sizes; scaleToResolution multiplies by graphics Resolution
    /// divided by this value.
    /// </summary>
    private float _dpi;
    private BarEngine _barCode;
    /// <summary>
    /// Separate engine for the 2D composite block, so its settings never overwrite those of the
    /// linear engine.
    /// </summary>
    private BarEngine _barCodeForSupplement;

    public BarcodeRenderer(GcGraphics graphics, BarcodeOptions options, TextFormat defaultFormat, float resolution)
    {
      _option = options;
      textFormat = defaultFormat;
      gcGraphics = graphics;
      if (gcGraphics != null)
      {
        this.textLayout = gcGraphics.CreateTextLayout();
      }
      else
      {
        // Without graphics, a 72 dpi layout still lets captions be measured; the rendering device
        // dereferences gcGraphics and needs it set.
        this.textLayout = new TextLayout(72f);
      }
      this._dpi = resolution;
    }


    private void draw(RectangleF DrawingRect, string Text, CodeType code, SizeClass hAlign,
      SizeClass vAlign)
    {
      try
      {
        SizeF windSize;

        // Vertical directions are laid out horizontally and rotated at draw time, so the available
        // window is swapped before comparing sizes.
        if (_option.IsVerticalDirection)
          windSize = new SizeF(DrawingRect.Height, DrawingRect.Width);
        else
          windSize = new SizeF(DrawingRect.Width, DrawingRect.Height);

        BarcodeLayoutMetrics size = this.CalculateLayout(Text, code);


        if (BarEngine.IsCompositeBarcode(code, this._option.GS1Composite))
        {
          // In Normal mode this stays 1, so the composite module size is left as built.
          var hriScale = 1f;

          switch (_option.SizeOptions.SizeMode)
          {
            case BarcodeSizeMode.Normal:
              // Normal mode never shrinks or grows; any overflow of the window throws.
              if (size.Width > windSize.Width || size.Height > windSize.Height)
                throw new BarCodeException(BarcodeMessages.OutOfBoundsMessage);
              break;
            case BarcodeSizeMode.Scale:
              var scaleX = windSize.Width / size.Width;
              // The caption is not scaled, so its height is removed on both sides: a window height
              // of 100, a caption of 10 and a layout height of 55 give (100-10)/(55-10) = 2.
              var scaleY = (windSize.Height - size.CaptionHeight) / (size.Height - size.CaptionHeight);

              // The smaller factor keeps the proportions; only the width is rechecked afterwards.
              hriScale = Math.Min(scaleX, scaleY);
              size.Scale(hriScale);
              if (size.Width > windSize.Width)
                throw new BarCodeException(BarcodeMessages.OutOfBoundsMessage);
              break;
          }

          // shapePt is the top-left of the unrotated barcode and center is the pivot the device
          // rotates around.
          this.calcPt(DrawingRect, size, hAlign, vAlign, _option.IsVerticalDirection, out var shapePt, out var center);

          var barCodeHri = buildBarCode(code);
          // The linear engine's own caption is turned off because this path draws the caption
          // itself at CaptionY.
          barCodeHri.CaptionPos = BarCodeCaptionPosition.None;
          var barCode2d = build2DBarCode(code);


          using (var d = new RenderingDevice(this, center))
          {
            // The linear part sits at CompositeTop, below the 2D block, which starts at
            // CompositeOffsetY.
            barCodeHri.DrawEx(d, new RectangleF(shapePt.X, shapePt.Y + size.CompositeTop, size.BaseWidth, size.BaseHeight), Text);
            // build2DBarCode has just reset FixedModuleSize, so this multiplies it once, matching
            // the 2D modules to the layout scale.
            barCode2d.FixedModuleSize *= hriScale;
            barCode2d.DrawEx(d, new RectangleF(shapePt.X, shapePt.Y + size.CompositeOffsetY, size.BaseWidth, size.CompositeHeight), _option.GS1Composite.Value);
            if (size.CaptionHeight > 0)
            {
              // The engine formats the caption from the data, and its measured width aligns it
              // within the barcode width.
              Text = barCodeHri.GetCaption(Text);
              var HriSize = d.MeasureString(Text);
              switch (_option.TextAlign)
              {
                case TextAlignment.Center:
                  // Math.Max keeps a caption wider than the barcode at the left edge instead of a
                  // negative offset.
                  d.DrawString(Text, new PointF(shapePt.X + Math.Max(0, size.Width - HriSize.Width) / 2, shapePt.Y + size.CaptionY));
                  break;
                case TextAlignment.Trailing:
                  d.DrawString(Text, new PointF(shapePt.X + Math.Max(0, size.Width - HriSize.Width), shapePt.Y + size.CaptionY));
                  break;
                default:
                  d.DrawString(Text, new PointF(shapePt.X, shapePt.Y + size.CaptionY));
                  break;
              }
            }
          }
        }
        else
        {

          switch (_option.SizeOptions.SizeMode)
          {
            case BarcodeSizeMode.Normal:
              if (size.Width > windSize.Width || size.Height > windSize.Height)
                throw new BarCodeException(BarcodeMessages.OutOfBoundsMessage);
              break;
            case BarcodeSizeMode.Scale:
              // Linear bar codes keep their module width and only stretch to the rectangle's
              // height; an overflowing width still throws.
              if (BarEngine.IsBarBarcode((BarStyle)code))
              {
                if (size.Width > windSize.Width)
                  throw new BarCodeException(BarcodeMessages.OutOfBoundsMessage);
                size.Height = DrawingRect.Height;
              }
              else
              {
                // Other symbols scale uniformly: a 50x20 layout in a 100x60 window gives min(2, 3)
                // = 2, so the layout becomes 100x40.
                float minRatio = Math.Min(windSize.Width / size.Width, windSize.Height / size.Height);
                size.Scale(minRatio);
                // Matrix symbols are not rechecked after scaling.
                if (!BarEngine.IsMatrixBarcode(code) && size.Width > windSize.Width)
                  throw new BarCodeException(BarcodeMessages.OutOfBoundsMessage);
              }
              break;
          }

          this.calcPt(DrawingRect, size, hAlign, vAlign, _option.IsVerticalDirection, out var shapePt, out var center);

          var barCode = buildBarCode(code);
          using (var d = new RenderingDevice(this, center))
          {
            barCode.DrawEx(d, new RectangleF(
              shapePt.X, shapePt.Y, size.BaseWidth, size.Height), Text);
            // The supplement reuses the same engine: a two-character SupplementNumber selects
            // style 1000, any other length 1001. It is drawn at SupplementX beside the main code.
            if (BarEngine.ContainsSupplementBarcode(code, _option.SupplementNumber))
            {
              // This leaves the cached engine on the supplement style; the next buildBarCode call
              // sets CodeType back.
              barCode.CodeType = (BarStyle)(_option.SupplementNumber.Length == 2 ? 1000 : 1001);
              barCode.DrawEx(d, new RectangleF(
                shapePt.X + size.SupplementX, shapePt.Y, size.SupplementWidth, size.Height), _option.SupplementNumber);
            }
          }
        }
      }
      catch
      {
        throw;

      }
    }
    #region private functions

    /// <summary>
    /// An explicit ModuleSize wins; otherwise the first matching family is chosen in the order
    /// matrix, composite, RSS stacked, Code49, PDF417, default. The result is then scaled: a matrix
    /// code at resolution 144 with _dpi 72 gets 3.75 * 2 = 7.5.
    /// </summary>
    private float getModuleSize(CodeType code)
    {
      float ret_moduleSize;
      if (_option.SizeOptions.ModuleSize > 0)
        ret_moduleSize = _option.SizeOptions.ModuleSize;
      else if (BarEngine.IsMatrixBarcode(code))
        ret_moduleSize = BarcodeSizeOptions.MatrixModuleSize;
      else if (BarEngine.IsCompositeBarcode(code, this._option.GS1Composite))
        ret_moduleSize = BarcodeSizeOptions.CompositeModuleSize;
      else if (BarEngine.IsRssStackedBarcode(code))
        ret_moduleSize = BarcodeSizeOptions.StackedModuleSize;
      else if (code == CodeType.Code49)
        ret_moduleSize = BarcodeSizeOptions.Code49ModuleSize;
      else if (code == CodeType.Pdf417 || code == CodeType.MicroPDF417)
        ret_moduleSize = BarcodeSizeOptions.Pdf417ModuleSize;
      else
        ret_moduleSize = BarcodeSizeOptions.DefaultModuleSize;
      return this.scaleToResolution(ret_moduleSize);
    }


    private BarEngine build2DBarCode(CodeType code)
    {
      var ret_barCode = _barCodeForSupplement ?? (_barCodeForSupplement = new BarEngine());

      switch (_option.GS1Composite.Type)
      {
        case GS1CompositeType.CCA: ret_barCode.CodeType = BarStyle.cbsCCA; break;
        case GS1CompositeType.CCB: ret_barCode.CodeType = BarStyle.cbsCCB; break;
      }
      ret_barCode.GS1CompositeColumn = GS1CompositeOptions.GetCompositeColumn(code);
      // The module size is fixed rather than automatic, so draw can scale it together with the
      // layout.
      ret_barCode.IsAutoModuleSize = false;
      ret_barCode.FixedModuleSize = getModuleSize(code);

      return ret_barCode;
    }

    private BarEngine buildBarCode(CodeType code)
    {
      // The cached engine is reused and every setting below is overwritten on each call, which
      // also undoes the supplement CodeType change.
      var ret_barCode = _barCode ?? (_barCode = new BarEngine());


      ret_barCode.UsedFromReports = true;

      ret_barCode.BarWidth = this.getModuleSize(code);
      ret_barCode.NWRatio = _option.SizeOptions.NarrowWideRatio;

      // Bar height is scaled and then rounded: 36 at resolution 96 with _dpi 72 gives 48.
      ret_barCode.BarHeight = (float)Math.Round(scaleToResolution(_option.SizeOptions.BarHeight));

      // Without graphics, Code128Dpi keeps whatever value the engine already held.
      if (gcGraphics != null)
        ret_barCode.Code128Dpi = (int)(gcGraphics.Resolution);

      // The listed types use FixedModuleSize; every other type lets the engine size its modules
      // automatically.
      switch (code)
      {
        case CodeType.QRCode:
        case CodeType.RSS14Stacked:
        case CodeType.RSSLimited:
        case CodeType.DataMatrix:
        case CodeType.MicroQRCode:
          ret_barCode.IsAutoModuleSize = false; break;
        default:
          ret_barCode.IsAutoModuleSize = true; break;

      }
      ret_barCode.FixedModuleSize = getModuleSize(code);
      // The cast truncates, so a module size of 7.5 becomes 7.
      ret_barCode.Code128ModuleSize = (int)ret_barCode.FixedModuleSize;

      // The linear engine is flagged CCA whenever a composite applies; only build2DBarCode reads
      // GS1Composite.Type.
      ret_barCode.GS1CompositeType = BarEngine.IsCompositeBarcode(code, this._option.GS1Composite) ? GS1CompositeType.CCA : GS1CompositeType.None;

      ret_barCode.CodeType = (BarStyle)code;
      ret_barCode.TextAlign = this._option.TextAlign;
      ret_barCode.CaptionPos = this._option.CaptionPosition;
      ret_barCode.CaptionGrouping = this._option.CaptionGrouping;

      ret_barCode.CheckSumEnabled = this._option.CheckSumEnabled;

      ret_barCode.PDF417Col = this._option.PDF417.Column;
      ret_barCode.PDF417Row = this._option.PDF417.Row;
      ret_barCode.PDF417ErrorLevel = this._option.PDF417.ErrorLevel;
      ret_barCode.PDF417Type = (int)this._option.PDF417.Type;

      ret_barCode.MicroPDF417CompactionMode = this._option.MicroPDF417.CompactionMode;
      ret_barCode.MicroPDF417FileID = this._option.MicroPDF417.FileID;
      ret_barCode.MicroPDF417SegmentCount = this._option.MicroPDF417.SegmentCount;
      ret_barCode.MicroPDF417SegmentIndex = this._option.MicroPDF417.SegmentIndex;
      ret_barCode.MicroPDF417Version = this._option.MicroPDF417.Version;

      ret_barCode.QRCodeModel = (int)this._option.QRCode.Model;
      ret_barCode.QRCodeMask = (int)this._option.QRCode.Mask;
      ret_barCode.QRVersion = this._option.QRCode.Version;
      ret_barCode.QRConnection = this._option.QRCode.Connection;
      ret_barCode.QRConnectionNo = this._option.QRCode.ConnectionNumber;
      ret_barCode.QRErrorLevel = (int)this._option.QRCode.ErrorLevel;
      ret_barCode.QRCodeEncoding = this._option.QRCode.Encoding;

      ret_barCode.Code49Group = this._option.Code49.Group;
      ret_barCode.Code49Grouping = this._option.Code49.Grouping;

      ret_barCode.RSSRowCount = this._option.RssExpandedStacked.RowCount;

      ret_barCode.DataMatrixEcc000_140SymbolSize = _option.DataMatrix.Ecc000_140SymbolSize;
      ret_barCode.DataMatrixEcc200EncodingMode = _option.DataMatrix.Ecc200EncodingMode;
      ret_barCode.DataMatrixEcc200SymbolSize = _option.DataMatrix.Ecc200SymbolSize;
      ret_barCode.DataMatrixEccMode = _option.DataMatrix.EccMode;
      ret_barCode.DataMatrixFileIdentifier = _option.DataMatrix.FileIdentifier;
      ret_barCode.DataMatrixStructureNumber = _option.DataMatrix.StructureNumber;
      ret_barCode.DataMatrixStructuredAppend = _option.DataMatrix.StructuredAppend;

      return ret_barCode;
    }

    /// <summary>
    /// Medium centres and Large aligns to the far end; any other value keeps the start. With start
    /// 10, length 100 and drawing 40, Medium gives 40 and Large gives 70.
    /// </summary>
    private float calcStartLocation(float start, float length, float DrawingLength, SizeClass align)
    {
      switch (align)
      {
        case SizeClass.Medium:
          return start + (length - DrawingLength) / 2;

        case SizeClass.Large:
          return start + (length - DrawingLength);
        default:
          return start;
      }
    }

    /// <summary>
    /// Alignment uses the rotated extents, then LocationPt is moved back to the top-left of the
    /// unrotated box around the same centre. An 80x20 barcode drawn vertically in (0,0,100,100)
    /// with start alignment gets center (10,40) and LocationPt (-30,30). A 90° turn about that
    /// centre lands it on (0,0,20,80).
    /// </summary>
    private void calcPt(RectangleF DrawingRect, BarcodeLayoutMetrics size,
      SizeClass hAlign, SizeClass vAlign, bool reverse, out PointF LocationPt, out PointF center)
    {
      float w, h;
      if (reverse)
      {
        w = size.Height;
        h = size.Width;
      }
      else
      {
        w = size.Width;
        h = size.Height;
      }

      LocationPt = new PointF(this.calcStartLocation(DrawingRect.X, DrawingRect.Width, w, hAlign),
        this.calcStartLocation(DrawingRect.Y, DrawingRect.Height, h, vAlign));

      center = new PointF((LocationPt.X + w / 2), (LocationPt.Y + h / 2));
      LocationPt.X = center.X - size.Width / 2;
      LocationPt.Y = center.Y - size.Height / 2;
    }

    /// <summary>
    /// Converts from _dpi units to graphics units and is the identity without graphics: 7.5 at
    /// resolution 144 with _dpi 72 gives 15.
    /// </summary>
    private float scaleToResolution(float value)
    {
      return gcGraphics == null ? value : (value * gcGraphics.Resolution / _dpi);
    }
    #endregion

    public GcGraphics GetGraphics()
    {
      return this.gcGraphics;
    }

    /// <summary>
    /// Reports the extents as they appear after rotation, so vertical directions swap width and
    /// height.
    /// </summary>
    public void GetSizeComponents(string data, CodeType code, out float width, out float height)
    {

      var size = this.CalculateLayout(data, code);
      if (_option.IsVerticalDirection)
      {
        width = size.Height;
        height = size.Width;
      }
      else
      {
        width = size.Width;
        height = size.Height;
      }

    }

    public SizeF MeasureBarcode(string data, CodeType code)
    {
      this.GetSizeComponents(data, code, out float width, out float height);
      return new SizeF(width, height);
    }

    /// <summary>
    /// The engine is built only so that it can format the caption text.
    /// </summary>
    public string GetCaption2(string data, CodeType code)
    {
      var barCode = this.buildBarCode(code);
      return barCode.GetCaption(data);
    }

    public BarcodeLayoutMetrics CalculateLayout(string Text, CodeType code)
    {
      var ret = default(BarcodeLayoutMetrics);
      // From the top, the composite layout is: the caption if it is above, then the 2D block, the
      // linear block, and the caption if it is below.
      if (BarEngine.IsCompositeBarcode(code, this._option.GS1Composite))
      {
        var barCode = this.buildBarCode(code);
        barCode.CaptionPos = BarCodeCaptionPosition.None;
        using (var device = new MeasuringDevice(this))
        {
          var codeSize = barCode.CalculateSize2(device, Text);
          ret.Width = codeSize.Width;
          ret.Height = codeSize.Height;
          ret.BaseWidth = ret.Width;
          ret.BaseHeight = ret.Height;

          // 二维码计算大小
          var barCode2d = this.build2DBarCode(code);
          var segmentSize = barCode2d.CalculateSize2(device, _option.GS1Composite.Value);
          ret.CompositeOffsetY = 0;
          // CompositeTop starts as the 2D block's height because the linear part sits directly
          // beneath it.
          ret.CompositeTop = segmentSize.Height;
          ret.CompositeHeight = segmentSize.Height;
          ret.Height += segmentSize.Height;

          if (_option.CaptionPosition != BarCodeCaptionPosition.None)
          {
            // Caption height comes from measuring Text with the renderer's text format.
            ret.CaptionHeight = device.MeasureString(Text).Height;
            if (_option.CaptionPosition == BarCodeCaptionPosition.Above)
            {
              ret.CaptionY = 0;
              // A caption above pushes both blocks down by its height, while CaptionY stays 0.
              ret.CompositeOffsetY += ret.CaptionHeight;
              ret.CompositeTop += ret.CaptionHeight;
            }
            else
            {
              // A caption below starts after the linear part: a 2D height of 20 and a base height
              // of 50 give CaptionY 70.
              ret.CaptionY = ret.CompositeTop + ret.BaseHeight;
            }
            ret.Height += ret.CaptionHeight;
          }

        }
      }
      else
      {
        var barCode = this.buildBarCode(code);

        using (var device = new MeasuringDevice(this))
        {
          var codeSize = barCode.CalculateSize2(device, Text);
          ret.Width = codeSize.Width;
          ret.Height = codeSize.Height;
          ret.BaseWidth = ret.Width;

          if (BarEngine.ContainsSupplementBarcode(code, _option.SupplementNumber))
          {
            // Measuring the supplement switches the shared engine's CodeType, which stays switched
            // until buildBarCode runs again.
            barCode.CodeType = (BarStyle)(_option.SupplementNumber.Length == 2 ? 1000 : 1001);

            var supplementSize = barCode.CalculateSize2(device, _option.SupplementNumber);

            // The gap is scaled and rounded up: 7.5 at equal dpi becomes 8, so a base of 100 and a
            // supplement of 30 give a width of 138 and a SupplementX of 108.
            var space = (float)Math.Ceiling(scaleToResolution(_option.SizeOptions.SupplementSpacing));

            ret.Width += supplementSize.Width + space;
            ret.SupplementX = ret.BaseWidth + space;
            ret.SupplementWidth = supplementSize.Width;

          }
        }
      }
      return ret;
    }

    public void Draw(RectangleF DrawingRect, string Text, CodeType code, SizeClass hAlign,
      SizeClass vAlign)
    {
      this.draw(DrawingRect, Text, code, hAlign, vAlign);
    }




    /// <summary>
    /// Offsets and sizes measured from the top-left of the unrotated barcode, in graphics units.
    /// </summary>
    public struct BarcodeLayoutMetrics
    {
      public float Width;
      public float Height;
      public float BaseWidth;
      public float SupplementX;
      public float SupplementWidth;
      public float CompositeTop;
      public float BaseHeight;
      public float CompositeOffsetY;
      public float CompositeHeight;
      public float CaptionY;
      public float CaptionHeight;


      /// <summary>
      /// Everything scales except the caption height: Height 60 with a caption of 10 at scale 2
      /// becomes (60-10)*2+10 = 110.
      /// </summary>
      public void Scale(float scale)
      {
        Width *= scale;
        Height = (Height - CaptionHeight) * scale + CaptionHeight;

        BaseWidth *= scale;

        SupplementX *= scale;
        SupplementWidth *= scale;

        BaseHeight *= scale;

        CompositeHeight *= scale;
        // A caption below (CaptionY past CompositeTop) adds nothing to CompositeTop, so it scales
        // directly; a caption above stays fixed. CompositeOffsetY is left alone because it is
        // either 0 or the caption height.
        if (CaptionY > CompositeTop)
          CompositeTop *= scale;
        else
          CompositeTop = (CompositeTop - CaptionHeight) * scale + CaptionHeight;

        CaptionY *= scale;
      }
    }

    private abstract class BarcodeDrawingDevice : IDrawingDevice, IDisposable
    {
      protected BarcodeRenderer owner;

      public BarcodeDrawingDevice(BarcodeRenderer builder)
      {
        this.owner = builder;
      }

      /// <summary>
      /// The text layout is shared, so it is fully reset before each use: text cleared, size limits
      /// removed and the default format copied in.
      /// </summary>
      protected void PrepareLayout(TextLayout textLayout, string data)
      {
        textLayout.Clear();
        textLayout.MaxWidth = null;
        textLayout.MaxHeight = null;
        textLayout.WrapMode = WrapMode.WordWrap;
        owner.textFormat.CopyTo(textLayout.DefaultFormat);
        textLayout.Append(data);
      }
      public abstract void FillRectangle(RectangleF rect);

      public abstract void DrawRectangle(RectangleF rect, int lineWith, Color lineColor);

      public abstract void DrawString(string data, PointF pt);

      public abstract void FillPolygon(PointF[] pts);

      public abstract void DrawEllipse(PointF center, float a, float b, float penwidth);

      public virtual void Dispose()
      {

      }

      /// <summary>
      /// Measures without width or height limits on the shared layout; the sizes are read before
      /// anything else reuses it.
      /// </summary>
      public virtual SizeF MeasureString(string str)
      {
        TextLayout textLayout = owner.textLayout;
        this.PrepareLayout(textLayout, str);
        textLayout.PerformLayout(true);
        return new SizeF(textLayout.ContentWidth, textLayout.ContentHeight);
      }
    }

    /// <summary>
    /// Drawing calls do nothing, so the engine can run its full layout just to obtain sizes and
    /// caption measurements.
    /// </summary>
    private class MeasuringDevice : BarcodeDrawingDevice
    {
      public MeasuringDevice(BarcodeRenderer builder) : base(builder)
      {
      }

      public override void DrawString(string data, PointF pt)
      {

      }

      public override void FillRectangle(RectangleF id)
      {

      }

      public override void DrawRectangle(RectangleF rect, int lineWith, Color lineColor)
      {

      }

      public override void FillPolygon(PointF[] pts)
      {

      }

      public override void DrawEllipse(PointF center, float a, float b, float penwidth)
      {

      }
    }

    private abstract class RotatedDrawingDevice : BarcodeDrawingDevice
    {
      /// <summary>
      /// Rotation about the barcode centre chosen by BarCodeDirection; any other direction uses the
      /// identity.
      /// </summary>
      protected Matrix3x2 rotation;

      public RotatedDrawingDevice(BarcodeRenderer builder, PointF center) : base(builder)
      {
        switch (builder._option.BarCodeDirection)
        {
          case BarCodeDirection.BottomToTop:
            rotation = Matrix3x2.CreateRotation((float)(3 * Math.PI / 2), new Vector2(center.X, center.Y));
            break;
          case BarCodeDirection.RightToLeft:
            rotation = Matrix3x2.CreateRotation((float)(Math.PI), new Vector2(center.X, center.Y));
            break;
          case BarCodeDirection.TopToBottom:
            rotation = Matrix3x2.CreateRotation((float)(Math.PI / 2), new Vector2(center.X, center.Y));
            break;
          default:
            rotation = Matrix3x2.Identity;
            break;
        }
      }

      /// <summary>
      /// Maps two opposite corners and takes their min and max; for these quarter-turn rotations
      /// that gives the exact rotated rectangle.
      /// </summary>
      protected RectangleF RotateBounds(RectangleF id)
      {
        var pt1 = Vector2.Transform(new Vector2(id.X, id.Y), rotation);
        var pt2 = Vector2.Transform(new Vector2(id.Right, id.Bottom), rotation);

        RectangleF ret = RectangleF.Empty;
        ret.X = Math.Min(pt1.X, pt2.X);
        ret.Y = Math.Min(pt1.Y, pt2.Y);
        ret.Width = Math.Max(pt1.X, pt2.X) - ret.X;
        ret.Height = Math.Max(pt1.Y, pt2.Y) - ret.Y;
        return ret;
      }

      /// <summary>
      /// The anchor point is moved through the rotation and the text flow is set for the direction.
      /// After layout the point is shifted by the content size so the text's corner lands on the
      /// mapped point.
      /// </summary>
      protected void LayoutRotatedText(TextLayout textLayout, string data, ref PointF pt)
      {
        this.PrepareLayout(textLayout, data);
        var trfPt = Vector2.Transform(new Vector2(pt.X, pt.Y), rotation);
        pt = new PointF(trfPt.X, trfPt.Y);


        switch (owner._option.BarCodeDirection)
        {
          case BarCodeDirection.BottomToTop:
            textLayout.FlowDirection = FlowDirection.VerticalRightToLeft;
            textLayout.RotateSidewaysCounterclockwise = true;
            break;
          case BarCodeDirection.TopToBottom:
            textLayout.FlowDirection = FlowDirection.VerticalLeftToRight;
            break;
          case BarCodeDirection.RightToLeft:
            break;
        }
        textLayout.PerformLayout(true);

        switch (owner._option.BarCodeDirection)
        {
          case BarCodeDirection.BottomToTop:
            pt.Y -= textLayout.ContentHeight;
            break;
          case BarCodeDirection.RightToLeft:
            // A half turn makes the mapped point the text's bottom-right corner, so both the width
            // and the height are subtracted.
            pt.X -= textLayout.ContentWidth;
            pt.Y -= textLayout.ContentHeight;
            break;
          case BarCodeDirection.TopToBottom:
            pt.X -= textLayout.ContentWidth;
            break;

        }
      }

    }

    /// <summary>
    /// GcGraphics绘图接口
    /// </summary>
    private class RenderingDevice : RotatedDrawingDevice
    {

      private Color foreColor;

      /// <summary>
      /// Captions are queued by DrawString and drawn only in Dispose, after all bars.
      /// </summary>
      List<PendingText> pendingTexts;
      public RenderingDevice(BarcodeRenderer builder, PointF center) : base(builder, center)
      {
        this.foreColor = builder.textFormat.ForeColor;
      }

      /// <summary>
      /// Queued captions appear only when the device is disposed, which is why draw wraps it in a
      /// using block.
      /// </summary>
      public override void Dispose()
      {
        var gcGraphics = owner.gcGraphics;
        var textLayout = owner.textLayout;
        if (pendingTexts != null)
          for (int i = 0; i < pendingTexts.Count; i++)
          {
            var pending = pendingTexts[i];
            this.LayoutRotatedText(textLayout, pending.Text, ref pending.Location);
            textLayout.PerformLayout(true);
            gcGraphics.DrawTextLayout(textLayout, pending.Location);
          }
      }

      public override void DrawString(string str, PointF pt)
      {
        if (pendingTexts == null)
          pendingTexts = new List<PendingText>();
        pendingTexts.Add(new PendingText() { Location = pt, Text = str });
      }

      public override void FillRectangle(RectangleF rect)
      {
        // Rectangles are rotated about the centre and filled with the text format's ForeColor.
        owner.gcGraphics.FillRectangle(this.RotateBounds(rect), this.foreColor);
      }

      public override void DrawRectangle(RectangleF rect, int lineWith, Color lineColor)
      {
        owner.gcGraphics.DrawRectangle(RotateBounds(rect), lineColor, lineWith, DashStyle.Solid);
      }

      public override void FillPolygon(PointF[] pts)
      {
        owner.gcGraphics.FillPolygon(pts, foreColor, FillMode.Alternate);
      }

      public override void DrawEllipse(PointF center, float a, float b, float penwidth)
      {
        // Converts a centre and radii into a bounding box: centre (10,10) with a = 3 and b = 2
        // gives (7,8,6,4).
        var rect = new RectangleF(center.X - a, center.Y - b, a * 2, b * 2);
        owner.gcGraphics.DrawEllipse(rect, this.foreColor, 1);
      }

      private class PendingText
      {
        public PointF Location;
        public string Text;
      }
    }
  }
}
