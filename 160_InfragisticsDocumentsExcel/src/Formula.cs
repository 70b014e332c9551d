using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.CalcEngine.Internal;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// A parsed formula: its tokens in evaluation order. Parse reads the A1 text of a formula,
    /// ApplyTo puts it in a cell, and the cell's value is then the formula's calculated result.
    /// </summary>
    public class Formula
    {
        [ThreadStatic]
        private static HashSet<string> cellsInCalculation;

        private readonly List<FormulaToken> tokens;

        internal Formula(List<FormulaToken> tokens)
        {
            this.tokens = tokens;
        }

        internal List<FormulaToken> Tokens { get { return this.tokens; } }

        internal virtual Formula Clone() { throw null; }
        internal virtual Formula FormulaOwningTokensToEvaluate { get { throw null; } }
        internal virtual bool IsArrayInteriorFormula { get { throw null; } }
        public virtual bool IsTargetThePrimaryOwnerOfValue { get { throw null; } }

        #region Parse

        public static Formula Parse(string value, CellReferenceMode cellReferenceMode)
        {
            return Parse(value, cellReferenceMode, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parses formula text that starts with "=". Numbers and argument separators are read the
        /// invariant way ("1.5", ","). Only A1 references are read.
        /// </summary>
        public static Formula Parse(string value, CellReferenceMode cellReferenceMode, CultureInfo culture)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (cellReferenceMode == CellReferenceMode.R1C1)
                throw new NotSupportedException(Utilities.GetString("LE_NotSupportedException_R1C1Formula"));

            string text = value.Trim();
            if (text.Length < 2 || text[0] != '=')
                throw new FormulaParseException(value, 0, Utilities.GetString("LE_FormulaParseException_NoEquals"));

            Parser parser = new Parser(value, value.IndexOf('=') + 1);
            return new Formula(parser.ParseFormula());
        }

        public static bool TryParse(string value, CellReferenceMode cellReferenceMode, out Formula formula)
        {
            try
            {
                formula = Parse(value, cellReferenceMode);
                return true;
            }
            catch (FormulaParseException)
            {
                formula = null;
                return false;
            }
        }

        #endregion // Parse

        /// <summary>Puts the formula in the cell in place of its value.</summary>
        public void ApplyTo(WorksheetCell cell)
        {
            cell.Row.SetCellValue(cell.ColumnIndex, this);
        }

        /// <summary>The formula's A1 text, starting with "=".</summary>
        public override string ToString()
        {
            Stack<string> operands = new Stack<string>();
            foreach (FormulaToken token in this.tokens)
            {
                switch (token.Type)
                {
                    case FormulaTokenType.Operator:
                        if (token.IsUnary)
                        {
                            string operand = operands.Pop();
                            operands.Push(token.Text == "%" ? operand + "%" : token.Text + operand);
                        }
                        else
                        {
                            string right = operands.Pop();
                            operands.Push(operands.Pop() + token.Text + right);
                        }
                        break;

                    case FormulaTokenType.Parentheses:
                        operands.Push("(" + operands.Pop() + ")");
                        break;

                    case FormulaTokenType.Function:
                        string[] arguments = new string[token.ArgumentCount];
                        for (int i = arguments.Length - 1; i >= 0; i--)
                            arguments[i] = operands.Pop();
                        operands.Push(token.Text + "(" + string.Join(",", arguments) + ")");
                        break;

                    default:
                        operands.Push(token.ToOperandString());
                        break;
                }
            }
            return "=" + operands.Pop();
        }

        #region Calculate

        /// <summary>
        /// Calculates the formula for the cell it stands in. A formula that reaches its own cell
        /// again through its references gives 0 there, as Excel does for a circular reference.
        /// </summary>
        internal object Calculate(Worksheet worksheet, int rowIndex, short columnIndex)
        {
            string key = worksheet.Name + "!" + rowIndex.ToString(CultureInfo.InvariantCulture) + ":" + columnIndex.ToString(CultureInfo.InvariantCulture);
            if (cellsInCalculation == null)
                cellsInCalculation = new HashSet<string>();

            if (!cellsInCalculation.Add(key))
                return 0d;

            try
            {
                ExcelCalcValue result = this.Evaluate(worksheet);
                if (result.IsArray)
                {
                    ExcelCalcValue[] array = result.ToArray();
                    result = array.Length > 0 ? array[0] : new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));
                }
                return ToCellValue(result);
            }
            finally
            {
                cellsInCalculation.Remove(key);
            }
        }

        private static object ToCellValue(ExcelCalcValue value)
        {
            object result = value.Value;
            if (result == null || result is string || result is bool || result is ExcelCalcErrorValue)
                return result ?? (object)0d;

            if (result is DateTime)
                return ExcelCalcValue.DateTimeToExcelDate(value.Workbook, (DateTime)result) ?? 0d;

            double number = Convert.ToDouble(result, CultureInfo.InvariantCulture);
            if (double.IsNaN(number) || double.IsInfinity(number))
                return new ExcelCalcErrorValue(ExcelCalcErrorCode.Num);

            return number;
        }

        private ExcelCalcValue Evaluate(Worksheet worksheet)
        {
            Workbook workbook = worksheet.Workbook;
            ExcelCalcNumberStack stack = new ExcelCalcNumberStack(workbook, workbook.CultureResolved);

            // Regions stay unresolved until an operator or a function takes them, so that a
            // function can tell which arguments were regions.
            List<FormulaToken> pendingAreas = new List<FormulaToken>();

            foreach (FormulaToken token in this.tokens)
            {
                switch (token.Type)
                {
                    case FormulaTokenType.Number:
                        stack.Push(new ExcelCalcValue(token.Number));
                        break;
                    case FormulaTokenType.String:
                        stack.Push(new ExcelCalcValue(token.Text));
                        break;
                    case FormulaTokenType.Boolean:
                        stack.Push(new ExcelCalcValue(token.Boolean));
                        break;
                    case FormulaTokenType.Error:
                        stack.Push(new ExcelCalcValue(new ExcelCalcErrorValue(token.Error)));
                        break;
                    case FormulaTokenType.Reference:
                    {
                        Worksheet sheet = ResolveSheet(worksheet, token.SheetName);
                        stack.Push(sheet == null
                            ? new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Reference))
                            : new ExcelCalcValue(GetReferencedValue(sheet, token.Row, token.Column)));
                        break;
                    }
                    case FormulaTokenType.Area:
                        stack.Push(GetAreaValues(worksheet, token));
                        break;
                    case FormulaTokenType.Parentheses:
                        break;
                    case FormulaTokenType.Operator:
                        if (token.IsUnary)
                            stack.Push(EvaluateUnary(token.Text, stack.Pop()));
                        else
                        {
                            ExcelCalcValue right = stack.Pop();
                            stack.Push(EvaluateBinary(token.Text, stack.Pop(), right));
                        }
                        break;
                    case FormulaTokenType.Function:
                        EvaluateFunction(token, stack);
                        break;
                }
            }
            return stack.Pop();
        }

        private static Worksheet ResolveSheet(Worksheet worksheet, string sheetName)
        {
            if (sheetName == null)
                return worksheet;

            foreach (Worksheet sheet in worksheet.Workbook.Worksheets)
            {
                if (string.Equals(sheet.Name, sheetName, StringComparison.CurrentCultureIgnoreCase))
                    return sheet;
            }
            return null;
        }

        private static object GetReferencedValue(Worksheet sheet, int rowIndex, short columnIndex)
        {
            WorksheetRow row = sheet.Rows.GetIfCreated(rowIndex);
            return row == null ? null : row.GetCellValue(columnIndex);
        }

        private static ExcelCalcValue GetAreaValues(Worksheet worksheet, FormulaToken token)
        {
            Worksheet sheet = ResolveSheet(worksheet, token.SheetName);
            if (sheet == null)
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Reference));

            // The array is indexed by column, then row, as the calculation engine's arrays are.
            int firstRow = Math.Min(token.Row, token.Row2), lastRow = Math.Max(token.Row, token.Row2);
            int firstColumn = Math.Min(token.Column, token.Column2), lastColumn = Math.Max(token.Column, token.Column2);
            ExcelCalcValue[,] values = new ExcelCalcValue[lastColumn - firstColumn + 1, lastRow - firstRow + 1];
            for (int row = firstRow; row <= lastRow; row++)
            {
                for (int column = firstColumn; column <= lastColumn; column++)
                    values[column - firstColumn, row - firstRow] = new ExcelCalcValue(GetReferencedValue(sheet, row, (short)column));
            }
            return new ExcelCalcValue(new CLRArrayProxy(values));
        }

        private static ExcelCalcValue EvaluateUnary(string op, ExcelCalcValue operand)
        {
            if (operand.IsError)
                return operand;

            double number;
            if (operand.IsArray || !operand.ToDouble(out number))
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));

            switch (op)
            {
                case "-": return new ExcelCalcValue(-number);
                case "%": return new ExcelCalcValue(number / 100);
                default: return new ExcelCalcValue(number);
            }
        }

        private static ExcelCalcValue EvaluateBinary(string op, ExcelCalcValue left, ExcelCalcValue right)
        {
            if (left.IsArray || right.IsArray)
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));
            if (left.IsError)
                return left;
            if (right.IsError)
                return right;

            if (op == "&")
                return new ExcelCalcValue(TextOf(left) + TextOf(right));

            int comparison;
            switch (op)
            {
                case "=": return new ExcelCalcValue(Compare(left, right) == 0);
                case "<>": return new ExcelCalcValue(Compare(left, right) != 0);
                case "<": return new ExcelCalcValue(Compare(left, right) < 0);
                case "<=": comparison = Compare(left, right); return new ExcelCalcValue(comparison <= 0);
                case ">": return new ExcelCalcValue(Compare(left, right) > 0);
                case ">=": comparison = Compare(left, right); return new ExcelCalcValue(comparison >= 0);
            }

            double x, y;
            if (!left.ToDouble(out x) || !right.ToDouble(out y))
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Value));

            double result;
            switch (op)
            {
                case "+": result = x + y; break;
                case "-": result = x - y; break;
                case "*": result = x * y; break;
                case "/":
                    if (y == 0)
                        return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Div));
                    result = x / y;
                    break;
                default: result = Math.Pow(x, y); break;
            }

            if (double.IsNaN(result) || double.IsInfinity(result))
                return new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Num));

            return new ExcelCalcValue(result);
        }

        private static string TextOf(ExcelCalcValue value)
        {
            if (value.Value is double)
                return ((double)value.Value).ToString("G15", value.Culture);
            return value.ToString();
        }

        // Excel orders numbers before text before booleans; text compares without case. An empty
        // cell compares as 0, as "" or as FALSE, matching the other side.
        private static int Compare(ExcelCalcValue left, ExcelCalcValue right)
        {
            object x = left.IsNull ? EmptyLike(right.Value) : left.Value;
            object y = right.IsNull ? EmptyLike(left.Value) : right.Value;

            int rankX = Rank(x), rankY = Rank(y);
            if (rankX != rankY)
                return rankX.CompareTo(rankY);

            if (x is string)
                return string.Compare((string)x, (string)y, left.Culture, CompareOptions.IgnoreCase);
            if (x is bool)
                return ((bool)x).CompareTo((bool)y);

            double a, b;
            new ExcelCalcValue(x).ToDouble(out a);
            new ExcelCalcValue(y).ToDouble(out b);
            return a.CompareTo(b);
        }

        private static object EmptyLike(object other)
        {
            if (other is string)
                return string.Empty;
            if (other is bool)
                return false;
            return 0d;
        }

        private static int Rank(object value)
        {
            return value is string ? 1 : value is bool ? 2 : 0;
        }

        private static void EvaluateFunction(FormulaToken token, ExcelCalcNumberStack stack)
        {
            ExcelCalcFunction function = BuiltInFunctions.GetFunction(token.Text);
            if (function == null)
            {
                for (int i = 0; i < token.ArgumentCount; i++)
                    stack.Pop();
                stack.Push(new ExcelCalcValue(new ExcelCalcErrorValue(ExcelCalcErrorCode.Name)));
                return;
            }

            // A region stays an array: a function that reads it as one value (such as FACT) gets
            // #VALUE! from the conversion, one that reads it as a range (such as PROB) gets its
            // items.

            function.PerformEvaluation(stack, token.ArgumentCount);
        }

        #endregion // Calculate

        #region Parser

        // Reads formula text into postfix tokens by precedence climbing. From loosest to tightest:
        // comparisons, &, + -, * /, ^, %, unary + -, then operands and parentheses.
        private sealed class Parser
        {
            private static readonly string[][] BinaryLevels =
            {
                new[] { "<=", ">=", "<>", "=", "<", ">" },
                new[] { "&" },
                new[] { "+", "-" },
                new[] { "*", "/" },
                new[] { "^" },
            };

            private readonly string text;
            private readonly List<FormulaToken> output = new List<FormulaToken>();
            private int position;

            internal Parser(string text, int position)
            {
                this.text = text;
                this.position = position;
            }

            internal List<FormulaToken> ParseFormula()
            {
                this.ParseBinary(0);
                this.SkipSpaces();
                if (this.position < this.text.Length)
                    throw this.Error("LE_FormulaParseException_UnexpectedCharacter");
                return this.output;
            }

            private void ParseBinary(int level)
            {
                if (level == BinaryLevels.Length)
                {
                    this.ParsePercent();
                    return;
                }

                this.ParseBinary(level + 1);
                while (true)
                {
                    this.SkipSpaces();
                    string op = null;
                    foreach (string candidate in BinaryLevels[level])
                    {
                        if (string.CompareOrdinal(this.text, this.position, candidate, 0, candidate.Length) == 0)
                        {
                            op = candidate;
                            break;
                        }
                    }
                    if (op == null)
                        return;

                    this.position += op.Length;
                    this.ParseBinary(level + 1);
                    this.output.Add(new FormulaToken { Type = FormulaTokenType.Operator, Text = op });
                }
            }

            private void ParsePercent()
            {
                this.ParseUnary();
                this.SkipSpaces();
                while (this.Peek() == '%')
                {
                    this.position++;
                    this.output.Add(new FormulaToken { Type = FormulaTokenType.Operator, Text = "%", IsUnary = true });
                    this.SkipSpaces();
                }
            }

            private void ParseUnary()
            {
                this.SkipSpaces();
                char c = this.Peek();
                if (c == '-' || c == '+')
                {
                    this.position++;
                    this.ParseUnary();
                    this.output.Add(new FormulaToken { Type = FormulaTokenType.Operator, Text = c.ToString(), IsUnary = true });
                    return;
                }
                this.ParseOperand();
            }

            private void ParseOperand()
            {
                this.SkipSpaces();
                char c = this.Peek();
                if (c == '(')
                {
                    this.position++;
                    this.ParseBinary(0);
                    this.Expect(')');
                    this.output.Add(new FormulaToken { Type = FormulaTokenType.Parentheses });
                    return;
                }
                if (c == '"')
                {
                    this.output.Add(new FormulaToken { Type = FormulaTokenType.String, Text = this.ReadQuoted('"') });
                    return;
                }
                if (char.IsDigit(c) || c == '.')
                {
                    this.output.Add(new FormulaToken { Type = FormulaTokenType.Number, Number = this.ReadNumber() });
                    return;
                }
                if (c == '#')
                {
                    for (int i = 0; i < FormulaToken.ErrorTexts.Length; i++)
                    {
                        string error = FormulaToken.ErrorTexts[i];
                        if (string.Compare(this.text, this.position, error, 0, error.Length, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            this.position += error.Length;
                            this.output.Add(new FormulaToken { Type = FormulaTokenType.Error, Error = (ExcelCalcErrorCode)i });
                            return;
                        }
                    }
                    throw this.Error("LE_FormulaParseException_UnknownError");
                }

                string sheetName = null;
                if (c == '\'')
                {
                    sheetName = this.ReadQuoted('\'');
                    this.Expect('!');
                }

                string word = this.ReadWord();
                if (word.Length == 0)
                    throw this.Error("LE_FormulaParseException_MissingOperand");

                if (sheetName == null && this.Peek() == '!')
                {
                    this.position++;
                    sheetName = word;
                    word = this.ReadWord();
                }

                if (sheetName == null && this.Peek() == '(')
                {
                    this.position++;
                    this.ParseArguments(word);
                    return;
                }

                if (sheetName == null && (word.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || word.Equals("FALSE", StringComparison.OrdinalIgnoreCase)))
                {
                    this.output.Add(new FormulaToken { Type = FormulaTokenType.Boolean, Boolean = word.Equals("TRUE", StringComparison.OrdinalIgnoreCase) });
                    return;
                }

                FormulaToken reference = new FormulaToken { Type = FormulaTokenType.Reference, SheetName = sheetName };
                if (!ReadCell(word, out reference.Row, out reference.Column, out reference.RowAbsolute, out reference.ColumnAbsolute))
                    throw this.Error("LE_FormulaParseException_InvalidReference");

                if (this.Peek() == ':')
                {
                    this.position++;
                    reference.Type = FormulaTokenType.Area;
                    if (!ReadCell(this.ReadWord(), out reference.Row2, out reference.Column2, out reference.Row2Absolute, out reference.Column2Absolute))
                        throw this.Error("LE_FormulaParseException_InvalidReference");
                }
                this.output.Add(reference);
            }

            private void ParseArguments(string name)
            {
                int count = 0;
                this.SkipSpaces();
                if (this.Peek() == ')')
                {
                    this.position++;
                }
                else
                {
                    while (true)
                    {
                        this.ParseBinary(0);
                        count++;
                        this.SkipSpaces();
                        if (this.Peek() == ',')
                        {
                            this.position++;
                            continue;
                        }
                        this.Expect(')');
                        break;
                    }
                }
                this.output.Add(new FormulaToken { Type = FormulaTokenType.Function, Text = name.ToUpperInvariant(), ArgumentCount = count });
            }

            private static bool ReadCell(string word, out int row, out short column, out bool rowAbsolute, out bool columnAbsolute)
            {
                rowAbsolute = columnAbsolute = false;
                if (!Worksheet.TryParseCellAddress(word, out row, out column))
                    return false;

                columnAbsolute = word.StartsWith("$", StringComparison.Ordinal);
                rowAbsolute = word.IndexOf('$', 1) > 0;
                return true;
            }

            private string ReadWord()
            {
                int start = this.position;
                while (this.position < this.text.Length)
                {
                    char c = this.text[this.position];
                    if (!char.IsLetterOrDigit(c) && c != '_' && c != '.' && c != '$')
                        break;
                    this.position++;
                }
                return this.text.Substring(start, this.position - start);
            }

            private double ReadNumber()
            {
                int start = this.position;
                while (this.position < this.text.Length && (char.IsDigit(this.text[this.position]) || this.text[this.position] == '.'))
                    this.position++;

                if (this.position < this.text.Length && (this.text[this.position] == 'E' || this.text[this.position] == 'e'))
                {
                    this.position++;
                    if (this.Peek() == '+' || this.Peek() == '-')
                        this.position++;
                    while (this.position < this.text.Length && char.IsDigit(this.text[this.position]))
                        this.position++;
                }

                double number;
                if (!double.TryParse(this.text.Substring(start, this.position - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    throw this.Error("LE_FormulaParseException_InvalidNumber");
                return number;
            }

            // Reads text between quotes, where a doubled quote stands for one.
            private string ReadQuoted(char quote)
            {
                StringBuilder result = new StringBuilder();
                this.position++;
                while (true)
                {
                    if (this.position >= this.text.Length)
                        throw this.Error("LE_FormulaParseException_UnterminatedString");

                    char c = this.text[this.position++];
                    if (c == quote)
                    {
                        if (this.Peek() != quote)
                            return result.ToString();
                        this.position++;
                    }
                    result.Append(c);
                }
            }

            private void Expect(char c)
            {
                this.SkipSpaces();
                if (this.Peek() != c)
                    throw this.Error("LE_FormulaParseException_Expected");
                this.position++;
            }

            private char Peek()
            {
                return this.position < this.text.Length ? this.text[this.position] : '\0';
            }

            private void SkipSpaces()
            {
                while (this.position < this.text.Length && char.IsWhiteSpace(this.text[this.position]))
                    this.position++;
            }

            private FormulaParseException Error(string key)
            {
                return new FormulaParseException(this.text, this.position, Utilities.GetString(key));
            }
        }

        #endregion // Parser
    }

    /// <summary>Formula text that can't be parsed; tells where the parser stopped.</summary>
    public class FormulaParseException : FormatException
    {
        private readonly string formulaValue;
        private readonly int charIndexOfError;

        public FormulaParseException(string formulaValue, int charIndexOfError, string message)
            : base(message)
        {
            this.formulaValue = formulaValue;
            this.charIndexOfError = charIndexOfError;
        }

        public string FormulaValue { get { return this.formulaValue; } }

        public int CharIndexOfError { get { return this.charIndexOfError; } }
    }
}
