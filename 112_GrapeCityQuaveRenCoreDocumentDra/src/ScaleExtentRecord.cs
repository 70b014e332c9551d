/*
 * Reads four 32-bit integers: the x numerator and denominator, then the y numerator and
 * denominator. On render it scales either the viewport extent or the window extent by those
 * ratios, depending on the record type.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class ScaleExtentRecord : EmfRecord
  {
    private readonly int xNum;
    private readonly int xDenom;
    private readonly int yNum;
    private readonly int yDenom;

    public ScaleExtentRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.ScaleViewPortExtEx && recordType != Documents.Metafile.Emf.EmfRecordType.ScaleWindowExtEx)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      xNum = reader.ReadInt32();
      xDenom = reader.ReadInt32();
      yNum = reader.ReadInt32();
      yDenom = reader.ReadInt32();
    }

    public override void Render(RenderDevice renderDevice)
    {
      switch (RecordType)
      {
        case Documents.Metafile.Emf.EmfRecordType.ScaleViewPortExtEx:
          // Each side multiplies before it divides, using integer math. A width of 800 with 3/4
          // gives 2400 / 4 = 600, and a width of 5 with 1/2 gives 2, dropping the half.
          renderDevice.ViewportExtent = new System.Drawing.Size(renderDevice.ViewportExtent.Width * xNum / xDenom, renderDevice.ViewportExtent.Height * yNum / yDenom);
          break;
        case Documents.Metafile.Emf.EmfRecordType.ScaleWindowExtEx:
          renderDevice.WindowExtent = new System.Drawing.Size(renderDevice.WindowExtent.Width * xNum / xDenom, renderDevice.WindowExtent.Height * yNum / yDenom);
          break;
      }
    }

    public override string ToString()
    {
      // Values print in the order x-num, y-num, x-denom, y-denom, which is not the order they were
      // read.
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} xNum:{1} yNum:{2} xDenom:{3} yDenom:{4}", RecordType, this.xNum, this.yNum, this.xDenom, this.yDenom);
    }
  }
}
