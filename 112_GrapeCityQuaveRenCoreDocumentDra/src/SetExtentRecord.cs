/*
 * Reads one size and, when rendered, replaces either the window extent or the viewport extent with
 * it, depending on the record type. ScaleExtentRecord, by contrast, scales the current value.
 */
using System;
using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  internal sealed class SetExtentRecord : EmfRecord
  {
    private readonly Size extent;

    public SetExtentRecord(BinaryReader reader, Documents.Metafile.Emf.EmfRecordType recordType, int recordSize)
      : base(recordType, recordSize, reader.BaseStream.Position)
    {
      if (recordType != Documents.Metafile.Emf.EmfRecordType.SetWindowExtEx && recordType != Documents.Metafile.Emf.EmfRecordType.SetViewPortExtEx)
        throw new ArgumentException("Invalid record type.", nameof(recordType));

      // SizeReader.ReadSize supplies the extent, and the same stored value serves either record
      // type.
      this.extent = SizeReader.ReadSize(reader);
    }

    public override void Render(RenderDevice renderDevice)
    {
      switch (RecordType)
      {
        case Documents.Metafile.Emf.EmfRecordType.SetWindowExtEx:
          renderDevice.WindowExtent = extent;
          break;
        case Documents.Metafile.Emf.EmfRecordType.SetViewPortExtEx:
          renderDevice.ViewportExtent = extent;
          break;
      }
    }

    public override string ToString()
    {
      return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} Extent:{1}", RecordType, extent);
    }
  }
}
