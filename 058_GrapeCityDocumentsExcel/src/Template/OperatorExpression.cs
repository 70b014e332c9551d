/*
 * Represents either an operator applied to operands or a named function call in a template
 * expression, and writes it back as formula text. The operator constructor sets Name from
 * GetOperatorName and picks the value kind from the operator's group. The text constructor strips
 * prefixes and upper-cases the function name. WriteTo prints operators infix between their first
 * two children, handles ANCHORARRAY and SINGLE specially, and otherwise writes an optional book
 * prefix, the name, and the arguments through ExpressionFormatter.
 */
using System;
using T = GrapeCity.Documents.Excel.Template.ValueKindMask;
namespace GrapeCity.Documents.Excel.Template
{
    internal class OperatorExpression : Expr
    {
        private ExpressionOperator operatorValue;
        public ExpressionOperator Operator {
            get {
                return operatorValue;
            }
            set {
                operatorValue = value;
            }
        }
        /// <summary>
        /// When above 0, the book number is written as "[n]!" before a function name.
        /// </summary>
        private int bookIndex;
        public int BookIndex {
            get {
                return bookIndex;
            }
            set {
                bookIndex = value;
            }
        }
        private string name;
        public string Name {
            get {
                return name;
            }
            private set {
                name = value;
            }
        }
        private bool isReference;
        public bool IsReference {
            get {
                return isReference;
            }
            set {
                isReference = value;
            }
        }
        private int index;
        public int Index {
            get {
                return index;
            }
            private set {
                index = value;
            }
        }
        /// <summary>
        /// True for every operator other than None, including Per, which WriteTo prints after its
        /// single operand.
        /// </summary>
        public bool IsBinary {
            get {
                return this.Operator != ExpressionOperator.None;
            }
        }
        public OperatorExpression(ExpressionOperator op)
        {
            this.Operator = op;
            Name = GetOperatorName(op);
            // Arithmetic operators yield numbers, '&' yields text, reference operators yield
            // values and comparisons yield logicals. None, And, Or, Not and Like leave ValueType
            // untouched.
            switch (op) {
                case ExpressionOperator.None:
                    break;
                case ExpressionOperator.Add:
                case ExpressionOperator.Sub:
                case ExpressionOperator.Mul:
                case ExpressionOperator.Div:
                case ExpressionOperator.Exp:
                case ExpressionOperator.Per:
                    ValueType = T.Number;
                    break;
                case ExpressionOperator.Concat:
                    ValueType = T.Text;
                    break;
                case ExpressionOperator.Range:
                case ExpressionOperator.Union:
                case ExpressionOperator.Intersect:
                case ExpressionOperator.DynamicRange:
                case ExpressionOperator.Single:
                    ValueType = T.Value;
                    break;
                case ExpressionOperator.EqualTo:
                case ExpressionOperator.NotEqualTo:
                case ExpressionOperator.LessThan:
                case ExpressionOperator.LessThanOrEqualTo:
                case ExpressionOperator.GreaterThan:
                case ExpressionOperator.GreaterThanOrEqualTo:
                    ValueType = T.Logical;
                    break;
            }
        }
        /// <summary>
        /// Gives the same names as OperatorNames.OperatorName, plus names for And, Or, Not and
        /// Like. DynamicRange, Single and None give null.
        /// </summary>
        private static string GetOperatorName(ExpressionOperator op)
        {
            switch (op)
            {
                case ExpressionOperator.Add:
                    return "Add";
                case ExpressionOperator.Sub:
                    return "Sub";
                case ExpressionOperator.Mul:
                    return "Mul";
                case ExpressionOperator.Div:
                    return "Div";
                case ExpressionOperator.Exp:
                    return "Exp";
                case ExpressionOperator.Per:
                    return "Per";
                case ExpressionOperator.Concat:
                    return "Concat";
                case ExpressionOperator.Range:
                    return "Range";
                case ExpressionOperator.Union:
                    return "Union";
                case ExpressionOperator.Intersect:
                    return "Intersect";
                case ExpressionOperator.EqualTo:
                    return "EqualTo";
                case ExpressionOperator.NotEqualTo:
                    return "NotEqualTo";
                case ExpressionOperator.LessThan:
                    return "LessThan";
                case ExpressionOperator.LessThanOrEqualTo:
                    return "LessThanOrEqualTo";
                case ExpressionOperator.GreaterThan:
                    return "GreaterThan";
                case ExpressionOperator.GreaterThanOrEqualTo:
                    return "GreaterThanOrEqualTo";
                case ExpressionOperator.And:
                    return "And";
                case ExpressionOperator.Or:
                    return "Or";
                case ExpressionOperator.Not:
                    return "Not";
                case ExpressionOperator.Like:
                    return "Like";
            }
            return null;
        }
        /// <summary>
        /// Each of the three prefixes is removed at most once, in this order, and the rest is
        /// upper-cased with invariant rules: "_xlfn.concat" becomes "CONCAT". A null text leaves
        /// Name unset.
        /// </summary>
        public OperatorExpression(string text)
        {
            if (text != null)
            {
                if (text.StartsWith("_xlfn.", StringComparison.Ordinal))
                    text = text.Substring(6);
                if (text.StartsWith("_xlws.", StringComparison.Ordinal))
                    text = text.Substring(6);
                if (text.StartsWith("_xlpm.", StringComparison.Ordinal))
                    text = text.Substring(6);
                Name = text.ToUpperInvariant();
            }
        }
        /// <summary>
        /// Goes through the text constructor, so Name is normalized again, and then copies Operator
        /// and BookIndex.
        /// </summary>
        public override Expr Clone()
        {
            return new OperatorExpression(Name) {
                Operator = Operator,
                BookIndex = BookIndex
            };
        }
        public override void WriteTo(FormulaWriter writer, FormulaContext context)
        {
            // Writes the first child, the symbol, then the second child when there is one. A null
            // or omitted operand writes nothing, so an operator whose first child is null prints
            // as just the symbol and its second operand, e.g. "-x".
            if (this.Operator != ExpressionOperator.None) {
                WriteOperand(writer, context, Children[0]);
                WriteOperator(writer, this.Operator);
                if (Children.Count > 1)
                    WriteOperand(writer, context, Children[1]);
                return;
            }
            // ANCHORARRAY prints its first child followed by "#"; SINGLE prints "@" before its
            // first child.
            if (Name == "ANCHORARRAY") {
                Children[0].WriteTo(writer, context);
                writer.Write("#");
                return;
            }
            if (Name == "SINGLE")
            {
                writer.Write("@");
                Children[0].WriteTo(writer, context);
                return;
            }
            // A BookIndex of 2 writes "[2]!" before the name, giving e.g. "[2]!MYFUNC". The
            // argument text and the closing come from ExpressionFormatter.
            if (BookIndex > 0)
            {
                writer.Write("[" + this.BookIndex.ToString() + "]!");
            }
            string text = Name;
            writer.Write(text);
            ExpressionFormatter.WriteArguments(this, writer, context);
            ExpressionFormatter.CloseArguments(this, writer, context);
        }
        private void WriteOperand(FormulaWriter writer, FormulaContext context, Expr n)
        {
            if (n == null || n.IsOmitted)
                return;
            n.WriteTo(writer, context);
        }
        /// <summary>
        /// Writes the formula symbol for op. None and any operator without a case write nothing.
        /// Union writes ',' and Intersect writes a single space.
        /// </summary>
        public static void WriteOperator(FormulaWriter writer, ExpressionOperator op)
        {
            switch (op)
            {
                case ExpressionOperator.None:
                    break;
                case ExpressionOperator.Add:
                    writer.Write("+");
                    break;
                case ExpressionOperator.Sub:
                    writer.Write("-");
                    break;
                case ExpressionOperator.Mul:
                    writer.Write("*");
                    break;
                case ExpressionOperator.Div:
                    writer.Write("/");
                    break;
                case ExpressionOperator.Exp:
                    writer.Write("^");
                    break;
                case ExpressionOperator.Per:
                    writer.Write("%");
                    break;
                case ExpressionOperator.Concat:
                    writer.Write("&");
                    break;
                case ExpressionOperator.Range:
                    writer.Write(":");
                    break;
                case ExpressionOperator.Union:
                    writer.Write(",");
                    break;
                case ExpressionOperator.Intersect:
                    writer.Write(" ");
                    break;
                case ExpressionOperator.DynamicRange:
                    writer.Write("#");
                    break;
                case ExpressionOperator.Single:
                    writer.Write("@");
                    return;
                case ExpressionOperator.EqualTo:
                    writer.Write("=");
                    break;
                case ExpressionOperator.NotEqualTo:
                    writer.Write("<>");
                    break;
                case ExpressionOperator.LessThan:
                    writer.Write("<");
                    break;
                case ExpressionOperator.LessThanOrEqualTo:
                    writer.Write("<=");
                    break;
                case ExpressionOperator.GreaterThan:
                    writer.Write(">");
                    break;
                case ExpressionOperator.GreaterThanOrEqualTo:
                    writer.Write(">=");
                    break;
            }
        }
    }
}
