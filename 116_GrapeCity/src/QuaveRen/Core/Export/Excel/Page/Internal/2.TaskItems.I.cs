/*
 * Serializes a set of binary Excel (BIFF8) workbook records: sheet window settings, the
 * workbook-level security and external-link records, write access, write protection, and
 * cell/style formats (XF). Each record class derives from BiffRecord and has a Read and/or Write
 * method. Read takes a stream positioned just after the record id, with the length field still to
 * be read, and fills workbook or sheet objects held by the context. Write emits the id, a length
 * and the body, taking its data from a context that an indexed context sometimes narrows to one
 * item. WorkbookWriter drives the order in which several of these workbook records are written.
 */
using System;
using System.Globalization;
using System.IO;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation.XfTable;
using GrapeCity.SpreadBuilder;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    /// <summary>
    /// Stores one sheet window's display flags, scroll position, header color and zoom levels, and
    /// adds one SheetWindow per record read.
    /// </summary>
    internal class WindowRecord : BiffRecord
    {
        public WindowRecord() : base(RecordId.Winodow2)
        {
        }

        /// <summary>
        /// The body after the length field is 14 bytes: flags 2, top row 2, left column 2, header
        /// color 4, and two zooms of 2 each. The length read first is used to skip anything beyond
        /// those 14 bytes.
        /// </summary>
        public override void Read(SerializationManager manager, Context context)
        {
            BinaryReader reader = manager.BinaryReader;
            SheetWorkbookContext biffReadingContext = (SheetWorkbookContext)context;
            short size = reader.ReadInt16();

            // Each bit maps to one boolean, from bit 0 (0x1) through bit 11 (0x800). Write packs
            // the same bits back in the same order.
            ushort flags = reader.ReadUInt16();

            SheetWindow windowInfo = new SheetWindow();
            windowInfo.DisplayFormulas = (flags & 1) != 0;
            windowInfo.DisplayGridlines = (flags & 2) != 0;
            windowInfo.DisplayHeadings = (flags & 4) != 0;
            windowInfo.FreezePanes = (flags & 8) != 0;
            windowInfo.DisplayZeros = (flags & 0x10) != 0;
            windowInfo.HeadersColorNotDefault = (flags & 0x20) != 0;
            windowInfo.Arabic = (flags & 0x40) != 0;
            windowInfo.DisplayGuts = (flags & 0x80) != 0;
            windowInfo.FrozenNoSplit = (flags & 0x100) != 0;
            windowInfo.Selected = (flags & 0x200) != 0;
            windowInfo.Paged = (flags & 0x400) != 0;
            windowInfo.SavedInPageBreakPreview = (flags & 0x800) != 0;

            windowInfo.TopVisibleRow = reader.ReadUInt16();
            windowInfo.LeftVisibleColumn = reader.ReadUInt16();
            windowInfo.HeaderColorIndex = reader.ReadInt32();

            windowInfo.ZoomInPageBreakPreview = reader.ReadUInt16();
            windowInfo.ZoomInNormalView = reader.ReadUInt16();

            // Skips the rest of the declared body so that the stream lands on the next record,
            // e.g. a length of 18 skips 4 bytes.
            reader.ReadBytes(size - 14);

            // Windows are appended in file order, which gives each one the index that Write later
            // looks up through IndexedItemContext.
            biffReadingContext.Sheet.Windows.Add(windowInfo);
        }

        public override void Write(SerializationManager manager, Context context)
        {
            BinaryWriter writer = manager.BinaryWriter;
            writer.Write(Id);
            // The fixed length of 18 counts the 14 bytes written below plus the trailing 4-byte
            // zero.
            writer.Write((ushort)18);

            IndexedItemContext biffWritingContext = (IndexedItemContext)context;
            // The context's Index chooses which of the sheet's windows this record writes, so the
            // caller must set it before each record.
            SheetWindow windowInfo = biffWritingContext.Sheet.Windows[biffWritingContext.Index];

            ushort flags = 0;
            if (windowInfo.DisplayFormulas)
                flags |= 1;
            if (windowInfo.DisplayGridlines)
                flags |= 2;
            if (windowInfo.DisplayHeadings)
                flags |= 4;
            if (windowInfo.FreezePanes)
                flags |= 8;
            if (windowInfo.DisplayZeros)
                flags |= 0x10;
            if (windowInfo.HeadersColorNotDefault)
                flags |= 0x20;
            if (windowInfo.Arabic)
                flags |= 0x40;
            if (windowInfo.DisplayGuts)
                flags |= 0x80;
            if (windowInfo.FrozenNoSplit)
                flags |= 0x100;
            if (windowInfo.Selected)
                flags |= 0x200;
            if (windowInfo.Paged)
                flags |= 0x400;
            if (windowInfo.SavedInPageBreakPreview)
                flags |= 0x800;
            writer.Write(flags);

            writer.Write((ushort)windowInfo.TopVisibleRow);
            writer.Write((ushort)windowInfo.LeftVisibleColumn);

            writer.Write(windowInfo.HeaderColorIndex);

            writer.Write((ushort)windowInfo.ZoomInPageBreakPreview);
            writer.Write((ushort)windowInfo.ZoomInNormalView);

            // Writing the int 0 adds four zero bytes, which completes the declared length of 18.
            writer.Write(0);
        }
    }

    /// <summary>
    /// Writes the workbook-level records whose content or presence depends on the workbook object:
    /// BOF, the password and sharing block, and the external link table.
    /// </summary>
    internal class WorkbookWriter : WorkbookWriterBase
    {
        public override void WriteBOF(SerializationManager manager, WorkbookContext context)
        {
            manager.WriteRecord(RecordId.BofBiff8, context);
        }

        /// <summary>
        /// The three records are written in the order FilePass, WriteAccess, FileSharing. The salt
        /// is returned so the caller can use the same value for later encryption; it is null when
        /// there is no password.
        /// </summary>
        public override void WriteSecurity(SerializationManager manager, WorkbookContext context, out byte[] salt)
        {
            WriteFilePass(manager, context, out salt);
            WriteWriteAccess(manager, context);
            WriteFileSharing(manager, context);
        }

        /// <summary>
        /// Writes nothing, and leaves the salt null, if the password is null or empty. Otherwise it
        /// writes record 47 by hand with a declared length of 54: three ushort fields (6 bytes),
        /// then the 16-byte random salt, then the verifier and verifier hash, which that length
        /// counts as 32 bytes together.
        /// </summary>
        private void WriteFilePass(SerializationManager manager, WorkbookContext context, out byte[] salt)
        {
            salt = null;
            string text = context.Workbook.Password;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            BinaryWriter binaryWriter = manager.BinaryWriter;
            binaryWriter.Write((ushort)47);
            ushort num = 54;
            binaryWriter.Write(num);
            ushort num2 = 1;
            binaryWriter.Write(num2);
            ushort num3 = 1;
            ushort num4 = 1;
            binaryWriter.Write(num3);
            binaryWriter.Write(num4);
            salt = SaltGenerator.GenerateRandomByteArray(16);
            binaryWriter.Write(salt);
            byte[] encryptionVerifier;
            byte[] encryptionVerifierHash;
            // The RC4 key comes from the salt, the password and block number 0. The verifier pair
            // lets a reader check a password without decrypting data.
            EncryptionTools.GenerateVerifier(EncryptionTools.GetRC4Key(salt, text, 0u), out encryptionVerifier, out encryptionVerifierHash);
            binaryWriter.Write(encryptionVerifier);
            binaryWriter.Write(encryptionVerifierHash);
        }

        private void WriteWriteAccess(SerializationManager manager, WorkbookContext context)
        {
            manager.WriteRecord(RecordId.WriteAccess, context);
        }

        private void WriteFileSharing(SerializationManager manager, WorkbookContext context)
        {
            manager.WriteRecord(RecordId.FileSharing, context);
        }

        /// <summary>
        /// Returns at once when the workbook has no external data, so no SupBook, ExternName or
        /// ExternSheet record is written.
        /// </summary>
        public override void WriteExternalData(SerializationManager manager, WorkbookContext context)
        {
            var biffExternalData = context.Workbook.ExternalData;
            if (biffExternalData == null)
                return;
            ExternalLinkTable biffExternalData2 = ExternalLinkTable.FromExternalDataBlock(biffExternalData);
            // Storing the converted table on the context comes before any WriteRecord call,
            // because the record writers take their data from it using the indices set below.
            context.BiffExternalData = biffExternalData2;
            WorkbookIndexContext biffExternalWritingContext = new WorkbookIndexContext(context);
            // Each SupBook record is followed straight away by its own ExternName records. Index
            // picks the book and Index2 picks the name within it.
            for (int i = 0; i < biffExternalData2.SupBooks.Count; i++)
            {
                biffExternalWritingContext.Index = i;
                manager.WriteRecord(RecordId.SupBook, biffExternalWritingContext);
                ExternalLinkTable.ExternalWorkbook supBookInfo = (ExternalLinkTable.ExternalWorkbook)biffExternalData2.SupBooks[i];
                for (int j = 0; j < supBookInfo.ExternNames.Count; j++)
                {
                    biffExternalWritingContext.Index2 = j;
                    manager.WriteRecord(RecordId.ExternName, biffExternalWritingContext);
                }
            }
            // A single ExternSheet record follows every book and name. It reuses the same context,
            // so Index still holds the last book's position.
            manager.WriteRecord(RecordId.ExternSheet, biffExternalWritingContext);
        }
    }

    /// <summary>
    /// Holds the workbook's WriteAccess string. Reading keeps only the string; writing always uses
    /// a fixed-size body.
    /// </summary>
    internal class WriteAccessRecord : BiffRecord
    {
        public WriteAccessRecord() : base(RecordId.WriteAccess)
        {
        }

        public override void Read(SerializationManager manager, Context context)
        {
            BinaryReader reader = manager.BinaryReader;
            WorkbookContext biffReadingContext = (WorkbookContext)context;
            short size = reader.ReadInt16();
            // The end position is worked out before the string is read, so any padding after the
            // string is skipped whatever length the string turns out to have.
            long posEnd = reader.BaseStream.Position + size;

            biffReadingContext.Workbook.WriteAccess = BiffCodec.ReadN2UnicodeString(reader);
            reader.ReadBytes((int)(posEnd - reader.BaseStream.Position));
        }

        public override void Write(SerializationManager manager, Context context)
        {
            // A null WriteAccess is written as an empty string, so the record is still emitted.
            string writeAccess = ((WorkbookContext)context).Workbook.WriteAccess ?? string.Empty;
            BinaryWriter writer = manager.BinaryWriter;
            writer.Write(Id);
            // The declared length is always 112, whatever the string's length. BiffCodec receives
            // 109 and true for the string part.
            writer.Write((ushort)112);
            BiffCodec.WriteN2UnicodeString(writer, writeAccess, 109, true);
        }
    }

    /// <summary>
    /// Emits an empty-bodied WriteProtect record, but only when the workbook has a nonzero
    /// write-protect password hash. A hash of 0 writes nothing at all.
    /// </summary>
    internal class WriteProtectRecord : BiffRecord
    {
        public WriteProtectRecord() : base(RecordId.WriteProtect)
        {
        }

        public override void Write(SerializationManager manager, Context context)
        {
            if (((WorkbookContext)context).Workbook.WriteProtectPasswordHash == 0)
                return;

            BinaryWriter writer = manager.BinaryWriter;
            writer.Write(Id);
            writer.Write((ushort)0);
        }
    }

    /// <summary>
    /// Converts one extended format (XF) entry to and from its fixed 20-byte body. The *Locked
    /// fields are set while GetBorders runs and are read by GetBorders2. The unusedBorders field
    /// carries the diagonal flags from ReadBorders to ReadBorders2. Both pairs therefore depend on
    /// the order in which Read and Write call these helpers.
    /// </summary>
    internal class XfRecord : BiffRecord
    {
        /// <summary>
        /// 20 bytes = font 2 + number format 2 + type/parent 2 + four single bytes + two uint
        /// border words 8 + brush 2.
        /// </summary>
        private const short Size = 20;
        private bool leftLocked;
        private bool rightLocked;
        private bool topLocked;
        private bool bottomLocked;
        private bool diagonalUpLocked;
        private bool diagonalDownLocked;
        private uint unusedBorders;

        public XfRecord() : base(RecordId.XF)
        {
        }

        /// <summary>
        /// The length is read and discarded, on the assumption that the body is 20 bytes. Font and
        /// number-format indices are looked up in tables that must already be filled.
        /// </summary>
        public override void Read(SerializationManager manager, Context context)
        {
            WorkbookIndexContext biffReadingContext = (WorkbookIndexContext)context;
            BinaryReader reader = manager.BinaryReader;
            reader.ReadInt16();

            XfData cf;

            short fontIndex = reader.ReadInt16();
            short numberFormatIndex = reader.ReadInt16();

            short tmp = reader.ReadInt16();
            // Bits 0 to 2 are locked, hidden and style, and bits 4 to 15 hold the parent XF index.
            // For example, 0x00F5 gives parent 15 with the locked and style bits set.
            short parentIndex = (short)(tmp >> 4);

            bool isLocked = (tmp & 0x1) != 0;
            bool isHidden = (tmp & 0x2) != 0;
            bool isStyle = (tmp & 0x4) != 0;

            if (isStyle)
                cf = new StyleXfData();
            else
                cf = new CellXfData();

            cf.Font = biffReadingContext.Workbook.FontTable[fontIndex];
            cf.NumberFormat = biffReadingContext.Workbook.NumberFormatTable[numberFormatIndex];
            cf.Locked = isLocked;
            cf.Hidden = isHidden;
            cf.IsStyle = isStyle;
            // A cell XF's parent is found in the XfTable by index and cast to StyleXfEntry, so
            // that style entry must have been read earlier in the file.
            if (!cf.IsStyle)
                ((CellXfData)cf).Parent = (StyleXfEntry)biffReadingContext.Workbook.XfTable[parentIndex];

            // Alignment byte layout: bits 0-2 horizontal, bit 3 wrap, bits 4-6 vertical, bit 7
            // justify-last. For example, 0x1A gives horizontal 2 (Center), wrap on and vertical 1
            // (Center).
            byte tmpAlignment = reader.ReadByte();
            bool wrapText = (tmpAlignment & 8) != 0;
            byte vAlign = (byte)((tmpAlignment & 0x70) >> 4);
            cf.HAlign = ReadHAlign((byte)(tmpAlignment & 7));
            cf.VAlign = ReadVAlign(vAlign);
            cf.JustLast = (tmpAlignment & 128) != 0;
            cf.WrapText = wrapText;

            byte orientation = reader.ReadByte();
            cf.Orientation = orientation;

            // Bits 0-3 are indent and 0x10 and 0x20 are shrink and merge. The reading-order bits
            // 0xC0 are kept unshifted, and GetTextProperties ORs them back unshifted, so the two
            // sides match.
            short tmpIndent = reader.ReadByte();
            cf.Indent = tmpIndent & 0xF;
            cf.ShrinkToFit = (tmpIndent & 0x10) != 0;
            cf.MergeCells = (tmpIndent & 0x20) != 0;
            cf.ReadingOrder = (ReadingOrder)(tmpIndent & 0xC0);

            byte tmpAttributes = reader.ReadByte();
            // Drops the two low bits and keeps the top six as the used-attribute flags. The write
            // side shifts them left by 2 again.
            tmpAttributes &= 0xFC;
            tmpAttributes >>= 2;
            cf.UsedAttrib = (XfUsedAttrib)tmpAttributes;

            uint borders = reader.ReadUInt32();
            uint borders2 = reader.ReadUInt32();
            ushort brushInfo = reader.ReadUInt16();

            // ReadBorders must run first, because it allocates the style and color arrays and
            // records the diagonal flags that ReadBorders2 depends on.
            ReadBorders(borders, cf);
            ReadBorders2(borders2, cf);
            ReadBrushInfo(brushInfo, cf);

            cf = biffReadingContext.Workbook.XfTable.AddReserveItem(cf);

            // Advances the shared index so that the next XF record read gets the following
            // position.
            biffReadingContext.Index++;
        }

        public override void Write(SerializationManager manager, Context context)
        {
            var biffWritingContext = (WorkbookIndexContext)context;
            // Index chooses which XfTable entry is written, so the caller sets it for each record.
            ICellFormat xfd = biffWritingContext.Workbook.XfTable[biffWritingContext.Index];

            BinaryWriter writer = manager.BinaryWriter;
            writer.Write(Id);
            writer.Write(Size);

            writer.Write((short)xfd.Font.Index);
            writer.Write((short)xfd.NumberFormat.Index);
            writer.Write(GetWriteOffset(xfd));
            writer.Write(GetAlignment(xfd));

            // Negative orientations are stored as 90 plus their absolute value. For example, -45
            // is written as 135 and 30 is written as 30.
            if (xfd.Orientation >= 0)
                writer.Write((byte)(xfd.Orientation));
            else
                writer.Write((byte)((xfd.Orientation * -1) + 90));

            writer.Write(GetTextProperties(xfd));

            byte parentStyleFlag = (byte)((byte)xfd.UsedAttrib << 2);
            writer.Write(parentStyleFlag);
            // GetBorders runs before GetBorders2 because it sets the *Locked fields that the color
            // conversions in GetBorders2 read.
            writer.Write(GetBorders(xfd));
            writer.Write(GetBorders2(xfd));
            writer.Write(GetBrushInfo(xfd));
        }

        /// <summary>
        /// The low byte holds the protection and type flags. For a style XF the upper 12 bits are
        /// all set (0xFFF0). Otherwise they hold the parent's index shifted left by 4: parent 3
        /// gives 0x0030 ORed with the flags. Non-style formats must be CellFormat3 for the parent
        /// lookup.
        /// </summary>
        private ushort GetWriteOffset(ICellFormat xfd)
        {
            XfTypeProtection typeProtection = xfd.Protection;
            ushort erase = 0xFFF0;
            if ((typeProtection & XfTypeProtection.Style) == 0)
                erase = (ushort)((((CellFormat3)xfd).Parent.Index) << 4);

            return (ushort)(((byte)typeProtection) | erase);
        }

        /// <summary>
        /// HAlign is ORed in as is, so its enum values must equal the 0-7 codes. VAlign goes
        /// through WriteVAlign, which places it in bits 4-6.
        /// </summary>
        private byte GetAlignment(ICellFormat xfd)
        {
            byte flags = 0;

            flags |= (byte)xfd.HAlign;

            if (xfd.WrapText)
                flags |= 8;

            flags |= WriteVAlign(xfd.VAlign);

            if (xfd.JustLast)
                flags |= 128;

            return flags;
        }

        private byte GetTextProperties(ICellFormat xfd)
        {
            byte flags = (byte)xfd.Indent;

            if (xfd.ShrinkToFit)
                flags |= 16;
            if (xfd.MergeCells)
                flags |= 32;

            flags |= (byte)xfd.ReadingOrder;

            return flags;
        }

        /// <summary>
        /// Left, right, top and bottom line styles take 4 bits each from bit 0 upward. Left and
        /// right colors take 7 bits each at bits 16 and 23. Bits 30 and 31 mark diagonal-down and
        /// diagonal-up lines. For example, a thin left border (style 1) alone gives 0x00000001
        /// before colors.
        /// </summary>
        private uint GetBorders(ICellFormat xfd)
        {
            uint borders = 0;
            uint lastBorders = 0;

            borders |= (uint)xfd.Borders.GetLineStyle(BordersIndex.EdgeLeft);
            // ORing a nonzero style into its own nibble changes the running value, so the edge's
            // locked flag becomes true. A zero style leaves the flag as it was.
            this.CheckBorders(ref leftLocked, borders, ref lastBorders);

            borders |= (uint)xfd.Borders.GetLineStyle(BordersIndex.EdgeRight) << 4;
            this.CheckBorders(ref rightLocked, borders, ref lastBorders);

            borders |= (uint)xfd.Borders.GetLineStyle(BordersIndex.EdgeTop) << 8;
            this.CheckBorders(ref topLocked, borders, ref lastBorders);

            borders |= (uint)xfd.Borders.GetLineStyle(BordersIndex.EdgeBottom) << 12;
            this.CheckBorders(ref bottomLocked, borders, ref lastBorders);

            borders |= (uint)((ColorIndexConverter.TransformBorderIndexToBiff(xfd.Borders.GetColorIndex(BordersIndex.EdgeLeft), leftLocked) & 0x7F) << 16);
            borders |= (uint)((ColorIndexConverter.TransformBorderIndexToBiff(xfd.Borders.GetColorIndex(BordersIndex.EdgeRight), rightLocked) & 0x7F) << 23);

            if (xfd.Borders.GetLineStyle(BordersIndex.DiagonalDown) != BorderLineStyle.None)
            {
                borders |= 0x40000000;
                diagonalDownLocked = true;
            }
            if (xfd.Borders.GetLineStyle(BordersIndex.DiagonalUp) != BorderLineStyle.None)
            {
                borders |= 0x80000000;
                diagonalUpLocked = true;
            }

            return borders;
        }

        /// <summary>
        /// Sets the flag only when the value grew since the previous check, then stores the current
        /// value for the next comparison. It never clears the flag.
        /// </summary>
        private void CheckBorders(ref bool flag, uint currBorders, ref uint lastBorders)
        {
            if (currBorders != lastBorders)
                flag = true;
            lastBorders = currBorders;
        }

        /// <summary>
        /// The array slots are 0 top, 1 bottom, 2 left, 3 right, with 6 and 7 for the diagonals.
        /// The nibbles are placed into those slots, which differs from their order in the word.
        /// </summary>
        private void ReadBorders(uint borders, XfData cf)
        {
            cf.BorderLineStyles = new BorderLineStyle[8];

            cf.BorderLineStyles[2] = (BorderLineStyle)(int)(borders & 15);
            cf.BorderLineStyles[3] = (BorderLineStyle)(int)((borders & 240) >> 4);
            cf.BorderLineStyles[0] = (BorderLineStyle)(int)((borders & 3840) >> 8);
            cf.BorderLineStyles[1] = (BorderLineStyle)(int)((borders & 61440) >> 12);
            cf.BorderColors = new int[8];
            cf.BorderColors[2] = ColorIndexConverter.TransformIndexFromBiff((int)((borders & 8323072) >> 16));
            cf.BorderColors[3] = ColorIndexConverter.TransformIndexFromBiff((int)((borders & 1065353216) >> 23));

            // The top two bits (diagonal present flags) are kept on the instance for ReadBorders2,
            // which is called next.
            unusedBorders = (borders >> 30) & 3;
        }

        /// <summary>
        /// Bits 0-6 and 7-13 are the top and bottom colors. Bits 14-20 and 21-24 are one shared
        /// diagonal color and style, copied into slot 6 and/or 7 according to the flags saved by
        /// ReadBorders. Bits 26-31 are the fill pattern.
        /// </summary>
        private void ReadBorders2(uint borders, XfData cf)
        {
            cf.BorderColors[0] = ColorIndexConverter.TransformIndexFromBiff((short)(borders & 0x7F));
            cf.BorderColors[1] = ColorIndexConverter.TransformIndexFromBiff((short)((borders & 0x3F80) >> 7));

            if ((unusedBorders & 1) != 0)
            {
                cf.BorderColors[6] = ColorIndexConverter.TransformIndexFromBiff((short)((borders & 0x1FC000) >> 14));
                cf.BorderLineStyles[6] = (BorderLineStyle)(int)((borders & 0x1E00000) >> 21);
            }
            if ((unusedBorders & 2) != 0)
            {
                cf.BorderColors[7] = ColorIndexConverter.TransformIndexFromBiff((short)((borders & 0x1FC000) >> 14));
                cf.BorderLineStyles[7] = (BorderLineStyle)(int)((borders & 0x1E00000) >> 21);
            }

            uint tmp = (borders & 0xFC000000) >> 26;
            cf.Pattern = (Pattern)(int)(tmp);
        }

        private uint GetBorders2(ICellFormat xfd)
        {
            // The diagonal-down and diagonal-up colors share bits 14-20 and are combined with OR.
            // The diagonal line style comes from DiagonalDown only.
            int borders = (0
                | ((ColorIndexConverter.TransformBorderIndexToBiff(xfd.Borders.GetColorIndex(BordersIndex.EdgeTop), topLocked) & 0x7F))
                | ((ColorIndexConverter.TransformBorderIndexToBiff(xfd.Borders.GetColorIndex(BordersIndex.EdgeBottom), bottomLocked) & 0x7F) << 7)
                | ((ColorIndexConverter.TransformBorderIndexToBiff(xfd.Borders.GetColorIndex(BordersIndex.DiagonalDown), diagonalDownLocked) & 0x7F) << 14)
                | ((ColorIndexConverter.TransformBorderIndexToBiff(xfd.Borders.GetColorIndex(BordersIndex.DiagonalUp), diagonalUpLocked) & 0x7F) << 14)
                | ((int)xfd.Borders.GetLineStyle(BordersIndex.DiagonalDown) << 21)
                );

            uint pattern = (uint)xfd.Interior.Pattern;
            // When either interior color is set but the pattern is 0, the pattern becomes 1. For
            // example, ColorIndex 5 with pattern 0 writes 1 << 26 in the top bits.
            if (xfd.Interior.ColorIndex != 0 || xfd.Interior.PatternColorIndex != 0)
            {
                if (pattern == 0)
                    pattern = (uint)1;
            }

            return (uint)borders | (uint)(pattern << 26);
        }

        /// <summary>
        /// The pattern color goes in bits 7-13 and the fill color in bits 0-6. With no pattern
        /// color, 0x2000 is also set. When both colors are 0, 0x20C0 is ORed on top of the
        /// converted values.
        /// </summary>
        private ushort GetBrushInfo(ICellFormat xfd)
        {
            ushort brushInfo = (ushort)((ColorIndexConverter.TransformIndexToBiff(xfd.Interior.PatternColorIndex) << 7) & 0x3F80);
            brushInfo |= (ushort)(ColorIndexConverter.TransformIndexToBiff(xfd.Interior.ColorIndex) & 0x7F);

            if (xfd.Interior.PatternColorIndex == 0)
                brushInfo |= 0x2000;
            if (xfd.Interior.PatternColorIndex == 0 && xfd.Interior.ColorIndex == 0)
                brushInfo |= 0x20C0;

            return brushInfo;
        }

        /// <summary>
        /// Reverses only the two 7-bit color fields. Bit 0x2000 and bits 0xC0 that GetBrushInfo may
        /// set are not read back.
        /// </summary>
        private void ReadBrushInfo(ushort brushInfo, XfData cf)
        {
            cf.PatternBgColorIndex = ColorIndexConverter.TransformIndexFromBiff((short)(brushInfo & 0x7F));
            cf.PatternFgColorIndex = ColorIndexConverter.TransformIndexFromBiff((short)((brushInfo & 0x3F80) >> 7));
        }

        /// <summary>
        /// Returns the vertical code already shifted into bits 4-6. Any value other than the five
        /// listed, including Undefined, throws.
        /// </summary>
        private byte WriteVAlign(VAlign vAlign)
        {
            switch (vAlign)
            {
                case VAlign.Top:
                    return 0x0;
                case VAlign.Center:
                    return 0x10;
                case VAlign.Bottom:
                    return 0x20;
                case VAlign.Justify:
                    return 0x30;
                case VAlign.Distributed:
                    return 0x40;
                default:
                    throw new ApplicationException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("UndefinedItem"), "Vertical Alignment"));
            }
        }

        /// <summary>
        /// Takes the unshifted 3-bit field. Codes 5-7 become Undefined instead of throwing, so
        /// reading accepts values that writing would reject.
        /// </summary>
        private VAlign ReadVAlign(byte alignment)
        {
            switch (alignment)
            {
                case 0x0:
                    return VAlign.Top;
                case 0x1:
                    return VAlign.Center;
                case 0x2:
                    return VAlign.Bottom;
                case 0x3:
                    return VAlign.Justify;
                case 0x4:
                    return VAlign.Distributed;
                default:
                    return VAlign.Undefined;
            }
        }

        /// <summary>
        /// Read masks the input with 7, so every value it passes maps to one of the eight named
        /// alignments.
        /// </summary>
        private HAlign ReadHAlign(byte alignment)
        {
            switch (alignment)
            {
                case 0:
                    return HAlign.General;
                case 1:
                    return HAlign.Left;
                case 2:
                    return HAlign.Center;
                case 3:
                    return HAlign.Right;
                case 4:
                    return HAlign.Fill;
                case 5:
                    return HAlign.Justify;
                case 6:
                    return HAlign.CenterAcrossSelection;
                case 7:
                    return HAlign.Distributed;
                default:
                    return HAlign.Undefined;
            }
        }
    }
}
