/*
 * Defines the node tree for parsed template expressions. A SyntaxNode2 base holds a source span, a
 * flag and a lazily created child list. Subclasses cover literals, arrays, cell references, dotted
 * names, operator or function calls, and parenthesised groups. Leaf nodes carry their value, while
 * FunctionNode2 and GroupNode hold their operands in Children. Each ToString rebuilds formula-like
 * text, so calling it on the root prints the whole expression recursively, for example
 * A1+SUM(1,2).
 */
using System;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Documents.Excel;

namespace GrapeCity.Documents.Excel.Template
{
    abstract class SyntaxNode2
    {
        /// <summary>
        /// Stays null until Children is first read, so nodes without operands never allocate a
        /// list.
        /// </summary>
        protected List<SyntaxNode2> children;
        private short startIndex;
        public short StartIndex
        {
            get { return startIndex; }
            set { startIndex = value; }
        }

        private short endIndex;
        public short EndIndex
        {
            get { return endIndex; }
            set { endIndex = value; }
        }

        private bool isFlagged;
        public bool IsFlagged
        {
            get { return isFlagged; }
            set { isFlagged = value; }
        }

        public IList<SyntaxNode2> Children
        {
            get
            {
                if (children == null)
                {
                    children = new List<SyntaxNode2>();
                }
                return children;
            }
        }
        /// <summary>
        /// Start and end arrive as int and are narrowed to short with a cast.
        /// </summary>
        public SyntaxNode2(int start, int end)
        {
            this.StartIndex = (short)start;
            this.EndIndex = (short)end;
        }
    }

    abstract class OperandNode : SyntaxNode2
    {
        public OperandNode(int start, int end) : base(start, end)
        {
        }
    }

    abstract class LiteralNode : OperandNode
    {
        public LiteralNode(int start, int end) : base(start, end)
        {
        }
    }

    class NumberNode2 : LiteralNode
    {
        private double value;
        public double Value
        {
            get { return value; }
            set { this.value = value; }
        }
        public NumberNode2(int start, int end, double value)
            : base(start, end)
        {
            this.Value = value;
        }
        public override string ToString()
        {
            // double.ToString uses the current culture, so the decimal separator follows the
            // thread's culture.
            return this.Value.ToString();
        }
    }

    class TextNode2 : LiteralNode
    {
        private string text;
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        public TextNode2(int start, int end, string text)
            : base(start, end)
        {
            this.Text = text;
        }
        public override string ToString()
        {
            return this.Text;
        }
    }

    class LogicalNode2 : LiteralNode
    {
        private bool logicalValue;
        public bool LogicalValue
        {
            get { return logicalValue; }
            set { logicalValue = value; }
        }
        public LogicalNode2(int start, int end, bool value)
            : base(start, end)
        {
            this.LogicalValue = value;
        }
        public override string ToString()
        {
            // bool.ToString gives True or False.
            return this.LogicalValue.ToString();
        }

    }

    class ErrorNode2 : LiteralNode
    {
        private CalcError errorValue;
        public CalcError ErrorValue
        {
            get { return errorValue; }
            set { errorValue = value; }
        }
        public ErrorNode2(int start, int end, CalcError value)
            : base(start, end)
        {
            this.ErrorValue = value;
        }
        public override string ToString()
        {
            // Prints the CalcError member name.
            return this.ErrorValue.ToString();
        }

    }

    class ArrayNode2 : SyntaxNode2
    {
        private object[,] values;
        public object[,] Values
        {
            get { return values; }
            set
            {
                if (values != value)
                {
                    values = value;
                }
            }
        }
        public ArrayNode2(int start, int end)
            : base(start, end)
        {

        }

        /// <summary>
        /// Array contents are not printed; the node always shows as {...}.
        /// </summary>
        public override string ToString()
        {
            return "{...}";
        }
    }

    class ReferenceNode2 : OperandNode
    {
        private CellReference reference;
        /// <summary>
        /// Built from the reference's row, column and counts when the node is constructed, and used
        /// for printing.
        /// </summary>
        public CellRange4 Area;

        public ReferenceNode2(CellReference reference, int start, int end)
            : base(start, end)
        {
            this.reference = reference;
            this.Area = new CellRange4(reference.Row, reference.Column, reference.RowCount, reference.ColumnCount);
        }

        public override string ToString()
        {
            return FormatRange(this.Area);
        }

          /// <summary>
          /// Prints a single cell as A1 and anything larger as A1:B2, using EndRow - 1 and
          /// EndColumn - 1 as the last cell's zero-based indices; row numbers are shown one-based.
          /// </summary>
          private static string FormatRange(CellRange4 range)
          {
              string s = FormatCell(range.Row, range.Column);
              if (range.RowCount > 1 || range.ColumnCount > 1)
              {
                  s += ":" + FormatCell(range.EndRow - 1, range.EndColumn - 1);
              }
              return s;
          }
          private static string FormatCell(int row, int column)
          {
              return ColumnLetters(column) + (row + 1).ToString();
          }

          private static char[] Letters = new char[] {
            'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J',
            'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T',
            'U', 'V', 'W', 'X', 'Y', 'Z'
        };

          /// <summary>
          /// Converts a zero-based column to letters in bijective base 26. Each pass takes the
          /// lowest digit, then decrements the quotient because the letters have no zero. Column 0
          /// gives A and 25 gives Z. Column 26 gives digit 0 (A) and quotient 1, decremented to 0,
          /// then A again, so AA; 27 gives AB.
          /// </summary>
          private static string ColumnLetters(int column)
        {
            StringBuilder b = new StringBuilder();
            int c;
            while (true)
            {
                c = column % 26;
                b.Insert(0, Letters[c].ToString());
                column /= 26;
                if (column == 0)
                {
                    break;
                }
                column--;
            }
            return b.ToString();
        }
    }

    class NameNode2 : OperandNode
    {
        /// <summary>
        /// Holds the dot-separated parts of a name in order; ToString joins them with dots and
        /// returns null when there are none.
        /// </summary>
        private List<string> parts;

        public List<string> Parts
        {
            get { return parts; }
            private set { parts = value; }
        }
        public NameNode2(int start, int end)
            : base(start, end)
        {
            this.Parts = new List<string>();
        }

        /// <summary>
        /// Indexes the list directly, so it throws when Parts is empty.
        /// </summary>
        public string FirstPart
        {
            get
            {
                return Parts[0];
            }
        }

        public override string ToString()
        {
            string s = null;
            foreach (string o in Parts)
            {
                if (s != null)
                {
                    s += "." + o;
                }
                else
                {
                    s = o;
                }
            }
            return s;
        }

    }

    class FunctionNode2 : SyntaxNode2
    {
        private ExpressionOpCode op;
        public ExpressionOpCode Operator
        {
            get { return op; }
            set { op = value; }
        }

        private string functionName;
        public string FunctionName
        {
            get { return functionName; }
            private set { functionName = value; }
        }

        private int index;
        public int Index
        {
            get { return index; }
            private set { index = value; }
        }

        /// <summary>
        /// An operator code of zero marks a named function; the name constructor leaves Operator at
        /// its default, so its nodes report false.
        /// </summary>
        public bool HasOperator
        {
            get
            {
                return this.Operator != 0;
            }
        }

        /// <summary>
        /// Operator node spanning a single character position.
        /// </summary>
        public FunctionNode2(ExpressionOpCode op, int start)
            : this(op, start, start + 1)
        {
        }

        public FunctionNode2(ExpressionOpCode op, int start, int end)
            : base(start, end)
        {
            this.Operator = op;
            this.FunctionName = OperatorNames2.OperatorName(op);
        }

        /// <summary>
        /// Named function node; the name is upper-cased with the invariant culture, and a null name
        /// leaves FunctionName null.
        /// </summary>
        public FunctionNode2(int start, int end, int index, string name)
            : base(start, end)
        {
            if (name != null)
            {
                this.FunctionName = name.ToUpperInvariant();
            }
            this.Index = index;
        }

        /// <summary>
        /// Operator nodes print the left operand, the symbol, then the right operand if one exists.
        /// A percent node with the single child 5 prints 5%, and Children[0] must exist. Function
        /// nodes print NAME(arg1,arg2), and a null argument adds no text.
        /// </summary>
        public override string ToString()
        {
            string d = null;
            if (this.HasOperator)
            {
                if (Children[0] != null)
                {
                    d = Children[0].ToString();
                }
                d += this.OperatorSymbol(this.Operator);
                if (Children.Count > 1)
                {
                    if (Children[1] != null)
                    {
                        d += Children[1].ToString();
                    }
                }
            }
            else
            {
                string f = null;
                foreach (SyntaxNode2 o in Children)
                {
                    if (f != null)
                    {
                        f += ",";
                    }
                    if (o != null)
                    {
                        f += o.ToString();
                    }

                }
                return this.FunctionName + "(" + f + ")";

            }
            return d;
        }

        /// <summary>
        /// Intersection is a single space and union a comma, as in formula syntax; unknown codes
        /// give an empty string, so nothing appears between the operands.
        /// </summary>
        private string OperatorSymbol(ExpressionOpCode a)
        {
            switch (a)
            {
                case ExpressionOpCode.Add:
                    return "+";
                case ExpressionOpCode.Sub:
                    return "-";
                case ExpressionOpCode.Mul:
                    return "*";
                case ExpressionOpCode.Div:
                    return "/";
                case ExpressionOpCode.Exp:
                    return "^";
                case ExpressionOpCode.Per:
                    return "%";
                case ExpressionOpCode.Concat:
                    return "&";

                case ExpressionOpCode.Range:
                    return ":";
                case ExpressionOpCode.Union:
                    return ",";
                case ExpressionOpCode.Intersect:
                    return " ";
                case ExpressionOpCode.DynamicRange:
                    return "#";
                case ExpressionOpCode.Single:
                    return "@";

                case ExpressionOpCode.EqualTo:
                    return "=";
                case ExpressionOpCode.NotEqualTo:
                    return "<>";
                case ExpressionOpCode.LessThan:
                    return "<";
                case ExpressionOpCode.LessThanOrEqualTo:
                    return "<=";
                case ExpressionOpCode.GreaterThan:
                    return ">";
                case ExpressionOpCode.GreaterThanOrEqualTo:
                    return ">=";
                default:
                    return String.Empty;
            }
        }

    }

    /// <summary>
    /// Parenthesised list: children are printed comma-separated inside '(' and ')', and an empty
    /// group prints ().
    /// </summary>
    class GroupNode : SyntaxNode2
    {
        public GroupNode(int start, int end)
            : base(start, end)
        {

        }
        public override string ToString()
        {
            string s = null;
            foreach (SyntaxNode2 o in Children)
            {
                if (s != null)
                {
                    s += ",";
                }
                if (o != null)
                {
                    s += o.ToString();
                }

            }
            return "(" + s + ")";
        }

    }
}
