/*
 * Makes a GDI object current on the render device by handle index. A set high bit marks a stock
 * object, which StockObjects builds on demand. Otherwise the index looks up an object in the
 * device's HandleTable. Pens, brushes and fonts are assigned to the matching device property, and
 * selecting a font also sets IsFontObject.
 */
using System;
using System.Drawing;
using System.IO;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Metafile.Emf;
using GrapeCity.Documents.Metafile.Tools;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class SelectObjectRecord : EmfRecord
  {
    private readonly int handleIndex;
    private bool isFontObject;

    public SelectObjectRecord(BinaryReader reader, EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != EmfRecordType.SelectObject)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      handleIndex = reader.ReadInt32();
    }

    /// <summary>
    /// This is only ever set to true, and only when Render selects a font, so it stays false until
    /// then.
    /// </summary>
    public bool IsFontObject { get { return isFontObject; } private set { isFontObject = value; } }

    public override void Render(RenderDevice renderDevice)
    {
      if ((handleIndex & 0x8000_0000) != 0)
      {
        // stock object
        GdiObjectKind netObjectTypeCode;
        object netStockObject;
        // Masking with 0x7fff_ffff drops the flag bit, so 0x8000_0004 gives stock index 4.
        // StockObjects reports the object's kind through the out parameter.
        netStockObject = StockObjects.CreateStockObject((GdiStockObject)(handleIndex & 0x7fff_ffff), out netObjectTypeCode);
        switch (netObjectTypeCode)
        {
          case GdiObjectKind.Brush:
            renderDevice.Brush = (GrapeCity.Documents.Drawing.Brush)netStockObject;
            break;
          case GdiObjectKind.Font:
            renderDevice.Font = (GdiFont)netStockObject;
            IsFontObject = true;
            break;
          case GdiObjectKind.Pen:
            renderDevice.Pen = (GrapeCity.Documents.Drawing.Pen)netStockObject;
            break;
          default:
            break;
        }
      }
      else
      {
        // device context object
        object netSelectedObject;

        try
        {
          // With the high bit clear, handleIndex is non-negative here. An index beyond the table
          // is reported as InvalidOperationException instead of ArgumentOutOfRangeException.
          netSelectedObject = renderDevice.HandleTable[handleIndex];
        }
        catch (ArgumentOutOfRangeException)
        {
          throw new InvalidOperationException("Selected object handle index out of range.");
        }

        // The type tests run in the order pen, brush, font, and an object of any other kind
        // changes nothing.
        if (netSelectedObject is GrapeCity.Documents.Drawing.Pen)
        {
          renderDevice.Pen = (GrapeCity.Documents.Drawing.Pen)netSelectedObject;
          return;
        }

        if (netSelectedObject is GrapeCity.Documents.Drawing.Brush)
        {
          renderDevice.Brush = (GrapeCity.Documents.Drawing.Brush)netSelectedObject;
          return;
        }

        if(netSelectedObject is GdiFont) 
        {
          renderDevice.Font = (GdiFont)netSelectedObject;
          IsFontObject = true;
        }
      }
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} HandleIndex 0x{1:x}", RecordType, handleIndex);
    }
  }
}
