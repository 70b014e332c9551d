/*
 * Reads the contents of BIFF8 records from a buffered stream: record headers, cells, formula token
 * arrays, strings, colours, fonts, and the Office Art drawing data behind form controls. Parse
 * sets Type and DataSize for each record and resets Offset to zero. Every reader after that
 * consumes bytes from Data at Offset and advances it, so callers must call the readers in the
 * exact byte order of the record. ReadRgce turns formula tokens into calc-engine expressions by
 * running a postfix stack, and leaves the result in the caller's ParsedFormula. ReadControlShapes
 * walks the nested Office Art containers with a visitor of its own, jumping Offset to the end of
 * each child, and ReadObj turns the embedded object records into form controls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.IO.Biff12;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.IO.Biff8
{
    // The formula records carry the calc engine's references (relation, context cell).
    using CellReference = GrapeCity.CalcEngine.CellReference;

    [SecuritySafeCritical]
    [DebuggerDisplay("{Type}")]
    internal sealed class Biff8RecordVisitor : RecordVisitor
    {
        /// <summary>
        /// Record type of the current record. Parse writes it each time a header is read, the skip
        /// loops below test it, and the debugger display shows it.
        /// </summary>
        public RecordType Type;

        /// <summary>
        /// The pointer must address the pinned buffer for as long as the visitor is used.
        /// ReadControlShapes does this by building the visitor inside a fixed block over the same
        /// array.
        /// </summary>
        public unsafe Biff8RecordVisitor(Stream stream, byte[] buffer, byte* startPtr)
            : base(stream, buffer, startPtr)
        {
        }

        internal void IngoreSubStream()
        {
            // Moves forward record by record until the EOF record is current or MoveNextRecord
            // fails. The record that is current on entry is never tested, so calling this while on
            // an EOF record still moves on to the next EOF.
            do
            {
            } while (MoveNextRecord() && Type != RecordType.EOF);
        }

        internal void Ignore(RecordType endType)
        {
            // Same pattern with an end type the caller chooses. On return the matching record is
            // current, unless MoveNextRecord failed first.
            do
            {
            } while (MoveNextRecord() && Type != endType);
        }

        internal bool Read2BytesBoolean()
        {
            // Only the exact value 1 yields true. 0x0002 and 0x0100 both read as false.
            return ReadUInt16() == 0x0001;
        }

        internal void ReadFrtHeader()
        {
            // Consumes the twelve header bytes without interpreting them.
            Skip(12);
        }

        internal OfficeArtRecordHeader ReadOfficeArtRecordHeader()
        {

            OfficeArtRecordHeader header = new OfficeArtRecordHeader();
            // The first four bytes pack three fields: version in the low 4 bits, instance in the
            // next 12, and type in the high 16. For 0xF00B0033 this gives version 3, instance 3
            // and type 0xF00B.
            uint temp = ReadUInt32();
            header.recVer = (byte)(temp & 0x0F);
            header.recInstance = (ushort)((temp >> 4) & 0x0FFF);
            header.recType = (ushort)(temp >> 16);
            // The length counts only the bytes after this eight-byte header. That is why the
            // container loops add it to the Offset taken after this call.
            header.recLen = ReadInt32();
            return header;
        }

        internal Obj ReadObj(ImportContext context, Worksheet worksheet)
        {
            var obj = new Obj();
            Skip(4);
            obj._type = (ObjType)ReadUInt16();
            obj._id = ReadUInt16();
            // The attribute word is masked with 0x139D, so only those bits reach ObjAttributes.
            // ReadMsofbtSpContainer later tests the Locked and Print flags from it.
            obj._attributes = (ObjAttributes)(ReadUInt16() & 0x139D);
            Skip(12);
            // Only the listed object types get a control instance. Every other type, such as
            // Group, Picture, Note or EditBox, leaves _control null, and the casts to Control
            // further down then yield null.
            switch (obj._type)
            {
                case ObjType.Button:
                    obj._control = new FormControls.Button();
                    break;
                case ObjType.Checkbox:
                    obj._control = new FormControls.CheckBox();
                    break;
                case ObjType.RadioButton:
                    obj._control = new FormControls.OptionButton();
                    break;
                case ObjType.Label:
                    obj._control = new FormControls.Label();
                    break;
                case ObjType.SpinControl:
                    obj._control = new FormControls.Spinner();
                    break;
                case ObjType.Scrollbar:
                    // The scroll bar starts out horizontal. ReadFtSbs replaces the orientation
                    // with the one stored in the file.
                    obj._control = new FormControls.ScrollBar(FormControls.ScrollOrientation.Horizontal);
                    break;
                case ObjType.List:
                    obj._control = new FormControls.ListBox();
                    break;
                case ObjType.GroupBox:
                    obj._control = new FormControls.GroupBox();
                    break;
                case ObjType.DropdownList:
                    obj._control = new FormControls.DropDown();
                    break;
            }
            // These type-specific skips step over fixed-size data that this reader does not keep.
            // A radio button passes both the 16-byte skip and the 10-byte skip.
            if (obj._type == ObjType.Group)
            {
                Skip(6); //reserved
            }
            if (obj._type == ObjType.Picture)
            {
                Skip(6); // ObjFmcaInit = 0x001F
                Skip(6); // fExceltFormula = 0x0004
            }
            if (obj._type == ObjType.Checkbox || obj._type == ObjType.RadioButton)
            {
                Skip(16);
            }
            if (obj._type == ObjType.RadioButton)
            {
                Skip(10);
            }
            // Spinners, scroll bars, lists and drop-downs carry scroll settings, which ReadFtSbs
            // reads into the control's value range.
            if (obj._type == ObjType.SpinControl || obj._type == ObjType.Scrollbar || obj._type == ObjType.List || obj._type == ObjType.DropdownList)
            {
                ReadFtSbs(obj);
            }
            if (obj._type == ObjType.Note)
            {
                Skip(26);
            }
            // From here on the subrecords form a chain. Each step consumes exactly its own
            // subrecord and then reads the next two-byte id into rt. Each check matches only while
            // rt holds the id expected at that point, so once an unexpected id appears, every
            // later check fails and the rest of the record stays unread.
            int rt = ReadUInt16();
            // This formula is parsed only to move past it; its expression is not kept. The
            // worksheet must not be null here, because its workbook is dereferenced, while context
            // may be null.
            if (rt == 0x0004)
            {
                var parsedFormula = new ParsedFormula(ParsedFormula.ParsedType.Object,
                    worksheet._workbook, worksheet, context?.Biff12Data);
                ReadObjFmla(obj, false, ref parsedFormula);
                rt = ReadUInt16();
            }

            if (obj._type == ObjType.Picture)
            {
                // For pictures, id 0x0009 is followed by a length word and that many bytes, which
                // are skipped.
                if (rt == 0x0009)
                {
                    int cbPictFmla = ReadUInt16();
                    Skip(cbPictFmla);
                    rt = ReadUInt16();
                }
            }
            // Checkboxes and radio buttons expect id 0x0014, and the four scroll-style controls
            // expect 0x000E. In both cases ReadObjFmla parses the formula with context cell 0,0,
            // and the expression is unparsed back to text and stored as the control's LinkedCell.
            if (rt == 0x0014 && (obj._type == ObjType.Checkbox || obj._type == ObjType.RadioButton) ||
                rt == 0x000E && (obj._type == ObjType.SpinControl || obj._type == ObjType.Scrollbar ||
                                 obj._type == ObjType.List || obj._type == ObjType.DropdownList))
            {
                var parsedFormula = new ParsedFormula(ParsedFormula.ParsedType.Object, worksheet._workbook,
                    worksheet, context?.Biff12Data);
                ReadObjFmla(obj, false, ref parsedFormula);
                var expr = parsedFormula.Expression;
                if (expr != null)
                {
                    var ctrl = obj._control as FormControls.Control;
                    if (ctrl != null)
                    {
                        ctrl.LinkedCell = worksheet.Workbook.FormulaEngine.Unparse(expr);
                    }
                }

                rt = ReadUInt16();
            }
            // Checkbox data must be read before radio data, because ReadFtRboData derives Checked
            // from the Value that ReadFtCblsData stores.
            if (rt == 0x0012)
            {
                if (obj._type == ObjType.Checkbox || obj._type == ObjType.RadioButton)
                {
                    ReadFtCblsData(obj);
                    rt = ReadUInt16();
                }
            }
            if (rt == 0x0011 && obj._type == ObjType.RadioButton)
            {
                ReadFtRboData(obj);
                rt = ReadUInt16();
            }
            // Edit boxes have no control instance, so this step only moves past their subrecord.
            if (rt == 0x0010 && obj._type == ObjType.EditBox)
            {
                ReadFtEdoData(obj);
                rt = ReadUInt16();
            }
            // List data is consumed only for list and drop-down objects. For other types with this
            // id, rt stays 0x0013 and the group box check below cannot match.
            if (rt == 0x0013)
            {
                if (obj._type == ObjType.List || obj._type == ObjType.DropdownList)
                {
                    ReadFtLbsData(context, worksheet, obj);
                    rt = ReadUInt16();
                }
            }
            // The group box subrecord ends the chain, so no further id is read after it.
            if (rt == 0x000F && obj._type == ObjType.GroupBox)
            {
                ReadFtGboData(obj);
            }
            return obj;
        }

        internal static unsafe List<FormControls.ControlShape> ReadControlShapes(byte[] data, Worksheet worksheet)
        {
            // The caller's byte array becomes the visitor's Data directly with Offset 0, so all
            // reading works on that array in place. The MemoryStream and the pinned temporary
            // buffer only satisfy the constructor.
            MemoryStream stream = new MemoryStream(data);
            byte[] tempData = new byte[BUFFER_SIZE];
            List<FormControls.ControlShape> controls = new List<FormControls.ControlShape>();
            fixed (byte* ptr = tempData)
            {
                var visitor = new Biff8RecordVisitor(stream, tempData, ptr);
                visitor.Offset = 0;
                visitor.Data = data;
                // The blob is expected to start with the drawing-group container. Its blip store
                // is collected first because the fill properties of shapes refer to it by a
                // 1-based index.
                OfficeArtRecordHeader header = visitor.ReadOfficeArtRecordHeader();
                List<ImageBrush> blipStore = visitor.ReadMsofbtDggContainer(header.recLen);
                header = visitor.ReadOfficeArtRecordHeader();
                // Only a drawing container that is the second top-level record is searched;
                // otherwise the empty list is returned.
                if (header.recType == 0xF002) //MSOFBT_DG_CONTAINER 
                {
                    // Each child loop computes the child's end before reading it and jumps there
                    // afterwards. This skips unrecognised children and partially read ones by
                    // their length.
                    int position = visitor.Offset + header.recLen;
                    while (visitor.Offset < position)
                    {
                        header = visitor.ReadOfficeArtRecordHeader();
                        int temp = visitor.Offset + header.recLen;
                        if (header.recType == 0xF003)
                        {//MSOFBT_SPGR_CONTAINER
                            // Each shape-group container's result replaces the list instead of
                            // being appended, so when several are present only the last one's
                            // controls are returned.
                            controls = visitor.ReadMsofbtSpgrContainer(header.recLen, blipStore, worksheet);
                        }
                        visitor.Offset = temp;
                    }
                }
            }

            return controls;
        }

        private List<FormControls.ControlShape> ReadMsofbtSpgrContainer(int length, List<ImageBrush> blipStore, Worksheet worksheet)
        {
            // Collects only the shapes whose client data produced a ControlShape. Plain shapes and
            // group shapes are read and then discarded.
            List<FormControls.ControlShape> controls = new List<FormControls.ControlShape>();
            int position = this.Offset + length;
            while (this.Offset < position)
            {
                OfficeArtRecordHeader header = this.ReadOfficeArtRecordHeader();
                int temp = this.Offset + header.recLen;
                if (header.recType == 0xF004) //MSOFBT_SP_CONTAINER  
                {
                    Shape shape = this.ReadMsofbtSpContainer(header.recLen, blipStore, worksheet);
                    var ctrlShape = shape as FormControls.ControlShape;
                    if (ctrlShape != null)
                    {
                        controls.Add(ctrlShape);
                    }
                }
                this.Offset = temp;
            }
            return controls;
        }

        private Shape ReadMsofbtSpContainer(int length, List<ImageBrush> blipStore, Worksheet worksheet)
        {
            // Starts from a bevel rectangle with centred text, so that properties read before any
            // client data have a shape to land on. The shape can be replaced twice: by a
            // GroupShape or by a ControlShape.
            Shape tempShape = new Shape(AutoShapeType.BevelRectangle);
            ((IShapeBase)tempShape).TextFrame.HorizontalAlignment = HorizontalAlignment.Center;
            ((IShapeBase)tempShape).TextFrame.VerticalAlignment = VerticalAlignment.Center;
            int position = this.Offset + length;
            while (this.Offset < position)
            {
                OfficeArtRecordHeader header = this.ReadOfficeArtRecordHeader();
                int temp = this.Offset + header.recLen;
                switch (header.recType)
                {
                    case 0xF009: // MSOFBT_SPGR
                        // A group record discards whatever was built so far, so the group keeps
                        // only the properties read after it.
                        tempShape = new GroupShape();
                        break;
                    case 0xF00B: // MSOFBT_OPT  
                    case 0xF121: // MSOFBT_SECONDARYOPT
                    case 0xF122: // MSOFBT_TERTIARYOPT  
                        // For these property tables the header's instance field is the number of
                        // property entries, and ReadMsofbtOPT uses it as its loop count.
                        ReadMsofbtOPT(ref tempShape, header.recInstance, blipStore, worksheet);
                        break;
                    case 0xF00C: // MSOFBT_TEXTBOX  
                    {
                        // The text is read as null-terminated single-byte characters and then
                        // passed through GetRichText, keeping only its plain text. The read does
                        // not move Offset; the loop resets it to the end of the record.
                        string text = this.ReadNullTerminatedString();
                        var rt = worksheet.Drawing.GetRichText(text);
                        ((IShapeBase)tempShape).TextEffect.Text = rt.Text;
                    }
                        break;
                    case 0xF00E: // MSOFBT_ANCHOR
                        ReadMsofbtAnchor(ref tempShape);
                        break;
                    case 0xF011: // MSOFBT_CLIENT_DATA
                        // Four bytes are skipped before the object record, then ReadObj runs with
                        // no import context. The shape built so far is copied into a ControlShape
                        // that wraps the new control, so anchor, fill and text read earlier
                        // survive. The lock and print flags come from the object's attributes, and
                        // records after this one change the ControlShape itself.
                        Skip(4);
                        var obj = (Obj)ReadObj(null, worksheet);
                        FormControls.ControlShape controlShape = new FormControls.ControlShape((FormControls.Control)obj._control);
                        tempShape.CopyTo(controlShape, false);
                        tempShape = controlShape;
                        tempShape.Locked = (obj._attributes & ObjAttributes.Locked) != 0;
                        tempShape.PrintObject = (obj._attributes & ObjAttributes.Print) != 0;
                        break;
                }
                this.Offset = temp;
            }
            return tempShape;
        }

        private List<ImageBrush> ReadMsofbtDggContainer(int length)
        {
            // Scans the drawing-group children for the blip store. The result stays null when no
            // store record is present.
            int position = this.Offset + length;
            List<ImageBrush> blipStore = null;
            while (this.Offset < position)
            {
                OfficeArtRecordHeader header = this.ReadOfficeArtRecordHeader();
                int temp = this.Offset + header.recLen;
                switch (header.recType)
                {
                    case 0xF001: // MSOFBT_BSTORE_CONTAINER 
                        blipStore = this.ReadMsofbtBstoreContainer(header.recLen, header.recInstance);
                        break;
                }
                this.Offset = temp;
            }
            return blipStore;
        }

        private List<ImageBrush> ReadMsofbtBstoreContainer(int length, int count)
        {
            int position = this.Offset + length;
            List<ImageBrush> ret = new List<ImageBrush>();
            // Iterates by the entry count taken from the header instance, not by byte length. Only
            // BSE entries are added, in file order, and an entry is null when its blip is neither
            // JPEG nor PNG.
            for (int i = 0; i < count; i++)
            {
                OfficeArtRecordHeader header = this.ReadOfficeArtRecordHeader();
                int temp = this.Offset + header.recLen;
                switch (header.recType)
                {
                    case 0xF007: // MSOFBT_BSE 
                        ret.Add(this.ReadMsofbtBSE(header.recLen));
                        break;
                }
                this.Offset = temp;
            }
            return ret;
        }

        private ImageBrush ReadMsofbtBSE(int length)
        {
            // The fixed BSE fields are read to keep the position right, but only the name length
            // is used. The size read here is then replaced by the length in the embedded blip
            // header.
            int btWin32 = ReadByte();
            int btMacOS = ReadByte();
            Skip(16);//rgbUid
            int tag = ReadUInt16();
            int size = (int)ReadUInt32();
            uint cRef = ReadUInt32();
            uint foDelay = ReadUInt32();
            Skip(1);//MSOBLIPUSAGE usage
            byte bNameLen = this.ReadByte();
            Skip(2);//unused2 unused3
            Skip(bNameLen);//nameData
            OfficeArtRecordHeader header;
            MemoryStream ms = null;
            int skip = 0;
            header = this.ReadOfficeArtRecordHeader();
            size = header.recLen;
            // JPEG and PNG blips carry a prefix before the image bytes, and its length depends on
            // the instance value: 17 bytes for one pair of values, 33 for the other, and none for
            // any other value. With recLen 1000 and a 17-byte prefix, the stream covers 983 bytes.
            switch (header.recType)
            {
                case 0xF01D: // MSOFBT_BLIP_JPEG
                {
                    if (header.recInstance == 1130 || header.recInstance == 1762)
                    {
                        skip = 17;
                    }
                    else if (header.recInstance == 1131 || header.recInstance == 1763)
                    {
                        skip = 33;
                    }
                    Skip(skip); //rgbUid1 tag
                    size -= skip;
                    // A MemoryStream over a segment of an array does not copy the bytes, so the
                    // brush reads from the same array the visitor was given.
                    ms = new MemoryStream(this.Data, this.Offset, size);
                    ms.Seek(0, SeekOrigin.Begin);
                    Skip(size);
                }
                    return new ImageBrush(ms, "image/jpeg");
                case 0xF01E: // MSOFBT_BLIP_PNG
                {
                    if (header.recInstance == 1760)
                    {
                        skip = 17;
                    }
                    else if (header.recInstance == 1761)
                    {
                        skip = 33;
                    }
                    Skip(skip); //rgbUid1 tag
                    size -= skip;
                    ms = new MemoryStream(this.Data, this.Offset, size);
                    ms.Seek(0, SeekOrigin.Begin);
                    Skip(size);
                }
                    return new ImageBrush(ms, "image/png");
                // Any other blip type yields null without reading its bytes. The store loop still
                // jumps past the entry by its length.
                default:
                    return null;
            }
        }

        private void ReadMsofbtAnchor(ref Shape shape)
        {
            // The coordinates are scaled down by 1024 with integer division. x1 2048 and x2 10240
            // give DefinedX 2 and DefinedWidth 8.
            uint x1 = ReadUInt32();
            uint y1 = ReadUInt32();
            uint x2 = ReadUInt32();
            uint y2 = ReadUInt32();
            shape.DefinedX = x1 / 1024u;
            shape.DefinedY = y1 / 1024u;
            shape.DefinedWidth = (x2 - x1) / 1024u;
            shape.DefinedHeight = (y2 - y1) / 1024u;
        }

        private void ReadMsofbtOPT(ref Shape shape, int count, List<ImageBrush> blipStore, Worksheet worksheet)
        {
            // Complex properties keep their id and byte size, so their data, which follows all the
            // fixed entries, can be read afterwards in the same order.
            List<Tuple<int, uint>> complexProperties = new List<Tuple<int, uint>>();
            // These locals gather fill and line settings across the whole table, because a fill or
            // line can only be built once all of its properties are known. The defaults apply when
            // a property is absent.
            SchemeColor fc = SchemeColor.Default;
            float opacity = 1;
            SchemeColor bc = SchemeColor.Default;
            float opacity2 = 1;
            uint fillType = 0;
            int fillPictureIndex = -1;
            float gradientAngle = 0;
            double shaderAngle = 0;
            float fillToLeft = 0;
            float fillToTop = 0;
            float fillToRight = 0;
            float fillToBottom = 0;
            bool hasColor2Shade = false;
            ColorTransformType shadeColor2 = ColorTransformType.Tint;
            float colorTransformPercentage = 1;
            int fillBlipIndex = 0;
            string bstrName = string.Empty;
            string pbstrAlternateText = string.Empty;
            uint suppress = 0;
            bool lineStyleExists = false;
            bool fillStyleExists = false;
            bool lineHidden = false;
            bool fillHidden = false;
            SchemeColor lineColor = SchemeColor.Default;
            double lineWidth = 0;
            uint lineDashing = 0;
            uint lineStyle = 0;
            uint lineEndCapStyle = 2;
            for (int i = 0; i < count; i++)
            {
                // Each entry is six bytes. It starts with a 16-bit header whose low 14 bits are
                // the property id, bit 14 the blip flag and bit 15 the complex flag. A 32-bit
                // value follows; for complex entries it is the byte size of the trailing data.
                int header = (int)ReadUInt16();
                int propId = header & 0x3FFF;
                bool fBid = (header & 0x4000) != 0;
                bool fComplex = (header & 0x8000) != 0;
                uint value = ReadUInt32();
                if (fComplex)
                {
                    complexProperties.Add(new Tuple<int, uint>(propId, value));
                }
                else
                {
                    switch (propId)
                    {
                        case 0x007F: 
                            // Only bit 0x80 of this value is used, for the aspect-ratio lock.
                            shape.LockAspectRatio = (value & 0x80) != 0;
                            break;
                        // Text margins are stored in EMUs and converted to pixels with the default
                        // converter.
                        case 0x0081: // dxTextLeft
                            ((IShapeBase)shape).TextFrame.MarginLeft = UnitConverter.DefaultInternal.EmusToPixels(value);
                            break;
                        case 0x0082: // dyTextTop
                            ((IShapeBase)shape).TextFrame.MarginTop = UnitConverter.DefaultInternal.EmusToPixels(value);
                            break;
                        case 0x0083: // dxTextRight
                            ((IShapeBase)shape).TextFrame.MarginRight = UnitConverter.DefaultInternal.EmusToPixels(value);
                            break;
                        case 0x0084: // dyTextBottom
                            ((IShapeBase)shape).TextFrame.MarginBottom = UnitConverter.DefaultInternal.EmusToPixels(value);
                            break;
                        // The text flow value is cast directly to TextOrientation, with no
                        // mapping.
                        case 0x0088: // txflTextFlow
                            ((IShapeBase)shape).TextFrame.Orientation = (TextOrientation)value;
                            break;
                        case 0x017F:
                            // Line and fill are built later only when one of the bits in these
                            // masks is set. With neither set, the shape keeps its defaults even if
                            // colours were given.
                            lineStyleExists = ((value & 0x80008) != 0);
                            fillStyleExists = ((value & 0x10001) != 0);
                            break;
                        case 0x0180:
                            fillType = value;
                            break;
                        case 0x0181:
                            fc = this.ReadExtendedColor(value);
                            break;
                        case 0x0182:
                            // Opacity is a 16.16 fixed-point fraction, so 0x00008000 gives 0.5.
                            opacity = this.Read16Point16Number((int)value);
                            break;
                        case 0x0183:
                            // A value with bit 0x10000000 and low byte 0xF0 describes the second
                            // colour as derived from the first. The second byte picks shade (0x01)
                            // or tint (0x02), and the third byte gives the amount over 255. For
                            // 0x108001F0 this is a shade of 128/255, about 0.502. Any other value
                            // is an explicit second colour.
                            if ((value & 0x10000000) != 0 && (value & 0xFF) == 0xF0)
                            {
                                hasColor2Shade = true;
                                uint shadeType = value & 0xFF00;
                                if (shadeType == 0x0100)
                                {
                                    shadeColor2 = ColorTransformType.Shade;
                                    colorTransformPercentage = (float)((value & 0xFF0000) >> 16) / 255;
                                }
                                else if (shadeType == 0x0200)
                                {
                                    shadeColor2 = ColorTransformType.Tint;
                                    colorTransformPercentage = (float)((value & 0xFF0000) >> 16) / 255;
                                }
                            }
                            else
                            {
                                bc = this.ReadExtendedColor(value);
                            }
                            break;
                        case 0x0184:
                            opacity2 = this.Read16Point16Number((int)value);
                            break;
                        case 0x0186: // fillBlip
                            fillBlipIndex = (int)value;
                            break;
                        case 0x018B:
                            gradientAngle = this.Read16Point16Number((int)value);
                            break;
                        case 0x018C:
                        {
                            int v = (int)value;
                            // The angle is stored as an integer in hundredths, so 4500 gives 45.0.
                            shaderAngle = v / 100.0;
                            break;
                        }
                        case 0x018D:
                            fillToLeft = this.Read16Point16Number((int)value);
                            break;
                        case 0x018E:
                            fillToTop = this.Read16Point16Number((int)value);
                            break;
                        case 0x018F:
                            fillToRight = this.Read16Point16Number((int)value);
                            break;
                        case 0x0190:
                            fillToBottom = this.Read16Point16Number((int)value);
                            break;
                        case 0x0196:
                            // Values of 166 and above select a preset gradient further down.
                            fillPictureIndex = (int)value;
                            break;
                        case 0x019C:
                            suppress = value;
                            break;
                        case 0x01BF:
                            // Fill visibility is decided only when bit 0x100000 is set; in that
                            // case a clear 0x10 bit hides the fill.
                            if ((value & 0x100000) != 0)
                            {
                                fillHidden = (value & 0x10) == 0;
                            }
                            break;
                        case 0x01C0:
                            lineColor = this.ReadExtendedColor(value);
                            break;
                        case 0x01CB:
                            // The width is the raw value divided by 12700.0, so 25400 gives 2.0.
                            lineWidth = value / 12700.0;
                            break;
                        case 0x01CD:
                            lineStyle = value;
                            break;
                        case 0x01CE:
                            lineDashing = value;
                            break;
                        case 0x01D7:
                            lineEndCapStyle = value;
                            break;
                        case 0x01FF:
                            // The line is hidden only when bit 0x80000 is set and bit 0x08 is
                            // clear.
                            if ((value & 0x80000) != 0 && (value & 0x08) == 0)
                            {
                                lineHidden = true;
                            }
                            break;
                    }
                }
            }
            // Complex data follows in entry order, so each item is either decoded or skipped by
            // its size to reach the next one.
            for (int i = 0; i < complexProperties.Count; i++)
            {
                int propId = complexProperties[i].Item1;
                uint size = complexProperties[i].Item2;
                switch (propId)
                {
                    case 0x0187:
                        bstrName = this.ReadNullTerminatedUnicodeString();
                        break;
                    case 0x0381:
                        pbstrAlternateText = this.ReadNullTerminatedUnicodeString();
                        break;
                    default:
                        this.Skip((int)size);
                        break;
                }
            }
            if (fillStyleExists)
            {
                Size size = Size.Empty;
                // The fill-to rectangle becomes a size only when it is symmetric, with left equal
                // to right and top equal to bottom; otherwise Size.Empty is passed.
                if (fillToLeft == fillToRight && fillToTop == fillToBottom)
                    size = new Size(fillToLeft, fillToTop);
                // Indices from 166 up pick a preset gradient by offset, so 168 selects preset 2.
                // Fill type 6 forces angle 0 with the flag set. Other types use gradientAngle and
                // set the flag only for type 5.
                if (fillPictureIndex >= 166)
                {
                    var matrts = FillFormatImpl.GetPresetGradientStop(0, GradientStyle.Horizontal, (PresetGradientType)(fillPictureIndex - 166),-1);
                    if (fillType == 6)
                    {
                        shape.ApplyGradient(matrts, shaderAngle, size, 0, true, true, opacity, opacity2, null);
                    }
                    else
                    {
                        shape.ApplyGradient(matrts, shaderAngle, size, gradientAngle, fillType == 5, true, opacity, opacity2, null);
                    }
                }
                else
                {
                    // Preset colours are turned into RGB only when the matching opacity is below
                    // 1. This happens before the transparency is applied.
                    if (fc.Space == ColorDefaults.Preset && opacity < 1.0)
                        fc.ResolveRgb(worksheet.Workbook);
                    if (bc.Space == ColorDefaults.Preset && opacity2 < 1.0)
                        bc.ResolveRgb(worksheet.Workbook);
                    switch (fillType)
                    {
                        case 0x00: // msofillSolid
                            shape.ShapeProperties._fill = new SolidColorBrush(fc);
                            break;

                        case 0x01: // msofillPattern
                        case 0x02: // msofillTexture
                        case 0x03: // msofillPicture
                            // The blip index is 1-based into the store read from the drawing-group
                            // container, and 0 leaves the fill unset. The entry is cloned before
                            // flags are set on it, so the stored brush stays unchanged. Pattern
                            // and texture types become a pattern brush that combines the picture
                            // with both colours.
                            if (fillBlipIndex > 0)
                            {
                                var _imgBrush = blipStore[fillBlipIndex - 1].Clone() as ImageBrush;
                                if (fillType != 0x03)
                                {
                                    _imgBrush.TitlePictureAsTexture = true;
                                    shape.ShapeProperties._fill = VmlDrawingReader.CreateVmlPatternBrush(_imgBrush, fc, bc);
                                }
                                else
                                {
                                    shape.ShapeProperties._fill = _imgBrush;
                                }
                            }
                            break;

                        case 0x04: // msofillShade 
                        case 0x05: // msofillShadeCenter 
                        case 0x06: // msofillShadeShape 
                        case 0x07: // msofillShadeScale(Fill to color using path (fill-to-rect))
                        {
                            // Gradient fills use two stops, at positions 0 and 1. When bit 0x08 of
                            // the suppress value is set and the second colour was described as
                            // derived, the end stop is the first colour with the shade or tint
                            // applied. Otherwise the stops run from the first colour to the
                            // second.
                            var stops = new DynamicArray<SchemeGradientStop>(2);
                            if ((suppress & 0x08) != 0 && hasColor2Shade)
                            {
                                var schemeClrValtrans = fc;
                                var colorTrans = ColorTransform.Create(shadeColor2, colorTransformPercentage);
                                schemeClrValtrans.Apply(colorTrans);
                                stops.Add(new SchemeGradientStop(fc, 0));
                                stops.Add(new SchemeGradientStop(schemeClrValtrans, 1));

                            }
                            else
                            {
                                stops.Add(new SchemeGradientStop(fc, 0));
                                stops.Add(new SchemeGradientStop(bc, 1));
                            }
                            // Type 7 with a gradient angle of exactly -90 negates the shader
                            // angle, so 45 becomes -45. Types 4 and 6 pass angle 0, and types 5
                            // and 6 set the flag.
                            if (fillType == 0x07 && gradientAngle == -90)
                            {
                                shaderAngle *= -1;
                            }
                            shape.ApplyGradient(stops.ToArray(), shaderAngle, size, fillType == 0x04 || fillType == 0x06 ? 0 : gradientAngle, fillType == 0x05 || fillType == 0x06, true, opacity, opacity2, null);
                        }
                            break;
                    }
                    // Transparency is the complement of opacity: an opacity of 0.25 gives a
                    // transparency of 0.75.
                    if (opacity < 1.0)
                        shape.ShapeProperties._fill.Transparency = 1 - opacity;
                }
            }
            // Hiding is applied after the fill is built, and only when a brush exists.
            if (fillHidden)
            {
                var brush = shape.ShapeProperties._fill;
                if (brush != null) brush.Visible = false;
            }
            if (lineStyleExists)
            {
                GrapeCity.Drawing.Pen pen = new GrapeCity.Drawing.Pen(lineColor, lineWidth);
                // Dash value 2 maps to RoundDot, and values 6 to 10 shift down by four, so 7
                // becomes dash style 3. Other values are cast unchanged. The cap stays 2 when the
                // table did not set it.
                if (lineDashing == 2) pen.DashStyle = DashStyle.RoundDot;
                else if (lineDashing >= 6 && lineDashing <= 10) pen.DashStyle = (DashStyle)(lineDashing - 4);
                else pen.DashStyle = (DashStyle)lineDashing;
                pen.Style = (LineStyle)lineStyle;
                pen.LineCap = (LineCap)lineEndCapStyle;
                pen.Visible = !lineHidden;
                shape.ShapeProperties._lineProperties = pen;
            }
            // The alternate text goes into the description only when it is non-empty. The shape
            // name read above is not applied.
            if (!string.IsNullOrEmpty(pbstrAlternateText))
            {
                shape._cNvPr._descr = pbstrAlternateText;
            }
        }

        private SchemeColor ReadExtendedColor(uint val)
        {
            // The top byte selects the colour form. A top byte of 0 means the low three bytes are
            // a colour, made opaque and reordered by FromLongRGBA, so 0x000000FF gives 0xFFFF0000.
            // A top byte with bit 0x08 means the low byte is a palette index. Anything else gives
            // the default colour.
            char bt = (char)((val >> 24) & 0xFF);
            if (bt == 0)
            {
                return SchemeColor.CreateArgbColor(FromLongRGBA(0xFF000000 | val)._value);
            }
            else if ((bt & 0x08) != 0)
            {
                return SchemeColor.CreateIndexedColor((int)val & 0xFF);
            }
            else
            {
                return SchemeColor.Default;
            }
        }

        private float Read16Point16Number(int number16Point16)
        {
            // Signed 16.16 fixed point: the high 16 bits are a signed whole part and the low 16
            // bits a fraction of 65536. 0x00018000 gives 1.5, and 0xFFFF8000 gives -1 + 0.5 =
            // -0.5.
            Int16 wholePortion = 0;
            wholePortion = (Int16)((number16Point16 & 0xFFFF0000L) >> 16);
            float fractionalPortion = (number16Point16 & 0x0000FFFF) / 65536.0f;
            return wholePortion + fractionalPortion;
        }

        private void ReadFtSbs(Obj obj)
        {
            // Eight leading bytes are skipped, then seven signed 16-bit fields and a flags word
            // are always read. This keeps the position correct whatever the control type.
            Skip(8); //sbm fmla
            int value = ReadInt16();
            int min = ReadInt16();
            int max = ReadInt16();
            int smallchange = ReadInt16();
            int largechange = ReadInt16();
            // 1 means horizontal; any other value means vertical.
            bool isScroll = ReadInt16() == 1; //1 horizontal, 0 vertical
            int increment = ReadInt16();
            ushort flags = ReadUInt16();
            if (obj._control is IControlFormat control)
            {
                control.Value = value;
                control.Min = min;
                control.Max = max;
                control.SmallChange = smallchange;
                control.LargeChange = largechange;
            }
            if (obj._control is FormControls.ScrollBar scrollbar)
            {
                scrollbar.Orientation = isScroll ? FormControls.ScrollOrientation.Horizontal : FormControls.ScrollOrientation.Vertical;
            }
            if (obj._control is FormControls.Control ctrl)
            {
                // A set bit 0x0008 turns 3-D shading off.
                ctrl.Display3DShading = ((flags & 0x0008) == 0);
            }
        }

        private void ReadObjFmla(Obj obj, bool isPictFormula, ref ParsedFormula parsedFormula)
        {
            // cbFmla counts the bytes after itself. If it is 0, nothing more is read and the
            // ParsedFormula keeps its incoming Expression. Otherwise the tokens are parsed with
            // context cell 0,0, and Offset is then set to the end of the field, so padding after
            // the tokens is skipped whatever ReadRgce consumed.
            ushort cbFmla = ReadUInt16();
            if (cbFmla != 0)
            {
                int curOffset = Offset;
                int cce = ReadUInt16();
                Skip(4); //rgchObj
                ReadRgce(cce, 0, 0, ref parsedFormula);
                Offset = curOffset + cbFmla;
            }
        }

        private void ReadFtPictFmla(Obj obj)
        {
            Skip(2); //cbFmla
            ushort cbPictFmla = ReadUInt16();
            Skip(cbPictFmla);
        }

        private void ReadFtCblsData(Obj obj)
        {
            // Value is set before the flags are read, and ReadFtRboData relies on it. When the
            // object has no Control, the rest of this subrecord is not read.
            Skip(2); //flags
            FormControls.Control ctrl = obj._control as FormControls.Control;
            if (ctrl != null)
            {
                ctrl.Value = ReadUInt16();
                Skip(4); //drgReserved
                uint flags = ReadUInt16();
                ctrl.Display3DShading = (flags & 0x0001) == 0;
            }
        }

        private void ReadFtRboData(Obj obj)
        {
            // Checked comes from the Value that ReadFtCblsData already stored, so any value above
            // 0 checks the button. The next-button id and the flags are read only to advance.
            Skip(2); //cbFmla
            FormControls.OptionButton ctrl = obj._control as FormControls.OptionButton;
            if (ctrl != null)
            {
                ctrl.Checked = ctrl.Value > 0;
                uint id = ReadUInt16(); //idRadNext
                uint flags = ReadUInt16();
            }
        }

        private void ReadFtEdoData(Obj obj)
        {
            // Skips a two-byte field, then as many bytes as the following length word gives.
            Skip(2); //cbFmla
            ushort reserved = ReadUInt16();
            Skip(reserved);
        }

        private void ReadFtLbsData(ImportContext context, Worksheet worksheet, Obj obj)
        {
            // This first length only decides whether anything is read; when it is 0, the rest of
            // the subrecord stays unread. ReadObjFmla then reads its own length for the fill-range
            // formula.
            int cbFmla = ReadUInt16();
            if (cbFmla != 0)
            {
                int endOffset = this.DataSize - Offset;
                // A default ParsedFormula is used when no worksheet is given.
                ParsedFormula parsedFormula = worksheet != null
                    ? new ParsedFormula(ParsedFormula.ParsedType.Object, worksheet._workbook, worksheet, context?.Biff12Data)
                    : default;
                ReadObjFmla(obj, false, ref parsedFormula);
                var list = parsedFormula.Expression;
                int cLines = ReadUInt16();
                int iSel = ReadUInt16();
                ushort flags = ReadUInt16();
                // Bit 0x0002 says the item strings follow inline. Bits 4 and 5 give the selection
                // type, so flags 0x0020 give 2. A non-zero selection type is stored as
                // MultiSelect.
                bool fUseInputRange = ((flags & 0x0002) != 0);
                int iSelType = (flags & 0x0030) >> 4;
                int wListSelType = ReadUInt16();
                var listBox = obj._control as FormControls.ListControl;
                if (listBox != null)
                {
                    if (list != null)
                    {
                        listBox.ListFillRange = worksheet.Workbook.FormulaEngine.Unparse(list);
                    }
                    if (iSelType != 0)
                    {
                        listBox.MultiSelect = (SelectionMode)iSelType;
                    }
                    listBox.Display3DShading = ((flags & 0x08) == 0);
                    var dropDown = listBox as FormControls.DropDown;
                    // Drop-downs carry extra fields: flags, the visible line count, a word and a
                    // string. One pad byte follows when the string length is odd.
                    if (dropDown != null)
                    {
                        flags = ReadUInt16();
                        dropDown.DropDownLines = ReadUInt16();
                        int wDropData = ReadUInt16();
                        string str = ReadXLUnicodeString();
                        if ((str.Length & 0x01) != 0)
                        {
                            Skip(1);
                        }
                    }
                }
                // The inline item strings are read only to advance past them, then dropped.
                if (fUseInputRange)
                {
                    string[] rgStrs = new string[cLines];
                    for (int i = 0; i < cLines; i++)
                    {
                        rgStrs[i] = ReadXLUnicodeString();
                    }
                }
                // For multi-select list boxes, one byte per line follows, and each non-zero byte
                // marks that index as selected. Bytes 1, 0, 1 select indexes 0 and 2.
                if (iSelType != 0)
                {
                    if (listBox is FormControls.ListBox mult)
                    {
                        for (int i = 0; i < cLines; i++)
                        {
                            if (ReadByte() != 0)
                            {
                                mult._selectedIndexes.Add(i);
                            }
                        }
                    }
                }
            }
        }

        private void ReadFtGboData(Obj obj)
        {
            // After six skipped bytes, only bit 0x0001 of the flags word is used; when set, 3-D
            // shading is off.
            Skip(6);
            ushort flags = ReadUInt16();
            FormControls.GroupBox ctrl = obj._control as FormControls.GroupBox;
            if (ctrl != null)
            {
                ctrl.Display3DShading = (flags & 0x0001) == 0;
            }
        }

        internal void ReadCell(out int row, out int column, out int ixfe)
        {
            // Row, column and format index, in that order, each two bytes.
            row = ReadUInt16();
            column = ReadUInt16();
            ixfe = ReadUInt16();
        }

        internal bool ReadBes(out CalcError error)
        {
            // The low byte holds the value and the high byte says whether it is an error. 0x0107
            // yields the error for byte 0x07 and returns false. 0x0001 returns true. 0x0000
            // returns false with error 0.
            ushort val = ReadUInt16();
            if ((val & 0xFF00) != 0)
            {
                error = GetErrorFromByte((byte)val);
                return false;
            }
            error = 0;
            return (val & 0xFF) == 0x01;
        }

        private protected override void ReadRgbExtra(ArrayConstantsExpression expression)
        {
            // Columns are stored as one less in a byte and rows as one less in a word, so 1 and 0
            // mean two columns by one row. Rows times columns items follow, each led by a type
            // byte.
            int cols = ReadByte() + 1;
            int rows = ReadUInt16() + 1;
            ArrayConstants arr = new ArrayConstants(rows, cols);
            CellValue[] val = arr.GetArrayItems();
            for (int i = 0, length = rows * cols; i < length; i++)
            {
                switch (ReadByte())
                {
                    case 0x01:
                        val[i].SetValue(this.ReadXNum());
                        break;
                    case 0x02:
                        val[i].SetValue(this.ReadXLUnicodeString());
                        break;
                    // Booleans and errors are followed by six unused bytes, which are skipped. A
                    // type byte not listed reads nothing more and leaves the item as it is.
                    case 0x04:
                        val[i].SetValue(ReadByte() == 1);
                        Skip(6);
                        break;
                    case 0x10:
                        val[i].SetValue(ReadBErr());
                        Skip(6);
                        break;
                    case 0:
                        val[i].Reset();
                        break;
                }
            }
            expression.ConstantValue = arr;
        }

        internal void ReadParsedFormula(int contextRow, int contextColumn, ref ParsedFormula parsedFormula)
        {
            // Any bytes left in the record after the token array hold extra data for the
            // placeholders that ReadRgce returned, and ReadRgcb consumes them. ReadRgcb is not
            // called when the tokens end the record.
            int cce = ReadUInt16();
            DynamicArray<Expression> tempExpression = this.ReadRgce(cce, contextRow, contextColumn, ref parsedFormula);
            if (this.Offset < this.DataSize)
            {
                this.ReadRgcb(ref parsedFormula, ref tempExpression, cce);
            }
        }

        [SecuritySafeCritical]
        internal unsafe void ReadFormulaValue(ref CellValue cellValue)
        {
            // Checks that eight bytes remain before pinning them.
            if (this.Offset < 0 || this.Data.Length - this.Offset < 8)
            {
                throw new EndOfStreamException();
            }
            fixed (byte* ptr = &this.Data[this.Offset])
            {
                // When the top two bytes are 0xFFFF, the first byte selects empty, boolean, error
                // or empty string, with the payload in the third byte. Otherwise the eight bytes
                // are a double. Selector values not listed leave cellValue unchanged.
                if (*(ushort*)&ptr[6] == 0xFFFF)
                {
                    switch (*ptr)
                    {
                        case 0:
                            cellValue._valueType = ValueType.Empty;
                            cellValue._text = null;
                            break;
                        case 1:
                            cellValue.SetValue(ptr[2] == 1);
                            break;
                        case 2:
                            cellValue.SetValue(GetErrorFromByte(ptr[2]));
                            break;
                        case 3:
                            // Type 3 stores an empty string here; this method reads no text for
                            // it.
                            cellValue.SetValue("");
                            break;
                    }
                }
                else
                {
                    cellValue.SetValue(*(double*)ptr);
                }
            }
            // Offset always moves by eight, whichever branch ran.
            this.Offset += 8;
        }

        internal DynamicArray<Expression> ReadRgce(int cce, int contextRow, int contextColumn, ref ParsedFormula parsedFormula)
        {
            // The returned list collects placeholders in token order, for PtgExp and PtgTbl, array
            // constants and memory areas. Extra data read later completes them.
            var arrayConstants = new DynamicArray<Expression>(0);
            int position = this.Offset + cce;
            // expressions is an operand stack with index as its height. It starts at 128 slots and
            // doubles when full.
            int exprDataLength = 128;
            Expression[] expressions = new Expression[exprDataLength];
            int index = 0;
            Expression tempExpression = null;
            // tempString carries a name from a PtgName flagged as a future function to the PtgFunc
            // or PtgFuncVar with index 0xFF that follows it.
            string tempString = null;
            ushort ixti;
            do
            {
                PtgType type = this.ReadPtgType();
                // Operand tokens set tempExpression and break, so the value is pushed at the
                // bottom of the loop. Operator tokens rewrite the top of the stack and continue.
                // In a do-while, continue jumps straight to the position test, so nothing is
                // pushed.
                switch (type)
                {
                    case PtgType.PtgExp:
                    case PtgType.PtgTbl:
                    {
                        RgbExtraExpression extraExpression = new RgbExtraExpression(type == PtgType.PtgExp
                            ? RgbExtraExpression.RgbExtraType.PtgBiff8
                            : RgbExtraExpression.RgbExtraType.PtgBiff8DataTable);
                        extraExpression._row = this.ReadUInt16();
                        extraExpression._column = this.ReadUInt16();
                        tempExpression = extraExpression;
                        arrayConstants.Add(extraExpression);
                        break;
                    }
                    // ===== Fundamental Binary Operators =====
                    case PtgType.PtgAdd:
                    {
                        // Binary operators pop two operands, with the right one on top, and push
                        // one result. The tokens 1, 2, PtgSub leave Subtract(1, 2) and reduce
                        // index by one.
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = AddOperatorExpression.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgSub:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = SubtractOperatorExpression.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgMul:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = MultiplyOperatorExpression.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgDiv:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = DivideOperatorExpression.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgPower:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = ExponentOperatorExpression.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgConcat:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = ConcatOperatorExpression.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgLt:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = LogicalOperatorExpression<BuiltInDatas.LessThanOperator>.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgLe:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = LogicalOperatorExpression<BuiltInDatas.LessThanOrEqualsOperator>.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgEq:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = LogicalOperatorExpression<BuiltInDatas.EqualsOperator>.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgGe:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = LogicalOperatorExpression<BuiltInDatas.GreaterThanOrEqualsOperator>.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgGt:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = LogicalOperatorExpression<BuiltInDatas.GreaterThanOperator>.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgNe:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = LogicalOperatorExpression<BuiltInDatas.DoesNotEqualsOperator>.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgIsect:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = IntersectOperatorExpression.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgUnion:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = UnionOperatorExpression.Create(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    case PtgType.PtgRange:
                    {
                        var secondExpr = expressions[index - 1];
                        var firstExpr = expressions[index - 2];
                        expressions[index - 2] = new RangeOperatorExpression(firstExpr, secondExpr);
                        index--;
                        continue;
                    }
                    // ===== Unary Operators =====
                    case PtgType.PtgUPlus:
                    {
                        // Unary operators replace the top entry in place and leave index
                        // unchanged.
                        expressions[index - 1] = PlusOperatorExpression.Create(expressions[index - 1]);
                        continue;
                    }
                    case PtgType.PtgUMinus:
                    {
                        expressions[index - 1] = NegateOperatorExpression.Create(expressions[index - 1]);
                        continue;
                    }
                    case PtgType.PtgPercent:
                    {
                        expressions[index - 1] = PercentageOperatorExpression.Create(expressions[index - 1]);
                        continue;
                    }
                    case PtgType.PtgParen:
                    {
                        expressions[index - 1] = new ParenthesesExpression(expressions[index - 1]);
                        continue;
                    }
                    case PtgType.PtgMissArg:
                    {
                        /*
                         * "Inside parentheses, there can be empty operands.  Whenever BIFF8 stores
                         * a token that can have an empty operand (function, parentheses, etc.) it
                         * inserts a PtgMissArg token into the token array that marks this empty
                         * operand and increases the argument count of the function (the argument
                         * count is stored in the function token).
                         * Example: The formula =IF(A1>12;A5;) will be stored as follows:
                         * PtgRef A1, PtgInt 12, PtgGt, PtgRef A5, PtgMissArg, PtgFunc IF.
                         * So the function token gets the operands PtgGt, PtgRef A5, and PtgMissArg.
                         * The array will be stored as PtgMissArg in a BIFF token array."
                         */
                        tempExpression = EmptyExpression.Instance;
                        // The empty operand is pushed like any other value, so the function
                        // token's argument count still matches the stack.
                        break;
                    }
                    case PtgType.PtgStr:
                    {
                        // Reads a short string whose length byte and width flag come before the
                        // characters.
                        tempExpression = new StringExpression(ReadShortXLUnicodeString());
                        break;
                    }
                    case PtgType.Ptg_0x18:
                    {
                        // Extended tokens carry a second type byte. The listed kinds are skipped
                        // by five bytes; only structured table references build an expression.
                        var type2 = this.ReadPtgType2();
                        switch (type2)
                        {
                            case PtgType2.PtgElfLel:
                            case PtgType2.PtgElfRw:
                            case PtgType2.PtgElfCol:
                            case PtgType2.PtgElfRwV:
                            case PtgType2.PtgElfColV:
                            case PtgType2.PtgElfRadical:
                            case PtgType2.PtgElfColS:
                            case PtgType2.PtgElfColSV:
                            case PtgType2.PtgElfRadicalLel:
                            case PtgType2.PtgSxName:
                            {
                                Skip(5);
                                break;
                            }
                            case PtgType2.PtgList:
                            {
                                ushort ixti1 = ReadUInt16();
                                ushort flags = ReadUInt16();
                                uint idList = ReadUInt32();
                                ushort col = ReadUInt16();
                                ushort col1 = ReadUInt16();
                                // Bits 2 to 6 of flags give the item specifier, with 1 mapped to
                                // All. The two low bits choose the whole table (0), one column (1)
                                // or a column span (2). For flags 0x0005 that is All with one
                                // column, which is looked up by position in the table's column
                                // list and stored by its id.
                                int itce = ((flags >> 2) & 0x1f);
                                bool fThis = (flags & 0x1000) != 0;
                                bool fThisRow = (flags & 0x2000) != 0;
                                if (fThis || fThisRow)
                                    break;
                                var table = parsedFormula.Workbook.GetTable(idList);
                                if (table == null)
                                {
                                    break;
                                }
                                StructuredItemSpecifiers itm = itce == 1 ? StructuredItemSpecifiers.All : (StructuredItemSpecifiers)itce;
                                switch (flags & 0x03)
                                {
                                    case 0:
                                        tempExpression = new StructuredReferenceExpression(table, itm, -1);
                                        break;
                                    case 1:
                                        tempExpression = new StructuredReferenceExpression(table, itm, (int)table._tableColumns[col]._id);
                                        break;
                                    case 2:
                                        tempExpression = new StructuredReferenceExpression(table, itm, (int)table._tableColumns[col]._id, (int)table._tableColumns[col1]._id);
                                        break;
                                }
                                break;
                            }
                        }
                        break;
                    }
                    case PtgType.PtgErr:
                    {
                        tempExpression = ErrorExpression.Get(ReadBErr());
                        break;
                    }
                    case PtgType.PtgBool:
                    {
                        // Only the byte value 1 is true.
                        tempExpression = ReadByte() == 0x01 ? BooleanExpression.True : BooleanExpression.False;
                        break;
                    }
                    case PtgType.PtgInt:
                    {
                        tempExpression = IntegerExpression.Create(ReadUInt16());
                        break;
                    }
                    case PtgType.PtgNum:
                    {
                        tempExpression = new DoubleExpression(ReadXNum());
                        break;
                    }
                    case PtgType.PtgArray:
                    case PtgType.PtgArray_Value:
                    case PtgType.PtgArray_Array:
                    {
                        // The seven bytes of the array token are skipped, and an
                        // ArrayConstantsExpression with no values is pushed. ReadRgbExtra is the
                        // member here that later sets its ConstantValue.
                        this.Skip(7);
                        tempExpression = new ArrayConstantsExpression((ArrayConstants)null);
                        arrayConstants.Add(tempExpression);
                        break;
                    }
                    case PtgType.PtgFuncVar:
                    case PtgType.PtgFuncVar_Value:
                    case PtgType.PtgFuncVar_Array:
                    {
                        Function function;
                        // When the index is 0xFF, the argument count includes the name operand,
                        // which was never pushed, so the count is reduced by one. A set high bit
                        // in the index selects the unknown function. For SUM(A1,B1) the count is
                        // 2: A1 and B1 are copied in order from the top two slots, and the call
                        // replaces them.
                        int argLength = ReadByte();
                        short funcIndex = ReadInt16();
                        if ((funcIndex & 0x8000) != 0)
                        {
                            function = Function.UnknownFunction.Default;
                        }
                        else
                        {
                            funcIndex &= 0x7FFF;
                            if (funcIndex != 0xFF)
                            {
                                function = BuiltInDatas.GetFunction((BuiltinFunction)funcIndex);
                            }
                            else
                            {
                                argLength--;
                                function = parsedFormula.FormulaEngine.ResolveFunction(tempString);
                            }
                        }
                        Expression[] funcArgs = null;
                        if (argLength != 0)
                        {
                            funcArgs = new Expression[argLength];
                            Array.Copy(expressions, index - argLength, funcArgs, 0, argLength);
                        }
                        index -= argLength;
                        expressions[index++] = parsedFormula.FormulaEngine.CreateFunction(function, funcArgs);
                        continue;
                    }
                    case PtgType.PtgFunc:
                    case PtgType.PtgFunc_Value:
                    case PtgType.PtgFunc_Array:
                    {
                        short funcIndex = ReadInt16();
                        // Fixed-arity functions take their argument count from the function's
                        // MinArgs, not from the token. Index 0xFF resolves tempString by name.
                        var function = funcIndex != 0xFF ? BuiltInDatas.GetFunction((BuiltinFunction)funcIndex) : parsedFormula.FormulaEngine.ResolveFunction(tempString);
                        int minArgs = function.MinArgs;
                        Expression[] funcArgs = null;
                        if (minArgs != 0)
                        {
                            funcArgs = new Expression[minArgs];
                            Array.Copy(expressions, index - minArgs, funcArgs, 0, minArgs);
                        }
                        index -= minArgs;
                        expressions[index++] = parsedFormula.FormulaEngine.CreateFunction(function, funcArgs);
                        continue;
                    }
                    case PtgType.PtgName:
                    case PtgType.PtgName_Value:
                    case PtgType.PtgName_Array:
                    case PtgType.PtgNameX:
                    case PtgType.PtgNameX_Value:
                    case PtgType.PtgNameX_Array:
                    {
                        Expression sourceExpr = null;
                        // External name tokens start with an ixti value. When it resolves to
                        // nothing, the whole formula becomes #N/A and parsing stops at once with
                        // an empty placeholder list.
                        if (type == PtgType.PtgNameX || type == PtgType.PtgNameX_Value || type == PtgType.PtgNameX_Array)
                        {
                            ixti = ReadUInt16();
                            sourceExpr = this.GetReferenceSourceExpression(ixti, ref parsedFormula, true);
                            if (sourceExpr == null)
                            {
                                parsedFormula.Expression = ErrorExpression.Get(CalcError.NotAvailable);
                                return new DynamicArray<Expression>(0);
                            }
                        }
                        IReferenceSource referenceSource = sourceExpr != null && sourceExpr._exprType == ExpressionTypes.ReferenceSource
                            ? ((ConstantExpression<IReferenceSource>)sourceExpr).ConstantValue
                            : null;
                        // The stored name index is 1-based, so 1 selects entry 0.
                        int nameIndex = ReadInt32() - 1;
                        ExternalWorkbook externalWorkbook = referenceSource as ExternalWorkbook;
                        // Names from an external workbook come from that workbook's name set, and
                        // local names from DefinedNames; with neither, the token becomes #NAME?. A
                        // name scoped to another worksheet, or one reached through an explicit
                        // source, is wrapped in a scoped expression.
                        if (externalWorkbook != null)
                        {
                            ExternalDefinedName externalName = parsedFormula.ExternalDefinedNameSet[externalWorkbook._workbookIndex][nameIndex];
                            tempExpression = new GrapeCity.Spreadsheet.CalcEngine.DefinedNameExpression<DefinedName>(externalName);
                            if (externalName._worksheet != null)
                            {
                                if (externalName._worksheet != parsedFormula.Worksheet)
                                {
                                    tempExpression = new DefinedNameScopedExpression(new ExternalReferenceSourceExpression((ExternalWorksheet)(object)externalName._worksheet), tempExpression);
                                }
                            }
                            else if (sourceExpr != null)
                            {
                                tempExpression = new DefinedNameScopedExpression(sourceExpr, tempExpression);
                            }
                        }
                        else if (parsedFormula.DefinedNames != null)
                        {
                            DefinedName definedName = parsedFormula.DefinedNames[nameIndex];
                            // A future-function name is not an operand. It is kept in tempString,
                            // and nothing is pushed.
                            if ((definedName._flags & DefinedName.DefinedNameFlags.FutureFunction) != 0)
                            {
                                tempString = definedName.Name;
                                continue;
                            }
                            // The expression cached on the name is reused when it exists.
                            tempExpression = definedName._dnExpression ?? new GrapeCity.Spreadsheet.CalcEngine.DefinedNameExpression<DefinedName>(definedName);
                            if (definedName._worksheet != null)
                            {
                                if (definedName._worksheet != parsedFormula.Worksheet)
                                {
                                    tempExpression = new DefinedNameScopedExpression(new ReferenceSourceExpression(definedName._worksheet), tempExpression);
                                }
                            }
                            else if (sourceExpr != null)
                            {
                                tempExpression = new DefinedNameScopedExpression(sourceExpr, tempExpression);
                            }
                        }
                        else
                        {
                            tempExpression = ErrorExpression.Get(CalcError.Name);
                        }
                        break;
                    }
                    case PtgType.PtgRef:
                    case PtgType.PtgRef_Value:
                    case PtgType.PtgRef_Array:
                    {
                        // The cell location is read and adapted to the formula's context cell.
                        CellReference temp = this.ReadRgceLoc(contextRow, contextColumn);
                        tempExpression = new CellReferenceExpression(temp);
                        break;
                    }
                    case PtgType.PtgArea:
                    case PtgType.PtgArea_Value:
                    case PtgType.PtgArea_Array:
                    {
                        RangeReference range = this.ReadRgceArea(contextRow, contextColumn);
                        // Ranges are adapted to the context cell and then corrected by
                        // OpenXmlHelper before the expression is built.
                        OpenXmlHelper.CorrectRelativeReference(ref range, contextRow, contextColumn);
                        tempExpression = RangeReferenceExpression.Create(ref range);
                        break;
                    }
                    case PtgType.PtgMemArea:
                    case PtgType.PtgMemArea_Value:
                    case PtgType.PtgMemArea_Array:
                    {
                        // Memory tokens are skipped by their fixed size and push nothing; the
                        // tokens that follow them supply the operand. Only memory areas add a
                        // placeholder, for their extra data.
                        this.Skip(6);
                        arrayConstants.Add(new RgbExtraExpression(RgbExtraExpression.RgbExtraType.PtgExtraMem));
                        continue;
                    }
                    case PtgType.PtgMemErr:
                    case PtgType.PtgMemErr_Value:
                    case PtgType.PtgMemErr_Array:
                    {
                        this.Skip(6);
                        continue;
                    }
                    case PtgType.PtgMemNoMem:
                    case PtgType.PtgMemNoMem_Value:
                    case PtgType.PtgMemNoMem_Array:
                    {
                        this.Skip(6);
                        continue;
                    }
                    case PtgType.PtgMemFunc:
                    case PtgType.PtgMemFunc_Value:
                    case PtgType.PtgMemFunc_Array:
                    {
                        this.Skip(2);
                        continue;
                    }
                    case PtgType.PtgRefErr:
                    case PtgType.PtgRefErr_Value:
                    case PtgType.PtgRefErr_Array:
                    {
                        // Error references still carry their location bytes, which are skipped
                        // after #REF! is chosen.
                        tempExpression = ErrorExpression.Ref;
                        this.Skip(4);
                        break;
                    }
                    case PtgType.PtgAreaErr:
                    case PtgType.PtgAreaErr_Value:
                    case PtgType.PtgAreaErr_Array:
                    {
                        tempExpression = ErrorExpression.Ref;
                        this.Skip(8);
                        break;
                    }
                    case PtgType.PtgRefN:
                    case PtgType.PtgRefN_Value:
                    case PtgType.PtgRefN_Array:
                    {
                        // The N forms use ReadRgceLocRel and ReadRgceAreaRel, which treat the
                        // stored values as offsets.
                        CellReference temp = this.ReadRgceLocRel(contextRow, contextColumn);
                        tempExpression = new CellReferenceExpression(temp);
                        break;
                    }
                    case PtgType.PtgAreaN:
                    case PtgType.PtgAreaN_Value:
                    case PtgType.PtgAreaN_Array:
                    {
                        RangeReference range = this.ReadRgceAreaRel();
                        OpenXmlHelper.CorrectRelativeReference(ref range, contextRow, contextColumn);
                        tempExpression = RangeReferenceExpression.Create(ref range);
                        break;
                    }
                    case PtgType.PtgRef3d:
                    case PtgType.PtgRef3d_Value:
                    case PtgType.PtgRef3D_Array:
                    {
                        ixti = ReadUInt16();
                        CellReference cellRef;
                        // For the Name, CF and DV parse types the location is read in relative
                        // form. Other types read an absolute cell adapted to the context.
                        switch (parsedFormula.Type)
                        {
                            case ParsedFormula.ParsedType.Name:
                            case ParsedFormula.ParsedType.CF:
                            case ParsedFormula.ParsedType.DV:
                                {
                                    cellRef = this.ReadRgceLocRel(contextRow, contextColumn);
                                    break;
                                }
                            default:
                            {
                                cellRef = this.ReadRgceLoc(contextRow, contextColumn);
                                break;
                            }
                        }
                        // An index of 0xFFFF gives #REF!. The location has already been read, so
                        // the position stays correct.
                        if (ixti == 0xFFFF)
                        {
                            tempExpression = ErrorExpression.Ref;
                            break;
                        }
                        var source = this.GetReferenceSourceExpression(ixti, ref parsedFormula, false);
                        if (source == null)
                        {
                            parsedFormula.Expression = ErrorExpression.Get(CalcError.NotAvailable);
                            return new DynamicArray<Expression>(0);
                        }
                        // The resolved sheet source and the cell are joined by
                        // SourceOperatorExpression.
                        tempExpression = SourceOperatorExpression.Create(parsedFormula.FormulaEngine,ref source, new CellReferenceExpression(cellRef));
                        break;
                    }
                    case PtgType.PtgArea3D:
                    case PtgType.PtgArea3d_Value:
                    case PtgType.PtgArea3D_Array:
                    {
                        ixti = this.ReadUInt16();
                        // Here the index is checked before the range is read, so the eight range
                        // bytes must be skipped explicitly.
                        if (ixti == 0xFFFF)
                        {
                            tempExpression = ErrorExpression.Ref;
                            this.Skip(8);
                            break;
                        }
                        // Without supporting links the formula becomes #N/A and parsing stops. The
                        // placeholders gathered so far are cleared.
                        if (parsedFormula.SupportLinks == null)
                        {
                            parsedFormula.Expression = ErrorExpression.Get(CalcError.NotAvailable);
                            arrayConstants.ClearIfNeeded(16);
                            return arrayConstants;
                        }
                        RangeReference range;
                        if (parsedFormula.Type == ParsedFormula.ParsedType.Name)
                            range = this.ReadRgceAreaRel();
                        else
                            range = this.ReadRgceArea(contextRow, contextColumn);
                        var source = this.GetReferenceSourceExpression(ixti, ref parsedFormula, false);
                        if (source == null)
                        {
                            parsedFormula.Expression = ErrorExpression.Get(CalcError.NotAvailable);
                            return new DynamicArray<Expression>(0);
                        }
                        tempExpression = SourceOperatorExpression.Create(parsedFormula.FormulaEngine,ref source, RangeReferenceExpression.Create(ref range));
                        break;
                    }
                    case PtgType.PtgRefErr3D:
                    case PtgType.PtgRefErr3d_Value:
                    case PtgType.PtgRefErr3D_Array:
                    {
                        // Error 3-D tokens skip their location bytes first, then resolve the sheet
                        // so that #REF! is tied to a source.
                        ixti = ReadUInt16();
                        Skip(4);
                        if (ixti == 0xFFFF)
                        {
                            tempExpression = ErrorExpression.Ref;
                            break;
                        }
                        var source = this.GetReferenceSourceExpression(ixti, ref parsedFormula, false);
                        if (source == null)
                        {
                            parsedFormula.Expression = ErrorExpression.Get(CalcError.NotAvailable);
                            return new DynamicArray<Expression>(0);
                        }
                        tempExpression = SourceOperatorExpression.Create(parsedFormula.FormulaEngine,ref source, ErrorExpression.Ref);
                        break;
                    }
                    case PtgType.PtgAreaErr3D:
                    case PtgType.PtgAreaErr3d_Value:
                    case PtgType.PtgAreaErr3D_Array:
                    {
                        ixti = ReadUInt16();
                        Skip(8);
                        if (ixti == 0xFFFF)
                        {
                            tempExpression = ErrorExpression.Ref;
                            break;
                        }
                        var source = this.GetReferenceSourceExpression(ixti, ref parsedFormula, false);
                        if (source == null)
                        {
                            parsedFormula.Expression = ErrorExpression.Get(CalcError.NotAvailable);
                            return new DynamicArray<Expression>(0);
                        }
                        Expression errorExpression = ErrorExpression.Ref;
                        tempExpression = SourceOperatorExpression.Create(parsedFormula.FormulaEngine,ref source, new RangeOperatorExpression(errorExpression, errorExpression));
                        break;
                    }
                    case PtgType.PtgAttr:
                    {
                        // Attribute tokens carry a flag byte, and the listed values only skip two
                        // bytes. Value 0x04 reads a count and skips count plus one two-byte
                        // entries, so a count of 3 skips 8 bytes. Value 0x10 wraps the top of the
                        // stack in SUM.
                        byte grbit = this.ReadByte();
                        switch (grbit)
                        {
                            case 0x01:
                            case 0x02:
                            case 0x08:
                            case 0x20:
                            case 0x21:
                            case 0x40:
                            case 0x41:
                            case 0x80:
                            {
                                this.Skip(2);
                                continue;
                            }
                            case 0x04:
                            {
                                ushort cases = this.ReadUInt16();
                                this.Skip((cases + 0x01) << 1);
                                continue;
                            }
                            case 0x10:
                            {
                                this.Skip(2);
                                expressions[index - 1] = parsedFormula.FormulaEngine.CreateFunction(BuiltInDatas.GetFunction(BuiltinFunction.Sum), new Expression[] { expressions[index - 1] });
                                continue;
                            }
                        }
                        break;
                    }
                    default:
                    {
                        // Any token type not listed aborts parsing with NotSupportedException.
                        throw new NotSupportedException();
                    }
                }
                // The stack doubles when full, so 128 slots become 256 when the 129th operand is
                // pushed.
                if (index == exprDataLength)
                {
                    Array.Resize(ref expressions, exprDataLength <<= 1);
                }
                expressions[index++] = tempExpression;
            }
            while (this.Offset < position);
            // A well-formed token array reduces to exactly one stack entry. Any other count leaves
            // Expression null, though the placeholder list is still returned.
            if (index != 1)
            {
                parsedFormula.Expression = null;
                return arrayConstants;
            }
            parsedFormula.Expression = expressions[0];
            return arrayConstants;
        }
        /// <summary>
        /// 将指定的 BIFF 参考资讯读取到 <see cref="Reference"/> 结构。
        /// </summary>
        /// <returns>
        /// 一个包含 BIFF 参考资讯的 <see cref="Reference"/> 结构。
        /// </returns>
        internal Reference ReadRef()
        {
            // Rows take two bytes and columns one byte each, in the file order first row, last
            // row, first column, last column. The constructor takes first row, first column, last
            // row, last column.
            int first = this.ReadUInt16();
            int last = this.ReadUInt16();
            int firstCol = this.ReadByte();
            int lastCol = this.ReadByte();
            return new Reference(first, firstCol, last, lastCol);
        }

        /// <summary>
        /// 将指定的 BIFF 参考资讯读取到 <see cref="Reference"/> 结构。
        /// </summary>
        /// <returns>
        /// 一个包含 BIFF 参考资讯的 <see cref="Reference"/> 结构。
        /// </returns>
        internal Reference ReadRef8()
        {
            // Same layout as ReadRef, but the columns take two bytes each.
            int first = this.ReadUInt16();
            int last = this.ReadUInt16();
            int firstCol = this.ReadUInt16();
            int lastCol = this.ReadUInt16();
            return new Reference(first, firstCol, last, lastCol);
        }

        internal string ReadHyperlinkString()
        {
            // The count includes the terminating null: a count of 5 decodes 8 bytes, four
            // characters, and advances Offset by 10.
            int cch = ReadInt32();
            var str = System.Text.Encoding.Unicode.GetString(this.Data, this.Offset, (cch - 1) << 1);
            this.Offset += cch << 1;
            return str;
        }

        internal Reference[] ReadSqRef()
        {
            // A count word, then that many eight-byte ranges.
            ushort length = this.ReadUInt16();
            var references = new Reference[length];
            for (int i = 0; i < length; i++)
            {
                references[i] = ReadRef8();
            }
            return references;
        }

        /// <summary>
        /// 从指定的流中读取以 null 为结尾的字符串。
        /// </summary>
        /// <returns>
        /// 从流中读取的字符串。
        /// </returns>
        internal unsafe string ReadNullTerminatedUnicodeString(int minLength = 0)
        {
            fixed (byte* ptr = Data)
            {
                // Scans UTF-16 characters from Offset up to a null or the end of Data. minLength
                // sets how many characters are taken before the null test starts, capped at what
                // remains. Offset is not advanced, so callers move it themselves.
                int position = this.Offset;
                if (position < 0 || position > Data.Length)
                {
                    throw new EndOfStreamException();
                }
                int maxLength = (Data.Length - position) >> 1;
                if (minLength > maxLength)
                {
                    minLength = maxLength;
                }
                char* ptr1 = (char*)&ptr[position];
                while (minLength < maxLength && ptr1[minLength] != '\0')
                {
                    minLength++;
                }
                return new string(ptr1, 0, minLength);
            }
        }

        internal unsafe string ReadNullTerminatedString(int minLength = 0)
        {
            // Same scan over single bytes, decoded as ASCII. Pinning Data at Offset requires
            // Offset to lie inside the array, and Offset is not advanced.
            fixed (byte* ptr = &this.Data[Offset])
            {
                int position = this.Offset;
                int maxLength = this.Data.Length - position;
                if (minLength > maxLength)
                {
                    minLength = maxLength;
                }
                while (minLength < maxLength && ptr[minLength] != '\0')
                {
                    minLength++;
                }
                string str = System.Text.Encoding.ASCII.GetString(ptr, minLength);
                return str;
            }
        }

        /// <summary>
        /// 读取基于 <see cref="PtgSgl.PtgRef"/> 方式编码的参考引用资讯。
        /// </summary>
        /// <param name="contextRow">当前参考值的上下文行索引。</param>
        /// <param name="contextColumn">当前参考值的上下文列索引。</param>
        /// <returns>
        /// 一个基于 OpenXML 风格的参考资讯。
        /// </returns>
        private CellReference ReadRgceLoc(int contextRow, int contextColumn)
        {
            int row = this.ReadUInt16();
            // The second word holds the column in its low 14 bits and the relation in its top two,
            // so 0xC005 gives column 5 with relation value 3. DeapplyContextCell then adapts the
            // relative parts to the context cell.
            ushort ws = this.ReadUInt16();
            CellReference cellReference = new CellReference(row, ws & 0x3FFF, (CellRelation)(byte)(ws >> 14));
            cellReference.DeapplyContextCell(contextRow, contextColumn);
            return cellReference;
        }

        /// <summary>
        /// 读取基于 <see cref="PtgSgl.PtgRefN"/> 方式编码的参考引用资讯。
        /// </summary>
        /// <param name="contextRow">当前参考值的上下文行索引。</param>
        /// <param name="contextColumn">当前参考值的上下文列索引。</param>
        /// <remarks>
        /// 这是一个推断方法，只有的规范中没有明确指定相关的编码方式，应用程序必须基于其上下文。
        /// </remarks>
        /// <returns>
        /// 一个基于 OpenXML 风格的参考资讯。
        /// </returns>
        private CellReference ReadRgceLocRel(int contextRow, int contextColumn)
        {
            int row = this.ReadUInt16();
            ushort ws = this.ReadUInt16();
            int col = ws & 0x3FFF;
            CellRelation relation = (CellRelation)(byte)(ws >> 14);
            // Relative parts are offsets from the context. When a stored value plus the context
            // passes the last row or column, it becomes a negative offset by subtracting the row
            // or column count.
            if (relation == CellRelation.RelativeRowAndColumn || relation == CellRelation.RelativeRowAndAbsoluteColumn)
            {
                int newRow = row + contextRow;
                if (newRow >= BuiltInDatas.WorksheetRowCount)
                {
                    row -= BuiltInDatas.WorksheetRowCount;
                }
                else if (newRow < 0)
                {
                    row += BuiltInDatas.WorksheetRowCount;
                }
            }
            if (relation == CellRelation.RelativeRowAndColumn || relation == CellRelation.RelativeColumnAndAbsoluteRow)
            {
                int newCol = col + contextColumn;
                if (newCol >= BuiltInDatas.WorksheetColumnCount)
                {
                    col -= BuiltInDatas.WorksheetColumnCount;
                }
                else if (newCol < 0)
                {
                    col += BuiltInDatas.WorksheetColumnCount;
                }
            }
            return new CellReference(row, col, relation);
        }

        /// <summary>
        /// 读取基于 <see cref="PtgSgl.PtgAreaN"/> 方式编码的参考引用资讯。
        /// </summary>
        /// <remarks>
        /// 这是一个推断方法，只有的规范中没有明确指定相关的编码方式，应用程序必须基于其上下文。
        /// </remarks>
        /// <returns>
        /// 一个基于 OpenXML 风格的参考资讯。
        /// </returns>
        private RangeReference ReadRgceAreaRel()
        {
            // Unlike ReadRgceArea, rows are read as signed values here and no context is applied;
            // the caller adjusts for the context cell.
            int firstRow = this.ReadInt16();
            int lastRow = this.ReadInt16();
            ushort firstCol = this.ReadUInt16();
            ushort lastCol = this.ReadUInt16();
            RangeReference range = new RangeReference(firstRow, firstCol & 0x3FFF, (CellRelation)(byte)(firstCol >> 14), lastRow, lastCol & 0x3FFF, (CellRelation)(byte)(lastCol >> 14));
            CorrectReference(ref range);
            return range;
        }

        /// <summary>
        /// 读取基于 <see cref="PtgSgl.PtgArea"/> 方式编码的参考引用资讯。
        /// </summary>
        /// <param name="contextRow">当前参考值的上下文行索引。</param>
        /// <param name="contextColumn">当前参考值的上下文列索引。</param>
        /// <returns>
        /// 一个基于 OpenXML 风格的参考资讯。
        /// </returns>
        private RangeReference ReadRgceArea(int contextRow, int contextColumn)
        {
            // Rows are read unsigned, and the context is removed by DeapplyContextCell before
            // CorrectReference runs.
            int firstRow = this.ReadUInt16();
            int lastRow = this.ReadUInt16();
            ushort firstCol = this.ReadUInt16();
            ushort lastCol = this.ReadUInt16();
            RangeReference range = new RangeReference(firstRow, firstCol & 0x3FFF, (CellRelation)(byte)(firstCol >> 14), lastRow, lastCol & 0x3FFF, (CellRelation)(byte)(lastCol >> 14));
            range.DeapplyContextCell(contextRow, contextColumn);
            CorrectReference(ref range);
            return range;
        }

        /// <summary>
        /// 读取一个在 BIFF 记录中存储的扩展颜色信息。
        /// </summary>
        /// <returns>
        /// 一个基于 <see cref="Color"/> 表达的颜色信息。
        /// </returns>
        /// <seealso cref="Color"/>
        internal Color ReadFullColorExt()
        {
            // Type, tint and value, then eight unused bytes. The tint is kept as the raw 16-bit
            // number in _tint.
            short xclrType = this.ReadInt16();
            short tint = this.ReadInt16();
            uint xclrValue = this.ReadUInt32();
            this.Skip(8);
            Color result = GetColor(xclrType, xclrValue);
            result._tint = tint;
            return result;
        }

        private Color GetColor(int xclrType, uint xclrValue)
        {
            // Auto, indexed, ARGB and theme types are mapped; any other type yields the empty
            // colour.
            switch ((ColorType)xclrType)
            {
                case ColorType.Auto:
                    return Color.AutoInternal;

                case ColorType.Index:
                    return Color.FromIndexedColorInternal((int)xclrValue);

                case ColorType.ARGB:
                    return FromLongRGBA(xclrValue);

                case ColorType.Theme:
                    return Color.FromThemeColor((ThemeColors)xclrValue);
            }
            return Color.EmptyInternal;
        }

        internal Color ReadXFPropColor()
        {
            Color color;
            short bIcv = this.ReadInt16();
            short tint = this.ReadInt16();
            uint dwColorOrTheme = this.ReadUInt32();
            // Bits 1 to 7 of the low byte select the form: 0 is auto, 1 indexed, 2 the dword as
            // RGBA, and 3 theme. Indexed and theme take their number from the high byte, so 0x0C07
            // is theme colour 12. Tint is attached except for auto and unknown forms. All eight
            // bytes are read in every case.
            switch ((bIcv & 0xFF) >> 1)
            {
                case 0:
                    return Color.AutoInternal;

                case 1:
                    color = Color.FromIndexedColorInternal((bIcv >> 8) & 0xFF);
                    break;

                case 2:
                    color = FromLongRGBA(dwColorOrTheme);
                    break;

                case 3:
                    color = Color.FromThemeColor((ThemeColors)((bIcv >> 8) & 0xFF));
                    break;

                default:
                    return Color.EmptyInternal;
            }
            color._tint = tint;
            return color;
        }

        internal BorderLine ReadXFPropBorder()
        {
            Color color = ReadXFPropColor();
            // The style occupies two bytes, of which only the low byte is used.
            BorderLineStyle lineStyle = (BorderLineStyle)(byte)ReadInt16();
            return new BorderLine(lineStyle, color);
        }

        internal GradientFillEffect ReadXFPropGradient()
        {
            GradientFillEffect result;
            // Type 0 is linear, with one angle and 32 unused bytes. Other types skip eight bytes
            // and read four edges in the order left, right, top, bottom, which Create receives as
            // top, left, bottom, right. The stops start empty for the caller to add.
            int grxType = this.ReadInt32();
            if (grxType == 0x00000000)
            {
                double grxLinear = this.ReadXNum();
                this.Skip(32);
                result = GradientFillEffect.Create(grxLinear, null);
            }
            else
            {
                this.Skip(8);
                double grxLeft = this.ReadXNum();
                double grxRight = this.ReadXNum();
                double grxTop = this.ReadXNum();
                double grxBottom = this.ReadXNum();
                result = GradientFillEffect.Create(grxTop, grxLeft, grxBottom, grxRight, null);
            }
            result._stops = new DynamicArray<GradientStop>(0);
            return result;
        }

        internal GradientStop ReadXFPropGradientStop()
        {
            // Two bytes are skipped, then the position and the colour are read.
            this.Skip(2);
            double grpFloatPos = this.ReadXNum();
            Color color = this.ReadXFPropColor();
            return new GradientStop(grpFloatPos, color);
        }

        internal GradientStop ReadGradientStop()
        {
            // A two-byte type and a four-byte value, then the position and the tint as doubles.
            short xclrType = this.ReadInt16();
            uint xclrValue = this.ReadUInt32();
            Color color = GetColor(xclrType,xclrValue);
            double position = this.ReadXNum();
            color.Tint = this.ReadXNum();
            return new GradientStop(position, color);
        }

        internal Color ReadCfColor()
        {
            // Here the colour type is four bytes wide.
            int xColorType = this.ReadInt32();
            uint xColorValue = this.ReadUInt32();
            Color color = GetColor(xColorType, xColorValue);
            color.Tint = this.ReadXNum();
            return color;
        }

        internal CfValue ReadCfValue(int contextRow, int contextColumn, ref ParsedFormula parsedFormula)
        {
            // A non-zero formula length means the value is a formula and no number follows. With
            // length 0, Min and Max read nothing more, and every other type reads an eight-byte
            // number.
            CfValueType valueType = (CfValueType)this.ReadByte();
            int cce = this.ReadUInt16();
            if (cce != 0x0000)
            {
                this.ReadRgce(cce, contextRow, contextColumn, ref parsedFormula);
                return CfValue.FromExpression(parsedFormula.Expression, valueType);
            }
            switch (valueType)
            {
                case CfValueType.Min:
                    return CfValue.Min;
                case CfValueType.Max:
                    return CfValue.Max;
                default:
                    return CfValue.FromPrimitiveValue(this.ReadXNum(), valueType);
            }
        }

        /// <summary>
        /// 根据长整型 RGBA 值返回一个 GDI+ 模型表达的颜色信息。
        /// </summary>
        /// <param name="rgba">长整形 RGBA 值。</param>
        /// <returns>一个 <see cref="Color" /> 对象，用于表达颜色信息。</returns>
        /// <seealso cref="Color"/>
        internal static Color FromLongRGBA(uint rgba)
        {
            // Swaps the lowest byte and the third byte while keeping the other two, so 0x11223344
            // becomes 0x11443322.
            return Color.FromArgb(((rgba & 0xFF00FF00U) | ((rgba & 0xFF) << 16) | ((rgba >> 16) & 0xFF)));
        }

        /// <summary>
        /// 根据长整型 RGBA 值返回一个长整型 ARGB 表达的颜色信息。
        /// </summary>
        /// <param name="rgba">长整形 RGBA 值。</param>
        /// <returns>一个长整形数值，用于表达颜色信息。</returns>
        internal static int FromLongRGBA(int rgba)
        {
            // Integer version of the swap above. The shifted high part is masked, so the sign
            // extension of a negative input does not leak into the result.
            return ((rgba & unchecked((int)0xFF00FF00U)) | ((rgba & 0xFF) << 16) | ((rgba >> 16) & 0xFF));
        }

        internal NumberFormat ReadNumberFormat()
        {
            int ifmt = this.ReadUInt16();
            string formatCode = this.ReadXLUnicodeString();
            return new NumberFormat(ifmt, formatCode);
        }

        internal static Color FromIcv(ushort icv)
        {
            // 0x7FFF is treated as automatic; every other value is a palette index.
            if (icv != 0x7FFF)
            {
                return Color.FromIndexedColorInternal((int)icv);
            }
            return Color.AutoInternal;
        }

        internal Font ReadDXFFntD(ImportContext context)
        {
            int cch = ReadByte();
            int offset = Offset;
            // The name sits in a fixed-size field. Whatever its length, Offset is then set 63
            // bytes past the point after the length byte.
            var name = cch == 0 ? null : ReadXLUnicodeStringNoCch(cch);

            this.Offset = offset + 63;
            FontStyle fontStyle = FontStyle.Regular;
            int miyFont = ReadInt32();
            // -1 gives size 0; other values are twips, so 200 becomes 10 points.
            double size = miyFont == -1 ? 0 : UnitConverter.TwipsToPoints(miyFont);
            uint flags = ReadUInt32();
            if ((flags & 0x0002) != 0)
            {
                fontStyle = FontStyle.Italic;
            }
            if ((flags & 0x0080) != 0)
            {
                fontStyle |= FontStyle.Strikethrough;
            }
            var bls = ReadUInt16();
            // Only a weight of exactly 700 sets bold.
            if (bls == 700)
            {
                fontStyle |= FontStyle.Bold;
            }
            var sss = GetVerticalTextAlignment(ReadUInt16());
            var uls = GetUnderlineStyle(ReadByte());
            var family = GetFontFamily(ReadByte());
            CharacterSet bCharSet = (CharacterSet)ReadByte();
            Skip(1); //reserved=0
            Color color;
            int fontColorParam = ReadInt32();
            // -1 gives the empty colour, 0x7FFF the automatic colour, and any other value a
            // palette index.
            switch (fontColorParam)
            {
                case -1:
                    color = Color.EmptyInternal;
                    break;
                case 32767: // 0x7FFF     
                    color = Color.AutoInternal;
                    break;
                default:
                    color = Color.FromIndexedColorInternal(fontColorParam);
                    break;
            }
            Skip(4); // reserved   
            // The following words cancel what was read above. A set italic or strikethrough bit
            // removes that style. Non-zero words turn the vertical alignment or the underline into
            // the byte-maximum value, or remove bold.
            flags = ReadUInt32();
            if ((flags & 0x0002) != 0)
            {
                fontStyle &= ~FontStyle.Italic;
            }
            if ((flags & 0x0080) != 0)
            {
                fontStyle &= ~FontStyle.Strikethrough;
            }
            if (ReadUInt32() != 0)
            {
                sss = (VerticalTextAlignment)byte.MaxValue;
            }
            if (ReadUInt32() != 0)
            {
                uls = (UnderlineStyle)byte.MaxValue;
            }
            if (ReadUInt32() != 0)
            {
                fontStyle &= ~FontStyle.Bold;
            }
            Skip(0x0C); // unused

            int fontIndex = ReadUInt16();
            // Font index 0 takes its family and name from the workbook's normal style, which needs
            // a non-null context.
            if (fontIndex == 0)
            {
                ref Font normal = ref context.Workbook._styles.GetNormalStyleRef()._font;
                family = normal._fontFamily;
                name = normal._fontName;
            }
            return new Font(family, name, size, fontStyle, color, uls, sss, ThemeFont.None) { CharSet = bCharSet };
        }

        internal Font ReadFont()
        {
            Font font = new Font();
            Skip(2); // 600h => record type 
            byte bFontAttrFlags = this.ReadByte();
            // Bits 0x10 and 0x20 are carried over as raw FontStyle bits with no named member.
            font.Style = (FontStyle)((((bFontAttrFlags & 0x2) != 0) ? FontStyle.Italic : FontStyle.Regular) |
                                     (((bFontAttrFlags & 0x8) != 0) ? FontStyle.Strikethrough : FontStyle.Regular) |
                                     (((bFontAttrFlags & 0x10) != 0) ? (FontStyle)0x0010 : FontStyle.Regular) |
                                     (((bFontAttrFlags & 0x20) != 0) ? (FontStyle)0x0020 : FontStyle.Regular) |
                                     (((bFontAttrFlags & 0x40) != 0) ? FontStyle.Outline : FontStyle.Regular) |
                                     (((bFontAttrFlags & 0x80) != 0) ? FontStyle.Extend : FontStyle.Regular));
            this.Skip(1); // bFontAttrFlags 的补充位
            ushort fontColorParam = this.ReadUInt16();
            font.Color = FromIcv(fontColorParam);
            ushort usBoldness = this.ReadUInt16();
            // A weight of 0 leaves the style as it is. A weight below 700 adds nothing, and 700 or
            // more adds bold.
            if (usBoldness > 0)
            {
                font.Style |= usBoldness < 700 ? FontStyle.Regular : FontStyle.Bold;
            }
            ushort sss = this.ReadUInt16();
            font.VerticalAlign = GetVerticalTextAlignment(sss);
            byte uls = this.ReadByte();
            font.Underline = GetUnderlineStyle(uls);
            byte bFamily = this.ReadByte();
            font.Family = GetFontFamily(bFamily);
            font.CharSet = (CharacterSet)this.ReadByte();
            Skip(1);
            font.Name = this.ReadShortXLUnicodeString();
            return font;
        }

        private VerticalTextAlignment GetVerticalTextAlignment(ushort sss)
        {
            // Values above 2 map to NotApplicable.
            switch (sss)
            {
                case 0: //baseline
                    return VerticalTextAlignment.Baseline;
                case 1: //super
                    return VerticalTextAlignment.Superscript;
                case 2: 
                    return VerticalTextAlignment.Subscript;
                default:
                    return VerticalTextAlignment.NotApplicable;
            }
        }

        private FontFamily GetFontFamily(byte bFamily)
        {
            switch (bFamily)
            {
                case 0x01:
                    return FontFamily.Roman;
                case 0x02:
                    return FontFamily.Swiss;
                case 0x03:
                    return FontFamily.Modern;
                case 0x04:
                    return FontFamily.Script;
                case 0x05:
                    return FontFamily.Decorative;
                default:
                    return FontFamily.NotApplicable;
            }
        }
        private UnderlineStyle GetUnderlineStyle(byte uls)
        {
            switch (uls)
            {
                case 0x00:
                    return UnderlineStyle.None; // none
                case 0x01:
                    return UnderlineStyle.Single; //single
                case 0x02:
                    return UnderlineStyle.Double; //double
                case 0x21:
                    return UnderlineStyle.SingleAccounting;
                case 0x22:
                    return UnderlineStyle.DoubleAccounting;
                default:
                    return UnderlineStyle.Unknown;
            }
        }

        /// <summary>
        /// 从指定的流中读取指定字符长度的字符串。
        /// </summary>
        /// <returns>
        /// 从流中读取的字符串。
        /// </returns>
        public string ReadShortXLUnicodeString()
        {
            string result;
            // The low byte is the character count, and bit 0x100 selects two-byte characters.
            // 0x0105 reads five UTF-16 characters, ten bytes; 0x0005 reads five single bytes.
            ushort cch = this.ReadUInt16();
            int len = cch & 0xFF;
            if ((cch & 0x100) != 0)
            {
                len <<= 1;
                result = System.Text.Encoding.Unicode.GetString(this.Data, this.Offset, len);
            }
            else
            {
                result = System.Text.Encoding.ASCII.GetString(this.Data, this.Offset, len);
            }
            this.Offset += len;
            return result;
        }

        public RichText ReadXLUnicodeRichExtendedString(ImportContext context,out string text)
        {
            // Flag 0x08 adds a run count word, and flag 0x01 selects two-byte characters. The text
            // is always returned through text, but a RichText is built only when runs exist;
            // otherwise the method returns null.
            var cch = ReadUInt16();
            byte flags = this.ReadByte();
            int c = 0;
            if ((flags & 0x08) != 0)
            {
                c = ReadUInt16();
            }
            if ((flags & 0x01) != 0)
            {
                cch <<= 1;
                text = System.Text.Encoding.Unicode.GetString(this.Data, this.Offset, cch);

            }
            else
            {
                text = System.Text.Encoding.ASCII.GetString(this.Data, this.Offset, cch);
            }
            this.Offset += cch;
            if (c != 0)
            {
                int l = text.Length;
                var rt = new RichText(text);
                int[] idMapper = context.FontIDMapper;
                Font[] fonts = context.Workbook._styles._workbookStyleStorage._fonts._valueLookup;
                // Each run is a character offset and a font index, and the font is applied from
                // that offset to the end of the text. The file index is mapped through
                // ReadFontIndex and the import context's font table, so context must not be null
                // when runs exist.
                for (int i = 0; i < c; i++)
                {
                    ushort ich = ReadUInt16();
                    int ifnt = ReadFontIndex();
                    rt.Format(ich, l - ich, ref fonts[idMapper[ifnt]]);
                }
                return rt;
            }
            return null;
        }

        internal int ReadFontIndex()
        {
            ushort ifnt = this.ReadUInt16();
            // Indexes from 4 up are reduced by one: 5 gives 4, while 3 and 4 both give 3.
            if (ifnt >= 4)
            {
                return ifnt - 1;
            }
            return ifnt;
        }

        /// <summary>
        /// 从指定流中读取一个宽度为 16 位的字符串。
        /// </summary>
        /// <returns>
        /// 从流中读取的字符串。
        /// </returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public string ReadXLWideString()
        {
            // A zero count returns the empty string. Otherwise the count is in characters and is
            // doubled to get bytes.
            int length = this.ReadUInt16();
            if (length == 0)
            {
                return string.Empty;
            }
            length <<= 1;
            string result = System.Text.Encoding.Unicode.GetString(this.Data, this.Offset, length);
            this.Offset += length;
            return result;
        }

        public SupportingLink ReadXti()
        {
            // Three words fill an extern-sheet link: the supporting book index, then the first and
            // last sheet.
            ushort iSupBook = this.ReadUInt16();
            ushort itabFirst = this.ReadUInt16();
            ushort itabLast = this.ReadUInt16();
            return new SupportingLink()
            {
                Type = SupportLinkType.ExternSheet,
                ExternalLinkIndex = iSupBook,
                FirstSheetIndex = itabFirst,
                LastSheetIndex = itabLast
            };
        }

        public string ReadXLUnicodeStringNoCch(int cch)
        {
            // The caller supplies the count, and only the flag byte comes before the characters.
            // Offset is moved past the characters before they are decoded.
            var grbit = ReadByte();
            int pos = this.Offset;
            if ((grbit & 0x01) == 0x01)
            {
                cch <<= 1;
                this.Offset = pos + cch;
                return System.Text.Encoding.Unicode.GetString(this.Data, pos, cch);
            }
            else
            {
                this.Offset = pos + cch;
                return System.Text.Encoding.ASCII.GetString(this.Data, pos, cch);
            }
        }

        /// <summary>
        /// 从流中读取指定字符串。
        /// </summary>
        /// <returns>从流中读取的字符串。</returns>
        public string ReadXLUnicodeString()
        {
            string result;
            // A count word, then a flag byte whose bit 0 selects two-byte characters. A count of 3
            // with the flag set reads six bytes.
            ushort cch = this.ReadUInt16();
            if ((this.ReadByte() & 0x0001) != 0)
            {
                cch <<= 1;
                result = System.Text.Encoding.Unicode.GetString(this.Data, this.Offset, cch);
            }
            else
            {
                result = System.Text.Encoding.ASCII.GetString(this.Data, this.Offset, cch);
            }
            this.Offset += cch;
            return result;
        }

        /// <summary>
        /// 从指定流中读取记录头中的识别码和大小。
        /// </summary>
        private protected override unsafe byte* Parse(byte* ptr)
        {
            // Each header is four bytes: the type, then the data length. Offset is reset to 0, so
            // every reader in this class addresses bytes relative to the start of the record's
            // data. The returned pointer is where the data begins.
            this.Type = (RecordType)(*(ushort*)ptr);
            ptr += 2;
            int len = *(ushort*)ptr;
            ptr += 2;
            this.DataSize = len;
            this.Offset = 0;
            return ptr;
        }
    }
}
