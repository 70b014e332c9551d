using System;
using System.Drawing;

namespace GrapeCity.Documents.Barcode
{
  /// <summary>
  /// A barcode definition. It caches a renderer and the size found by the last MeasureBarcode call,
  /// which DrawBarcode uses to undo the scale.
  /// </summary>
  public class IxmeZo : INotify
  {
    string _Text;
    GrapeCity.Documents.Text.TextFormat _TextFormat;
    GrapeCity.Documents.Drawing.ImageAlignHorz _AlignHorz;
    GrapeCity.Documents.Drawing.ImageAlignVert _AlignVert;

    float _ScaleFactor = 1;
    CodeType _CodeType = Barcode.CodeType.Code39;

    BarcodeOptions _Options = new BarcodeOptions();

    /// <summary>
    /// Cached renderer, reset to null on any options change and on TextFormat or ScaleFactor
    /// changes. It is rebuilt on demand for each graphics surface.
    /// </summary>
    DataMatrix.BarcodeRenderer _drawer;

    SizeF _modulesSize = SizeF.Empty;
    SizeF _barcodeSize = SizeF.Empty;

    public IxmeZo()
    {
      _Options.Notifier = this;
    }

    /// <summary>
    /// Text, CodeType and alignment setters do not call this, since those values are passed to the
    /// renderer on each call.
    /// </summary>
    void INotify.ChangeValue(object value)
    {
      _drawer = null;
    }

    internal void ValidateOptions()
    {
      // A caption cannot be combined with right-to-left bars.
      if (Options.BarCodeDirection == BarCodeDirection.RightToLeft && Options.CaptionPosition != BarCodeCaptionPosition.None)
        throw new Exception(DataMatrix.BarcodeMessages.RightToLeftLabelMessage);
    }

    /// <summary>
    /// Maps the image alignment onto the renderer's three positions. Any value not listed falls
    /// back to the same result as Left.
    /// </summary>
    internal DataMatrix.SizeClass GetHorizontalAlignType()
    {
      switch (HorizontalAlignment)
      {
        case Documents.Drawing.ImageAlignHorz.Left:
          return DataMatrix.SizeClass.Small;
        case Documents.Drawing.ImageAlignHorz.Center:
          return DataMatrix.SizeClass.Medium;
        case Documents.Drawing.ImageAlignHorz.Right:
          return DataMatrix.SizeClass.Large;
        default:
          return DataMatrix.SizeClass.Small;
      }
    }

    internal DataMatrix.SizeClass GetVerticalAlignType()
    {
      switch (VerticalAlignment)
      {
        case Documents.Drawing.ImageAlignVert.Top:
          return DataMatrix.SizeClass.Small;
        case Documents.Drawing.ImageAlignVert.Center:
          return DataMatrix.SizeClass.Medium;
        case Documents.Drawing.ImageAlignVert.Bottom:
          return DataMatrix.SizeClass.Large;
        default:
          return DataMatrix.SizeClass.Small;
      }
    }

    internal DataMatrix.BarcodeRenderer GetRenderer(Documents.Drawing.GcGraphics graphics)
    {
      // A renderer is bound to one graphics object and its resolution, so it is rebuilt when the
      // target changes.
      if (_drawer == null || _drawer.GetGraphics() != graphics)
        _drawer = new DataMatrix.BarcodeRenderer(graphics, Options, TextFormat, graphics.Resolution);
      return _drawer;
    }

    /// <summary>
    /// Size from the last measurement including quiet zones, before ScaleFactor is applied.
    /// </summary>
    internal SizeF UnscaledSize
    {
      get { return _modulesSize; }
      set { _modulesSize = value; }
    }

    internal SizeF ScaledSize
    {
      get { return _barcodeSize; }
      set { _barcodeSize = value; }
    }

    #region Public Properties

    /// <summary>
    /// <para>Gets or sets the text to be encoded.</para>
    /// </summary>
    public string Text
    {
      get { return _Text; }
      set { _Text = value; }
    }

    /// <summary>
    /// <para>Gets or sets the value that specifies the type of code that is embedded in the image.</para>
    /// <para>The default value is CodeType.Code39.</para>
    /// </summary>
    public CodeType CodeType
    {
      get { return _CodeType; }
      set { _CodeType = value; }
    }

    /// <summary>
    /// <para>Gets or sets the value of the text format for the barcode caption.</para>
    /// </summary>
    public GrapeCity.Documents.Text.TextFormat TextFormat
    {
      get { return _TextFormat; }
      set
      {
        _TextFormat = value;

        // Reset cached BarcodeDrawer instance.
        ((INotify)this).ChangeValue(this);
      }
    }

    /// <summary>
    /// <para>Gets the barcode options.</para>
    /// </summary>
    public BarcodeOptions Options
    {
      get { return _Options; }
    }

    /// <summary>
    /// <para>Gets or sets the horizontal alignment.</para>
    /// <para>The default value is ImageAlignHorz.Left.</para>
    /// </summary>
    public Documents.Drawing.ImageAlignHorz HorizontalAlignment
    {
      get { return _AlignHorz; }
      set { _AlignHorz = value; }
    }

    /// <summary>
    /// <para>Gets or sets the vertical alignment.</para>
    /// <para>The default value is ImageAlignVert.Top.</para>
    /// </summary>
    public Documents.Drawing.ImageAlignVert VerticalAlignment
    {
      get { return _AlignVert; }
      set { _AlignVert = value; }
    }

    /// <summary>
    /// <para>Gets or sets the scale factor.</para>
    /// <para>The default value is 1.</para>
    /// </summary>
    public float ScaleFactor
    {
      get { return _ScaleFactor; }
      set
      {
        _ScaleFactor = value;

        // Reset cached BarcodeDrawer instance.
        ((INotify)this).ChangeValue(this);
      }
    }

    #endregion

    /// <summary>
    /// Without a cached renderer, a temporary one with no graphics at 72 DPI is used to build the
    /// caption text.
    /// </summary>
    public string GetCaption()
    {
      var drawer = _drawer ?? new DataMatrix.BarcodeRenderer(null, Options, TextFormat, 72);
      return drawer.GetCaption2(Text, CodeType);
    }

    const string LicStr = "YOUR_LICENSE_KEY";
    /// <summary>
    /// ToGcBitmap() renders barcode on GcBitmap object.
    /// </summary>
    /// <param name="dpi">
    ///<para>The resolution in dots per inch (DPI).</para>
    /// </param>
    /// <param name="aliased">
    ///<para>A value which determines whether to use antialiasing.</para>
    /// </param>
    /// <returns>
    /// The rendered image in a GcBitmap object.
    /// </returns>
    /// <exception cref="System.ArgumentException">
    /// An invalid property value is set.
    /// --or--
    /// The drawing area is too small.
    /// </exception>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public Imaging.GcBitmap ToGcBitmap(int dpi = 300, bool aliased = false)
    {
      // ScaleFactor and the font size are changed temporarily below. An exception thrown after
      // they change leaves both values altered.
      ValidateOptions();

      var oldScaleFactor = ScaleFactor;
      // Maps 96-unit layout to the requested DPI. For example, 300 DPI gives 300 / 96 = 3.125.
      var scaleFactor = (float)dpi / 96;
      ScaleFactor = scaleFactor;
      var fontSize = TextFormat.FontSize;
      // Divides by 96/72 to make up for the point-based font size under the 96-based scale. For
      // example, 12 pt becomes 9.
      TextFormat.FontSize /= (96 / 72f);
      // A 1x1 bitmap is only used to get graphics for measuring. The later Dispose inside the
      // using block is harmless.
      using (var bitmap = new Imaging.GcBitmap(1, 1, true, (float)dpi, (float)dpi, false))
      {
        bitmap.ApplyLicenseKey(LicStr);
        // MeasureBarcode already returns the scaled size, and it is multiplied by scaleFactor
        // again here.
        var size = bitmap.CreateGraphics().MeasureBarcode(this);
        size.Width *= scaleFactor;
        size.Height *= scaleFactor;
        bitmap.Dispose();

        // The size is truncated to whole pixels, so a fractional edge is dropped.
        var result = new Imaging.GcBitmap((int)size.Width, (int)size.Height, true, (float)dpi, (float)dpi, false);
        result.ApplyLicenseKey(LicStr);
        var gr = result.CreateGraphics(Color.White);
        gr.Renderer.Aliased = aliased;
        gr.DrawBarcode(this, new RectangleF(PointF.Empty, size));
        // The scale and font are restored only after drawing, because the renderer uses them while
        // it draws.
        ScaleFactor = oldScaleFactor;
        TextFormat.FontSize = fontSize;
        return result;
      }
    }
  }
}
