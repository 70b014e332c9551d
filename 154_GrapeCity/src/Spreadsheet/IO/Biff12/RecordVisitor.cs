/*
 * Reads a binary workbook part as a sequence of records and decodes primitive values and formula
 * pieces from each record's payload. MoveNextRecord pulls the stream through a fixed-size,
 * caller-pinned buffer and lets a subclass's Parse decode the header and set DataSize. It then
 * copies the payload into the reusable Data array, refilling the buffer as often as a long record
 * needs. The Read methods consume Data from Offset onward, each moving Offset past its bytes, so
 * they must be called in the record's field order. The reference helpers turn decoded fields into
 * calc-engine expressions, using the sheets and links held in a ParsedFormula.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security;
using System.Text;
using System.Linq;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.IO.Biff12
{
    [SecuritySafeCritical]
    internal abstract class RecordVisitor
    {
        /// <summary>
        /// Size of each stream read and the buffer length callers must supply; longer records are
        /// assembled across several reads.
        /// </summary>
        internal const int BUFFER_SIZE = 8224;
    
        private Stream _stream;
        private byte[] _buffer;
        /// <summary>
        /// Bytes of the stream not yet read into the buffer, counted down from the stream's Length.
        /// </summary>
        private int _streamLength;
        /// <summary>
        /// Buffered bytes not yet consumed, starting at _offset in _buffer.
        /// </summary>
        private int _bytes;
        private int _offset;
        /// <summary>
        /// Address of _buffer[0]; _currentPointer, the next unparsed header byte, is kept equal to
        /// _startPointer + _offset.
        /// </summary>
        [SecurityCritical]
        private unsafe byte* _startPointer;
        [SecurityCritical]
        private unsafe byte* _currentPointer;
        /// <summary>
        /// Payload length of the current record, set by Parse.
        /// </summary>
        public int DataSize;
        public int Offset;
        /// <summary>
        /// Holds the current payload in its first DataSize bytes; the array is reused and can be
        /// longer than the record.
        /// </summary>
        public byte[]? Data;
        private int _dataArrayLength;

        /// <summary>
        /// Must decode the header at ptr, set DataSize and return the address just after the
        /// header; MoveNextRecord takes the header length from the difference.
        /// </summary>
        private protected abstract unsafe byte* Parse(byte* ptr);

        /// <summary>
        /// Reads the extra data stored for an array constant; ReadRgcb calls it in the order of the
        /// formula's extra expressions.
        /// </summary>
        private protected abstract void ReadRgbExtra(ArrayConstantsExpression expression);

        /// <summary>
        /// With no stream and nothing buffered, MoveNextRecord returns false at once, so such an
        /// instance only reads a payload it is given, for example through CopyTo.
        /// </summary>
        private protected RecordVisitor()
        {
        }

        /// <summary>
        /// startPtr must be the address of buffer[0] and stay pinned while the visitor is used. The
        /// stream length is taken once as an int and counted down as bytes are read.
        /// </summary>
        [SecuritySafeCritical]
        public unsafe RecordVisitor(Stream stream, byte[] buffer, byte* startPtr)
        {
            this._streamLength = (int)(this._stream = stream).Length;
            this._buffer = buffer;
            this._currentPointer = this._startPointer = startPtr;
        }

        /// <summary>
        /// Copies only payload state (size, position, Data through ArrayHelper.Clone, and its
        /// capacity); the stream, buffer and pointers of other are left as they are.
        /// </summary>
        internal void CopyTo(RecordVisitor other)
        {
            other.DataSize = this.DataSize;
            other.Offset = this.Offset;
            other.Data = GrapeCity.CalcEngine.ArrayHelper.Clone(this.Data);
            other._dataArrayLength = this._dataArrayLength;
        }

        /// <summary>
        /// The attribute tells nullable analysis that Data is set whenever unread bytes remain.
        /// </summary>
        [MemberNotNullWhen(true, nameof(Data))]
        public bool IsReadable => this.Offset < this.DataSize;

        /// <summary>
        /// Returns false when no bytes are left for a header. A payload longer than the buffered
        /// bytes plus the unread stream throws EndOfStreamException.
        /// </summary>
        [SecuritySafeCritical]
        public unsafe bool MoveNextRecord()
        {
            int offset = this._offset;
            var bytes = this._bytes;
            // With fewer than 6 bytes left, a header may be split, so the leftovers move to the
            // buffer start and the rest of the buffer is filled from the stream.
            if (bytes < 6)
            {
                if (this._streamLength > 0)
                {
                    if (bytes != 0)
                        Buffer.BlockCopy(this._buffer, offset, this._buffer, 0, bytes);
                    var c = this._stream.Read(this._buffer, bytes, BUFFER_SIZE - bytes);
                    // A read that returns nothing ends the scan, even if a few leftover bytes
                    // remain.
                    if (c <= 0) return false;
                    offset = 0;
                    this._currentPointer = this._startPointer;
                    bytes += c;
                    this._streamLength -= c;
                }
                else
                {
                    // Stream exhausted: parse whatever is still buffered, or stop if nothing is.
                    if (bytes <= 0) return false;
                }
            }

            var ptr = this.Parse(this._currentPointer);
            var l = unchecked((int)(ptr - this._currentPointer));
            offset += l;
            bytes -= l;
            var dataSize = this.DataSize;
            // Rejects a negative size and any payload that cannot fit in the buffered plus unread
            // bytes.
            if (dataSize < 0 || dataSize > bytes + this._streamLength)
                throw new EndOfStreamException();
            // Grows to the larger of the payload size and double the old length: capacity 100 with
            // a 150-byte payload gives 200, and with 500 bytes gives 500. Old contents are not
            // kept, because each payload is copied in whole.
            if (this._dataArrayLength < dataSize)
                this.Data = new byte[
                    this._dataArrayLength = Math.Max(dataSize, this._dataArrayLength << 1)];

            if (dataSize == 0)
            {
                this._currentPointer = ptr;
            }
            else if (bytes >= dataSize)
            {
                // Whole payload already buffered: copy it and move past it.
                Buffer.BlockCopy(this._buffer, offset, this.Data, 0, dataSize);
                offset += dataSize;
                bytes -= dataSize;
                this._currentPointer = ptr + dataSize;
            }
            else
            {
                // The payload runs past the buffer: copy what is buffered, then read whole
                // buffers, with bytes now counting how far Data is filled.
                if (bytes != 0)
                {
                    Buffer.BlockCopy(this._buffer, offset, this.Data, 0, bytes);
                    dataSize -= bytes;
                }

                int c;
                // Each pass refills the whole buffer and stops once the rest fits in one buffer.
                // Example: 100 bytes buffered and a 20000-byte payload copy 100, then 8224 at 100
                // and 8224 at 8324, and the last read supplies the final 3452 at 16548.
                for (; ; )
                {
                    c = this._stream.Read(this._buffer, 0, BUFFER_SIZE);
                    this._streamLength -= c;
                    if (dataSize <= BUFFER_SIZE) break;
                    Buffer.BlockCopy(this._buffer, 0, this.Data, bytes, BUFFER_SIZE);
                    dataSize -= BUFFER_SIZE;
                    bytes += BUFFER_SIZE;
                }

                Buffer.BlockCopy(this._buffer, 0, this.Data, bytes, dataSize);
                // The remainder of the last read, just after the payload, becomes the unconsumed
                // buffer for the next record.
                offset = dataSize;
                bytes = c - dataSize;
                this._currentPointer = this._startPointer + dataSize;
            }

            this._offset = offset;
            this._bytes = bytes;
            return true;
        }


        /// <summary>
        /// Moves Offset without a bounds check; the next checked read reports a position past the
        /// data.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void Skip(int bytes)
        {
            this.Offset += bytes;
        }

        /// <summary>
        /// Written as offset &gt; Length - size so that a large size cannot overflow the sum; any
        /// failure throws EndOfStreamException.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void EnsureReadable(int offset, int size)
        {
            var data = this.Data;
            if (data == null || offset < 0 || size < 0 || offset > data.Length - size)
                throw new EndOfStreamException();
        }


        /// <summary>
        /// length counts UTF-16 code units and is doubled to bytes before decoding.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public string ReadUnicodeCharacters(int length)
        {
            length <<= 1;
            var s = Encoding.Unicode.GetString(this.Data, this.Offset, length);
            this.Offset += length;
            return s;
        }

        /// <summary>
        /// A 32-bit character count: -1 gives null, 0 gives the empty string, otherwise that many
        /// UTF-16 characters follow.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public string? ReadXLNullableWideString()
        {
            var l = this.ReadInt32();
            switch (l)
            {
                case -1: return null;
                case 0: return string.Empty;
            }

            l <<= 1;
            var s = Encoding.Unicode.GetString(this.Data, this.Offset, l);
            this.Offset += l;
            return s;
        }

        /// <summary>
        /// Uses a 16-bit character count with no null case; a zero count returns the empty string
        /// without reading further.
        /// </summary>
        public string ReadLPWideString()
        {
            var l = this.ReadUInt16();
            if (l == 0) return string.Empty;
            l <<= 1;
            var s = Encoding.Unicode.GetString(this.Data, this.Offset, l);
            this.Offset += l;
            return s;
        }


        /// <summary>
        /// This reader and the two Ptg readers skip EnsureReadable, so reading past Data throws
        /// IndexOutOfRangeException from the array.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public byte ReadByte()
        {
            int offset = this.Offset;
            byte b = this.Data![offset];
            this.Offset = offset + 1;
            return b;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public PtgType ReadPtgType()
        {
            int offset = this.Offset;
            var b = (PtgType)this.Data![offset];
            this.Offset = offset + 1;
            return b;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public PtgType2 ReadPtgType2()
        {
            int offset = this.Offset;
            var b = (PtgType2)this.Data![offset];
            this.Offset = offset + 1;
            return b;
        }

        /// <summary>
        /// Fixed-width readers check bounds, move Offset, then read through a possibly unaligned
        /// pointer in the machine's byte order.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe ushort ReadUInt16()
        {
            int offset = this.Offset;
            this.EnsureReadable(offset, sizeof(ushort));
            this.Offset += 2;
            fixed (byte* p = &this.Data![offset])
                return *(ushort*)p;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe short ReadInt16()
        {
            int offset = this.Offset;
            this.EnsureReadable(offset, sizeof(short));
            this.Offset += 2;
            fixed (byte* p = &this.Data![offset])
                return *(short*)p;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe int ReadInt32()
        {
            int offset = this.Offset;
            this.EnsureReadable(offset, sizeof(int));
            this.Offset += 4;
            fixed (byte* p = &this.Data![offset])
                return *(int*)p;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe uint ReadUInt32()
        {
            int offset = this.Offset;
            this.EnsureReadable(offset, sizeof(uint));
            this.Offset += 4;
            fixed (byte* p = &this.Data![offset])
                return *(uint*)p;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe long ReadInt64()
        {
            int offset = this.Offset;
            this.EnsureReadable(offset, sizeof(long));
            this.Offset += 8;
            fixed (byte* p = &this.Data![offset])
                return *(long*)p;

        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public unsafe ulong ReadUInt64()
        {
            int offset = this.Offset;
            this.EnsureReadable(offset, sizeof(ulong));
            this.Offset += 8;
            fixed (byte* p = &this.Data![offset])
                return *(ulong*)p;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal unsafe double ReadXNum()
        {
            int offset = this.Offset;
            this.EnsureReadable(offset, sizeof(double));
            this.Offset += 8;
            fixed (byte* p = &this.Data![offset])
                return *(double*)p;
        }

        /// <summary>
        /// An 8-byte cell header: the low 32 bits give the column, the next 24 bits the style
        /// index, and the top 8 bits are dropped. For 0x0100000500000003 the column is 3 and the
        /// style index is 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void ReadCell(out int column, out int styleIndex)
        {
            var r = this.ReadUInt64();
            column = (int)(r & uint.MaxValue);
            styleIndex = (int)((r >> 32) & 0xFFFFFF);
        }

        /// <summary>
        /// Bit 1 picks a signed 30-bit integer (arithmetic shift) over the top 30 bits of a double,
        /// and bit 0 divides by 100. So 402 (100 &lt;&lt; 2 | 2) gives 100, (12345 &lt;&lt; 2) | 3
        /// gives 123.45, and 0x3FF00000 becomes the bits 0x3FF0000000000000, which is 1.0.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining), 
         SecuritySafeCritical]
        internal unsafe double ReadRkNumber()
        {
            uint value = this.ReadUInt32();
            switch (value & 3)
            {
                case 0:
                    var raw0 = (ulong)(value >> 2) << 34;
                    return *(double*)&raw0;
                case 2: return (int)value >> 2;
                case 1:
                    var raw1 = (ulong)(value >> 2) << 34;
                    return *(double*)&raw1 * 0.01;
                default: return ((int)value >> 2) * 0.01;
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining),]
        internal CalcError ReadBErr()
        {
            return GetErrorFromByte(this.ReadByte());
        }

        /// <summary>
        /// Any byte outside the listed codes maps to Spill, the same as 51.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static CalcError GetErrorFromByte(byte data)
        {
            switch (data)
            {
                case 0x00: return CalcError.Null;
                case 7: return CalcError.Div0;
                case 15: return CalcError.Value;
                case 23: return CalcError.Ref;
                case 29: return CalcError.Name;
                case 36: return CalcError.Num;
                case 42: return CalcError.NA;
                case 43: return CalcError.GettingData;
                case 51: return CalcError.Spill;
                default: return CalcError.Spill;
            }
        }

        /// <summary>
        /// Reads 16 bytes in Guid field order: one 32-bit value, two 16-bit values and eight single
        /// bytes, in the machine's byte order.
        /// </summary>
        internal unsafe Guid ReadGuid()
        {
            int offset = this.Offset;
            this.EnsureReadable(offset, 16);
            this.Offset += 16;
            fixed (byte* p = &this.Data![offset])
                return new Guid(
                    *(int*)p,
                    *(short*)(p + 4),
                    *(short*)(p + 6),
                    p[8], p[9], p[10], p[11], p[12], p[13], p[14], p[15]);
        }

        /// <summary>
        /// A 32-bit length and that many bytes; a negative or oversized length throws
        /// EndOfStreamException before allocation, leaving Offset unchanged.
        /// </summary>
        internal unsafe byte[] ReadLpByteBuffer()
        {
            var offset = this.Offset;
            this.EnsureReadable(offset, sizeof(int));
            fixed (byte* p = &this.Data![offset])
            {
                var length = *(int*)p;
                offset += sizeof(int);
                this.EnsureReadable(offset, length);
                var buffer = new byte[length];
                Buffer.BlockCopy(Data!, offset, buffer, 0, length);
                this.Offset = offset + length;
                return buffer;
            }
        }

        #region 引用相关的方法

        /// <summary>
        /// A positive byte count is followed by one token: a 3D cell or range reference, a 3D
        /// reference error, or an error value. Any other token, or a count of zero or less, leaves
        /// parsedFormula unchanged. Sheets are resolved through parsedFormula.ExternalWorkbook.
        /// </summary>
        internal void ReadExternalNameFormula(
            [DisallowNull] ref ParsedFormula parsedFormula)
        {
            int cb = this.ReadInt32();
            if (cb > 0)
            {
                uint raw;
                short colFirst, colLast;
                Expression source;
                switch (this.ReadPtgType())
                {
                    case PtgType.PtgRef3d:
                        // The low 16 bits go to colFirst and the high 16 bits to colLast; both
                        // serve below as worksheet indexes into the external workbook.
                        raw = this.ReadUInt32();
                        colFirst = (short)raw;
                        colLast = (short)(raw >> 16);
                        source = CellReferenceExpression.Create(this.ReadRgceLocSmall());
                        goto HAS_A_REFERENCE;

                    case PtgType.PtgArea3D:
                        raw = this.ReadUInt32();
                        colFirst = (short)raw;
                        colLast = (short)(raw >> 16);
                        source = RangeReferenceExpression.Create(this.ReadRgceAreaSmall());
                        goto HAS_A_REFERENCE;


                    case PtgType.PtgRefErr3D:
                    case PtgType.PtgAreaErr3D:
                        raw = this.ReadUInt32();
                        colFirst = (short)raw;
                        colLast = (short)(raw >> 16);
                        source = ErrorExpression.Get(CalcError.Ref);
                        goto HAS_A_REFERENCE;

                    case PtgType.PtgErr:
                        parsedFormula.Expression = ErrorExpression.Get(this.ReadBErr());
                        return;

                    default: return;
                }


            // A value with its top bit set reads as negative, for example 0xFFFF as -1, and turns
            // the whole name into #REF!.
            HAS_A_REFERENCE:
                if (colFirst < 0 || colLast < 0)
                {
                    parsedFormula.Expression = ErrorExpression.Get(CalcError.Ref);
                    return;
                }
            
                // Equal indexes give one external sheet; different ones build a 3D span from the
                // first sheet to the last.
                var wsb = (ExternalWorksheet)parsedFormula.ExternalWorkbook.GetWorksheetBase(colFirst);
                Expression sheetExpression;
                if (colFirst == colLast)
                {
                    sheetExpression = new ExternalReferenceSourceExpression(wsb);
                }
                else
                {
                    var wsb2 = (ExternalWorksheet)parsedFormula
                        .ExternalWorkbook.GetWorksheetBase(colLast);
                    sheetExpression = new Reference3DOperatorExpression(
                        new ExternalReferenceSourceExpression(wsb),
                        new ExternalReferenceSourceExpression(wsb2));
                }

                // The formula engine joins the sheet part and the cell, range or #REF! source into
                // one expression.
                parsedFormula.Expression = SourceOperatorExpression.Create(
                    parsedFormula.FormulaEngine,
                    ref sheetExpression,
                    source);
            }
        }

        /// <summary>
        /// Skips a 32-bit formula length and its bytes, then a 32-bit extra-data length and its
        /// bytes. Returns true only when the formula length is non-zero; with zero, only the extra
        /// data is skipped.
        /// </summary>
        internal bool SkipParsedFormula()
        {
            var count = this.ReadInt32();
            if (count == 0)
            {
                count = this.ReadInt32();
                if (count != 0) this.Skip(count);
                return false;
            }

            //formula
            this.Skip(count);
            //extend data
            count = this.ReadInt32();
            if (count != 0) this.Skip(count);
            return true;
        }


        /// <summary>
        /// Reads one entry per item of extraExpressions, in order. When Expression is null, the cb
        /// bytes are skipped instead.
        /// </summary>
        private protected void ReadRgcb([DisallowNull] ref ParsedFormula parsedFormula,
            ref DynamicArray<Expression> extraExpressions, int cb)
        {
            if (parsedFormula.Expression == null)
            {
                this.Skip(cb);
                return;
            }

            //按 extraExpressions 读
            var count = extraExpressions._size;
            var innerArray = extraExpressions._innerArray;
            for (int i = 0; i < count; i++)
            {
                switch (innerArray[i])
                {
                    // Array constants are read by the subclass, a column entry stores one 32-bit
                    // value, and a memory entry is skipped.
                    case ArrayConstantsExpression ace:
                        this.ReadRgbExtra(ace);
                        break;
                    case RgbExtraExpression ree:
                        switch (ree.Type)
                        {
                            case RgbExtraExpression.RgbExtraType.PtgExtraMem:
                                this.ReadRgbExtraPtgExtraMem();
                                break;
                            case RgbExtraExpression.RgbExtraType.PtgExtraCol:
                                ree._column = this.ReadInt32();
                                break;
                        }

                        break;
                    // Any other item drops the formula by nulling its expression and ends the
                    // reading.
                    default:
                        parsedFormula.Expression = null;
                        return;
                }
            }
        }

        /// <summary>
        /// Returns the worksheet, worksheet span, workbook or #REF! for an ExternSheets index.
        /// Returns null for an out-of-range index, an unknown link type, or an entry that does not
        /// fit acceptWorkbookRef.
        /// </summary>
        private protected Expression? GetReferenceSourceExpression(ushort ixti,
            ref ParsedFormula parsedFormula, bool acceptWorkbookRef)
        {
            if (parsedFormula.ExternSheets == null || ixti >= parsedFormula.ExternSheets.Length)
                return null;

            var externSheet = parsedFormula.ExternSheets[ixti];
            var supportLink = parsedFormula.SupportLinks[externSheet.ExternalLinkIndex];
            switch (supportLink.Type)
            {
                case SupportLinkType.SelfReferencing:
                    // Indexes from 0 up name this workbook's sheets; if first and last differ, a
                    // 3D span results, for example 0 and 2 span sheets 0 through 2.
                    if (externSheet.FirstSheetIndex >= 0)
                    {
                        Expression source = new ReferenceSourceExpression(
                            parsedFormula.Worksheets[externSheet.FirstSheetIndex]);
                        if (!externSheet.IsSingleSheet)
                            source = Reference3DOperatorExpression.Create(source,
                                new ReferenceSourceExpression(parsedFormula.Worksheets[externSheet.LastSheetIndex]));
                        return source;
                    }

                    if (externSheet.FirstSheetIndex == -1)
                        return ErrorExpression.Get(CalcError.Ref);
                    // Negative indexes other than -1 and -2 give null.
                    if (externSheet.FirstSheetIndex != -2)
                        return null;

                    // For -2, the result is the workbook when workbook references are accepted and
                    // the current worksheet otherwise; a missing object yields #REF!.
                    if (acceptWorkbookRef)
                    {
                        if (parsedFormula.Workbook != null)
                            return new ReferenceSourceExpression(parsedFormula.Workbook);
                    }
                    else if (parsedFormula.Worksheet != null)
                    {
                        return new ReferenceSourceExpression(parsedFormula.Worksheet);
                    }

                    return ErrorExpression.Get(CalcError.Ref);

                case SupportLinkType.ExternalLinkReferencing:
                {
                    // Only FirstSheetIndex is used, so a span resolves to its first external
                    // sheet. Negative values other than -1 give the external workbook if accepted,
                    // otherwise null.
                    var externalWorkbook = parsedFormula.Workbook
                        ._externalLinks[supportLink.ExternalLinkIndex].Workbook;
                    if (externSheet.FirstSheetIndex >= 0)
                        return new ExternalReferenceSourceExpression(
                            externalWorkbook._externalWorksheets[externSheet.FirstSheetIndex]);
                    if (externSheet.FirstSheetIndex == -1)
                        return ErrorExpression.Get(CalcError.Ref);
                    if (!acceptWorkbookRef)
                        return null;
                    return new ReferenceSourceExpression(externalWorkbook);
                }

                default: return null;
            }
        }


        /// <summary>
        /// Skips 16 bytes per entry after a 32-bit count; for example, 3 entries skip 48 bytes.
        /// </summary>
        private void ReadRgbExtraPtgExtraMem()
        {
            var count = this.ReadInt32();
            //cce * PtgExtraMem
            this.Skip(count << 4);
        }

        private Reference ReadUncheckedRfx()
        {
            Reference rfx = default;
            rfx.ImportBiff12(this);
            return rfx;
        }

        /// <summary>
        /// Reads one 32-bit value and stores it through SetColumn2.
        /// </summary>
        private void ReadRgbExtra(
            GrapeCity.Spreadsheet.CalcEngine.ArrayFormulaExpression expression)
        {
            expression.SetColumn2(this.ReadInt32());
        }


        /// <summary>
        /// The first word is passed unchanged; the second is split into its low 14 bits and its top
        /// 2 bits, cast to CellRelation. For 0xC005 this gives 5 and relation 3.
        /// </summary>
        private GrapeCity.CalcEngine.CellReference ReadRgceLocSmall()
        {
            ushort ws = this.ReadUInt16();
            ushort r = this.ReadUInt16();
            return new GrapeCity.CalcEngine.CellReference(ws, r & 0x3FFF, (CellRelation)(byte)(r >> 14));
        }

        /// <summary>
        /// The first and second words are passed whole and the third and fourth are split as in
        /// ReadRgceLocSmall. The constructor gets them in the order first, third, second, fourth.
        /// </summary>
        private RangeReference ReadRgceAreaSmall()
        {
            ushort ws = this.ReadUInt16();
            ushort rf = this.ReadUInt16();
            ushort rl = this.ReadUInt16();
            ushort r2 = this.ReadUInt16();

            return new RangeReference(
                ws, rl & 0x3FFF, (CellRelation)(byte)(rl >> 14),
                rf, r2 & 0x3FFF, (CellRelation)(byte)(r2 >> 14));
        }

        /// <summary>
        /// A range covering all rows (0 to 0x0FFFFF, the last of 1,048,576) gets row -1, and one
        /// covering all columns (0 to 0x3FFF) gets column -1. The corner relations are combined
        /// with AND, so only bits both corners share count.
        /// </summary>
        private protected void CorrectReference(ref RangeReference rangeRef)
        {
            switch (rangeRef._topLeft._relation & rangeRef._bottomRight._relation)
            {
                default: return;
                // A fully absolute range spanning every row and every column marks only its
                // columns; otherwise whichever dimension is complete is marked.
                case CellRelation.AllAbsolute:
                    if (rangeRef._topLeft._row == 0 && rangeRef._bottomRight._row == 0x0FFFFF)
                    {
                        if (rangeRef._topLeft._column == 0 && rangeRef._bottomRight._column == 0x3FFF)
                            rangeRef._topLeft._column = rangeRef._bottomRight._column = -1;
                        else rangeRef._topLeft._row = rangeRef._bottomRight._row = -1;
                    }
                    else if (rangeRef._topLeft._column == 0 && rangeRef._bottomRight._column == 0x3FFF)
                    {
                        rangeRef._topLeft._column = rangeRef._bottomRight._column = -1;
                    }
                    return;

                // RowRelative checks only the rows and ColumnRelative only the columns; any other
                // relation leaves the range unchanged.
                case CellRelation.RowRelative:
                    if (rangeRef._topLeft._row == 0 && rangeRef._bottomRight._row == 0x0FFFFF)
                    {
                        rangeRef._topLeft._row = rangeRef._bottomRight._row = -1;
                    }
                    return;

                case CellRelation.ColumnRelative:
                    if (rangeRef._topLeft._column == 0 && rangeRef._bottomRight._column == 0x3FFF)
                    {
                        rangeRef._topLeft._column = rangeRef._bottomRight._column = -1;
                    }
                    return;
            }
        }
        #endregion
    }

}
