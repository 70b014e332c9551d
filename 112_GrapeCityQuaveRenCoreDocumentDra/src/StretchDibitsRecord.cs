/*
 * Parses a stretch-DIB record and on render either draws its bitmap into a destination rectangle
 * or, when no bitmap is present, fills that rectangle black or white for the two matching raster
 * operations. The constructor reads fourteen fixed fields after the bounds. If the sizes fit the
 * record, it wraps the info header and bits in a bitmap file header, so DrawImage receives the
 * bytes laid out as a bitmap file. Render shrinks the destination and source sizes when the device
 * frame is smaller than the record bounds.
 */
using System;
using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal class StretchDibitsRecord : EmfRecord
  {
    private readonly ArcBounds bounds;
    private readonly int destX;
    private readonly int destY;
    private readonly int srcX;
    private readonly int srcY;
    private readonly int srcWidth;
    private readonly int srcHeight;
    private readonly int bitmapInfoOffset;
    private readonly int bitmapInfoSize;
    private readonly int bitsOffset;
    private readonly int bitsSize;
    private readonly Documents.Metafile.Tools.DibColorTableType colorUsage;
    private readonly Documents.Metafile.Tools.GdiRasterOperation rasterOperation;
    private readonly int destWidth;
    private readonly int destHeight;
    /// <summary>
    /// This stays null when the size check fails, and Render treats null as the no-bitmap case.
    /// </summary>
    private readonly byte[] dibImage;

    public StretchDibitsRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.StretchDIBits)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      this.bounds = ArcBounds.Read(reader);
      this.destX = reader.ReadInt32();
      this.destY = reader.ReadInt32();
      this.srcX = reader.ReadInt32();
      this.srcY = reader.ReadInt32();
      this.srcWidth = reader.ReadInt32();
      this.srcHeight = reader.ReadInt32();
      this.bitmapInfoOffset = reader.ReadInt32();
      this.bitmapInfoSize = reader.ReadInt32();
      this.bitsOffset = reader.ReadInt32();
      this.bitsSize = reader.ReadInt32();
      this.colorUsage = (Documents.Metafile.Tools.DibColorTableType)reader.ReadInt32();
      this.rasterOperation = (Documents.Metafile.Tools.GdiRasterOperation)(uint)reader.ReadInt32();
      this.destWidth = reader.ReadInt32();
      this.destHeight = reader.ReadInt32();

      // Both sizes must be positive, and their sum must not exceed recordSize; the sum is taken as
      // long so two large ints cannot wrap. Otherwise dibImage stays null.
      if (bitmapInfoSize > 0 && bitsSize > 0 && (long)bitmapInfoSize + bitsSize <= recordSize)
      {
        // Read BitmapInfo Header
        var netHeader = new byte[bitmapInfoSize];
        // The header bytes and then the bits are read back to back from the current stream
        // position.
        reader.Read(netHeader, 0, netHeader.Length);

        // Read Bitmap Image
        var netBitmap = new byte[bitsSize];
        reader.Read(netBitmap, 0, netBitmap.Length);

        // Create DIB Image structure
        // This consists of BITMAPFILEHEADER + Bitmap Header + Bitmap Image
        var netDIBImage = new MemoryStream(BitmapFileHeader.SizeOf + bitmapInfoSize + bitsSize);

        var netBitmapHeader = new BitmapFileHeader();
        netBitmapHeader.SetSize(BitmapFileHeader.SizeOf + bitmapInfoSize + bitsSize);
        netBitmapHeader.SetOffBits(BitmapFileHeader.SizeOf + bitmapInfoSize - 2);
        netBitmapHeader.WriteTo(netDIBImage);

        netDIBImage.Write(netHeader, 0, netHeader.Length);
        netDIBImage.Write(netBitmap, 0, netBitmap.Length);

        // Done creating DIB image
        this.dibImage = netDIBImage.ToArray();
      }
    }

    public override void Render(RenderDevice renderDevice)
    {
      // This path covers a missing bitmap. Only Blackness and Whiteness draw anything, and the
      // previous brush is restored afterwards so later records keep their fill.
      if (this.dibImage == null || bitsSize <= 0 || bitmapInfoSize <= 0)
      {
        GrapeCity.Documents.Drawing.Brush oldBrush = renderDevice.Brush;

        if (rasterOperation == Documents.Metafile.Tools.GdiRasterOperation.Blackness)
        {
          renderDevice.Brush = new GrapeCity.Documents.Drawing.SolidBrush(Color.Black);
          renderDevice.Rectangle(new Rectangle(destX, destY, destWidth, destHeight));
        }
        else if (rasterOperation == Documents.Metafile.Tools.GdiRasterOperation.Whiteness)
        {
          renderDevice.Brush = new GrapeCity.Documents.Drawing.SolidBrush(Color.White);
          renderDevice.Rectangle(new Rectangle(destX, destY, destWidth, destHeight));
        }

        renderDevice.Brush = oldBrush;
        return;
      }

      var imagePointsRect = new Rectangle(this.destX, this.destY, this.destWidth, this.destHeight);
      var imageRect = new Rectangle(this.srcX, this.srcY, this.srcWidth, this.srcHeight);

      // Frame is the available area and bounds is the record's own extent. Each axis scales on its
      // own, and only downward.
      float containerWidth = renderDevice.Frame.Width;
      float containerHeight = renderDevice.Frame.Height;
      float metaWidth = this.bounds.ToRectangle().Width;
      float metaHeight = this.bounds.ToRectangle().Height;

      var adjustImage = false;
      var scaleX = 1f;
      var scaleY = 1f;
      if (containerWidth < metaWidth)
      {
        adjustImage = true;
        scaleX = containerWidth / metaWidth;
      }
      if (containerHeight < metaHeight)
      {
        adjustImage = true;
        scaleY = containerHeight / metaHeight;
      }
      // Example: a frame 500 wide and bounds 1000 wide give scaleX 0.5, so destWidth 200 becomes
      // 100 and srcWidth 400 becomes 200. The int casts drop any fraction.
      if (adjustImage)
      {
        imagePointsRect.Width = (int)(this.destWidth * scaleX);
        imagePointsRect.Height = (int)(this.destHeight * scaleY);
        imageRect.Width = (int)(this.srcWidth * scaleX);
        imageRect.Height = (int)(this.srcHeight * scaleY);
      }

      renderDevice.DrawImage(dibImage, imagePointsRect, imageRect, false);
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Rect:[{1}]", RecordType, bounds);
    }
  }
}
