/*
 * Describes pieces of a spreadsheet formula pipeline. FormulaToken marks one token as a kind, a
 * subtype and a half-open character span [Start, End) of the formula text, plus optional argument
 * bookkeeping. Its properties sort kinds into operator bands and give each operator a binding
 * rank. FormulaOptions2 gathers per-formula settings: cell position, context kind, flags and two
 * separator characters taken from the first character of strings on its Locale. FormulaCell stores
 * a cell's formula text, position, flags and format, and hands sheet-name lookup to its workbook
 * model.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Every field is public and mutable, so the span and kind can be changed after construction
    /// without any checking.
    /// </summary>
    class FormulaToken
    {
        public FormulaTokenType2 Kind;
        public int Subtype;
        /// <summary>
        /// Start is inclusive and End exclusive, so a token at start 4 with length 3 has End 7 and
        /// Length 3.
        /// </summary>
        public int Start;
        public int End;
        /// <summary>
        /// ArgCount and ArgIndex stay 0 unless the six-argument constructor is used.
        /// </summary>
        public int ArgCount;
        public int ArgIndex;

        public int Length
        {
            get
            {
                return End - Start;
            }
        }
        public bool IsOperator
        {
            get
            {
                // Relies on the declaration order of FormulaTokenType2: every kind from Add
                // through GreaterThanOrEqualto counts as an operator, so reordering or inserting
                // enum members changes this test.
                return Kind >= FormulaTokenType2.Add && Kind <= FormulaTokenType2.GreaterThanOrEqualto;
            }
        }
        public bool IsReference
        {
            get
            {
                return Kind == FormulaTokenType2.Reference;
            }
        }
        public bool IsName
        {
            get
            {
                return Kind == FormulaTokenType2.Name;
            }
        }
        /// <summary>
        /// Subtype 2 and 3 split Name tokens for these two tests; a Name with any other subtype is
        /// neither, and the subtype is ignored for other kinds.
        /// </summary>
        public bool IsDefinedName
        {
            get
            {
                return Kind == FormulaTokenType2.Name && Subtype == 2;
            }
        }
        public bool IsExternalName
        {
            get
            {
                return Kind == FormulaTokenType2.Name && Subtype == 3;
            }
        }
        public bool IsRangeOperand
        {   
            get
            {
                // Same ordering dependency: the band runs from Add to GreaterThanOrEqualto, so it
                // covers arithmetic, range and comparison kinds (Precedence ranks them all).
                return Kind >= FormulaTokenType2.Add && Kind <= FormulaTokenType2.GreaterThanOrEqualto;
            }
        }
        /// <summary>
        /// Subtracts Per, DynamicRange and Single from the Add-to-GreaterThanOrEqualto band, so,
        /// for example, Add and EqualTo return true while Per returns false.
        /// </summary>
        public bool IsRangeOperator
        {
            get
            {
                if (IsRangeOperand && Kind != FormulaTokenType2.Per && Kind != FormulaTokenType2.DynamicRange && Kind != FormulaTokenType2.Single)
                {
                    return true;
                }
                return false;
            }
        }

        public bool IsAdditive
        {
            get
            {
                return Kind == FormulaTokenType2.Add || Kind == FormulaTokenType2.Sub;
            }
        }

        /// <summary>
        /// Comparison kinds and every unlisted kind both return 0, so this value alone cannot tell
        /// a comparison from a non-operator; test IsOperator or Kind first. Among the listed kinds
        /// Concat is lowest at 1 and Single highest at 10.
        /// </summary>
        public int Precedence
        {
            get
            {
                switch (Kind)
                {
                    case FormulaTokenType2.Concat:
                        return 1;
                    case FormulaTokenType2.Add:
                    case FormulaTokenType2.Sub:
                        return 2;
                    case FormulaTokenType2.Mul:
                    case FormulaTokenType2.Div:
                        return 3;
                    case FormulaTokenType2.Exp:
                        return 4;
                    case FormulaTokenType2.Per:
                        return 5;
                    case FormulaTokenType2.Union:
                        return 6;
                    case FormulaTokenType2.Intersect:
                        return 7;
                    case FormulaTokenType2.Range:
                        return 8;
                    case FormulaTokenType2.DynamicRange:
                        return 9;
                    case FormulaTokenType2.Single:
                        return 10;
                    case FormulaTokenType2.EqualTo:
                    case FormulaTokenType2.NotEqualTo:
                    case FormulaTokenType2.LessThan:
                    case FormulaTokenType2.LessThanOrEqualTo:
                    case FormulaTokenType2.GreaterThan:
                    case FormulaTokenType2.GreaterThanOrEqualto:
                        return 0;
                    default:
                        return 0;
                }
            }
        }
        /// <summary>
        /// Same pair as IsAdditive, with Single added.
        /// </summary>
        public bool IsArithmeticLike
        {
            get
            {
                return Kind == FormulaTokenType2.Add || Kind == FormulaTokenType2.Sub || Kind == FormulaTokenType2.Single;
            }
        }
        /// <summary>
        /// Covers two of the three kinds that IsRangeOperator leaves out; Single is the third.
        /// </summary>
        public bool IsPostfixOrDynamic
        {
            get
            {
                return Kind == FormulaTokenType2.Per || Kind == FormulaTokenType2.DynamicRange;
            }
        }

        /// <summary>
        /// Stores the end position rather than the length, and nothing checks the inputs, so a
        /// negative length gives End below Start and a negative Length.
        /// </summary>
        public FormulaToken(FormulaTokenType2 kind, int subtype, int start, int length)
        {
            this.Kind = kind;
            this.Subtype = subtype;
            this.Start = start;
            this.End = start + length;
        }
        /// <summary>
        /// Chains to the four-argument constructor, so the span is set before the argument fields.
        /// </summary>
        public FormulaToken(FormulaTokenType2 kind, int subtype, int start, int length, int argCount, int argIndex) : this(kind, subtype, start, length)
        {
            this.ArgCount = argCount;
            this.ArgIndex = argIndex;
        }
    }

    class FormulaOptions2
    {
        public char ArgSeparator;
        public char ArrayRowSeparator;

        public int Row;
        public int Column;

        public bool IsAbsolute;
        public bool IsRelative;

        public FormulaContext3 Kind;

        public bool IsExternal;
        public bool IsShared;

        public bool IsDynamicArray;
        public IWorkbookModel Context;

        public InvariantFormats Locale
        {
            get;
            private set;
        }

        public bool IsLocalized;
        public bool IsSheetScoped;

        public FormulaOptions2()
        {
            this.Locale = InvariantFormats.e;
            // Only the first character of each locale string is kept; longer separators are cut to
            // one character.
            this.ArgSeparator = this.Locale.i.DecimalSeparator[0];
            this.ArrayRowSeparator = this.Locale.j.ListSeparator[0];
        }
        /// <summary>
        /// context is dereferenced when IsSheetScoped is set, so a null context throws
        /// NullReferenceException. A null locale falls back to InvariantFormats.e before the
        /// separators are read from it.
        /// </summary>
        public FormulaOptions2(IWorkbookModel context, int row, int column, FormulaContext3 kind, bool isAbsolute = false, bool isRelative = false, bool isExternal = false, bool isShared = false, InvariantFormats locale = null)
        {
            this.Context = context;
            this.Row = row;
            this.Column = column;
            this.IsAbsolute = isAbsolute;
            this.IsRelative = isRelative;
            this.Kind = kind;
            this.IsExternal = isExternal;
            this.IsShared = isShared;
            // IsDynamicArray is derived from kind instead of being passed in, so it always agrees
            // with the Kind given here.
            this.IsDynamicArray = kind == FormulaContext3.DynamicArray;
            this.IsSheetScoped = context.Uses1904Dates;
            this.Locale = ((locale == null) ? InvariantFormats.e : locale);
            this.ArgSeparator = this.Locale.i.DecimalSeparator[0];
            this.ArrayRowSeparator = this.Locale.j.ListSeparator[0];
        }
    }

    class FormulaCell : ExpressionBase
    {
        public int RowIndex;
        public int ColumnIndex;
        public bool IsShared;
        public string Text;
        public bool IsVolatile;
        /// <summary>
        /// Readonly and set only by the full constructor; the parameterless constructor leaves it
        /// false.
        /// </summary>
        private readonly bool isLocked;
        public bool HasCachedValue;

        public InvariantFormats Options
        {
            get;
            private set;
        }
        public bool IsCalculated
        {
            get;
            private set;
        }

        public IWorkbookModel Sheet
        {
            get;
            private set;
        }

        public FormulaFormat Format
        {
            get;
            set;
        }
        public bool IsLocked
        {
            get
            {
                return isLocked;
            }
        }

        public int SheetIndex
        {
            get { return Sheet.DateSystem; }
        }
        /// <summary>
        /// Leaves Sheet and Options null, so SheetIndex and ToDisplayText throw
        /// NullReferenceException until those are set, and they have private setters.
        /// </summary>
        public FormulaCell()
        {
        }
        public FormulaCell(IWorkbookModel sheet, int rowIndex, int columnIndex, bool isShared = false, FormulaFormat format = FormulaFormat.General, string text = null, bool isCalculated = false, bool isVolatile = false, bool isLocked = false, InvariantFormats options = null)
        {
            this.Sheet = sheet;
            this.RowIndex = rowIndex;
            this.ColumnIndex = columnIndex;
            this.IsShared = isShared;
            this.Format = format;
            this.Text = text;
            this.IsCalculated = isCalculated;
            this.IsVolatile = isVolatile;
            this.isLocked = isLocked;
            // A null options argument falls back to InvariantFormats.e, so cells built with this
            // constructor never have null Options.
            this.Options = ((options == null) ? InvariantFormats.e : options);
        }

        /// <summary>
        /// Passes both arguments through unchanged to the workbook model; the result depends
        /// entirely on Sheet.GetSheetNameAt.
        /// </summary>
        public string ToDisplayText(int index, string name)
        {
            return Sheet.GetSheetNameAt(index, name);
        }
    }
}
