/*
 * Wraps an IImage as a PDF image XObject and writes it into the document stream. It can pass
 * existing JPEG or JPEG 2000 data through, re-encode the pixels as JPEG, or emit raw RGB samples
 * (optionally Flate-compressed) with a separate soft-mask image for alpha. The constructor seeds
 * the dictionary with type, subtype and size. WriteIndirectObject first strips stream-related
 * keys, then picks a path from the image's type, the handler's Format or the document's
 * ImageOptions, alpha transparency and which encoding is smaller. Raw sample buffers come from
 * _CreateRaw16bpp at 8 bits per component or from _CreateRaw1248 at lower depths, which packs
 * samples through _AddBits.
 */
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Imaging.SixLabors.Formats.Jpeg.Components.Decoder;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Security;
using GrapeCity.Documents.Pdf.Wrappers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GrapeCity.Documents.Pdf.Graphics.Images
{
  /// <summary>
  /// Represents an image handler used to draw an image.
  /// </summary>
  public class PdfImageHandler : PdfImageObjectBase
  {
    /// <summary>
    /// Owning collection; Doc is read through it, so Doc is null when this is null.
    /// </summary>
    private PdfImageHandlerCollection _ImageHandlers;
    private IImage _Image;
    /// <summary>
    /// Per-handler format override; when null, WriteIndirectObject falls back to the document's
    /// ImageOptions.Format.
    /// </summary>
    private ImageOptions.ImageFormat? _Format;
    /// <summary>
    /// Sample depth for raw output: values of 8 or more take _CreateRaw16bpp, which writes one byte
    /// per component, while lower values are bit-packed by _CreateRaw1248.
    /// </summary>
    private int _BitsPerComponent = 8;

    /// <summary>
    /// Only Type, Subtype, Width and Height are set here; ColorSpace, BitsPerComponent and stream
    /// keys are added at write time.
    /// </summary>
    internal PdfImageHandler(PdfImageHandlerCollection imageHandlers, IImage image) : base(new PdfDictObject())
    {
      _ImageHandlers = imageHandlers;
      _Image = image;
      m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.XObject);
      m_PdfObject.Set(PdfName.Std.Subtype, PdfName.Std.Image);
      m_PdfObject.Set(PdfName.Std.Width, new PdfNumber(image.Width));
      m_PdfObject.Set(PdfName.Std.Height, new PdfNumber(image.Height));
    }

    /// <summary>
    /// The copy goes into the target document's ImageHandlers with the same IImage; MergeWrapper
    /// adds nothing further.
    /// </summary>
    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
    {
      return new PdfImageHandler(data.Doc.ImageHandlers, _Image);
    }

    private protected override void MergeWrapper(PdfWrapperBase clone, MergeDocumentsData data)
    {
    }

    /// <summary>
    /// Maps a RawImage's format to its PDF filter; any other format throws, so RawImage data must
    /// already be JPEG or JPEG 2000 encoded.
    /// </summary>
    private static PdfName _GetEncoding(RawImageFormat f)
    {
      switch (f)
      {
        case RawImageFormat.Jpeg:
          return PdfName.Std.DCTDecode;
        case RawImageFormat.Jpeg2000:
          return PdfName.Std.JPXDecode;
        default:
          throw new InvalidOperationException();
      }
    }

    /// <summary>
    /// Fills 3 RGB bytes plus 1 alpha byte per pixel (a 2x2 image gives 12 data bytes and 4 alpha
    /// bytes) and returns true if any pixel's alpha is below the AlphaThreshold option.
    /// </summary>
    private unsafe bool _CreateRaw16bpp(IImage image, ImageOptions imageOptions, out byte[] data, out byte[] alpha)
    {
      var n = image.Width * image.Height;
      data = new byte[n * 3 /* 8 bits, 3 components per pixel */];
      alpha = new byte[n];

      bool hasAlphaTransparency = false;

      uint alphaThreshold = imageOptions.AlphaThreshold;
      bool compress = imageOptions.CompressColors;

      fixed (byte* pData = data, pAlpha = alpha)
      {
        byte* pD = pData; byte* pA = pAlpha;

        // ToGcBitmap may return a temporary bitmap; disposeBmp tells whether it must be disposed
        // once the pixel pointer is no longer used.
        var src = image.ToGcBitmap(out bool disposeBmp);
        uint* pB = src.PixelsPtr;
        // Pixels are read as one contiguous run of n packed 32-bit ARGB values with alpha in the
        // top byte.
        uint* pEnd = pB + n;

        if (!compress)
        {
          while (pB < pEnd)
          {
            var argb = *pB++;
            var a = argb >> 24;
            if (a < alphaThreshold) hasAlphaTransparency = true;            
            *pA++ = (byte)a;
            // Fully transparent pixels are written as white so their hidden colour does not vary;
            // their alpha byte is already stored.
            if (a == 0) argb = 0xffffff;
            // The byte casts keep only the low 8 bits, so shifting by 16, 8 and 0 yields red,
            // green and blue.
            var nv = argb >> 16;
            *pD = (byte)nv;
            nv = argb >> 8;
            pD[1] = (byte)nv;
            nv = argb;
            pD[2] = (byte)nv;
            pD += 3;
          }
        }
        else
        {
          while (pB < pEnd)
          {
            var argb = *pB++;
            var a = argb >> 24;
            if (a < alphaThreshold) hasAlphaTransparency = true;
            *pA++ = (byte)a;

            var r = argb >> 16 & 0xff;
            var g = argb >> 8 & 0xff;
            var b = argb & 0xff;

            //reduce the color discrepancy that allow better compression without visible degradation
            if (a != 0)
            {
              // Rounds each channel to the nearest multiple of 5: 12 gives 14/5*5 = 10, 13 gives
              // 15/5*5 = 15, and 255 stays 255, so results stay in byte range.
              r = (r + 2) / 5 * 5;
              g = (g + 2) / 5 * 5;
              b = (b + 2) / 5 * 5;
            }
            else
            {
              // As in the uncompressed loop, fully transparent pixels become white.
              r = b = g = 0xff;
            }
            *pD = (byte)r;
            pD[1] = (byte)g;
            pD[2] = (byte)b;
            pD += 3;
          }
        }


        if (disposeBmp) src.Dispose();
      }
      
      return hasAlphaTransparency;
    }

    /// <summary>
    /// Packs RGB into _BitsPerComponent bits per sample, keeping the top bits of each channel and
    /// padding every row to a whole byte; alpha is ignored and false is returned, so no soft mask
    /// is written.
    /// </summary>
    private unsafe bool _CreateRaw1248(IImage image, ImageOptions imageOptions, out byte[] data, out byte[] alpha)
    {
      int w = image.Width, h = image.Height, n = w * h;

      int bpp = _BitsPerComponent * 3;
      int len = n * bpp;
      // Bytes per padded row times rows: at 4 bits and width 3, bpp is 12, a row is 36 bits, and
      // (36+7)>>3 = 5 bytes.
      int nbytes = ((w * bpp + 7) >> 3) * h;

      // The new array is zero-filled, which _AddBits needs because it ORs bits into place.
      data = new byte[nbytes];
      alpha = null;

      fixed (byte* pData = data)
      {
        byte* pD = pData;

        var src = image.ToGcBitmap(out bool disposeBmp);
        uint* pBmp = src.PixelsPtr;
        // Right shift that keeps the top bits of a channel: at 2 bits, ofs is 6, so 0xC8 becomes
        // 3.
        int ofs = 8 - _BitsPerComponent;

        for (int i = 0; i < h; i++)
        {
          // jbits is the left shift for the next sample within the current byte, starting at the
          // highest position.
          int jbits = 8 - _BitsPerComponent;
          for (int j = 0; j < w; j++)
          {
            var argb = *pBmp++;
            byte r = (byte)(argb >> 16 & 0xff), g = (byte)(argb >> 8 & 0xff), b = (byte)(argb & 0xff);
            _AddBits((byte)(r >> ofs), _BitsPerComponent, ref pD, ref jbits);
            _AddBits((byte)(g >> ofs), _BitsPerComponent, ref pD, ref jbits);
            _AddBits((byte)(b >> ofs), _BitsPerComponent, ref pD, ref jbits);
          }

          // If a row ended mid-byte, the rest of that byte is skipped so each row starts on a
          // fresh byte; a row that filled its last byte has already advanced inside _AddBits.
          if (jbits != 8 - _BitsPerComponent)
            pD++;
        }

        if (disposeBmp) src.Dispose();
      }
      return false;
    }

    /// <summary>
    /// An InternalImageBase supplies its own JPEG data; any other image is rendered to a bitmap and
    /// encoded. Both use the document's JpegQuality.
    /// </summary>
    private MemoryStream _CreateJpegStream()
    {
      MemoryStream data;
      if (_Image is InternalImageBase ii)
      {
        data = ii.GetPdfJpegStream(Doc.ImageOptions.JpegQuality);
      }
      else
      {
        var bmp = _Image.ToGcBitmap(out var disposeNeeded);
        data = bmp.ToJpegStream(Doc.ImageOptions.JpegQuality);
        if (disposeNeeded)
          bmp.Dispose();
      }
      return data;
    }

    /// <summary>
    /// Accepts only 1-component grayscale or 3-component RGB/YCbCr JPEGs, with Undefined colour
    /// type allowed for either count; a 4-component JPEG, for example, is re-encoded instead.
    /// </summary>
    private bool _IsSupportedJpegEncoding(Drawing.Image.Ami ami)
    {
      return (ami.JpegColorType == JpegColorSpace.Grayscale || ami.JpegColorType == JpegColorSpace.Undefined) && ami.Components == 1
        || (ami.JpegColorType == JpegColorSpace.RGB || ami.JpegColorType == JpegColorSpace.Undefined) && ami.Components == 3
        || (ami.JpegColorType == JpegColorSpace.YCbCr || ami.JpegColorType == JpegColorSpace.Undefined) && ami.Components == 3;
    }

    /// <summary>
    /// Writes the JPEG bytes unchanged under DCTDecode and disposes the stream.
    /// </summary>
    private void _WriteImageStreamJpeg(PdfDocStreamWriter writer, MemoryStream data, Drawing.Image.Ami ami)
    {
      using (data)
      {
        writer.BeginObj(ObjID);
        writer.BeginDict();

        //need to override m_PdfObject.ColorSpace to reflect the actual encoding
        switch (ami.Components)
        {
          case 1:
            m_PdfObject.SetSilent(PdfName.Std.ColorSpace, PdfName.Std.DeviceGray);
            break;
          case 3:
            m_PdfObject.SetSilent(PdfName.Std.ColorSpace, PdfName.Std.DeviceRGB);
            break;
        }
        m_PdfObject.SetSilent(PdfName.Std.BitsPerComponent, new PdfNumber(ami.Bits));

        writer.AddDictEntriesSkipStreamProps(m_PdfObject);
        writer.EndStream(data, PdfName.Std.DCTDecode, null, false, EncryptionStreamType.Default, false);
        writer.EndObj();
      } 
    }

    /// <summary>
    /// Only the keys left after the cleanup in WriteIndirectObject are written, so ColorSpace and
    /// BitsPerComponent are absent for JPXDecode data.
    /// </summary>
    private void _WriteImageStreamJpeg2000(PdfDocStreamWriter writer, MemoryStream data)
    {
      using (data)
      {
        writer.BeginObj(ObjID);
        writer.BeginDict();

        writer.AddDictEntriesSkipStreamProps(m_PdfObject);
        writer.EndStream(data, PdfName.Std.JPXDecode, null, false, EncryptionStreamType.Default, false);
        writer.EndObj();
      }
    }

    /// <summary>
    /// Writes the soft mask as an 8-bit DeviceGray image the size of _Image, one alpha byte per
    /// pixel, under an object id the caller reserved before writing the main image.
    /// </summary>
    private void _WriteAlpha(PdfDocStreamWriter writer, int objID, byte[] alpha)
    {
      writer.BeginObj(objID, "Mask Image");
      writer.BeginDict();
      using (var alphaStream = new MemoryStream(alpha))
      {
        writer.AddDictEntry(PdfName.Std.Type, PdfName.Std.XObject);
        writer.AddDictEntry(PdfName.Std.Subtype, PdfName.Std.Image);
        writer.AddDictEntry(PdfName.Std.Width, _Image.Width);
        writer.AddDictEntry(PdfName.Std.Height, _Image.Height);
        writer.AddDictEntry(PdfName.Std.ColorSpace, PdfName.Std.DeviceGray);
        writer.AddDictEntry(PdfName.Std.BitsPerComponent, 8);

        writer.EndStream(alphaStream, null, null, true, EncryptionStreamType.Default, false);
      }
      writer.EndObj();
    }

    /// <summary>
    /// Handlers are written only as indirect objects through WriteIndirectObject.
    /// </summary>
    internal override void Write(PdfStreamWriterBase writer)
    {
      throw new InvalidOperationException();
    }

    internal override void WriteIndirectObject(PdfDocStreamWriter writer)
    {
      if (_Image.Disposed)
        throw new InvalidOperationException(Strings.ImageHandlerDisposed);

      //clean the image object
      m_PdfObject.Remove(PdfName.Std.ColorSpace);
      m_PdfObject.Remove(PdfName.Std.BitsPerComponent);
      m_PdfObject.Remove(PdfName.Std.SMask);
      m_PdfObject.Remove(PdfName.Std.Filter);
      m_PdfObject.Remove(PdfName.Std.DecodeParms);
      m_PdfObject.Remove(PdfName.Std.Length);

      // RawImage bytes are written as they are with their own filter and a fixed DeviceRGB 8-bit
      // description; Format and ImageOptions are not consulted.
      if (_Image is RawImage rawImage)
      {
        writer.BeginObj(ObjID);
        writer.BeginDict();
        m_PdfObject.SetSilent(PdfName.Std.ColorSpace, PdfName.Std.DeviceRGB);
        m_PdfObject.SetSilent(PdfName.Std.BitsPerComponent, PdfNumber.Std.V8);

        writer.AddDictEntriesSkipStreamProps(m_PdfObject);

        using (var data = new MemoryStream(rawImage.Data))
          writer.EndStream(data, _GetEncoding(rawImage.Format), null, false, EncryptionStreamType.Default, false);
        writer.EndObj();
        Doc.ReportSaveProgress();
        return;
      }

      // The handler's own Format takes precedence over the document's ImageOptions.Format.
      ImageOptions.ImageFormat f = _Format ?? writer.Doc.ImageOptions.Format;

      //direct use of a jpeg image
      if (_Image is Drawing.Image image)
      {
        // JPEG passes through only with a supported component layout and a Jpeg or Default format;
        // JPEG 2000 needs Default. A null stream from ToStream falls through to re-encoding.
        if (image.Encoding == ImageEncoding.Jpeg && _IsSupportedJpegEncoding(image.Ami)
          && (f == ImageOptions.ImageFormat.Jpeg || f == ImageOptions.ImageFormat.Default))
        {
          var s = image.ToStream();
          if (s != null)
          {
            _WriteImageStreamJpeg(writer, s, image.Ami);
            Doc.ReportSaveProgress();
            return;
          }
        }
        else if (image.Encoding == ImageEncoding.Jpeg2000  && f == ImageOptions.ImageFormat.Default)
        {
          var s = image.ToStream();
          if (s != null)
          {
            _WriteImageStreamJpeg2000(writer, s);
            Doc.ReportSaveProgress();
            return;
          }
        }
      }

      var imageOptions = writer.Doc.ImageOptions;

      //generate raw data
      byte[] data, alpha;
      bool hasAlphaTransparency;
      // Depths of 8 or more use the byte-per-component builder; smaller depths use the bit-packing
      // one.
      if (_BitsPerComponent >= 8)
      {
        hasAlphaTransparency = _CreateRaw16bpp(_Image, imageOptions, out data, out alpha);
      }
      else
        hasAlphaTransparency = _CreateRaw1248(_Image, imageOptions, out data, out alpha);

      MemoryStream jpeg = null;
      byte[] nonJpeg = null;

      // Default with transparency becomes Raw, because the JPEG path writes no soft mask.
      if (f == ImageOptions.ImageFormat.Default)
      {
        if (hasAlphaTransparency)
          f = ImageOptions.ImageFormat.Raw;
      }

      if (f == ImageOptions.ImageFormat.Default)
      {
        // With no compression, Default takes JPEG without comparing, since the raw samples would
        // be stored uncompressed.
        if (Doc.CompressionLevel == CompressionLevel.NoCompression)
        {
          jpeg = _CreateJpegStream();
          f = ImageOptions.ImageFormat.Jpeg;
        }
        else
        {
          jpeg = _CreateJpegStream();

          // Both encodings are built and the smaller is kept: a 40,000-byte JPEG against 35,000
          // Flate bytes picks Raw with FlateDecode; a tie keeps JPEG.
          nonJpeg = BitFlags._FlateCompress(data, Doc.CompressionLevel);

          if (jpeg.Length > nonJpeg.Length)
          {
            jpeg.Dispose();
            f = ImageOptions.ImageFormat.Raw;
          }
          else
          {
            nonJpeg = null;
            f = ImageOptions.ImageFormat.Jpeg;
          }
        }
      }

      // An explicitly requested Jpeg arrives with jpeg still null and is encoded here; no soft
      // mask is written on this path.
      if (f == ImageOptions.ImageFormat.Jpeg)
      {
        if (jpeg == null)
          jpeg = _CreateJpegStream();
        _WriteImageStreamJpeg(writer, jpeg, Drawing.Image.Ami.Empty);
        Doc.ReportSaveProgress();
        return;
      }

      // The mask id is reserved before the main object so the dictionary can reference it; -1
      // means no mask, and the mask object is written after the main one ends.
      int sMaskID = -1;
      if (hasAlphaTransparency)
        sMaskID = writer.Doc.CrossReferenceTable.AddObject();

      writer.BeginObj(ObjID);
      writer.BeginDict();

      m_PdfObject.SetSilent(PdfName.Std.ColorSpace, PdfName.Std.DeviceRGB);
      m_PdfObject.SetSilent(PdfName.Std.BitsPerComponent, new PdfNumber(_BitsPerComponent));
      writer.AddDictEntriesSkipStreamProps(m_PdfObject);

      if (sMaskID > 0)
        writer.AddDictEntryObjRef(PdfName.Std.SMask, sMaskID);

      // nonJpeg is set only when the size comparison chose Raw; otherwise the samples go to
      // EndStream with no filter name.
      if (nonJpeg == null)
      {
        using (var rawStream = new MemoryStream(data))
          writer.EndStream(rawStream, null, null, true, EncryptionStreamType.Default, false);
      }
      else
      {
        using (var rawStream = new MemoryStream(nonJpeg))
          writer.EndStream(rawStream, PdfName.Std.FlateDecode, null, false, EncryptionStreamType.Default, false);
      }

      writer.EndObj();
      if (sMaskID > 0)
        _WriteAlpha(writer, sMaskID, alpha);

      Doc.ReportSaveProgress();
    }

    /// <summary>
    /// The colour arguments are not used; the source image's own pixels are returned.
    /// </summary>
    internal override GcBitmap GetBitmapWithColors(Color backColor, Color foreColor, out bool disposeNeeded)
    {
      return _Image.ToGcBitmap(out disposeNeeded);
    }

    /// <summary>
    /// Compares pixels only with another PdfImageHandler; a null bitmap gives false, and the
    /// finally block disposes temporary bitmaps even on early return.
    /// </summary>
    internal override bool HasSamePixels(PdfImageBase p)
    {
      if (!(p is PdfImageHandler ph))
        return false;

      GcBitmap bmp1 = null, bmp2 = null;
      bool disposeBmp1 = false, disposeBmp2 = false;

      try
      {
        bmp1 = _Image.ToGcBitmap(out disposeBmp1);
        if (bmp1 == null)
          return false;

        bmp2 = ph._Image.ToGcBitmap(out disposeBmp2);
        if (bmp2 == null)
          return false;

        return bmp1.ImageEquals(bmp2);
      }
      finally
      {
        if (disposeBmp1)
          bmp1.Dispose();
        if (disposeBmp2)
          bmp2.Dispose();
      }
    }

    /// <summary>
    /// Read by WriteIndirectObject at write time to choose the raw-data builder and the written
    /// BitsPerComponent.
    /// </summary>
    internal int BitsPerComponent
    {
      get { return _BitsPerComponent; }
      set { _BitsPerComponent = value; }
    }

    /// <summary>
    /// Gets the bits per pixel.
    /// </summary>
    /// <returns>Returns the depth of an image pixel in bits.</returns>
    public override int BitsPerPixel
    {
      get
      {
        // Delegates to a PDF image, reports 24 or 32 for a GcBitmap depending on opacity, and 0
        // for other image types.
        switch (_Image)
        {
          case PdfImageBase image:
            return image.BitsPerPixel;
          case GcBitmap bmp:
            return bmp.Opaque? 24 : 32;
          default:
            return 0;
        }
      }
    }

    /// <summary>
    /// Gets or sets a requested internal format of a PDF image stream.
    /// Property value defaults to null, in which case the image format specified in the document's image options is used.
    /// </summary>
    public ImageOptions.ImageFormat? Format
    {
      get { return _Format; }
      set { _Format = value; }
    }


    /// <summary>
    /// Hub document.
    /// </summary>
    public override EldeRaDocument Doc
    {
      // Null when the handler has no owning collection.
      get { return _ImageHandlers?.Doc; }
    }

    /// <summary>
    /// Source instance of <see cref="IImage"/>.
    /// </summary>
    public IImage Image
    {
      get { return _Image; }
      internal set { _Image = value; }
    }

    /// <summary>
    /// Image width.
    /// </summary>
    public override int Width
    {
      get { return _Image.Width; }
    }

    /// <summary>
    /// Image height.
    /// </summary>
    public override int Height
    {
      get { return _Image.Height; }
    }

    /// <summary>
    /// Horizontal resolution of the image in dpi.
    /// </summary>
    public override float HorizontalResolution
    {
      get { return _Image.HorizontalResolution; }
    }

    /// <summary>
    /// Vertical resolution of the image in dpi.
    /// Typically, vertical and horizontal resolutions are the same.
    /// </summary>
    public override float VerticalResolution
    {
      get { return _Image.VerticalResolution; }
    }

    public override PdfStreamInfo GetImageStreamInfo()
    {
      return null;
    }

    /// <summary>
    /// ORs val shifted by jbits into the current byte, then lowers jbits; when it goes negative,
    /// moves to the next byte and restarts at the top. At 2 bits, jbits runs 6, 4, 2, 0, so four
    /// samples fill a byte. Samples never straddle bytes, so bitsPerComponent is expected to divide
    /// 8.
    /// </summary>
    private static unsafe void _AddBits(byte val, int bitsPerComponent, ref byte* pWrite, ref int jbits)
    {
      val <<= jbits;
      (*pWrite) |= val;

      jbits -= bitsPerComponent;

      if (jbits < 0)
      {
        pWrite++;
        jbits = 8 - bitsPerComponent;
      }
    }
  }
}
