/*
 * Turns the text of one template cell into a TemplateInfo. It finds the first "{{...}}" key
 * outside quotes, keeps the text before it as Name and the text after the last "}}" as Path,
 * splits trailing parenthesized options off the key, and parses the key's expression. Parsing is
 * recursive descent over the FormulaTokenizer token array: ParseExpression and ParseBinary do
 * precedence climbing, and ParseOperand handles signs, groups, arrays, calls and single tokens.
 * ParseFormula loads the shared chars, tokens, position and context fields, so it must run before
 * any private parse method, and each call overwrites that state. Reads past either end of the
 * tokens yield eofToken.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Template
{
    internal class FormulaParser2
    {
        private char[] chars;
        /// <summary>
        /// The token readers return this for any index outside tokens, so loops stop on its Eof
        /// type instead of indexing out of bounds.
        /// </summary>
        private readonly FormulaToken eofToken = new FormulaToken(TemplateTokenKind.Eof, 0, 0, 0);
        private readonly FormulaTokenizer tokenizer = new FormulaTokenizer();
        private ParseContext2 context;
        private FormulaToken[] tokens;
        private int position;

        /// <summary>
        /// Returns null when no "{{...}}" is closed, or when the first key is empty, as in "{{}}".
        /// Every closed key is collected, but only keys[0] is used.
        /// </summary>
        public TemplateInfo Parse(string text)
        {
            var keyPrefixStart = -1;
            var keyPrefixEnd = -1;

            string prefix = null;
            string suffix = null;
            var keys = new List<string>();

            // textFlag marks that the scan is inside a quoted run opened by either quote
            // character. Only the same character closes the run, so braces inside quotes never
            // open or close a key.
            bool textFlag = false;
            char stringSymbol = '\"';
            int curlyBraceCount = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (textFlag)
                {
                    if (text[i] == stringSymbol)
                        textFlag = false;
                }
                else if (text[i] == '\"' || text[i]=='\'')
                {
                    stringSymbol = text[i];
                    textFlag = true;
                }
                else if (keyPrefixStart < 0)
                {
                    // Outside a key, "{{" opens one. prefix is taken only at the first opening,
                    // and i++ skips the second brace.
                    if (i<text.Length-1 && text[i]=='{' && text[i+1]=='{')
                    {
                        if (prefix == null)
                            prefix = text.Substring(0, i);
                        keyPrefixStart = i + 2;
                        i++;
                    }
                }
                else
                {
                    // Inside a key, single braces are counted so array literals can nest. In
                    // "{{=SUM({1,2})}}" the '{' before 1 raises the count to 1 and the '}' after 2
                    // lowers it to 0; only then does "}}" end the key.
                    if (text[i] == '{')
                    {
                        curlyBraceCount++;
                    }
                    if (text[i] == '}')
                    {
                        if (curlyBraceCount > 0)
                        {
                            curlyBraceCount--;
                        }
                        else if (i<text.Length-1 && text[i + 1] == '}')
                        {
                            keys.Add(text.Substring(keyPrefixStart, i - keyPrefixStart));
                            keyPrefixStart = -1;
                            // keyPrefixEnd moves past every closing "}}", so the suffix starts
                            // after the last key, not the first.
                            keyPrefixEnd = i + 2;
                            i++;
                        }
                    }
                }
            }

            // A key that ends exactly at the end of the text gives no suffix, and suffix stays
            // null.
            if (keyPrefixEnd > 0 && keyPrefixEnd < text.Length)
            {
                suffix = text.Substring(keyPrefixEnd);
            }

            if (keys.Count > 0)
            {

                var key = keys[0];

                if (string.IsNullOrEmpty(key))
                    return null;

                var ts = new TemplateInfo();
                if (!string.IsNullOrEmpty(prefix))
                    ts.Name = prefix;
                if (!string.IsNullOrEmpty(suffix))
                    ts.Path = suffix;

                ParseContext2 prsContext = new ParseContext2(false, null);

                // "==" must be tested before "=", because a key starting with "==" also starts
                // with "=". Both forms mark the key as a formula, and Index records which form was
                // used.
                if (key.StartsWith("=="))
                {
                    key = key.Substring(2);
                    ts.Index = 2;
                    prsContext.IsFormula = true;
                }
                else if (key.StartsWith("="))
                {
                    key = key.Substring(1);
                    ts.Index = 1;
                    prsContext.IsFormula = true;
                }

                string m4SectionText = null;
                // For "A.B(E=V)", FindOptionsStart returns 3, so Label becomes "A.B" and Tag
                // becomes "(E=V)". A key holding only options, such as "(E=V)", leaves Label null.
                int m4StartIndex = FindOptionsStart(key);
                if (m4StartIndex >= 0)
                {
                    m4SectionText = key.Substring(m4StartIndex).Trim();
                    key = key.Substring(0, m4StartIndex).Trim();

                    if (key == "")
                        key = null;
                }

                ts.Label = key;
                ts.Tag = m4SectionText;

                // Keys written with "==" are not parsed here, and neither is a null key. For other
                // keys, the parse result's Left node becomes Style.
                if (ts.Index < 2 && key != null)
                {
                    var pn = ParseFormula(key, prsContext);
                    ts.Style = pn.Left;
                }
                return ts;
            }
            return null;
        }

        public void SetSheetContext(string text, SheetContext sheet)
        {
        }

        private object GetNodeValue(SyntaxNode2 node)
        {
            if (node is ReferenceNode2)
            {
                return ((ReferenceNode2)node).Area;
            }
            if (node is NameNode2)
            {
                return ((NameNode2)node).FirstPart;
            }
            return null;
        }

        /// <summary>
        /// Throws InvalidFormulaException when the tokenizer returns null. Resetting position to 0
        /// makes every parse start at the first token.
        /// </summary>
        public ConcatNode ParseFormula(string formula, ParseContext2 parseContext)
        {
            chars = formula.ToCharArray();
            context = parseContext;
            IList<FormulaToken> list = tokenizer.Tokenize(chars, parseContext);
            if (list == null)
            {
                throw new InvalidFormulaException(formula);
            }
            tokens = list.ToArray();
            position = 0;
            return ParseTemplateExpression();
        }

        /// <summary>
        /// Returns the index of the first '(' outside quotes whose text up to the next '=', trimmed
        /// and upper-cased, is one of the option keywords; otherwise returns -1. A '(' followed by
        /// a non-keyword, as in "SUM(A1=1)", is passed over and the scan goes on. A '(' with no
        /// later '=' is also passed over.
        /// </summary>
        private int FindOptionsStart(string text)
        {
            string[] keywords = new string[] { "C", "CONTEXT", "E", "EXPANSION", "R", "RANGE","G","GROUP","S","SORT",
            "PB","PAGEBREAK", "IMG","IMAGE","IMG.W","IMG.WIDTH","IMAGE.W","IMAGE.WIDTH","IMG.H","IMG.HEIGHT","IMAGE.H","IMAGE.HEIGHT",
            "FRM","FORM","FM","FILLMODE","FR","FILLRANGE",
            "DV","DEF","DEFAULTVALUE", "CP","COUNTPERPAGE",
            "RT","REPEATTYPE","RWG","REPEATWITHGROUP","NRA","NOREPEATACTION","REPEATOUTPUT","KEEPTOGETHER","ATTACHTO"};
            bool flag = false;
            char c = '"';
            for (int i = 0; i < text.Length; i++)
            {
                if (flag)
                {
                    if (text[i] == c)
                    {
                        flag = false;
                    }
                }
                else if (text[i] == '"' || text[i] == '\'')
                {
                    c = text[i];
                    flag = true;
                }
                else if (text[i] == '(')
                {
                    for (int j = i + 1; j < text.Length; j++)
                    {
                        if (text[j] == '=')
                        {
                            var keyword = text.Substring(i + 1, j - i - 1).Trim().ToUpper();
                            if (!keywords.Contains(keyword))
                                break;
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// A formula key is parsed as a full expression, and a top-level comma ends it. Any other
        /// key accepts only one name or reference token, which is read as a dotted name; if none is
        /// there, Left stays null. If a '(' follows, the rest becomes raw text in Right. Left and
        /// Right are added to Children in that order, and only when non-null.
        /// </summary>
        private ConcatNode ParseTemplateExpression()
        {
            ConcatNode result = new ConcatNode(0, 0);
            if (context.IsFormula)
            {
                result.Left = ParseExpression(addBrace: false);
            }
            else
            {
                FormulaToken token = CurrentToken();
                if (token.Type == TemplateTokenKind.Name || token.Type == TemplateTokenKind.Reference)
                {
                    result.Left = ParseName(token);
                }
            }
            if (result.Left != null)
            {
                result.Children.Add(result.Left);
            }
            if (CurrentToken().Type == TemplateTokenKind.LeftParenthesis)
            {
                result.Right = ParseParenthesizedText();
                result.Children.Add(result.Right);
            }
            return result;
        }

        /// <summary>
        /// Only when the very last token is ')' does the text from the current token through that
        /// ')' become a TextNode3. For example, with the current token at 5 and the last ')' at 9,
        /// the text is chars 5 to 9. position is not moved; otherwise the method returns null.
        /// </summary>
        private SyntaxNode2 ParseParenthesizedText()
        {
            FormulaToken last = tokens[tokens.Length - 1];
            if (last.Type == TemplateTokenKind.RightParenthesis)
            {
                int start = tokens[position].Start;
                string text = new string(chars, start, last.Start + 1 - start);
                return new TextNode3(start, last.Start + 1, text);
            }
            return null;
        }

        /// <summary>
        /// Stops at end of input, '(' or ')'. With addBrace false a comma also stops it, which is
        /// how function arguments and the top level end at a comma. With addBrace true, inside
        /// parentheses, the comma acts as a union operator, so "(A1,B1)" parses as one union.
        /// </summary>
        private SyntaxNode2 ParseExpression(bool addBrace)
        {
            SyntaxNode2 left = ParseOperand();
            FormulaToken token = CurrentToken();
            while (token.Type != 0 && token.Type != TemplateTokenKind.LeftParenthesis && token.Type != TemplateTokenKind.RightParenthesis)
            {
                if (token.Type == TemplateTokenKind.Comma)
                {
                    if (!addBrace) break;
                    token = new FormulaToken(TemplateTokenKind.Union, 9, token.Start, token.Length);
                }
                if (token.IsNonPercentOperator)
                {
                    Advance();
                }
                else
                {
                    // A non-operator token separated from the previous token by a gap is treated
                    // as the space intersect operator: an Intersect token is built for it and
                    // nothing is consumed. Two operands that touch with no operator between them
                    // throw.
                    if (token.Start > PeekToken(-1).End)
                    {
                        token = new FormulaToken(TemplateTokenKind.Intersect, 10, token.Start - 1, 1);
                    }
                    else
                    {
                        throw new InvalidFormulaException(new string(chars));
                    }
                }
                left = ParseBinary(token, left);
                token = CurrentToken();
            }
            return left;
        }

        /// <summary>
        /// Precedence climbing: after the right operand is read, any following operator of strictly
        /// higher precedence binds to that operand first, through recursion. An operator of equal
        /// or lower precedence ends the loop, so equal-precedence operators group to the left:
        /// "1-2-3" becomes (1-2)-3.
        /// </summary>
        private SyntaxNode2 ParseBinary(FormulaToken token, SyntaxNode2 left)
        {
            int precedence = token.Precedence;
            SyntaxNode2 right = ParseOperand();
            while (true)
            {
                FormulaToken next = CurrentToken();
                if (!next.IsNonPercentOperator)
                {
                    if (next.Type == TemplateTokenKind.RightParenthesis)
                    {
                        break;
                    }
                    if (next.Type == TemplateTokenKind.Comma)
                    {
                        break;
                    }
                    // A token that touches the previous one cannot be an implied intersect, so the
                    // operand ends here. With a gap, the token is treated as an intersect.
                    if (next.Start <= PeekToken(-1).End)
                    {
                        break;
                    }
                    next = new FormulaToken(TemplateTokenKind.Intersect, 10, next.Start - 1, 1);
                }
                if (!next.IsNonPercentOperator || next.Precedence <= precedence)
                {
                    break;
                }
                // Intersect has no operator token of its own to skip, so position stays where it
                // is.
                if (next.Type != TemplateTokenKind.Intersect)
                {
                    Advance();
                }
                right = ParseBinary(next, right);
            }
            TemplateBinaryOperator binaryOperator = (TemplateBinaryOperator)token.Subtype;
            if (binaryOperator == TemplateBinaryOperator.Intersect || binaryOperator == TemplateBinaryOperator.Range || binaryOperator == TemplateBinaryOperator.Union)
            {
                //the logic of generating sheet objects cannot support using sheet objects as the operands of intersect etc. operations
                if (left is LiteralNode || right is LiteralNode)
                {
                    throw new InvalidFormulaException(new string(chars));
                }
            }
            // The operator's subtype becomes the opcode. IsFlagged is carried up from either
            // operand, so a flagged call anywhere below marks the whole expression.
            FunctionNode2 function = new FunctionNode2((ExpressionOpCode)(byte)token.Subtype, token.Start, token.End);
            if (left != null)
            {
                function.Children.Add(left);
                function.IsFlagged |= left.IsFlagged;
            }
            if (right != null)
            {
                function.Children.Add(right);
                function.IsFlagged |= right.IsFlagged;
            }
            return function;
        }

        private SyntaxNode2 ParseParenthesized()
        {
            // start keeps the token index of '(' so that the group's span can begin at that token.
            int start = position;
            Advance();
            SyntaxNode2 inner = ParseExpression(addBrace: true);
            if (CurrentToken().Type != TemplateTokenKind.RightParenthesis)
            {
                throw new InvalidFormulaException(new string(chars));
            }
            // The span runs from '(' to the end of the token just before ')'. position then moves
            // past ')'.
            GroupNode group = new GroupNode(tokens[start].Start, tokens[position - 1].End);
            group.Children.Add(inner);
            Advance();
            return group;
        }

        /// <summary>
        /// Reads a brace array starting at '{'. Items can be numbers, a number with a leading '-',
        /// quoted text with its outer quotes removed, logicals or errors; anything else throws,
        /// including an empty "{}". ',' separates items and ';' separates rows, and each row must
        /// be as long as the row before it. "{1,2;3,4}" gives a 2x2 array with 1 and 2 in row 0.
        /// position ends just past '}'.
        /// </summary>
        private SyntaxNode2 ParseArray()
        {
            int start = tokens[position].Start;
            List<List<object>> list = new List<List<object>>();
            List<object> list2 = new List<object>();
            FormulaToken token = NextToken();
            while (true)
            {
                object item = null;
                if (token.Type == TemplateTokenKind.Number)
                {
                    item = double.Parse(new string(chars, token.Start, token.Length), context.Options);
                }
                else if (token.Type == TemplateTokenKind.Sub)
                {
                    token = NextToken();
                    if (token.Type == TemplateTokenKind.Number)
                    {
                        item = 0.0 - double.Parse(new string(chars, token.Start, token.Length), context.Options);
                    }
                    else
                    {
                        throw new InvalidFormulaException(new string(chars));
                    }
                }
                else if (token.Type == TemplateTokenKind.Text)
                {
                    item = new string(chars, token.Start + 1, token.Length - 2);
                }
                else if (token.Type == TemplateTokenKind.Logical)
                {
                    item = token.Subtype != 0;
                }
                else
                {
                    if (token.Type != TemplateTokenKind.Error)
                    {
                        throw new InvalidFormulaException(new string(chars));
                    }
                    item = (CalcError)token.Subtype;
                }
                list2.Add(item);
                token = NextToken();
                if (token.Type == TemplateTokenKind.Semicolon || token.Type == TemplateTokenKind.RightBrace)
                {
                    if (list.Count > 0 && list2.Count != list[list.Count - 1].Count)
                    {
                        throw new InvalidFormulaException(new string(chars));
                    }
                    list.Add(list2);
                    if (token.Type == TemplateTokenKind.RightBrace)
                    {
                        break;
                    }
                    list2 = new List<object>();
                }
                else if (token.Type != TemplateTokenKind.Comma)
                {
                    throw new InvalidFormulaException(new string(chars));
                }
                token = NextToken();
            }
            Advance();
            int count = list.Count;
            int count2 = list[0].Count;
            object[,] array = new object[count, count2];
            for (int i = 0; i < count; i++)
            {
                for (int j = 0; j < count2; j++)
                {
                    array[i, j] = list[i][j];
                }
            }
            return new ArrayNode2(start, tokens[position - 1].End) { Values = array };
        }

        /// <summary>
        /// Called at a function-name token; PeekToken(1) is the token after the name. A call named
        /// pagenumber or pagecount, in any case, is flagged. Advance(2) skips the name and the
        /// token after it.
        /// </summary>
        private SyntaxNode2 ParseFunction()
        {       
            FormulaToken token = CurrentToken();
            string text = new string(chars, token.Start, token.Length);
            SyntaxNode2 function = new FunctionNode2(token.Start, token.End, PeekToken(1).Start, text);
            if(text.ToLower().Equals("pagenumber") || text.ToLower().Equals("pagecount"))
            {
                function.IsFlagged = true;
            }
            Advance(2);
            token = CurrentToken();
            // An empty argument becomes a null child. "F(,1,)" gives null, 1, null, with the last
            // null added after the loop because the token before ')' is a comma; "F()" gives no
            // children. Arguments parse with addBrace false so their commas separate arguments.
            // Input that ends before ')' throws.
            while (token.Type != TemplateTokenKind.RightParenthesis)
            {
                if (token.Type == TemplateTokenKind.Comma)
                {
                    function.Children.Add(null);
                    token = NextToken();
                }
                else
                {
                    SyntaxNode2 argument = ParseExpression(addBrace: false);
                    function.Children.Add(argument);
                    token = CurrentToken();
                    if (token.Type == TemplateTokenKind.RightParenthesis)
                    {
                        break;
                    }
                    if (token.Type != TemplateTokenKind.Comma)
                    {
                        throw new InvalidFormulaException(new string(chars));
                    }
                    token = NextToken();
                }
            }
            if (PeekToken(-1).Type == TemplateTokenKind.Comma)
            {
                function.Children.Add(null);
            }
            Advance();
            return function;
        }

        /// <summary>
        /// Leading sign tokens are stacked first. Any other operator at the start of an operand
        /// throws.
        /// </summary>
        private SyntaxNode2 ParseOperand()
        {
            SyntaxNode2 node = null;
            FormulaToken token = CurrentToken();
            Stack<FormulaToken> stack = null;
            if (token.IsSumOperator)
            {
                stack = new Stack<FormulaToken>();
                while (token.IsSumOperator)
                {
                    stack.Push(token);
                    token = NextToken();
                }
            }
            if (token.IsOperatorToken)
            {
                throw new InvalidFormulaException(new string(chars));
            }
            if (token.Type == TemplateTokenKind.LeftParenthesis)
            {
                node = ParseParenthesized();
            }
            else if (token.Type == TemplateTokenKind.LeftBrace)
            {
                node = ParseArray();
            }
            else if (token.Type == TemplateTokenKind.Name && token.Subtype == 1)
            {
                node = ParseFunction();
            }
            else
            {
                node = ParseOperandToken(token);
                NumberNode2 number;
                // When the sign nearest a plain number has the subtype tested here, it is folded
                // into the number by negating its value, and that sign is dropped from the stack.
                if (node is NumberNode2 && stack != null && stack.Count > 0 && stack.Peek().Subtype == 2)
                {
                    number = ((NumberNode2)node);
                    number.Value = 0.0 - number.Value;
                    stack.Pop();
                }
            }
            // Remaining signs wrap the operand as one-operand calls with a null first child,
            // nearest sign first. So in "+-x" the '-' node sits inside the '+' node.
            if (stack != null)
            {
                while (stack.Count > 0)
                {
                    token = stack.Pop();
                    FunctionNode2 function = new FunctionNode2((ExpressionOpCode)(byte)token.Subtype, token.Start, token.End);
                    function.Children.Add(null);
                    function.Children.Add(node);
                    node = function;
                }
            }
            // Each trailing percent sign wraps the node once, so "5%%" gives two nested percent
            // calls around 5.
            token = CurrentToken();
            while (token.IsPercent)
            {
                FunctionNode2 function2 = new FunctionNode2((ExpressionOpCode)(byte)token.Subtype, token.Start, token.End);
                function2.Children.Add(node);
                node = function2;
                token = NextToken();
            }
            return node;
        }

        /// <summary>
        /// Tries reference, then name, then literal. ParseLiteral returns null for any other token
        /// without consuming it, so the caller still sees that token.
        /// </summary>
        private OperandNode ParseOperandToken(FormulaToken token)
        {
            if (token.IsReference)
            {
                return ParseReference(token);
            }
            if (token.IsName)
            {
                return ParseName(token);
            }
            return ParseLiteral(token);
        }

        /// <summary>
        /// Drops num trailing characters, which is one for references. A quoted name loses its
        /// outer quotes and each doubled quote collapses to one: 'a''b' becomes a'b.
        /// </summary>
        private string GetNameText(FormulaToken token, bool isReference)
        {
            string text = null;
            int num = (isReference ? 1 : 0);
            if (chars[token.Start] == '\'')
            {
                List<char> list = new List<char>();
                for (int i = token.Start + 1; i < token.Start + token.Length - 1 - num; i++)
                {
                    list.Add(chars[i]);
                    if (chars[i] == '\'' && chars[i + 1] == '\'')
                    {
                        i++;
                    }
                }
                text = new string(list.ToArray());
            }
            else
            {
                text = new string(chars, token.Start, token.Length - num);
            }
            return text;
        }

        private string GetBracketedText(FormulaToken token)
        {
            string text = null;
            if (chars[token.Start] == '[')
            {
                text = new string(chars, token.Start + 1, token.Length - 2);
            }
            else
            {
                text = new string(chars, token.Start, token.Length);
            }
            if (text != null)
            {
                text = text.Replace("'#", "#");
                text = text.Replace("''", "'");
                text = text.Replace("\r", "");
            }
            return text;
        }

        /// <summary>
        /// Each branch consumes its token. Numbers are parsed with context.Options. Text drops the
        /// outer quotes and turns each doubled quote into one, so the token "x""y" becomes x"y.
        /// </summary>
        private OperandNode ParseLiteral(FormulaToken token)
        {
            if (token.Type == TemplateTokenKind.Number)
            {
                Advance();
                string s = new string(chars, token.Start, token.Length);
                return new NumberNode2(token.Start, token.End, double.Parse(s, context.Options));
            }
            if (token.Type == TemplateTokenKind.Text)
            {
                Advance();
                string text = new string(chars, token.Start + 1, token.Length - 2);
                text = text.Replace("\"\"", "\"");
                return new TextNode2(token.Start, token.End, text);
            }
            if (token.Type == TemplateTokenKind.Logical)
            {
                Advance();
                return new LogicalNode2(token.Start, token.End, token.Subtype != 0);
            }
            if (token.Type == TemplateTokenKind.Error)
            {
                Advance();
                return new ErrorNode2(token.Start, token.End, (CalcError)token.Subtype);
            }
            return null;
        }

        /// <summary>
        /// Collects a dotted path: "Customers.Address.City" gives the parts Customers, Address and
        /// City. A segment may also be a reference token. On return, position is at the first token
        /// after the path.
        /// </summary>
        private OperandNode ParseName(FormulaToken token)
        {
            string part = GetNameText(token, false);
            NameNode2 name = new NameNode2(token.Start, token.End);
            name.Parts.Add(part);
            for (FormulaToken next = NextToken(); next.Type == TemplateTokenKind.Dot; next = NextToken())
            {
                next = NextToken();
                if (next.IsName || next.Type == TemplateTokenKind.Reference)
                {
                    part = GetNameText(next, false);
                    name.Parts.Add(part);
                }
            }
            return name;
        }

        /// <summary>
        /// Builds a CellReference from the token's flags and indexes. A whole-row or whole-column
        /// range token fills only rows or only columns, chosen by the Row flag. A single cell
        /// followed by '.' is read as a name instead.
        /// </summary>
        private OperandNode ParseReference(FormulaToken token)
        {
            CellReference reference = new CellReference();
            reference.Flags = (ReferenceFlags)(byte)token.Subtype;
            if (reference.IsRange)
            {
                if ((reference.Flags & ReferenceFlags.Row) == ReferenceFlags.Row)
                {
                    reference.Row = token.FirstIndex;
                    reference.LastRow = token.SecondIndex;
                }
                else
                {
                    reference.Column = token.FirstIndex;
                    reference.LastColumn = token.SecondIndex;
                }
                Advance();
            }
            else
            {
                if (PeekToken(1).Type == TemplateTokenKind.Dot)
                {
                    return ParseName(token);
                }
                reference.Row = token.FirstIndex;
                reference.Column = token.SecondIndex;
                // A following ':' plus a single-cell reference merge into one range. The end
                // cell's relative row and column flags become the Last flags, and Advance(2) skips
                // the ':' and the end cell. Otherwise position is left on the token after the
                // cell, so a ':' followed by anything else is handled later by the operator loop.
                FormulaToken next = NextToken();
                if (next.Type == TemplateTokenKind.Range)
                {
                    next = PeekToken(1);
                    ReferenceFlags endFlags = (ReferenceFlags)(byte)next.Subtype;
                    if (next.IsReference && (endFlags & ReferenceFlags.Range) != ReferenceFlags.Range)
                    {
                        ref ReferenceFlags flags = ref reference.Flags;
                        flags |= ReferenceFlags.Range;
                        if ((endFlags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative)
                        {
                            ref ReferenceFlags flags2 = ref reference.Flags;
                            flags2 |= ReferenceFlags.LastRowIsRelative;
                        }
                        if ((endFlags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative)
                        {
                            ref ReferenceFlags flags3 = ref reference.Flags;
                            flags3 |= ReferenceFlags.LastColumnIsRelative;
                        }
                        reference.LastRow = next.FirstIndex;
                        reference.LastColumn = next.SecondIndex;
                        Advance(2);
                        return new ReferenceNode2(reference, token.Start, next.End);
                    }
                }
            }
            return new ReferenceNode2(reference, token.Start, token.End);
        }

        /// <summary>
        /// Moves forward one token and returns the new current token, or eofToken once past the
        /// end.
        /// </summary>
        private FormulaToken NextToken()
        {
            position++;
            if (position >= tokens.Length)
            {
                return eofToken;
            }
            return tokens[position];
        }

        /// <summary>
        /// There is no bounds check here; CurrentToken and PeekToken return eofToken once position
        /// is past the end.
        /// </summary>
        private void Advance(short count = 1)
        {
            position += count;
        }

        private FormulaToken CurrentToken()
        {
            if (position >= tokens.Length)
            {
                return eofToken;
            }
            return tokens[position];
        }

        /// <summary>
        /// Negative offsets look back. Comparing PeekToken(-1).End with a token's Start is how a
        /// whitespace gap between tokens is detected.
        /// </summary>
        private FormulaToken PeekToken(int offset)
        {
            int num = position + offset;
            if (num < 0 || num >= tokens.Length)
            {
                return eofToken;
            }
            return tokens[num];
        }
    }
}
