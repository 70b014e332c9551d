/*
 * Plays an enhanced metafile onto a RenderDevice, one record at a time, straight from a binary
 * stream. Render checks the leading signature and then loops. Each pass builds a typed record from
 * the current type and size, lets DetectWordpadDocObject inspect it, renders it, lets
 * CollectDeferredFontRecords hold it back, and then reads the next type and size. The two helpers
 * share one RenderState2 created per call, so font records held back in one metafile never leak
 * into another. When the metafile is an embedded image, only the header and comment records get
 * their own classes.
 */
namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gc.Gdi
{
  using System.Collections.Generic;
  using System.IO;
  using GrapeCity.Documents.Metafile.Emf;
  internal sealed class EmfRenderer
  {
    /// <summary>
    /// Throws ArgumentNullException when reader or renderDevice is null. The reader must be
    /// positioned at the start of the metafile, because the first four bytes are taken as the
    /// signature. The loop stops at an EOF record, near the end of the stream, or after the header
    /// when the device only measures.
    /// </summary>
    public static void Render(BinaryReader reader, RenderDevice renderDevice, TextWriter tracer, bool isEmbeddedImage)
    {
      if (reader == null)
        throw new System.ArgumentNullException(nameof (reader));
      if (renderDevice == null)
        throw new System.ArgumentNullException(nameof (renderDevice));
      int recordSize;
      EmfRecordType recordType;
      // A leading value of 1 is treated as the header record type, and the following int is read
      // as that header's size. One of the three WmfKeys values throws the WMF
      // NotImplementedException, and any other value throws the one labelled EMF+.
      uint signature = reader.ReadUInt32();
      if (signature == 1U)
      {
        recordType = EmfRecordType.EmfHeader;
        recordSize = reader.ReadInt32();
      }
      else
      {
        if ((int) signature == (int) WmfKeys.Key1 || (int) signature == (int) WmfKeys.Key2 || (int) signature == (int) WmfKeys.Key3)
          throw new System.NotImplementedException("Not implemented file format: WMF");
        throw new System.NotImplementedException("Not implemented file format: EMF+");
      }
      // Cleared only by the header case when the device only measures. The rest of that pass still
      // runs, including reading the next type and size, and the while test then ends the loop.
      bool flag = true;
      var state = new RenderState2();
      while (flag)
      {
        EmfRecord record;
        // With isEmbeddedImage set, only the header and GDI comments get dedicated classes, so the
        // device's Frame and Size are never set in this branch. Every other type still goes
        // through UnknownRecord with its size.
        if (isEmbeddedImage)
        {
          switch (recordType)
          {
            case EmfRecordType.EmfHeader:
              record = (EmfRecord) new EmfHeaderRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.GDIComment:
              record = (EmfRecord) new GdiCommentRecord(reader, recordType, recordSize);
              break;
            default:
              record = (EmfRecord) new UnknownRecord(reader, recordType, recordSize);
              break;
          }
        }
        else
        {
          switch (recordType)
          {
            case EmfRecordType.EmfHeader:
              EmfHeaderRecord header;
              header = (EmfHeaderRecord) (record = (EmfRecord) new EmfHeaderRecord(reader, recordType, recordSize));
              // The frame extent is scaled by CalcDeviceDpmX and divided by 100. For example, Left
              // 0, Right 2000 and CalcDeviceDpmX returning 4 give 2000 * 4 / 100 = 80. Height uses
              // Math.Abs, so a frame whose Bottom is smaller than Top still gives a positive
              // height.
              float frameWidth = (header.Frame.Right - header.Frame.Left) * (float) header.CalcDeviceDpmX() / 100f;
              float frameHeight = System.Math.Abs(header.Frame.Bottom - header.Frame.Top) * (float) header.CalcDeviceDpmY() / 100f;
              renderDevice.Frame = new System.Drawing.SizeF(frameWidth, frameHeight);
              renderDevice.Size = header.SizeDevice;
              // A measuring device needs only Frame and Size, so parsing stops once this header
              // has been handled.
              flag = !renderDevice.IsMeasuringDevice;
              break;
            case EmfRecordType.CreatePen:
              record = (EmfRecord) new CreatePenRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.ExtCreatePen:
              record = (EmfRecord) new ExtCreatePenRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.CreateBrushIndirect:
              record = (EmfRecord) new CreateBrushIndirectRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.CreateDIBPatternBrushPT:
              record = (EmfRecord) new CreateDibPatternBrushPtRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SelectObject:
              record = (EmfRecord) new SelectObjectRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.DeleteObject:
              record = (EmfRecord) new DeleteObjectRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.MoveToEx:
            // Related record types share one class, and recordType is passed along so that class
            // can tell them apart. The same holds for the point-list, path, extent and origin
            // groups below.
            case EmfRecordType.LineTo:
              record = (EmfRecord) new MoveToLineRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.PolyBezier:
            case EmfRecordType.Polygon:
            case EmfRecordType.PolyLine:
            case EmfRecordType.PolyBezierTo:
            case EmfRecordType.PolyLineTo:
            case EmfRecordType.PolyBezier16:
            case EmfRecordType.Polygon16:
            case EmfRecordType.PolyLine16:
            case EmfRecordType.PolyBezierTo16:
            case EmfRecordType.PolyLineTo16:
              record = (EmfRecord) new PolyPointsRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.PolyPolyGon16:
              record = (EmfRecord) new PolyPolygon16Record(reader, recordType, recordSize);
              break;
            case EmfRecordType.Ellipse:
            case EmfRecordType.Rectangle:
              record = (EmfRecord) new RectangleOrEllipseRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.RoundRect:
              record = (EmfRecord) new RoundRectRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.CloseFigure:
              record = (EmfRecord) new CloseFigureRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SetMapMode:
              record = (EmfRecord) new SetMapModeRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SetWorldTransform:
              record = (EmfRecord) new SetWorldTransformRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.ModifyWorldTransform:
              record = (EmfRecord) new ModifyWorldTransformRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.BeginPath:
              record = (EmfRecord) new BeginPathRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.EndPath:
              record = (EmfRecord) new EndPathRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.FillPath:
            case EmfRecordType.StrokeAndFillPath:
            case EmfRecordType.StrokePath:
              record = (EmfRecord) new EmfPathRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.BitBlt:
              record = (EmfRecord) new BitBltRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.StretchDIBits:
              record = (EmfRecord) new StretchDibitsRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.IntersectClipRect:
              record = (EmfRecord) new IntersectClipRectRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.RestoreDC:
              record = (EmfRecord) new RestoreDcRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SaveDC:
              record = (EmfRecord) new SaveDcRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.ExtCreateFontIndirectW:
              record = (EmfRecord) new ExtCreateFontIndirectWRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SetTextColor:
              record = (EmfRecord) new SetTextColorRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SetTextAlign:
              record = (EmfRecord) new SetTextAlignRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.ExtTextOutA:
            case EmfRecordType.ExtTextOutW:
              record = (EmfRecord) new ExtTextOutRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SetBKMode:
              record = (EmfRecord) new SetBackgroundModeRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SelectClipPath:
              record = (EmfRecord) new SelectClipPathRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SetWindowExtEx:
            case EmfRecordType.SetViewPortExtEx:
              record = (EmfRecord) new SetExtentRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SetWindowOrgEx:
            case EmfRecordType.SetViewPortOrgEx:
              record = (EmfRecord) new SetOriginRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.ScaleViewPortExtEx:
            case EmfRecordType.ScaleWindowExtEx:
              record = (EmfRecord) new ScaleExtentRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SetPolyFillMode:
              record = (EmfRecord) new SetPolyFillModeRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.Arc:
              record = (EmfRecord) new ArcRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.FillRgn:
              record = (EmfRecord) new FillRgnRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.AlphaBlend:
              record = (EmfRecord) new AlphaBlendRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SetBKColor:
              record = (EmfRecord) new SetBkColorRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SetROP2:
              record = (EmfRecord) new SetRop2Record(reader, recordType, recordSize);
              break;
            case EmfRecordType.ExtSelectClipRgn:
              record = (EmfRecord) new ExtSelectClipRgnRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.SetMetaRgn:
              record = (EmfRecord) new SetMetaRgnRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.GDIComment:
              record = (EmfRecord) new GdiCommentRecord(reader, recordType, recordSize);
              break;
            case EmfRecordType.Pie:
              record = (EmfRecord) new PieRecord(reader, recordType, recordSize);
              break;
            // Any type without a case here, including EOF, becomes an UnknownRecord built with the
            // type and size just read.
            default:
              record = (EmfRecord) new UnknownRecord(reader, recordType, recordSize);
              break;
          }
        }
        // The order matters. Detection runs before Render, so when the matching text record
        // arrives, the held-back font and selection records reach the device before that text is
        // drawn. Collection runs after Render, so a held-back record has already been rendered
        // once by the time it is stored.
        EmfRenderer.DetectWordpadDocObject(renderDevice, record, state);
        record.Render(renderDevice);
        EmfRenderer.CollectDeferredFontRecords(renderDevice, record, state);
        // The next header is read only when this record is not EOF and at least two bytes remain.
        // For example, with Length 100 and Position 99 the loop breaks instead of reading.
        if (record.RecordType != EmfRecordType.EOF && reader.BaseStream.Position < reader.BaseStream.Length - 1L)
        {
          recordType = (EmfRecordType) reader.ReadInt32();
          recordSize = reader.ReadInt32();
        }
        else
          break;
      }
    }

    /// <summary>
    /// Sets IsWordpadDocObject when an ExtTextOut with empty text is later followed by a non-empty
    /// ExtTextOut with exactly the same EXScale and EYScale. An empty-text record stores its scales
    /// and replaces any earlier pair. A non-empty one with no stored pair, or a different pair,
    /// leaves the state untouched. Once the flag is set, this method and CollectDeferredFontRecords
    /// return at once for every later record.
    /// </summary>
    private static void DetectWordpadDocObject(RenderDevice device, EmfRecord record, RenderState2 state)
    {
      if (device.IsWordpadDocObject || !(record is ExtTextOutRecord))
        return;
      ExtTextOutRecord textRecord = record as ExtTextOutRecord;
      if (textRecord.TextToRender.Equals(string.Empty))
      {
        state.EmptyExtTextOutScaleX = textRecord.EXScale;
        state.EmptyExtTextOutScaleY = textRecord.EYScale;
      }
      else
      {
        float exScale = textRecord.EXScale;
        float? savedScaleX = state.EmptyExtTextOutScaleX;
        float savedScaleXValue = savedScaleX.GetValueOrDefault();
        // The HasValue check keeps a missing stored scale from matching a real scale of 0, which
        // GetValueOrDefault alone would also return.
        if ((double) exScale != (double) savedScaleXValue || !savedScaleX.HasValue)
          return;
        float eyScale = textRecord.EYScale;
        float? savedScaleY = state.EmptyExtTextOutScaleY;
        float savedScaleYValue = savedScaleY.GetValueOrDefault();
        if ((double) eyScale != (double) savedScaleYValue || !savedScaleY.HasValue)
          return;
        device.IsWordpadDocObject = true;
        // Font creation records are replayed in the order they were collected, before the
        // selection, so that the selection follows the fonts it may refer to. These records render
        // a second time here, because each was already rendered when it was first read.
        if (state.TempCreateFontIndirectWList.Count > 0)
        {
          foreach (ExtCreateFontIndirectWRecord fontRecord in state.TempCreateFontIndirectWList)
            fontRecord.Render(device);
          state.TempCreateFontIndirectWList.Clear();
        }
        if (state.TempSelectObject != null)
        {
          state.TempSelectObject.Render(device);
          state.TempSelectObject = (SelectObjectRecord) null;
        }
        // Clearing the stored scales after the match resets the state, although the flag now set
        // on the device already stops both helpers.
        state.EmptyExtTextOutScaleX = new float?();
        state.EmptyExtTextOutScaleY = new float?();
      }
    }

    /// <summary>
    /// Holds back records only while the device is not yet flagged and an empty-text ExtTextOut has
    /// stored both scales. Every ExtCreateFontIndirectW record in that window is appended to the
    /// list. A SelectObject record is kept only if it selects a font and at least one font record
    /// has been collected, and a later one replaces the earlier.
    /// </summary>
    private static void CollectDeferredFontRecords(RenderDevice device, EmfRecord record, RenderState2 state)
    {
      if (device.IsWordpadDocObject || !state.EmptyExtTextOutScaleX.HasValue || !state.EmptyExtTextOutScaleY.HasValue)
        return;
      if (record is ExtCreateFontIndirectWRecord)
        state.TempCreateFontIndirectWList.Add(record as ExtCreateFontIndirectWRecord);
      if (!(record is SelectObjectRecord))
        return;
      SelectObjectRecord selectRecord = record as SelectObjectRecord;
      if (!selectRecord.IsFontObject || state.TempCreateFontIndirectWList.Count <= 0)
        return;
      state.TempSelectObject = selectRecord;
    }

    /// <summary>
    /// Carries the pending detection between records within a single Render call. Null scales mean
    /// no empty-text ExtTextOut is waiting for a match.
    /// </summary>
    private sealed class RenderState2
    {
      /// <summary>
      /// Scales of the most recent empty-text ExtTextOut. Both are set together and cleared
      /// together once a match is found.
      /// </summary>
      public float? EmptyExtTextOutScaleX;
      public float? EmptyExtTextOutScaleY;
      public SelectObjectRecord TempSelectObject;
      /// <summary>
      /// Filled by CollectDeferredFontRecords and emptied only when DetectWordpadDocObject replays
      /// it. If no match ever comes, the list is dropped with the state when Render returns.
      /// </summary>
      public readonly List<ExtCreateFontIndirectWRecord> TempCreateFontIndirectWList = new List<ExtCreateFontIndirectWRecord>();
    }
  }
}
