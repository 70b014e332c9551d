namespace GrapeCity.Documents.Excel.Template
{
    /// <summary>
    /// One lexeme of a template formula, as FormulaTokenizer2 emits it and FormulaParser reads it:
    /// its kind, a code (the operator of an operator token, the flags of a reference, the value
    /// of a logical or error literal, the table item selection), its place in the text and, for a
    /// reference, its two coordinates. Written from those callers.
    /// </summary>
    internal class FormulaToken2
    {
        public TemplateLexemeKind Kind;
        public short Code;
        public int Start;
        public int Length;
        public int First;
        public int Second;

        public FormulaToken2(TemplateLexemeKind kind, int code, int start, int length)
        {
            this.Kind = kind;
            this.Code = (short)code;
            this.Start = start;
            this.Length = length;
        }

        public FormulaToken2(TemplateLexemeKind kind, int code, int start, int length, int first, int second)
            : this(kind, code, start, length)
        {
            this.First = first;
            this.Second = second;
        }

        public int End => this.Start + this.Length;

        public bool IsReference => this.Kind == TemplateLexemeKind.Reference;

        public bool IsName => this.Kind == TemplateLexemeKind.Name;

        /// <summary>The operator lexemes, Add through Like, except the member-access dot.</summary>
        public bool IsOperator => this.Kind >= TemplateLexemeKind.Add && this.Kind <= TemplateLexemeKind.Like && this.Kind != TemplateLexemeKind.Dot;

        /// <summary>Operators that may stand before their operand: +, -, NOT and the @ of a single value.</summary>
        public bool IsUnary
        {
            get
            {
                switch (this.Kind)
                {
                    case TemplateLexemeKind.Add:
                    case TemplateLexemeKind.Sub:
                    case TemplateLexemeKind.Not:
                    case TemplateLexemeKind.Single:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Operators between two operands. % and the # of a spilled range follow their operand and
        /// are neither unary nor binary.
        /// </summary>
        public bool IsBinary
        {
            get
            {
                switch (this.Kind)
                {
                    case TemplateLexemeKind.Not:
                    case TemplateLexemeKind.Single:
                    case TemplateLexemeKind.Per:
                    case TemplateLexemeKind.DynamicRange:
                        return false;
                    default:
                        return this.IsOperator;
                }
            }
        }

        /// <summary>
        /// A higher value binds tighter: the formula operators rank as in FormulaToken (comparisons
        /// 0, &amp; 1, + - 2, * / 3, ^ 4, % 5, union 6, intersection 7, range 8), the reference
        /// operators @ and # above them, and the word operators AND, OR and NOT below the
        /// comparisons, so "a=1 AND b=2" compares first.
        /// </summary>
        public int Precedence
        {
            get
            {
                switch (this.Kind)
                {
                    case TemplateLexemeKind.Or:
                        return -3;
                    case TemplateLexemeKind.And:
                        return -2;
                    case TemplateLexemeKind.Not:
                        return -1;
                    case TemplateLexemeKind.Concat:
                        return 1;
                    case TemplateLexemeKind.Add:
                    case TemplateLexemeKind.Sub:
                        return 2;
                    case TemplateLexemeKind.Mul:
                    case TemplateLexemeKind.Div:
                        return 3;
                    case TemplateLexemeKind.Exp:
                        return 4;
                    case TemplateLexemeKind.Per:
                        return 5;
                    case TemplateLexemeKind.Union:
                        return 6;
                    case TemplateLexemeKind.Intersect:
                        return 7;
                    case TemplateLexemeKind.Range:
                        return 8;
                    case TemplateLexemeKind.Single:
                    case TemplateLexemeKind.DynamicRange:
                        return 9;
                    default:
                        return 0;
                }
            }
        }
    }
}
