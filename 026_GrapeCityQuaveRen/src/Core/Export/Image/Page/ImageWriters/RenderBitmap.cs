using System;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Core.Export.Image.Page.ImageWriters
{
  // internal interface to classes creating the page image
  internal interface RenderBitmap : IDisposable
  {
    // actual rendering method
    void Save(Stream outStream, ImageFormats format);

    // page graphics
    GcGraphics Graphics { get; }
  }
  // values we cache for generating the image.
  internal struct BitmapOptions
  {
    public Color BackgroundColor;
    /// <summary>
    /// DPI is kept per axis, so horizontal and vertical resolution can differ. SizePx is in pixels;
    /// e.g. 8.5 inches at DpiX 96 is 816 pixels.
    /// </summary>
    public float DpiX;
    public float DpiY;
    public Size SizePx;
    public int JpegQuality;
  }
}
