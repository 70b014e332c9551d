/*
 * Holds a picture's image data and display settings: crop values, pixel size, brightness,
 * contrast, color mode, alternate text and aspect lock. Image bytes come either from an owned
 * media value, filled by Filename or by importing a package part, or from an IMedia reference set
 * by Import(IMedia). IMedia.Data prefers the owned data and falls back to the reference.
 * Brightness, contrast and ColorType are kept consistent with each other. The size is recomputed
 * through the workbook's UI manager whenever a new file is resolved.
 */
using System;
using System.IO;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet;

internal sealed class Graphic : IGraphic, IMedia, GrapeCity.CalcEngine.ICloneable<IGraphic>
{
    /// <summary>
    /// Brightness and contrast range over 0..1 and default to 0.5. The watermark pair is 0.15
    /// contrast with 0.85 brightness.
    /// </summary>
    private const double DEFAULT_BRIGHTNESS_CONTRAST = 0.5d;
    private const double WATERMARK_CONTRAST = 0.15d;
    private const double WATERMARK_BRIGHTNESS = 0.85d;
    /// <summary>
    /// Sets the relative tolerance used by DoubleEquals.
    /// </summary>
    private const double FLOAT_PRECISION_EQUAL_RATIO = 0.0001d;
    private int _cropLeft;
    private int _cropTop;
    private int _cropRight;
    private int _cropBottom;
    private int _width;
    private int _height;
    private double _brightness;
    private double _contrast;
    internal GrapeCity.Drawing.Media _media;
    internal IMedia _mediaRef;
    string _fileName;
    private Workbook _workbook;
    private PictureColorType _colorType;

    public Graphic(Workbook workbook)
    {
        _workbook = workbook;
        // Both values start at 0.5, the pair that UpdateColorTypeIfNeeded maps to Automatic.
        _brightness = _contrast = DEFAULT_BRIGHTNESS_CONTRAST;
    }

    public void Reset()
    {
        // Clears crop, size, media and file name and restores the default brightness and contrast.
        // Color type, alternate text, aspect lock and the workbook are left as they are.
        _cropLeft = _cropTop = _cropRight = _cropBottom = _width = _height = 0;
        _brightness = _contrast = DEFAULT_BRIGHTNESS_CONTRAST;
        _media = default(GrapeCity.Drawing.Media);
        _mediaRef = null;
        _fileName = null;
    }

    public void Import(IMedia media)
    {
        // Only the reference is stored and owned media is untouched. IMedia.Data still returns
        // owned data first when it exists.
        _mediaRef = media;
    }

    public override bool Equals(object obj)
    {
        // A null or non-IGraphic argument is never equal. Media is
        // compared only when both objects are Graphic, and _mediaRef by reference.
        IGraphic graphic = obj as IGraphic;
        if (graphic == null)
            return false;

        // All public settings are compared first; the media checks further down run only if every
        // one of them matches.
        bool equals =
        graphic.AlternateText == AlternateText &&
        graphic.Brightness == Brightness &&
        graphic.ColorType == ColorType &&
        graphic.Contrast == Contrast &&
        graphic.CropBottom == CropBottom &&
        graphic.CropLeft == CropLeft &&
        graphic.CropRight == CropRight &&
        graphic.CropTop == CropTop &&
        graphic.Filename == Filename &&
        graphic.Height == Height &&
        graphic.LockAspectRatio == LockAspectRatio &&
        graphic.RelativeOriginalSize == RelativeOriginalSize &&
        graphic.Width == Width;

        if (equals)
        {
            Graphic g = graphic as Graphic;
            equals = g != null;
            if (equals)
            {
                equals = g._media.Equals(_media);
                equals = equals && object.ReferenceEquals(g._mediaRef, _mediaRef);
            }
        }

        return equals;
    }

    /// <summary>
    /// Copies every setting and both media fields, while the target keeps its own workbook.
    /// ColorType is assigned through its setter, which writes the watermark pair when it switches
    /// the target to Watermark.
    /// </summary>
    internal void CopyTo(Graphic target)
    {
        target._cropLeft = _cropLeft;
        target._cropTop = _cropTop;
        target._cropRight = _cropRight;
        target._cropBottom = _cropBottom;
        target._width = _width;
        target._height = _height;
        target._brightness = _brightness;
        target._contrast = _contrast;
        target._fileName = _fileName;
        target._media = _media;
        target._mediaRef = _mediaRef;
        target.RelativeOriginalSize = RelativeOriginalSize;
        target.LockAspectRatio = LockAspectRatio;
        target.AlternateText = AlternateText;
        target.ColorType = ColorType;
    }

    public double Brightness
    {
        get
        {
            return _brightness;
        }
        set
        {
            // Values outside 0..1 are ignored rather than clamped. An accepted value may change
            // the color type.
            if (value >= 0 && value <= 1)
            {
                _brightness = value;
                UpdateColorTypeIfNeeded();
            }
        }
    }
    public double Contrast
    {
        get
        {
            return _contrast;
        }
        set
        {
            if (value >= 0 && value <= 1)
            {
                _contrast = value;
                UpdateColorTypeIfNeeded();
            }
        }
    }

    public int CropBottom
    {
        get
        {
            return _cropBottom;
        }
        set
        {
            _cropBottom = value;
        }
    }

    public int CropTop
    {
        get
        {
            return _cropTop;
        }
        set
        {
            _cropTop = value;
        }
    }

    public int CropLeft
    {
        get
        {
            return _cropLeft;
        }
        set
        {
            _cropLeft = value;
        }
    }

    public int CropRight
    {
        get
        {
            return _cropRight;
        }
        set
        {
            _cropRight = value;
        }
    }

    public IMedia Data { get { return this; } }

    public string Filename
    {
        get
        {
            return _fileName;
        }
        set
        {
            // The comparison ignores case, so a name that differs only in case changes nothing. A
            // workbook is needed to reach the UI manager. Data and name change only when a stream
            // is resolved; otherwise the previous file stays.
            if (!string.Equals(_fileName, value, StringComparison.OrdinalIgnoreCase) && _workbook != null)
            {
                var uiManager = _workbook._workbookSet._uiManagerOrigin;
                var stream = uiManager.ResolveImageData(value);
                if (stream != null)
                {
                    _media.SetData(stream);
                    _fileName = value;
                    // Width and height are replaced by the new image's size, overriding any values
                    // set earlier.
                    ReCalculateSize();
                }
            }
        }
    }

    private void UpdateColorTypeIfNeeded()
    {
        // Only Automatic and Watermark follow brightness and contrast edits; any other type stays
        // as set. Contrast 0.15 with brightness 0.85 gives Watermark, 0.5 with 0.5 gives
        // Automatic, and 0.6 with 0.5 gives Mixed. Once the type is Mixed, later edits no longer
        // change it.
        if (_colorType == PictureColorType.Automatic || _colorType == PictureColorType.Watermark)
        {
            if (DoubleEquals(_contrast, WATERMARK_CONTRAST) && DoubleEquals(_brightness, WATERMARK_BRIGHTNESS))
            {
                _colorType = PictureColorType.Watermark;
            }
            else if (DoubleEquals(_contrast, DEFAULT_BRIGHTNESS_CONTRAST) && DoubleEquals(_brightness, DEFAULT_BRIGHTNESS_CONTRAST))
            {
                _colorType = PictureColorType.Automatic;
            }
            else
            {
                _colorType = PictureColorType.Mixed;
            }
        }
    }

    internal void ReCalculateSize()
    {
        var uiManager = _workbook._workbookSet._uiManagerOrigin;
        bool resolved;
        int width,height;
        if (_media.Data != null)
        {
            // With owned data present, this object is passed as the IMedia, so the UI manager
            // reads it through IMedia.Data. Otherwise the referenced media is used. An unresolved
            // image sets both dimensions to 0.
            resolved = uiManager.ResolveImageData((IMedia)this, out width, out height);
        }
        else
        {
            resolved = uiManager.ResolveImageData(_mediaRef, out width,out height);
        }

        if (resolved)
        {
            _width = width;
            _height = height;
        }
        else
        {
            _width = _height = 0;
        }
    }

    public string AlternateText { get; set; }

    int IGraphic.Height
    {
        get
        {
            return this.Height;
        }
        set
        {
            int oldHeight = _height;
            this.Height = value;

            // With the aspect lock on, width scales by the clamped new height over the old height.
            // For example, 200x100 set to height 50 gives width round(200*50/100) = 100. An old
            // height of 0 skips scaling, which also avoids a division by zero. The public Height
            // setter never scales.
            if (this.LockAspectRatio && oldHeight > 0)
                _width = (int)Math.Round((double)_width * _height / oldHeight, MidpointRounding.AwayFromZero);
        }
    }

    public int Height
    {
        get
        {
            return _height;
        }
        set
        {
            // Negative heights are clamped to 0.
            _height = Math.Max(0, value);
        }
    }

    int IGraphic.Width
    {
        get
        {
            return this.Width;
        }
        set
        {
            int oldWidth = _width;
            this.Width = value;
            
            // Mirrors the height case: 200x100 set to width 100 gives height round(100*100/200) =
            // 50.
            if (this.LockAspectRatio && oldWidth > 0)
                _height = (int)Math.Round((double)_width * _height / oldWidth, MidpointRounding.AwayFromZero);
        }
    }

    public int Width
    {
        get
        {
            return _width;
        }
        set
        {
            _width = Math.Max(0, value);
        }
    }

    public bool LockAspectRatio { get; set; }

    private bool DoubleEquals(double value1, double value2)
    {
        // The tolerance is 0.0001 times the first value, so DoubleEquals(0.15, x) accepts x within
        // 0.000015. With a first value of 0, only exact equality passes.
        return Math.Abs(value1 - value2) <= Math.Abs(value1 * FLOAT_PRECISION_EQUAL_RATIO);
    }

    public PictureColorType ColorType
    {
        get
        {
            return _colorType;
        }
        set
        {
            if (value != _colorType)
            {
                // Choosing Watermark writes the watermark pair directly, bypassing the 0..1
                // checks. Other types leave brightness and contrast unchanged, and re-setting the
                // current type does nothing.
                if (value == PictureColorType.Watermark)
                {
                    _contrast = WATERMARK_CONTRAST;
                    _brightness = WATERMARK_BRIGHTNESS;
                }

                _colorType = value;
            }
        }
    }

    string IMedia.ContentType
    {
        get { return _media.ContentType; }
    }

    Stream IMedia.Data
    {
        get
        {
            var stream = _media.Data;
            // The fallback order is owned data first, then the referenced media's data. Next, for
            // an image brush with a non-empty link, the brush is loaded and its data returned;
            // otherwise the result is null.
            if (stream is null)
            {
                if (_mediaRef is not null && _mediaRef.Data is not null)
                {
                    stream = _mediaRef.Data;
                }
                else if(_mediaRef is GrapeCity.Drawing.ImageBrush imageBrush)
                {
                    if (!string.IsNullOrEmpty(imageBrush.Link))
                    { 
                        imageBrush.Load();
                        stream = imageBrush.Data;
                    }
                }
            }
            return stream;
        }
    }

    public bool RelativeOriginalSize { get; set; }

    internal void Import(PackagePart packagePart, ImportContext context)
    {
        // The file name is the last segment of the part's URI.
        _fileName = Path.GetFileName(packagePart.Uri.OriginalString);

        using (var stream = packagePart.GetStream())
        {
            _media.ContentType = packagePart.ContentType;

            // The part stream is disposed when the using block ends, so its bytes are copied into
            // memory first. The copy is rewound so that readers start at byte 0.
            var ms = new MemoryStream((int)stream.Length);
            stream.CopyTo(ms);
            ms.Position = 0;

            _media.Data = ms;
        }
    }

    public IGraphic Clone()
    {
        // The clone shares this graphic's workbook and receives every other setting through
        // CopyTo.
        var nGraphic = new Graphic(_workbook);
        this.CopyTo(nGraphic);
        return nGraphic;
    }
}
