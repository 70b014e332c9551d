/*
 * Reads BIFF12 binary workbook records from a buffered stream and turns their payloads into
 * spreadsheet objects: rich text, wide strings, sheet references and, mostly, parsed formulas.
 * Parse decodes each variable-length record header into Type and DataSize; the Read methods then
 * consume the payload by advancing Offset. A formula is read in two passes. ReadRgce runs the
 * token stream as a postfix stack machine and records placeholders for array constants and similar
 * tokens. ReadParsedFormula or ReadFRTParsedFormula then hands those placeholders to ReadRgcb,
 * which consumes the trailing extra bytes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CE = GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet.IO.Biff12
{
    /// <summary>
    /// Record reader for BIFF12 data; Type holds the record type decoded by the last Parse, and the
    /// base class holds the buffer, DataSize and Offset.
    /// </summary>
    [System.Security.SecuritySafeCritical]
    [System.Diagnostics.DebuggerDisplay("{Type}")]
    sealed class Biff12RecordVisitor : RecordVisitor
    {
        /// <summary>
        /// Set by Parse from the record header; IgnoreACRecord and callers compare it against
        /// RecordType values to decide how to read the payload.
        /// </summary>
        public RecordType Type;

        public unsafe Biff12RecordVisitor(Stream stream, byte[] buffer, byte* startPtr) : base(stream, buffer, startPtr) { }
        /// <summary>
        /// Used only by Clone, which fills the instance itself instead of binding it to a stream.
        /// </summary>
        private Biff12RecordVisitor() { }
        /// <summary>
        /// Builds a second visitor with the same record type; the base-class state is transferred
        /// by CopyTo.
        /// </summary>
        internal Biff12RecordVisitor Clone()
        {
            var visitor = new Biff12RecordVisitor();
            visitor.Type = this.Type;
            this.CopyTo(visitor);
            return visitor;
        }

        // The BIFF12 record header is defined as follows:
        // 1~2 bytes for BrtType
        // 1~4 bytes for byte count of record
        unsafe private protected override byte* Parse(byte* ptr)
        {
            // A type byte of 127 or less is the whole type. Otherwise a second byte follows and
            // becomes the high byte, while the first byte keeps its high bit: bytes 0x80 0x01 give
            // type 0x0180.
            byte b0 = *ptr;
            if (b0 <= 127)
            {
                this.Type = (RecordType)b0;
                ptr++;
            }
            else
            {
                this.Type = (RecordType)((ushort)(ptr[1] << 8) | b0);
                ptr += 2;
            }

            // The size is stored in 1 to 4 bytes of 7 bits each, low group first, and a set high
            // bit means another byte follows. Bytes 0x85 0x02 give (2 << 7) | 5 = 261, and ptr
            // advances by 2.
            int dataSize = *ptr;
            if (dataSize > 127)
            {
                b0 = ptr[1];
                if (b0 > 127)
                {
                    byte b2 = ptr[2];
                    if (b2 > 127)
                    {
                        // The fourth byte is shifted whole, without masking, into bits 21 and up.
                        dataSize = (ptr[3] << 7 * 3) | ((b2 & 127) << 7 * 2) | ((b0 & 127) << 7) | (dataSize & 127);
                        ptr += 4;
                    }
                    else
                    {
                        dataSize = (b2 << 7 * 2) | ((b0 & 127) << 7) | (dataSize & 127);
                        ptr += 3;
                    }
                }
                else
                {
                    dataSize = (b0 << 7) | (dataSize & 127);
                    ptr += 2;
                }
            }
            else
            {
                ptr += 1;
            }
            this.DataSize = dataSize;
            // Offset restarts at 0 because every Read method indexes the payload from the start of
            // the current record.
            this.Offset = 0;
            return ptr;
        }

        internal void IgnoreACRecord()
        {
            // The do-while always advances at least once, so the current record is never tested;
            // the loop stops after consuming BrtACEnd or when no record is left.
            do
            {
            } while (this.MoveNextRecord() && this.Type != RecordType.BrtACEnd);
        }

        public Reference[] ReadUncheckedSqRfX()
        {
            // The count is checked against the bytes left after the count itself; with DataSize 40
            // and Offset 4, at most 36 / 16 = 2 references are accepted, and a negative count
            // throws as well.
            int count = this.ReadInt32();
            // each RfX occupies 16 bytes of the remaining record data
            if (count < 0 || count > (this.DataSize - this.Offset) / 16)
                throw new InvalidDataException();
            Reference[] rqrf = new Reference[count];
            for (int i = 0; i < count; i++)
            {
                // ImportBiff12 is called on each array slot in order and reads that reference's
                // bytes from this visitor.
                rqrf[i].ImportBiff12(this);
            }
            return rqrf;
        }

        public SupportingLink ReadXti()
        {
            // Three 32-bit values are read in order: external link index, first sheet index and
            // last sheet index.
            int eIndex = this.ReadInt32();
            int iTabFirst = this.ReadInt32();
            int iTabLast = this.ReadInt32();
            return new SupportingLink() { Type = SupportLinkType.ExternSheet, ExternalLinkIndex = eIndex, FirstSheetIndex = iTabFirst, LastSheetIndex = iTabLast };
        }

        internal RichText ReadRichStr(ImportContext context, out string plainText)
        {
            // Bit 0 of the flag byte says whether formatting runs follow the text; without it,
            // only plainText is filled and null is returned.
            var flags = this.ReadByte();
            plainText = this.ReadXLWideString();
            if ((flags & 0x1) == 0)
            {
                return null;
            }
            else
            {
                // Run font ids in the record pass through FontIDMapper to become indexes into the
                // workbook font lookup.
                int[] maps = context.FontIDMapper;
                Font[] fonts = context.Workbook._styles._workbookStyleStorage._fonts._valueLookup;

                // size counts the runs. The first run's start and font are read before the loop,
                // so each pass formats the previous run up to the start of the next one.
                var size = this.ReadUInt32();
                var ichFirst = this.ReadUInt16();
                var fontId = maps[this.ReadUInt16()];
                var richText = new RichText(plainText);
                for (uint i = 1; i < size; i++)
                {
                    var ichNext = this.ReadUInt16();
                    var fontIdNext = maps[this.ReadUInt16()];
                    // A mapped font id of 0 leaves that span without formatting.
                    if (fontId != 0)
                        richText.Format(ichFirst, ichNext - ichFirst, fonts[fontId]);
                    ichFirst = ichNext;
                    fontId = fontIdNext;
                }
                // The last run reaches the end of the text. For "Hello" with runs (0, A) and (3,
                // B), the loop formats [0,3) with A, and this formats [3,5) with B.
                if (fontId != 0)
                    richText.Format(ichFirst, plainText.Length - ichFirst, fonts[fontId]);
                return richText;
            }
        }

        /// <summary>
        /// Reads a 32-bit character count followed by that many UTF-16 code units; 3 characters
        /// consume 6 bytes after the count.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public string ReadXLWideString()
        {
            var cchCharacters = this.ReadInt32();
            // A zero count returns at once without reading from Data or moving Offset.
            if (cchCharacters == 0)
                return "";
            int len = cchCharacters + cchCharacters;
            string str = System.Text.Encoding.Unicode.GetString(this.Data, this.Offset, len);
            this.Offset += len;
            return str;
        }
        #region Formular

        // see http://msdn.microsoft.com/en-us/library/dd910430.aspx
        internal void ReadFRTParsedFormula(int contextRow, int contextColumn, ref ParsedFormula parsedFormula)
        {
            // Use section
            var cbRgce = this.ReadInt32();
            // In this layout both byte counts come before any token data. The rgce token bytes are
            // read next, and the rgcb extra bytes come after them.
            var cbRgcb = this.ReadInt32();
            // An empty token stream still has its extra bytes skipped, so Offset lands past the
            // whole formula.
            if (cbRgce == 0) // empty
            {
                if (cbRgcb != 0) this.Skip(cbRgcb);
                parsedFormula.Expression = null;
                return;
            }

            // see http://msdn.microsoft.com/en-us/library/cc313077.aspx
            CE.DynamicArray<CE.Expression> rgbExtra = this.ReadRgce(cbRgce, contextRow, contextColumn, ref parsedFormula);

            // see http://msdn.microsoft.com/en-us/library/dd925087.aspx
            if (cbRgcb != 0)
                this.ReadRgcb(ref parsedFormula, ref rgbExtra, cbRgcb);
        }

        // http://msdn.microsoft.com/en-us/library/dd920358.aspx
        private protected override void ReadRgbExtra(CE.ArrayConstantsExpression expression)
        {
            // Fills one array constant from the extra bytes: a row count and column count, then
            // rows * cols items. Each item is a type byte followed by its value.
            var rows = this.ReadInt32();
            var cols = this.ReadInt32();
            var arrayConstants = new CE.ArrayConstants(rows, cols);
            var arrayValues = arrayConstants.GetArrayItems();

            // Items fill the flat item array in stored order, row by row. Type 0 is a number, 1 a
            // string, 2 a boolean byte where only 1 means true, and 4 an error code followed by 3
            // padding bytes. Any other type byte reads nothing more and leaves the slot unset.
            for (var i = 0; i < (rows * cols); i++)
            {
                switch (this.ReadByte())
                {
                    case 0x00: arrayValues[i].SetValue(this.ReadXNum()); break;
                    case 0x01: arrayValues[i].SetValue(this.ReadLPWideString()); break;
                    case 0x02: arrayValues[i].SetValue(this.ReadByte() == 0x01); break;
                    case 0x04: arrayValues[i].SetValue(this.ReadBErr()); this.Skip(3); break;
                }
            }
            expression.ConstantValue = arrayConstants;
        }

        // http://msdn.microsoft.com/en-us/library/dd906265.aspx
        // http://msdn.microsoft.com/en-us/library/dd923931.aspx
        private CE.RangeReference ReadRgceAreaRel()
        {
            // Both rows come first, then both column words. In each column word, the low 14 bits
            // are the column and the top two bits are the cell relation; 0xC005 gives column 5
            // with relation 3.
            var r1 = this.ReadInt32();
            var r2 = this.ReadInt32();
            var colRow1 = this.ReadUInt16();
            var colRow2 = this.ReadUInt16();
            var range = new CE.RangeReference(
                r1, colRow1 & 0x3FFF, (CE.CellRelation)(colRow1 >> 14),
                r2, colRow2 & 0x3FFF, (CE.CellRelation)(colRow2 >> 14));
            // Unlike ReadRgceArea, no context cell is removed here; the values are kept as read
            // and only passed through CorrectReference.
            CorrectReference(ref range);
            return range;
        }

        // http://msdn.microsoft.com/en-us/library/dd908544.aspx
        // http://msdn.microsoft.com/en-us/library/dd921834.aspx
        private CE.CellReference ReadRgceLocRel(int contextRow, int contextColumn)
        {
            // Reads a 32-bit row and a column word whose top two bits give the relation. Depending
            // on the relation, the row and/or column is shifted by a full sheet length, 1048576
            // rows or 16384 columns, when adding the context cell would leave the sheet.
            var row = this.ReadInt32();
            var colRow = this.ReadUInt16();
            var column = colRow & 0x3FFF;
            var relation = (CE.CellRelation)(colRow >> 14);
            int tmp;
            switch (relation)
            {
                // For this relation, the row is adjusted when row plus contextRow falls outside 0
                // to 1048575. Every path then jumps into the None case, so the column is adjusted
                // too.
                case CE.CellRelation.Column: // RelN
                    tmp = row + contextRow;
                    if (tmp >= 1048576)
                    {
                        row -= 1048576;
                        goto case CE.CellRelation.None;
                    }
                    if (tmp < 0)
                    {
                        row += 1048576;
                        goto case CE.CellRelation.None;
                    }
                    goto case CE.CellRelation.None;
                // Only the row is adjusted here. With contextRow 0 and a stored row of -1, tmp is
                // -1, so the row becomes 1048575.
                case CE.CellRelation.Row: // ColN
                    tmp = row + contextRow;
                    if (tmp >= 1048576)
                        row -= 1048576;
                    else if (tmp < 0)
                        row += 1048576;
                    break;
                // Only the column is adjusted here. A stored column of 16383 with contextColumn 5
                // gives 16388, so the column becomes -1. Relation values not listed in the switch
                // leave both values unchanged.
                case CE.CellRelation.None: // RC
                    tmp = column + contextColumn;
                    if (tmp >= 16384)
                        column -= 16384;
                    else if (tmp < 0)
                        column += 16384;
                    break;
            }
            return new CE.CellReference(row, column, relation);
        }

        /// <summary>
        /// In this layout the token byte count comes first, then the tokens, then the extra byte
        /// count and the extra bytes, unlike ReadFRTParsedFormula where both counts lead.
        /// </summary>
        internal void ReadParsedFormula(int contextRow, int contextColumn, ref ParsedFormula parsedFormula)
        {
            var cce = this.ReadInt32();
            if (cce == 0) // empty
            {
                // On an empty formula, the second count is the size of the extra bytes, which are
                // skipped so the next read starts after the formula.
                cce = this.ReadInt32();
                if (cce != 0) this.Skip(cce);
                parsedFormula.Expression = null;
                return;
            }

            // see http://msdn.microsoft.com/en-us/library/cc313077.aspx
            var rgbExtra = this.ReadRgce(cce, contextRow, contextColumn, ref parsedFormula);

            // see http://msdn.microsoft.com/en-us/library/dd925087.aspx
            cce = this.ReadInt32();
            // Extra bytes are read only after all tokens, because ReadRgce creates, in token
            // order, the placeholders that ReadRgcb fills.
            if (cce != 0)
                this.ReadRgcb(ref parsedFormula, ref rgbExtra, cce);
        }

        // http://msdn.microsoft.com/en-us/library/dd910305.aspx
        // http://msdn.microsoft.com/en-us/library/dd922346.aspx
        CE.RangeReference ReadRgceArea(int contextRow, int contextColumn)
        {
            // Same byte layout as ReadRgceAreaRel, but the context cell is removed with
            // DeapplyContextCell before the reference is corrected.
            var r1 = this.ReadInt32();
            var r2 = this.ReadInt32();
            var colRow1 = this.ReadUInt16();
            var colRow2 = this.ReadUInt16();
            var range = new CE.RangeReference(
                r1, colRow1 & 0x3FFF, (CE.CellRelation)(colRow1 >> 14),
                r2, colRow2 & 0x3FFF, (CE.CellRelation)(colRow2 >> 14));
            range.DeapplyContextCell(contextRow, contextColumn);
            CorrectReference(ref range);
            return range;
        }

        /// <summary>
        /// Converts cce bytes of postfix formula tokens into one expression tree, stored in
        /// parsedFormula.Expression. Returns the placeholders that need the extra bytes. Operand
        /// tokens reach LOOP_END and push lastExpr. Operator tokens rewrite the stack top in place
        /// and use continue, which in this do-while jumps straight to the offset check.
        /// </summary>
        private CE.DynamicArray<CE.Expression> ReadRgce(int cce, int contextRow, int contextColumn, ref ParsedFormula parsedFormula)
        {
            var rgbExtra = new CE.DynamicArray<CE.Expression>(0);

            // The loop runs until Offset reaches the end of this formula's tokens; the extra bytes
            // that follow are left for ReadRgcb.
            var endOffset = this.Offset + cce;
            int capacity;
            // The stack starts with 128 slots and doubles at LOOP_END whenever a push would
            // overflow.
            CE.Expression[] stack = new CE.Expression[capacity = 128];
            var stackSize = 0;
            CE.Expression lastExpr = null;
            // Set when a name token refers to a defined name flagged as a future function. A later
            // function token with index 0xFF resolves its function through this name.
            string futureFunctionName = null;
            CE.Function function;
            int argCount;
            CE.Expression[] arguments;
            CE.Expression sourceExpr;
            ushort iref;
            CE.CellReference cellRef;
            CE.RangeReference rangeRef;

            do
            {
                // For "1+2", the tokens Int 1, Int 2 and Add leave the stack as [1], then [1, 2],
                // then [Add(1, 2)].
                PtgType opType = this.ReadPtgType();
                switch (opType)
                {
                    // Reads a row into a placeholder, which is both pushed and recorded in
                    // rgbExtra for the extra-byte pass.
                    case PtgType.PtgExp: // Indicates an array formula or a shared formula.
                        var rgbExtraExpr = new RgbExtraExpression(RgbExtraExpression.RgbExtraType.PtgExtraCol);
                        rgbExtraExpr._row = this.ReadInt32();
                        lastExpr = rgbExtraExpr;
                        rgbExtra.Add(rgbExtraExpr);
                        goto LOOP_END;

                    case PtgType.PtgAdd:
                        // Each binary operator pops the right operand and replaces the left one
                        // with the combined node, so the stack shrinks by one and never needs
                        // resizing.
                        --stackSize;
                        stack[stackSize - 1] = CE.AddOperatorExpression.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgSub:
                        --stackSize;
                        stack[stackSize - 1] = CE.SubtractOperatorExpression.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgMul:
                        --stackSize;
                        stack[stackSize - 1] = CE.MultiplyOperatorExpression.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgDiv:
                        --stackSize;
                        stack[stackSize - 1] = CE.DivideOperatorExpression.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgPower:
                        --stackSize;
                        stack[stackSize - 1] = CE.ExponentOperatorExpression.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgConcat:
                        --stackSize;
                        stack[stackSize - 1] = CE.ConcatOperatorExpression.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgLt:
                        --stackSize;
                        stack[stackSize - 1] = CE.LogicalOperatorExpression<CE.BuiltInDatas.LessThanOperator>.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgLe:
                        --stackSize;
                        stack[stackSize - 1] = CE.LogicalOperatorExpression<CE.BuiltInDatas.LessThanOrEqualsOperator>.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgEq:
                        --stackSize;
                        stack[stackSize - 1] = CE.LogicalOperatorExpression<CE.BuiltInDatas.EqualsOperator>.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgGe:
                        --stackSize;
                        stack[stackSize - 1] = CE.LogicalOperatorExpression<CE.BuiltInDatas.GreaterThanOrEqualsOperator>.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgGt:
                        --stackSize;
                        stack[stackSize - 1] = CE.LogicalOperatorExpression<CE.BuiltInDatas.GreaterThanOperator>.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgNe:
                        --stackSize;
                        stack[stackSize - 1] = CE.LogicalOperatorExpression<CE.BuiltInDatas.DoesNotEqualsOperator>.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgIsect:
                        --stackSize;
                        stack[stackSize - 1] = CE.IntersectOperatorExpression.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgUnion:
                        --stackSize;
                        stack[stackSize - 1] = CE.UnionOperatorExpression.Create(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgRange:
                        --stackSize;
                        stack[stackSize - 1] = new CE.RangeOperatorExpression(stack[stackSize - 1], stack[stackSize]);
                        continue;
                    case PtgType.PtgUPlus:
                        // Unary operators and parentheses replace the top item without changing
                        // the stack size.
                        stack[stackSize - 1] = CE.PlusOperatorExpression.Create(stack[stackSize - 1]);
                        continue;
                    case PtgType.PtgUMinus:
                        stack[stackSize - 1] = CE.NegateOperatorExpression.Create(stack[stackSize - 1]);
                        continue;
                    case PtgType.PtgPercent:
                        stack[stackSize - 1] = CE.PercentageOperatorExpression.Create(stack[stackSize - 1]);
                        continue;
                    case PtgType.PtgParen:
                        stack[stackSize - 1] = new CE.ParenthesesExpression(stack[stackSize - 1]);
                        continue;

                    case PtgType.PtgMissArg:
                        lastExpr = CE.EmptyExpression.Instance;
                        goto LOOP_END;
                    case PtgType.PtgStr:
                        lastExpr = new CE.StringExpression(this.ReadLPWideString());
                        goto LOOP_END;
                    case PtgType.Ptg_0x18:
                        // A second type byte selects the sub-token; PtgList and PtgSxName are the
                        // only ones with dedicated handling.
                        PtgType2 opType2 = this.ReadPtgType2();
                        switch (opType2)
                        {
                            case PtgType2.PtgList:
                                var ixti = this.ReadUInt16();
                                var listOptions = this.ReadUInt16();
                                var idTable = this.ReadUInt32();
                                var idColFirst = this.ReadUInt16();
                                var idColLast = this.ReadUInt16();

                                // Bits 2 to 6 of the options word give the item flags. When either
                                // the fHashingThis or the fReserved bit is set, or the table id is
                                // not found in the workbook, no structured reference is built.
                                var flags = (listOptions >> 2) & 0x1F;
                                var fHashingThis = (listOptions & 0x1000) != 0;
                                var fReserved = (listOptions & 0x2000) != 0;
                                if (fHashingThis || fReserved)
                                    goto LOOP_END;

                                var table = parsedFormula.Workbook.GetTable(idTable);
                                if (table == null)
                                    goto LOOP_END;

                                // A flag value of 1 is replaced by 142 before the cast to the
                                // specifier type.
                                var items = (CE.StructuredItemSpecifiers)(byte)(flags == 1 ? 142 : flags);
                                // The low two bits choose the column part: 0 refers to the whole
                                // table with column id -1, 1 to the column at idColFirst, and 2 to
                                // the span from idColFirst to idColLast.
                                switch (listOptions & 3)
                                {
                                    case 0:
                                        lastExpr = new CE.StructuredReferenceExpression(table, items, -1);
                                        goto LOOP_END;
                                    case 1:
                                        lastExpr = new CE.StructuredReferenceExpression(table, items, (int)table._tableColumns[idColFirst]._id);
                                        goto LOOP_END;
                                    case 2:
                                        lastExpr = new CE.StructuredReferenceExpression(table, items, (int)table._tableColumns[idColFirst]._id, (int)table._tableColumns[idColLast]._id);
                                        goto LOOP_END;
                                }
                                goto LOOP_END;
                            case PtgType2.PtgSxName:
                                this.Skip(5);
                                goto LOOP_END;
                        }
                        goto LOOP_END;

                    case PtgType.PtgErr:
                        lastExpr = CE.ErrorExpression.Get(this.ReadBErr());
                        goto LOOP_END;
                    case PtgType.PtgBool:
                        lastExpr = this.ReadByte() == 1 ? CE.BooleanExpression.True : CE.BooleanExpression.False;
                        goto LOOP_END;
                    case PtgType.PtgInt:
                        lastExpr = CE.IntegerExpression.Create(this.ReadUInt16());
                        goto LOOP_END;
                    case PtgType.PtgNum:
                        lastExpr = new CE.DoubleExpression(this.ReadXNum());
                        goto LOOP_END;

                    case PtgType.PtgArray_Value:
                    case PtgType.PtgArray_Array:
                        // The 14 skipped bytes carry no data used here. The constants arrive
                        // later, so a null-valued placeholder is pushed and recorded in rgbExtra.
                        this.Skip(14);
                        lastExpr = new CE.ArrayConstantsExpression(null);
                        rgbExtra.Add(lastExpr);
                        goto LOOP_END;

                    case PtgType.PtgFunc:
                    case PtgType.PtgFunc_Value:
                    case PtgType.PtgFunc_Array:
                        var funcInd = this.ReadInt16();
                        // Index 0xFF means the function is named by the preceding future-function
                        // name token and is resolved through the formula engine.
                        function = funcInd != 0xFF ? CE.BuiltInDatas.GetFunction((CE.BuiltinFunction)funcInd) : parsedFormula.FormulaEngine.ResolveFunction(futureFunctionName);
                        // Fixed-argument functions store no count, so the function's minimum
                        // argument count is used.
                        argCount = function.MinArgs;
                        goto FUNC;

                    case PtgType.PtgFuncVar:
                    case PtgType.PtgFuncVar_Value:
                    case PtgType.PtgFuncVar_Array:
                        // Variable-argument functions store their argument count in a byte, then a
                        // 16-bit function index.
                        argCount = this.ReadByte();
                        var iftCeArg = this.ReadInt16();
                        // With the top bit set, the call becomes the engine's unknown function,
                        // whatever the index bits hold.
                        if ((iftCeArg & 0x8000) != 0) // fPrompt
                        {
                            function = CE.Function.UnknownFunction.Default;
                        }
                        else
                        {
                            funcInd = (short)(iftCeArg & 0x7FFF);
                            if (funcInd != 0xFF)
                            {
                                function = CE.BuiltInDatas.GetFunction((CE.BuiltinFunction)funcInd);
                            }
                            else
                            {
                                // The record's count includes the name token, but the PtgName
                                // branch used continue without pushing, so one fewer item is on
                                // the stack.
                                --argCount;
                                function = parsedFormula.FormulaEngine.ResolveFunction(futureFunctionName);
                            }
                        }

                    // The top argCount items become the arguments in stack order, and are replaced
                    // by one call node. For SUM(A1, B1) with stack [x, A1, B1] and argCount 2, the
                    // stack becomes [x, SUM(A1, B1)].
                    FUNC:
                        if (argCount == 0)
                        {
                            arguments = null;
                        }
                        else
                        {
                            arguments = new CE.Expression[argCount];
                            Array.Copy(stack, stackSize - argCount, arguments, 0, argCount);
                        }

                        stackSize -= argCount;
                        stack[stackSize++] = parsedFormula.FormulaEngine.CreateFunction(function, arguments, false);
                        continue;

                    case PtgType.PtgName:
                    case PtgType.PtgName_Value:
                    case PtgType.PtgName_Array:
                        // Names local to this workbook have no source expression and share the
                        // code below with external names.
                        sourceExpr = null;
                        goto PtgName;
                    case PtgType.PtgNameX:
                    case PtgType.PtgNameX_Value:
                    case PtgType.PtgNameX_Array:
                        iref = this.ReadUInt16();
                        // If the reference index cannot be resolved, the whole formula becomes
                        // #N/A and parsing stops. The empty list returned means no extra bytes are
                        // matched to placeholders.
                        sourceExpr = this.GetReferenceSourceExpression(iref, ref parsedFormula, true);
                        if (sourceExpr == null)
                        {
                            parsedFormula.Expression = CE.ErrorExpression.Get(CE.CalcError.NA);
                            return new CE.DynamicArray<CE.Expression>(0);
                        }
                        else
                        {
                            goto PtgName;
                        }
                    // The name index in the token is 1-based; itab converts it to a position in
                    // the relevant defined-name list.
                    PtgName:
                        CE.IReferenceSource refSource = sourceExpr != null
                            && sourceExpr._exprType == CE.ExpressionTypes.Constant
                            ? ((CE.ConstantExpression<CE.IReferenceSource>)sourceExpr).ConstantValue
                            : null;
                        var itab = this.ReadInt32() - 1;
                        var extBook = refSource as ExternalWorkbook;
                        // External workbook names are looked up by workbook index and name
                        // position. A sheet-scoped name gets a qualifier only when its sheet is
                        // not the formula's own sheet. A workbook-scoped name is qualified by the
                        // source expression.
                        if (extBook != null)
                        {
                            var extDefinedName = parsedFormula.ExternalDefinedNameSet[extBook._workbookIndex][itab];
                            lastExpr = new DefinedNameExpression<DefinedName>(extDefinedName);
                            if (extDefinedName._worksheet != null)
                            {
                                if (extDefinedName._worksheet != parsedFormula.Worksheet)
                                    lastExpr = new CE.DefinedNameScopedExpression(new ExternalReferenceSourceExpression((ExternalWorksheet)extDefinedName._worksheet), lastExpr);
                            }
                            else if (sourceExpr != null)
                            {
                                lastExpr = new CE.DefinedNameScopedExpression(sourceExpr, lastExpr);
                            }
                        }
                        else if (parsedFormula.DefinedNames != null)
                        {
                            var name = parsedFormula.DefinedNames[itab];
                            // A future-function name only records its text for the following
                            // function token and uses continue, so nothing is pushed.
                            if ((name._flags & DefinedName.DefinedNameFlags.FutureFunction) != 0)
                            {
                                futureFunctionName = name.Name;
                                continue;
                            }
                            else
                            {
                                // A cached expression on the name is reused when present;
                                // otherwise a new name expression wraps it.
                                lastExpr = name._dnExpression != null ? name._dnExpression : new DefinedNameExpression<DefinedName>(name);
                                if (name._worksheet != null)
                                {
                                    if (name._worksheet != parsedFormula.Worksheet)
                                        lastExpr = new CE.DefinedNameScopedExpression(new CE.ReferenceSourceExpression(name._worksheet), lastExpr);
                                }
                                else if (sourceExpr != null)
                                {
                                    lastExpr = new CE.DefinedNameScopedExpression(sourceExpr, lastExpr);
                                }
                            }

                        }
                        else
                        {
                            // Without a defined-name list the name cannot be resolved and becomes
                            // #NAME?.
                            lastExpr = CE.ErrorExpression.Get(CE.CalcError.Name);
                        }
                        goto LOOP_END;

                    case PtgType.PtgRef:
                    case PtgType.PtgRef_Value:
                    case PtgType.PtgRef_Array:
                        // The context cell is removed from the reference as it is read; see
                        // ReadRgceLoc.
                        cellRef = this.ReadRgceLoc(contextRow, contextColumn);
                        lastExpr = new CE.CellReferenceExpression(cellRef);
                        goto LOOP_END;
                    case PtgType.PtgArea:
                    case PtgType.PtgArea_Value:
                    case PtgType.PtgArea_Array:
                        rangeRef = this.ReadRgceArea(contextRow, contextColumn);
                        OpenXmlHelper.CorrectRelativeReference(ref rangeRef, contextRow, contextColumn);
                        lastExpr = CE.RangeReferenceExpression.Create(ref rangeRef, null);
                        goto LOOP_END;

                    // Memory-area tokens push nothing, but they add a placeholder to rgbExtra so
                    // that later placeholders stay aligned with their extra bytes.
                    case PtgType.PtgMemArea:
                    case PtgType.PtgMemArea_Value:
                    case PtgType.PtgMemArea_Array:
                        this.Skip(6);
                        rgbExtra.Add(new RgbExtraExpression(RgbExtraExpression.RgbExtraType.PtgExtraMem));
                        continue;
                    case PtgType.PtgMemErr:
                    case PtgType.PtgMemErr_Value:
                    case PtgType.PtgMemErr_Array:
                        // The remaining memory tokens are skipped by their fixed size and leave
                        // both the stack and rgbExtra unchanged.
                        this.Skip(6);
                        continue;
                    case PtgType.PtgMemNoMem:
                    case PtgType.PtgMemNoMem_Value:
                    case PtgType.PtgMemNoMem_Array:
                        this.Skip(6);
                        continue;
                    case PtgType.PtgMemFunc:
                    case PtgType.PtgMemFunc_Value:
                    case PtgType.PtgMemFunc_Array:
                        this.Skip(2);
                        continue;
                    case PtgType.PtgRefErr:
                    case PtgType.PtgRefErr_Value:
                    case PtgType.PtgRefErr_Array:
                        // The 6 bytes of the reference are skipped; the token becomes #REF!.
                        lastExpr = CE.ErrorExpression.Get(CE.CalcError.Ref);
                        this.Skip(6);
                        goto LOOP_END;
                    case PtgType.PtgAreaErr:
                    case PtgType.PtgAreaErr_Value:
                    case PtgType.PtgAreaErr_Array:
                        lastExpr = CE.ErrorExpression.Get(CE.CalcError.Ref);
                        this.Skip(12);
                        goto LOOP_END;

                    case PtgType.PtgRefN:
                    case PtgType.PtgRefN_Value:
                    case PtgType.PtgRefN_Array:
                        cellRef = this.ReadRgceLocRel(contextRow, contextColumn);
                        lastExpr = new CE.CellReferenceExpression(cellRef);
                        goto LOOP_END;
                    case PtgType.PtgAreaN:
                    case PtgType.PtgAreaN_Value:
                    case PtgType.PtgAreaN_Array:
                        rangeRef = this.ReadRgceAreaRel();
                        OpenXmlHelper.CorrectRelativeReference(ref rangeRef, contextRow, contextColumn);
                        lastExpr = CE.RangeReferenceExpression.Create(ref rangeRef, null);
                        goto LOOP_END;
                    case PtgType.PtgRef3d:
                    case PtgType.PtgRef3d_Value:
                    case PtgType.PtgRef3D_Array:
                        {
                            iref = this.ReadUInt16();
                            var parsedType = parsedFormula.Type;
                            // For these formula types, the cell location is read with the relative
                            // rules; for all others, the context cell is removed.
                            if (parsedType == ParsedFormula.ParsedType.Name ||
                            parsedType == ParsedFormula.ParsedType.CF ||
                            parsedType == ParsedFormula.ParsedType.DV ||
                            parsedType == ParsedFormula.ParsedType.NamedExpression)
                            {
                                cellRef = this.ReadRgceLocRel(contextRow, contextColumn);
                            }
                            else
                            {
                                cellRef = this.ReadRgceLoc(contextRow, contextColumn);
                            }

                            // The location is read before this check, so its bytes are consumed
                            // even when the sheet part becomes #REF!.
                            if (iref == ushort.MaxValue)
                            {
                                lastExpr = CE.ErrorExpression.Get(CE.CalcError.Ref);
                                goto LOOP_END;
                            }

                            CE.Expression refSrcExp = this.GetReferenceSourceExpression(iref, ref parsedFormula, acceptWorkbookRef: false);
                            if (refSrcExp == null)
                            {
                                parsedFormula.Expression = CE.ErrorExpression.Get(CE.CalcError.NA);
                                return new CE.DynamicArray<CE.Expression>(0);
                            }
                            else
                            {
                                // Builds a sheet-qualified cell reference from the resolved source
                                // and the cell.
                                lastExpr = CE.SourceOperatorExpression.Create(parsedFormula.FormulaEngine, ref refSrcExp, new CE.CellReferenceExpression(cellRef));
                                goto LOOP_END;
                            }

                        }

                    case PtgType.PtgArea3D:
                    case PtgType.PtgArea3d_Value:
                    case PtgType.PtgArea3D_Array:
                        iref = this.ReadUInt16();
                        // The 12 area bytes still have to be skipped because the area is not read
                        // on this path.
                        if (iref == ushort.MaxValue)
                        {
                            lastExpr = CE.ErrorExpression.Get(CE.CalcError.Ref);
                            this.Skip(12);
                            goto LOOP_END;
                        }
                        // Without support links, the formula becomes #N/A. Jumping to FINISH
                        // bypasses the final stack check, which would otherwise overwrite this
                        // result.
                        if (parsedFormula.SupportLinks == null)
                        {
                            parsedFormula.Expression = CE.ErrorExpression.Get(CE.CalcError.NA);
                            rgbExtra.ClearIfNeeded(16);
                            goto FINISH;
                        }

                        switch (parsedFormula.Type)
                        {
                            // Only the Name type uses the relative area reader here; every other
                            // type, including CF and DV, removes the context cell.
                            case ParsedFormula.ParsedType.Name:
                                rangeRef = this.ReadRgceAreaRel();
                                break;
                            default:
                                rangeRef = this.ReadRgceArea(contextRow, contextColumn);
                                break;
                        }

                        CE.Expression incSrcExp = this.GetReferenceSourceExpression(iref, ref parsedFormula, acceptWorkbookRef: false);
                        if (incSrcExp == null)
                        {
                            parsedFormula.Expression = CE.ErrorExpression.Get(CE.CalcError.NA);
                            return new CE.DynamicArray<CE.Expression>(0);
                        }
                        else
                        {
                            lastExpr = CE.SourceOperatorExpression.Create(parsedFormula.FormulaEngine, ref incSrcExp, CE.RangeReferenceExpression.Create(ref rangeRef, null));
                            goto LOOP_END;
                        }

                    case PtgType.PtgRefErr3D:
                    case PtgType.PtgRefErr3d_Value:
                    case PtgType.PtgRefErr3D_Array:
                        iref = this.ReadUInt16();
                        // The location bytes are skipped before the index check, so every path
                        // leaves Offset past the token; the result keeps the sheet qualifier but
                        // refers to #REF!.
                        this.Skip(6);
                        if (iref == ushort.MaxValue)
                        {
                            lastExpr = CE.ErrorExpression.Get(CE.CalcError.Ref);
                            goto LOOP_END;
                        }

                        CE.Expression irSrcExp = this.GetReferenceSourceExpression(iref, ref parsedFormula, acceptWorkbookRef: false);
                        if (irSrcExp == null)
                        {
                            parsedFormula.Expression = CE.ErrorExpression.Get(CE.CalcError.NA);
                            return new CE.DynamicArray<CE.Expression>(0);
                        }
                        else
                        {
                            lastExpr = CE.SourceOperatorExpression.Create(parsedFormula.FormulaEngine, ref irSrcExp,
                                CE.ErrorExpression.Get(CE.CalcError.Ref));
                            goto LOOP_END;
                        }

                    case PtgType.PtgAreaErr3D:
                    case PtgType.PtgAreaErr3d_Value:
                    case PtgType.PtgAreaErr3D_Array:
                        iref = this.ReadUInt16();
                        this.Skip(12);
                        if (iref == ushort.MaxValue)
                        {
                            lastExpr = CE.ErrorExpression.Get(CE.CalcError.Ref);
                            goto LOOP_END;
                        }

                        CE.Expression erSrcExp = this.GetReferenceSourceExpression(iref, ref parsedFormula, acceptWorkbookRef: false);
                        if (erSrcExp == null)
                        {
                            parsedFormula.Expression = CE.ErrorExpression.Get(CE.CalcError.NA);
                            return new CE.DynamicArray<CE.Expression>(0);
                        }
                        else
                        {
                            // A deleted area is shown as the sheet qualifier applied to the range
                            // #REF!:#REF!.
                            var errExpr = CE.ErrorExpression.Get(CE.CalcError.Ref);
                            lastExpr = CE.SourceOperatorExpression.Create(parsedFormula.FormulaEngine, ref erSrcExp,
                                new CE.RangeOperatorExpression(errExpr, errExpr));
                            goto LOOP_END;
                        }

                    case PtgType.PtgAttr:
                        // The attribute byte decides how many bytes follow. The listed values
                        // carry a 2-byte payload that is skipped without touching the stack.
                        var grbit = this.ReadByte();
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
                                this.Skip(2);
                                continue;
                            case 0x04:
                                var wAttr = this.ReadUInt16();
                                // A count word is followed by count + 1 16-bit entries; a count of
                                // 3 skips 8 bytes.
                                this.Skip((wAttr + 1) * 2);
                                continue;
                            case 0x10:
                                this.Skip(2);
                                // This attribute wraps the current top item in a SUM call,
                                // replacing it in place.
                                stack[stackSize - 1] = parsedFormula.FormulaEngine.CreateFunction(CE.BuiltInDatas.GetFunction(CE.BuiltinFunction.Sum), new CE.Expression[] { stack[stackSize - 1] }, false);
                                continue;
                        }
                        goto LOOP_END;
                    default:
                        // Any unhandled token type aborts the whole read with
                        // NotSupportedException.
                        throw new NotSupportedException();
                }
            // The common push for operand tokens; lastExpr holds the value each branch produced.
            LOOP_END:
                if (stackSize == capacity)
                    Array.Resize(ref stack, capacity <<= 1);
                stack[stackSize++] = lastExpr;
            } while (this.Offset < endOffset);

            // A well-formed formula leaves exactly one tree on the stack; any other count results
            // in a null expression.
            if (stackSize != 1)
                parsedFormula.Expression = null;
            else
                parsedFormula.Expression = stack[0];

        // Reached from the loop end and from the missing support-links path; both return the
        // placeholders gathered so far.
        FINISH:
            return rgbExtra;
        }

        // http://msdn.microsoft.com/en-us/library/dd927956.aspx
        // Refers to a single cell in the worksheet that a formula is in.
        private CE.CellReference ReadRgceLoc(int contextRow, int contextColumn)
        {
            // Reads a 32-bit row and a column word, with the column in the low 14 bits and the
            // relation in the top two. DeapplyContextCell then removes the formula's own cell from
            // the stored values.
            var row = this.ReadInt32();
            var colRow = this.ReadUInt16();
            var cellRef = new CE.CellReference(
                row: row, column: colRow & 0x3FFF, relation: (CE.CellRelation)(colRow >> 14));
            cellRef.DeapplyContextCell(contextRow, contextColumn);
            return cellRef;
        }
        #endregion
    }
}
