/*
 * Turns a GDI+ metafile into drawing calls on an IRenderDevice by replaying it into a fresh
 * in-memory EMF and then walking that EMF record by record. The first four bytes decide the path:
 * an EMF header starts the record loop, a placeable key sends the data through GDI+ once more and
 * recurses, and anything else throws. Each record is built by a class chosen from its type,
 * traced, rendered, and bracketed by two steps that share a WordpadDocumentFontHolder per call and
 * can switch the device into Wordpad mode. The stream must be seekable, since its position and
 * length are read and changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using DataDynamics.GDI.Metafiles.Records;
using DataDynamics.GDI.Metafiles.WMF;

namespace DataDynamics.GDI.Metafiles
{
    internal sealed class MetafileReader
    {
        /// <summary>
        /// Filled by AddUnknownRec and written out by LogUnknownRecords. Calls to both compile only
        /// when DEBUG_METAFILE is defined, and the list is static, so every render shares it.
        /// </summary>
        private static readonly List<string> _unknownRecords = new List<string>();

        /// <summary>
        /// Records the source metafile into a new EMF-only metafile, so any input GDI+ can draw
        /// becomes plain EMF records, and then parses that stream. The render device is disposed
        /// once parsing returns, so callers hand over ownership and must not reuse it.
        /// </summary>
        public static void Render(Metafile metafile, float width, float height, IRenderDevice renderDevice, TextWriter tracer)
        {
            CreateMetafile(out var newMetafile, out var stream);

            using(var g = Graphics.FromImage(newMetafile))
            {
                // With inch page units, width and height are sizes in inches: width 2 and height 1
                // draw the image two inches wide and one inch high.
                g.PageUnit = GraphicsUnit.Inch;
                g.DrawImage(metafile, 0, 0, width, height);
            }

            // The recording Graphics is already disposed here, so the rewound stream holds the
            // finished drawing when reading starts from byte 0.
            stream.Position = 0;
            using(var reader = new BinaryReader(stream, Encoding.Unicode))
            {
                Render(reader, renderDevice, width, height, tracer);
                // Reached only when parsing returns normally; an exception from the record loop
                // leaves the device undisposed.
                renderDevice.Dispose();
            }
            newMetafile.Dispose();
        }

        /// <summary>
        /// Passes false for isEmbeddedImage, so every supported record type gets its own class.
        /// </summary>
        public static void Render(BinaryReader reader, IRenderDevice renderDevice, float width, 
            float height, TextWriter tracer)
        {
            Render(reader, renderDevice, width, height, tracer, false);
        }

        /// <summary>
        /// Needs a reader at the start of an EMF or placeable metafile and a non-null device;
        /// tracer may be null.
        /// </summary>
        public static void Render(BinaryReader reader, IRenderDevice renderDevice, float width, 
            float height, TextWriter tracer, bool isEmbeddedImage)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (renderDevice == null)
                throw new ArgumentNullException("renderDevice");

            // The first dword is either the type of the EMF header record or the placeable-file
            // key.
            uint tempLong = reader.ReadUInt32();
            // check for EMF header
            int tempInt;
            EmfRecordType recordType;
            if (tempLong == EmfHeader.Key)
            {
                recordType = EmfRecordType.EmfHeader;
                // Every EMF record starts with its type and then its size; the size reaches each
                // record constructor as tempInt.
                tempInt = reader.ReadInt32();
            }
            else if (tempLong == PlaceableMetafileHeader.Key)
            {
                // Stepping back four bytes lets GDI+ read the file from its key onwards.
                reader.BaseStream.Position -= 4;

                // The cast throws if GDI+ decodes the stream as something other than a metafile.
                var img = (Metafile)Metafile.FromStream(reader.BaseStream);
                // Redrawing the placeable file unscaled into a new EMF-only metafile gives a
                // stream that starts with an EMF header, so the recursive call takes the first
                // branch.
                CreateMetafile(out var mf, out var ms);
                using(var g = Graphics.FromImage(mf))
                {
                    g.DrawImageUnscaled(img, 0, 0);
                }

                ms.Position = 0;
                Render(new BinaryReader(ms), renderDevice, width, height, tracer, isEmbeddedImage);
                mf.Dispose();
                img.Dispose();
                return;
            }
            else
                throw new IOException("invalid file format");

            // Created per call, so detection state from one metafile never carries into another
            // one or into the recursive call.
            var fontHolder = new WordpadDocumentFontHolder();
            while (true)
            {
                // Determine if the Metafile is Embedded Image or Wordpad
                MetaRecordBase record;
                // For embedded images only the header and GDI comments get their own classes and
                // every other type is read as GenericMetaRecord; the Frame, Size and source DPI
                // set from the header in the other branch are left untouched.
                if (isEmbeddedImage)
                {
                    switch (recordType)
                    {
                        case EmfRecordType.EmfHeader:
                            record = new EmfHeader(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.GDIComment:
                            record = new GdiComment(reader, recordType, tempInt);
                            break;
                        default:
                            record = new GenericMetaRecord(reader, recordType, tempInt);
                            break;
                    }
                }
                else
                {
                    switch (recordType)
                    {
                        case EmfRecordType.EmfHeader:
                            {
                                EmfHeader hdr;
                                record = hdr = new EmfHeader(reader, recordType, tempInt);
                                // The frame width is multiplied by CalcDeviceDpmX and divided by
                                // 100; a frame 21000 wide with a value of 4 gives sx = 21000 * 4 /
                                // 100 = 840. Abs keeps sy positive when Bottom is above Top.
                                float sx = (hdr.frame.Right - hdr.frame.Left) * (float)hdr.CalcDeviceDpmX() / 100.0f;
                                float sy = System.Math.Abs(hdr.frame.Bottom - hdr.frame.Top) * (float)hdr.CalcDeviceDpmY() / 100.0f;

                                renderDevice.Frame = new SizeF(sx, sy);
                                renderDevice.Size = hdr.sizeDevice;

                                // SourceDpiX ends up as sx / width: sx 840 and width 2 give fx
                                // 0.00238 and SourceDpiX 420. Float division never throws, so a
                                // zero width yields an infinite value and a zero frame yields 0.
                                float fx = width / sx;
                                float fy = height / sy;
                                renderDevice.SourceDpiX = 1f / fx;
                                renderDevice.SourceDpiY = 1f / fy;
                            }
                            break;
                        case EmfRecordType.CreatePen:
                            record = new CreatePen(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.ExtCreatePen:
                            record = new ExtCreatePen(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.CreateBrushIndirect:
                            record = new CreateBrushIndirect(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.CreateDIBPatternBrushPT:
                            record = new CreateDIBPatternBrushPT(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SelectObject:
                            record = new SelectObject(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.DeleteObject:
                            record = new DeleteObject(reader, recordType, tempInt);
                            break;
                        // Both record types are read by the LineTo class, which also receives the
                        // actual recordType.
                        case EmfRecordType.MoveToEx:
                        case EmfRecordType.LineTo:
                            record = new LineTo(reader, recordType, tempInt);
                            break;
                        // The 32-bit and 16-bit variants all go to PolyShape16, together with
                        // their recordType.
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
                            record = new PolyShape16(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.PolyPolyGon16:
                            record = new PolyPolyGon16(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.Ellipse:
                        case EmfRecordType.Rectangle:
                            record = new RectangleRecord(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.RoundRect:
                            record = new RoundRect(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.CloseFigure:
                            record = new CloseFigure(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SetMapMode:
                            record = new SetMapMode(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SetWorldTransform:
                            record = new SetWorldTransform(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.ModifyWorldTransform:
                            record = new ModifyWorldTransform(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.BeginPath:
                            record = new BeginPath(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.EndPath:
                            record = new EndPath(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.FillPath:
                        case EmfRecordType.StrokeAndFillPath:
                        case EmfRecordType.StrokePath:
                            record = new StrokeFillPath(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.BitBlt:
                            record = new BitBlt(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.StretchDIBits:
                            record = new StretchDIBits(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.IntersectClipRect:
                            record = new ChangeClipRect(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.RestoreDC:
                            record = new RestoreDC(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SaveDC:
                            record = new SaveDC(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.ExtCreateFontIndirectW:
                            record = new ExtCreateFontIndirectW(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SetTextColor:
                            record = new SetTextColor(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SetTextAlign:
                            record = new SetTextAlign(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.ExtTextOutA:
                        case EmfRecordType.ExtTextOutW:
                            record = new ExtTextOut(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SetBKMode:
                            record = new SetBkMode(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SelectClipPath:
                            record = new SelectClipPath(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SetWindowExtEx:
                        case EmfRecordType.SetViewPortExtEx:
                            record = new SetExtent(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SetWindowOrgEx:
                        case EmfRecordType.SetViewPortOrgEx:
                            record = new SetOrg(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.ScaleViewPortExtEx:
                        case EmfRecordType.ScaleWindowExtEx:
                            record = new SetScaleExt(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SetPolyFillMode:
                            record = new SetPolyFillMode(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.Arc:
                            record = new Arc(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.FillRgn:
                            record = new FillRgn(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.AlphaBlend:
                            record = new AlphaBlend(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SetBKColor:
                            record = new BackColor(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SetROP2:
                            record = new SetROP2(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.ExtSelectClipRgn:
                            record = new ExtSelectClipRgn(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.SetMetaRgn:
                            record = new SetMetaRgn(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.GDIComment:
                            record = new GdiComment(reader, recordType, tempInt);
                            break;
                        case EmfRecordType.Pie:
                            record = new Pie(reader, recordType, tempInt);
                            break;
                        // Unlisted types, EOF among them, are read as GenericMetaRecord; the loop
                        // checks for EOF only after the record has rendered.
                        default:
                            record = new GenericMetaRecord(reader, recordType, tempInt);
                            break;
                    }
                }
                
                // The pre-step must run before this record renders so that held fonts are replayed
                // before the first matching text. The post-step runs after it so that a font
                // record following an empty text is still collected.
                TraceRecord(record, tracer);
                PreProcessForWordpadDocument(renderDevice, record, fontHolder);
                record.Render(renderDevice);
                PostProcessForWordpadDocument(renderDevice, record, fontHolder);

                // Stops after the EOF record or when at most one byte remains; in a 100-byte
                // stream, position 99 ends the loop.
                if (record.RecordType == EmfRecordType.EOF || reader.BaseStream.Position >= reader.BaseStream.Length - 1)
                    break;

// ReSharper disable once RedundantCast
                recordType = (EmfRecordType)(uint)reader.ReadInt32();
                // The next header is read exactly where the previous record's constructor and
                // Render left the stream, so each record class has to leave the position at the
                // start of the next record.
                tempInt = reader.ReadInt32();
            }
        }

        /// <summary>
        /// Holds the x and y scales of the latest ExtTextOut with empty text, the font records
        /// created after it, and the font selection that follows them, until a later text record
        /// matches those scales.
        /// </summary>
        private sealed class WordpadDocumentFontHolder
        {
            public float? EmptyExtTextOutScaleX;
            public float? EmptyExtTextOutScaleY;
            public SelectObject TempSelectObject;
            public readonly List<ExtCreateFontIndirectW> TempCreateFontIndirectWList = 
                new List<ExtCreateFontIndirectW>();
        }

        /// <summary>
        /// Runs only until the device is flagged as a Wordpad object. An empty ExtTextOut stores
        /// its scales. A non-empty one whose EXScale and EYScale both equal the stored values sets
        /// the flag and renders the held fonts in order, then the held selection, so the text draws
        /// with them. Before any empty text both stored scales are null, and comparing a float with
        /// a null float? is false, so no text can match.
        /// </summary>
        private static void PreProcessForWordpadDocument(IRenderDevice renderDevice, MetaRecordBase currentRecord, WordpadDocumentFontHolder fontHolder)
        {
            if (!renderDevice.IsWordpadDocObject && currentRecord is ExtTextOut)
            {
                var textOut = currentRecord as ExtTextOut;
                if (textOut.TextToRender.Equals(string.Empty))
                {
                    fontHolder.EmptyExtTextOutScaleX = textOut.EXScale;
                    fontHolder.EmptyExtTextOutScaleY = textOut.EYScale;
                }
                else if (textOut.EXScale == fontHolder.EmptyExtTextOutScaleX &&
                         textOut.EYScale == fontHolder.EmptyExtTextOutScaleY)
                {
                    renderDevice.IsWordpadDocObject = true;
                    if (fontHolder.TempCreateFontIndirectWList.Count > 0)
                    {
                        foreach (var extCreateFontIndirectW in fontHolder.TempCreateFontIndirectWList)
                        {
                            extCreateFontIndirectW.Render(renderDevice);
                        }
                        fontHolder.TempCreateFontIndirectWList.Clear();
                    }
                    if (fontHolder.TempSelectObject != null)
                    {
                        fontHolder.TempSelectObject.Render(renderDevice);
                        fontHolder.TempSelectObject = null;
                    }
                    // Clearing the scales stops PostProcessForWordpadDocument from collecting
                    // further records.
                    fontHolder.EmptyExtTextOutScaleX = null;
                    fontHolder.EmptyExtTextOutScaleY = null;
                }
            }
        }

        /// <summary>
        /// Collects records only while the device is unflagged and an empty ExtTextOut has been
        /// seen. Every ExtCreateFontIndirectW is added. A SelectObject is kept only if it selects a
        /// font and at least one font is held, and a later one replaces an earlier one. These
        /// records were already rendered normally, so the later replay renders them a second time.
        /// </summary>
        private static void PostProcessForWordpadDocument(IRenderDevice renderDevice, MetaRecordBase currentRecord, WordpadDocumentFontHolder fontHolder)
        {
            if (!renderDevice.IsWordpadDocObject && fontHolder.EmptyExtTextOutScaleX != null &&
                fontHolder.EmptyExtTextOutScaleY != null)
            {
                if (currentRecord is ExtCreateFontIndirectW)
                {
                    fontHolder.TempCreateFontIndirectWList.Add(currentRecord as ExtCreateFontIndirectW);
                }
                if (currentRecord is SelectObject)
                {
                    var selectObject = currentRecord as SelectObject;
                    if (selectObject.IsFontObject && fontHolder.TempCreateFontIndirectWList.Count > 0)
                    {
                        fontHolder.TempSelectObject = selectObject;
                    }
                }
            }
        }

        /// <summary>
        /// Records into a new MemoryStream against the device context of a 1x1 bitmap. The context
        /// is released right after the constructor and the bitmap and Graphics are disposed, while
        /// the caller owns both the returned metafile and the stream.
        /// </summary>
        private static void CreateMetafile(out Metafile mf, out MemoryStream ms)
        {
            ms = new MemoryStream();
            using(var target = new Bitmap(1, 1))
            {
                using(var g = Graphics.FromImage(target))
                {
                    // EmfOnly makes the recording plain EMF, which the record loop can walk.
                    mf = new Metafile(ms, g.GetHdc(), EmfType.EmfOnly);
                    g.ReleaseHdc();
                }
            }
        }

        [System.Diagnostics.Conditional("DEBUG_METAFILE")]
        private static void AddUnknownRec(string rec)
        {
            _unknownRecords.Add(rec);
        }

        /// <summary>
        /// Creates or overwrites fname and writes each collected entry on its own line.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG_METAFILE")]
        private static void LogUnknownRecords(string fname)
        {
            var fs = new FileStream(fname, FileMode.Create);
            var sw = new StreamWriter(fs);
            foreach(var r in _unknownRecords)
            {
                sw.WriteLine(r);
            }
            sw.Close();
            fs.Close();
        }

        /// <summary>
        /// A null tracer turns tracing off; otherwise each record's ToString goes out on its own
        /// line.
        /// </summary>
        private static void TraceRecord(MetaRecordBase record, TextWriter tracer)
        {
            if (tracer != null)
            {
                tracer.WriteLine(record.ToString());
            }
        }
    }
}
