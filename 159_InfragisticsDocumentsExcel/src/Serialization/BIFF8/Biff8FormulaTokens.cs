using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;

namespace Infragistics.Documents.Excel.Serialization.BIFF8
{
    /// <summary>
    /// Converts formula tokens to and from BIFF8 parsed expressions (ptg codes). Functions are
    /// stored by their BIFF8 number; a function that has none can't be saved in this format.
    /// </summary>
    internal static class Biff8FormulaTokens
    {
        private const byte PtgTbl = 0x02, PtgParen = 0x15, PtgStr = 0x17, PtgErr = 0x1C, PtgBool = 0x1D, PtgInt = 0x1E, PtgNum = 0x1F;
        private const byte PtgFuncVar = 0x42, PtgRef = 0x24, PtgArea = 0x25, PtgRef3d = 0x3A, PtgArea3d = 0x3B;

        private static readonly string[] BinaryOperators = { null, null, null, "+", "-", "*", "/", "^", "&", "<", "<=", "=", ">=", ">", "<>" };
        private static readonly Dictionary<string, byte> UnaryOperators = new Dictionary<string, byte> { { "+", 0x12 }, { "-", 0x13 }, { "%", 0x14 } };
        private static readonly byte[] ErrorCodes = { 0x17, 0x0F, 0x07, 0x2A, 0x24, 0x00, 0x1D };

        internal static byte GetErrorNumber(ExcelCalcErrorCode code)
        {
            return ErrorCodes[(int)code];
        }

        internal static ExcelCalcErrorCode GetErrorCode(byte number)
        {
            int index = Array.IndexOf(ErrorCodes, number);
            return index < 0 ? ExcelCalcErrorCode.Value : (ExcelCalcErrorCode)index;
        }

        /// <summary>Encodes the formula; sheetIndexes gives the EXTERNSHEET index of a sheet name.</summary>
        internal static byte[] Encode(Formula formula, Func<string, ushort> sheetIndexes)
        {
            MemoryStream data = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(data);
            foreach (FormulaToken token in formula.Tokens)
            {
                if (token is TblToken)
                {
                    writer.Write(PtgTbl);
                    writer.Write((ushort)token.Row);
                    writer.Write((ushort)token.Column);
                    continue;
                }

                switch (token.Type)
                {
                    case FormulaTokenType.Number:
                        if (token.Number >= 0 && token.Number <= ushort.MaxValue && token.Number == Math.Floor(token.Number))
                        {
                            writer.Write(PtgInt);
                            writer.Write((ushort)token.Number);
                        }
                        else
                        {
                            writer.Write(PtgNum);
                            writer.Write(token.Number);
                        }
                        break;
                    case FormulaTokenType.String:
                        writer.Write(PtgStr);
                        writer.Write((byte)token.Text.Length);
                        writer.Write((byte)0x01);
                        writer.Write(Encoding.Unicode.GetBytes(token.Text));
                        break;
                    case FormulaTokenType.Boolean:
                        writer.Write(PtgBool);
                        writer.Write((byte)(token.Boolean ? 1 : 0));
                        break;
                    case FormulaTokenType.Error:
                        writer.Write(PtgErr);
                        writer.Write(ErrorCodes[(int)token.Error]);
                        break;
                    case FormulaTokenType.Reference:
                        writer.Write(token.SheetName == null ? PtgRef : PtgRef3d);
                        if (token.SheetName != null)
                            writer.Write(sheetIndexes(token.SheetName));
                        writer.Write((ushort)token.Row);
                        writer.Write(ColumnField(token.Column, token.RowAbsolute, token.ColumnAbsolute));
                        break;
                    case FormulaTokenType.Area:
                        writer.Write(token.SheetName == null ? PtgArea : PtgArea3d);
                        if (token.SheetName != null)
                            writer.Write(sheetIndexes(token.SheetName));
                        writer.Write((ushort)token.Row);
                        writer.Write((ushort)token.Row2);
                        writer.Write(ColumnField(token.Column, token.RowAbsolute, token.ColumnAbsolute));
                        writer.Write(ColumnField(token.Column2, token.Row2Absolute, token.Column2Absolute));
                        break;
                    case FormulaTokenType.Parentheses:
                        writer.Write(PtgParen);
                        break;
                    case FormulaTokenType.Operator:
                        writer.Write(token.IsUnary ? UnaryOperators[token.Text] : (byte)Array.IndexOf(BinaryOperators, token.Text));
                        break;
                    case FormulaTokenType.Function:
                        Function function = Function.GetFunction(token.Text);
                        if (function == null || function.IsAddIn)
                            throw new NotSupportedException(Utilities.GetString("LE_NotSupportedException_FunctionNotInFormat", token.Text));
                        writer.Write(PtgFuncVar);
                        writer.Write((byte)token.ArgumentCount);
                        writer.Write((ushort)function.ID);
                        break;
                }
            }
            return data.ToArray();
        }

        // Relative flags sit in the top bits of the column: bit 14 column, bit 15 row.
        private static ushort ColumnField(short column, bool rowAbsolute, bool columnAbsolute)
        {
            int field = column & 0x3FFF;
            if (!columnAbsolute)
                field |= 0x4000;
            if (!rowAbsolute)
                field |= 0x8000;
            return (ushort)field;
        }

        /// <summary>Decodes a parsed expression; sheetNames gives the sheet of an EXTERNSHEET index.</summary>
        internal static Formula Decode(byte[] data, Func<ushort, string> sheetNames)
        {
            return Decode(data, sheetNames, FormulaType.Formula);
        }

        /// <summary>
        /// Decodes a parsed expression of the given kind: the formulas of objects (Excel97RGCE)
        /// may hold the ptgTbl token of an embedded object.
        /// </summary>
        internal static Formula Decode(byte[] data, Func<ushort, string> sheetNames, FormulaType type)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(data));
            List<FormulaToken> tokens = new List<FormulaToken>();
            while (reader.BaseStream.Position < data.Length)
            {
                byte ptg = reader.ReadByte();
                // Operand ptgs come in reference, value and array classes (0x20, 0x40, 0x60 bits).
                byte baseCode = ptg >= 0x20 ? (byte)((ptg & 0x1F) | 0x20) : ptg;
                FormulaToken token = new FormulaToken();

                if (ptg == PtgTbl && type == FormulaType.Excel97RGCE)
                {
                    token = new TblToken();
                    token.Row = reader.ReadUInt16();
                    token.Column = (short)reader.ReadUInt16();
                }
                else if (ptg > 0 && ptg < BinaryOperators.Length && BinaryOperators[ptg] != null)
                {
                    token.Type = FormulaTokenType.Operator;
                    token.Text = BinaryOperators[ptg];
                }
                else if (ptg >= 0x12 && ptg <= 0x14)
                {
                    token.Type = FormulaTokenType.Operator;
                    token.IsUnary = true;
                    token.Text = ptg == 0x12 ? "+" : ptg == 0x13 ? "-" : "%";
                }
                else if (ptg == PtgParen)
                    token.Type = FormulaTokenType.Parentheses;
                else if (ptg == PtgStr)
                {
                    int length = reader.ReadByte();
                    bool wide = (reader.ReadByte() & 0x01) != 0;
                    token = new StrToken(wide ? Encoding.Unicode.GetString(reader.ReadBytes(length * 2)) : Encoding.GetEncoding(1252).GetString(reader.ReadBytes(length)));
                }
                else if (ptg == PtgErr)
                {
                    token.Type = FormulaTokenType.Error;
                    token.Error = GetErrorCode(reader.ReadByte());
                }
                else if (ptg == PtgBool)
                {
                    token.Type = FormulaTokenType.Boolean;
                    token.Boolean = reader.ReadByte() != 0;
                }
                else if (ptg == PtgInt)
                {
                    token.Type = FormulaTokenType.Number;
                    token.Number = reader.ReadUInt16();
                }
                else if (ptg == PtgNum)
                {
                    token.Type = FormulaTokenType.Number;
                    token.Number = reader.ReadDouble();
                }
                else if (baseCode == 0x21 || baseCode == 0x22)
                {
                    // ptgFunc holds a function of fixed argument count: the count is not stored.
                    token.Type = FormulaTokenType.Function;
                    int argumentCount = baseCode == 0x22 ? reader.ReadByte() & 0x7F : -1;
                    int number = reader.ReadUInt16() & 0x7FFF;
                    Function function = Function.GetFunction(number);
                    if (function == null)
                        throw new NotSupportedException(Utilities.GetString("LE_NotSupportedException_FunctionNotInFormat", number));
                    token.Text = function.Name;
                    token.ArgumentCount = argumentCount < 0 ? function.MinParams : argumentCount;
                }
                else if (baseCode == PtgRef || baseCode == PtgRef3d)
                {
                    token = FormulaToken.CreateReference(FormulaTokenType.Reference,
                        baseCode == PtgRef3d ? sheetNames(reader.ReadUInt16()) : null);
                    token.Row = reader.ReadUInt16();
                    ReadColumnField(reader.ReadUInt16(), out token.Column, out token.RowAbsolute, out token.ColumnAbsolute);
                }
                else if (baseCode == PtgArea || baseCode == PtgArea3d)
                {
                    token = FormulaToken.CreateReference(FormulaTokenType.Area,
                        baseCode == PtgArea3d ? sheetNames(reader.ReadUInt16()) : null);
                    token.Row = reader.ReadUInt16();
                    token.Row2 = reader.ReadUInt16();
                    ReadColumnField(reader.ReadUInt16(), out token.Column, out token.RowAbsolute, out token.ColumnAbsolute);
                    ReadColumnField(reader.ReadUInt16(), out token.Column2, out token.Row2Absolute, out token.Column2Absolute);
                }
                else
                {
                    throw new NotSupportedException(Utilities.GetString("LE_NotSupportedException_FormulaToken", ptg));
                }
                tokens.Add(token);
            }
            Formula formula = new SingleTargetFormula((byte)CellReferenceMode.A1, type);
            formula.PostfixTokenList = tokens.ToArray();
            return formula;
        }

        private static void ReadColumnField(ushort field, out short column, out bool rowAbsolute, out bool columnAbsolute)
        {
            column = (short)(field & 0x3FFF);
            columnAbsolute = (field & 0x4000) == 0;
            rowAbsolute = (field & 0x8000) == 0;
        }
    }
}
