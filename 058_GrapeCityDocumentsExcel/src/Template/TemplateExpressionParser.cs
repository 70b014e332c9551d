/*
 * Turns template text into descriptors and formula strings into syntax trees. ParseTemplate finds
 * the first {{...}} block outside quotes and keeps the text before and after it as Name and Label.
 * It strips a leading = or == and separates any command part before handing the rest to a formula
 * parser. ParseFormula tokenizes a formula and runs a recursive-descent, precedence-climbing
 * parser. All the private Parse methods share the token array and a cursor, and each one leaves
 * the cursor on the first token it did not consume.
 */
namespace GrapeCity.Documents.Excel.Template
{
	internal class TemplateExpressionParser
	{
        /// <summary>
        /// Characters of the formula being parsed; node spans and token Start/Length values index
        /// into this array.
        /// </summary>
        private char[] formulaChars;

        private ParseContext2 parseContext;

        /// <summary>
        /// Tokens from the tokenizer, replaced on each ParseFormula call.
        /// </summary>
        private FormulaToken[] tokens;

        /// <summary>
        /// Cursor into tokens, moved by NextToken and Advance; it may pass the end, which
        /// CurrentToken and PeekToken report as Eof.
        /// </summary>
        private int position;

		public ItemDescriptor ParseTemplate(string template, FormulaOptions2 options)
		{
			// Scan state. expressionStart is -1 outside a {{ block, and braceDepth counts single
			// braces opened inside one so that "}}" only closes at depth 0.
			int expressionStart = -1;
			int suffixStart = -1;
			string prefix = null;
			string suffix = null;
			System.Collections.Generic.List<string> expressions = new System.Collections.Generic.List<string>();
			bool inQuotes = false;
			char quote = '"';
			int braceDepth = 0;
			for (int i = 0; i < template.Length; i++)
			{
				// Quote tracking runs over the whole template, so braces inside '...' or "..."
				// never open or close a block, even in the prefix text.
				if (inQuotes)
				{
					if (template[i] == quote)
					{
						inQuotes = false;
					}
				}
				else if (template[i] == '"' || template[i] == '\'')
				{
					quote = template[i];
					inQuotes = true;
				}
				else if (expressionStart < 0)
				{
					if (i < template.Length - 1 && template[i] == '{' && template[i + 1] == '{')
					{
						// Only the text before the first {{ becomes the prefix; later blocks do
						// not change it.
						if (prefix == null)
						{
							prefix = template.Substring(0, i);
						}
						expressionStart = i + 2;
						i++;
					}
				}
				else if (template[i] == '{')
				{
					braceDepth++;
				}
				else if (template[i] == '}')
				{
					if (braceDepth > 0)
					{
						// A nested single brace is closed first. Example: in "{{a{b}}}" the first
						// } after b drops the depth to 0, and the next pair closes the block with
						// expression "a{b}".
						braceDepth--;
					}
					else if (i < template.Length - 1 && template[i + 1] == '}')
					{
						expressions.Add(template.Substring(expressionStart, i - expressionStart));
						expressionStart = -1;
						suffixStart = i + 2;
						i++;
					}
				}
			}
			// The suffix is the text after the last closing }}. It stays null when }} ends the
			// template or no block was closed.
			if (suffixStart > 0 && suffixStart < template.Length)
			{
				suffix = template.Substring(suffixStart);
			}
			if (expressions.Count > 0)
			{
				ItemDescriptor descriptor = new ItemDescriptor();
				if (!string.IsNullOrEmpty(prefix))
				{
					descriptor.Name = prefix;
				}
				if (!string.IsNullOrEmpty(suffix))
				{
					descriptor.Label = suffix;
				}
				// Only the first captured block is used. An empty block like "{{}}" yields a
				// descriptor carrying just Name and Label.
				string expression = expressions[0];
				if (string.IsNullOrEmpty(expression))
				{
					return descriptor;
				}
				// "==" is tested before "=" so a double marker is not read as a single one. Count
				// records which marker was present: 2, 1 or the default.
				if (expression.StartsWith("=="))
				{
					expression = expression.Substring(2);
					descriptor.Count = 2;
				}
				else if (expression.StartsWith("="))
				{
					expression = expression.Substring(1);
					descriptor.Count = 1;
				}
				ParseOptions parseOptions = new ParseOptions(options.Row, options.Column);
				int commandStart;
				// ParseCommands reports in commandStart where a command part begins, or a negative
				// value if there is none. Only the text before it is kept as the expression.
				// Example: with "x (y)", if the command is found at index 2, the expression
				// becomes "x".
				descriptor.Items = new FormulaParser().ParseCommands(expression, parseOptions, out commandStart);
				if (commandStart >= 0)
				{
					expression = expression.Substring(0, commandStart).Trim();
					if (expression == "")
					{
						expression = null;
					}
				}
				// The two markers send the remaining expression to different parsers. Without "=="
				// it fills Layout; with "==" it fills Database using the formula options directly.
				if (descriptor.Count < 2 && expression != null)
				{
					descriptor.Layout = new FormulaParser().Parse(expression, parseOptions);
				}
				else if (descriptor.Count == 2 && expression != null)
				{
					descriptor.Database = new GrapeCity.Documents.Excel.FormulaParser().Parse(expression, options);
				}
				return descriptor;
			}
			// Returns null when no {{ }} pair was completed.
			return null;
		}

		public void SetContext(string template, SheetContext context)
		{
		}

		public ConcatNode ParseFormula(string formula, ParseContext2 context)
		{
			// Must run before any private Parse method, since they all read formulaChars,
			// parseContext, tokens and position set here.
			this.formulaChars = formula.ToCharArray();
			this.parseContext = context;
			System.Collections.Generic.IList<FormulaToken> list = this.tokenizer.Tokenize(this.formulaChars, context);
			if (list == null)
			{
				throw new InvalidFormulaException(formula);
			}
			this.tokens = System.Linq.Enumerable.ToArray<FormulaToken>(list);
			this.position = 0;
			return this.ParseRoot();
		}

		/// <summary>
		/// Builds a concat node whose Left is the main expression or name and whose Right is
		/// trailing parenthesised command text.
		/// </summary>
		private ConcatNode ParseRoot()
		{
			ConcatNode root = new ConcatNode(0, 0);
			if (this.parseContext.IsFormula)
			{
				// With unions disallowed, ParseExpression stops at a top-level comma or
				// parenthesis, so a "(" left over afterwards starts the command text.
				root.Left = this.ParseExpression(false);
				bool hasOtherFunction;
				root.Left.IsFlagged = this.HasPageFunction(root.Left, out hasOtherFunction);
				// A page function may appear only with operators and other non-function nodes. For
				// example SUM(PAGENUMBER()) has both flags set and is rejected.
				if (hasOtherFunction && root.Left.IsFlagged)
				{
					throw new InvalidFormulaException(string.Format(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionInvalidPageNumberOrPageCountFunction2, new string(this.formulaChars)));
				}
			}
			else
			{
				FormulaToken token = this.CurrentToken();
				if (token.Type == TemplateTokenKind.Name || token.Type == TemplateTokenKind.Reference)
				{
					root.Left = this.ParseName(token);
				}
			}
			if (root.Left != null)
			{
				root.Children.Add(root.Left);
			}
			if (this.CurrentToken().Type == TemplateTokenKind.LeftParenthesis)
			{
				root.Right = this.ReadCommandText();
				root.Children.Add(root.Right);
			}
			return root;
		}

		/// <summary>
		/// Walks the subtree recursively. The return value is true if any function node is flagged
		/// (set by ParseFunction for pagenumber/pagecount). hasOtherFunction is true if any
		/// unflagged function node has HasOperator false. Null children, such as skipped arguments,
		/// are ignored.
		/// </summary>
		private bool HasPageFunction(SyntaxNode2 node, out bool hasOtherFunction)
		{
			bool result = false;
			hasOtherFunction = false;
			FunctionNode2 function = node as FunctionNode2;
			if (function != null)
			{
				if (node.IsFlagged)
				{
					result = true;
				}
				else if (!function.HasOperator)
				{
					hasOtherFunction = true;
				}
			}
			foreach (SyntaxNode2 child in node.Children)
			{
				if (child == null)
				{
					continue;
				}
				bool childHasOtherFunction;
				result |= this.HasPageFunction(child, out childHasOtherFunction);
				hasOtherFunction |= childHasOtherFunction;
			}
			return result;
		}

		/// <summary>
		/// Takes the raw text from the current token through the last token, only when the formula
		/// ends with ")". The cursor is not moved, so nothing after this is parsed as tokens.
		/// </summary>
		private SyntaxNode2 ReadCommandText()
		{
			FormulaToken lastToken = this.tokens[this.tokens.Length - 1];
			if (lastToken.Type == TemplateTokenKind.RightParenthesis)
			{
				int start = this.tokens[this.position].Start;
				string text = new string(this.formulaChars, start, lastToken.Start + 1 - start);
				return new TextNode3(start, lastToken.Start + 1, text);
			}
			return null;
		}

		/// <summary>
		/// Parses one operand, then folds each following binary operator into the tree through
		/// ParseBinary. It stops at Eof, a parenthesis, or a comma when unions are not allowed.
		/// </summary>
		private SyntaxNode2 ParseExpression(bool allowUnion)
		{
			SyntaxNode2 node = this.ParseUnary();
			for (FormulaToken token = this.CurrentToken(); token.Type != TemplateTokenKind.Eof && token.Type != TemplateTokenKind.LeftParenthesis && token.Type != TemplateTokenKind.RightParenthesis; token = this.CurrentToken())
			{
				if (token.Type == TemplateTokenKind.Comma)
				{
					if (!allowUnion)
					{
						break;
					}
					// Inside a group a comma becomes the union operator with precedence 9.
					token = new FormulaToken(TemplateTokenKind.Union, 9, token.Start, token.Length);
				}
				// A non-operator token here means two operands separated only by space, which is
				// the intersection operator. It needs a gap after the previous token, or the
				// formula is rejected. The synthetic token sits on the character before the
				// operand and consumes nothing, because the operand token still has to be parsed.
				if (!token.IsNonPercentOperator)
				{
					if (token.Start <= this.PeekToken(-1).End)
					{
						throw new InvalidFormulaException(new string(this.formulaChars));
					}
					token = new FormulaToken(TemplateTokenKind.Intersect, 10, token.Start - 1, 1);
				}
				else
				{
					this.Advance(1);
				}
				node = this.ParseBinary(token, node);
			}
			return node;
		}

		/// <summary>
		/// Precedence climbing: after the right operand is read, any following operator with
		/// strictly higher Precedence is bound into the right side first. Equal precedence breaks
		/// out, so chains associate to the left. Example: for 1+2*3, where * ranks above +, this
		/// builds +(1, *(2,3)).
		/// </summary>
		private SyntaxNode2 ParseBinary(FormulaToken operatorToken, SyntaxNode2 left)
		{
			SyntaxNode2 right = this.ParseUnary();
			for (;;)
			{
				FormulaToken token = this.CurrentToken();
				if (!token.IsNonPercentOperator)
				{
					// Here an adjacent token, a closing parenthesis or a comma ends the operand
					// instead of forming an intersection, which is the opposite of the test in
					// ParseExpression.
					if (token.Type == TemplateTokenKind.RightParenthesis || token.Type == TemplateTokenKind.Comma || token.Start <= this.PeekToken(-1).End)
					{
						break;
					}
					token = new FormulaToken(TemplateTokenKind.Intersect, 10, token.Start - 1, 1);
				}
				if (!token.IsNonPercentOperator || token.Precedence <= operatorToken.Precedence)
				{
					break;
				}
				if (token.Type != TemplateTokenKind.Intersect)
				{
					this.Advance(1);
				}
				right = this.ParseBinary(token, right);
			}
			TemplateBinaryOperator binaryOperator = (TemplateBinaryOperator)operatorToken.Subtype;
			// Reference operators need reference-like operands, so a literal on either side is
			// rejected.
			if (binaryOperator == TemplateBinaryOperator.Intersect || binaryOperator == TemplateBinaryOperator.Range || binaryOperator == TemplateBinaryOperator.Union)
			{
				if (left is LiteralNode || right is LiteralNode)
				{
					throw new InvalidFormulaException(new string(this.formulaChars));
				}
			}
			// The operator token's Subtype doubles as the opcode of the resulting function node.
			FunctionNode2 operatorNode = new FunctionNode2((ExpressionOpCode)(byte)operatorToken.Subtype, operatorToken.Start, operatorToken.End);
			if (left != null)
			{
				operatorNode.Children.Add(left);
			}
			if (right != null)
			{
				operatorNode.Children.Add(right);
			}
			return operatorNode;
		}

		/// <summary>
		/// Consumes "(", an inner expression in which commas mean union, and ")". It throws if the
		/// closing parenthesis is missing.
		/// </summary>
		private SyntaxNode2 ParseGroup()
		{
			int startPosition = this.position;
			this.Advance(1);
			SyntaxNode2 inner = this.ParseExpression(true);
			if (this.CurrentToken().Type != TemplateTokenKind.RightParenthesis)
			{
				throw new InvalidFormulaException(new string(this.formulaChars));
			}
			// The recorded span starts at "(" and ends at the end of the last token before ")".
			GroupNode group = new GroupNode(this.tokens[startPosition].Start, this.tokens[this.position - 1].End);
			group.Children.Add(inner);
			this.Advance(1);
			return group;
		}

		/// <summary>
		/// Reads an array constant of numbers, negated numbers, text, logicals or errors. Commas
		/// separate columns, semicolons end rows, and "}" ends the array. Example: {1,2;3,4} gives
		/// a 2x2 value grid.
		/// </summary>
		private SyntaxNode2 ParseArray()
		{
			int start = this.tokens[this.position].Start;
			System.Collections.Generic.List<System.Collections.Generic.List<object>> rows = new System.Collections.Generic.List<System.Collections.Generic.List<object>>();
			System.Collections.Generic.List<object> row = new System.Collections.Generic.List<object>();
			FormulaToken token = this.NextToken();
			for (;;)
			{
				object item = null;
				if (token.Type == TemplateTokenKind.Number)
				{
					item = double.Parse(new string(this.formulaChars, token.Start, token.Length), this.parseContext.Options);
				}
				else if (token.Type == TemplateTokenKind.Sub)
				{
					token = this.NextToken();
					if (token.Type == TemplateTokenKind.Number)
					{
						item = -double.Parse(new string(this.formulaChars, token.Start, token.Length), this.parseContext.Options);
					}
					else
					{
						throw new InvalidFormulaException(new string(this.formulaChars));
					}
				}
				else if (token.Type == TemplateTokenKind.Text)
				{
					// Text items only lose their surrounding quotes; doubled quotes inside are not
					// collapsed here.
					item = new string(this.formulaChars, token.Start + 1, token.Length - 2);
				}
				else if (token.Type == TemplateTokenKind.Logical)
				{
					item = (token.Subtype != 0);
				}
				else
				{
					if (token.Type != TemplateTokenKind.Error)
					{
						throw new InvalidFormulaException(new string(this.formulaChars));
					}
					item = (CalcError)token.Subtype;
				}
				row.Add(item);
				token = this.NextToken();
				if (token.Type == TemplateTokenKind.Semicolon || token.Type == TemplateTokenKind.RightBrace)
				{
					// Every row must have as many items as the row before it, so the grid is
					// rectangular.
					if (rows.Count > 0 && row.Count != rows[rows.Count - 1].Count)
					{
						throw new InvalidFormulaException(new string(this.formulaChars));
					}
					rows.Add(row);
					if (token.Type == TemplateTokenKind.RightBrace)
					{
						break;
					}
					row = new System.Collections.Generic.List<object>();
				}
				else if (token.Type != TemplateTokenKind.Comma)
				{
					throw new InvalidFormulaException(new string(this.formulaChars));
				}
				token = this.NextToken();
			}
			// Steps past the "}" that ended the loop, so the span end below is that brace's end.
			this.Advance(1);
			int rowCount = rows.Count;
			int columnCount = rows[0].Count;
			object[,] values = new object[rowCount, columnCount];
			for (int i = 0; i < rowCount; i++)
			{
				for (int j = 0; j < columnCount; j++)
				{
					values[i, j] = rows[i][j];
				}
			}
			return new ArrayNode2(start, this.tokens[this.position - 1].End)
			{
				Values = values
			};
		}

		/// <summary>
		/// Entered on a function-name token. The third constructor argument is the start of the "("
		/// that follows the name.
		/// </summary>
		private SyntaxNode2 ParseFunction()
		{
			FormulaToken token = this.CurrentToken();
			string functionName = new string(this.formulaChars, token.Start, token.Length);
			SyntaxNode2 function = new FunctionNode2(token.Start, token.End, this.PeekToken(1).Start, functionName);
			// Matching is case-insensitive. The flag is what HasPageFunction and ParseRoot check
			// later.
			if (functionName.ToLowerInvariant().Equals("pagenumber") || functionName.ToLowerInvariant().Equals("pagecount"))
			{
				function.IsFlagged = true;
			}
			// Skips the name and "(" to land on the first argument token.
			this.Advance(2);
			token = this.CurrentToken();
			while (token.Type != TemplateTokenKind.RightParenthesis)
			{
				// A comma with no argument before it adds a null child for a skipped argument.
				// Example: F(,1,) gives children null, 1, null, and the trailing null comes from
				// the check after the loop.
				if (token.Type == TemplateTokenKind.Comma)
				{
					function.Children.Add(null);
					token = this.NextToken();
				}
				else
				{
					SyntaxNode2 argument = this.ParseExpression(false);
					function.Children.Add(argument);
					token = this.CurrentToken();
					if (token.Type == TemplateTokenKind.RightParenthesis)
					{
						break;
					}
					if (token.Type != TemplateTokenKind.Comma)
					{
						throw new InvalidFormulaException(new string(this.formulaChars));
					}
					token = this.NextToken();
				}
			}
			if (this.PeekToken(-1).Type == TemplateTokenKind.Comma)
			{
				function.Children.Add(null);
			}
			this.Advance(1);
			return function;
		}

		/// <summary>
		/// Handles leading + and - signs, the primary operand, and trailing percent operators.
		/// Signs are pushed in reading order, so popping wraps the one nearest the operand first.
		/// Example: -+x becomes -( +(x) ).
		/// </summary>
		private SyntaxNode2 ParseUnary()
		{
			SyntaxNode2 node = null;
			FormulaToken token = this.CurrentToken();
			System.Collections.Generic.Stack<FormulaToken> prefixOperators = null;
			if (token.IsSumOperator)
			{
				prefixOperators = new System.Collections.Generic.Stack<FormulaToken>();
				while (token.IsSumOperator)
				{
					prefixOperators.Push(token);
					token = this.NextToken();
				}
			}
			// After any signs, another operator cannot start an operand.
			if (token.IsOperatorToken)
			{
				throw new InvalidFormulaException(new string(this.formulaChars));
			}
			if (token.Type == TemplateTokenKind.LeftParenthesis)
			{
				node = this.ParseGroup();
			}
			else if (token.Type == TemplateTokenKind.LeftBrace)
			{
				node = this.ParseArray();
			}
			else if (token.Type == TemplateTokenKind.Name && token.Subtype == 1)
			{
				node = this.ParseFunction();
			}
			else
			{
				node = this.ParseOperand(token);
				// Peek returns the sign nearest the number, which Pop then removes. A number can
				// absorb one '-' this way instead of getting a wrapper node.
				if (node is NumberNode2 && prefixOperators != null && prefixOperators.Count > 0 && prefixOperators.Peek().Subtype == 2)
				{
					NumberNode2 number = (NumberNode2)node;
					number.Value = -number.Value;
					prefixOperators.Pop();
				}
			}
			if (prefixOperators != null)
			{
				while (prefixOperators.Count > 0)
				{
					token = prefixOperators.Pop();
					// Unary nodes get a null first child so the operand sits in the same slot as a
					// binary right operand.
					node = new FunctionNode2((ExpressionOpCode)(byte)token.Subtype, token.Start, token.End)
					{
						Children = 
						{
							null,
							node
						}
					};
				}
			}
			token = this.CurrentToken();
			// Each percent sign after the operand wraps it once more, so x%% is nested twice.
			while (token.IsPercent)
			{
				node = new FunctionNode2((ExpressionOpCode)(byte)token.Subtype, token.Start, token.End)
				{
					Children = 
					{
						node
					}
				};
				token = this.NextToken();
			}
			return node;
		}

		private OperandNode ParseOperand(FormulaToken token)
		{
			if (token.IsReference)
			{
				return this.ParseReference(token);
			}
			if (token.IsName)
			{
				return this.ParseName(token);
			}
			// Tokens that are neither reference nor name go to ParseLiteral, which returns null
			// and does not advance for unknown kinds.
			return this.ParseLiteral(token);
		}

		/// <summary>
		/// A quoted name loses its surrounding quotes, and each doubled quote collapses to one.
		/// Example: 'It''s' gives It's. excludeLastChar drops one more trailing character.
		/// </summary>
		private string GetNameText(FormulaToken token, bool excludeLastChar)
		{
			string text = null;
			int trimmed = (excludeLastChar ? 1 : 0);
			if (this.formulaChars[token.Start] == '\'')
			{
				System.Collections.Generic.List<char> chars = new System.Collections.Generic.List<char>();
				for (int i = token.Start + 1; i < token.Start + token.Length - 1 - trimmed; i++)
				{
					chars.Add(this.formulaChars[i]);
					if (this.formulaChars[i] == '\'' && this.formulaChars[i + 1] == '\'')
					{
						i++;
					}
				}
				text = new string(chars.ToArray());
			}
			else
			{
				text = new string(this.formulaChars, token.Start, token.Length - trimmed);
			}
			return text;
		}

		private OperandNode ParseLiteral(FormulaToken token)
		{
			if (token.Type == TemplateTokenKind.Number)
			{
				this.Advance(1);
				string s = new string(this.formulaChars, token.Start, token.Length);
				return new NumberNode2(token.Start, token.End, double.Parse(s, this.parseContext.Options));
			}
			if (token.Type == TemplateTokenKind.Text)
			{
				this.Advance(1);
				string text = new string(this.formulaChars, token.Start + 1, token.Length - 2);
				// Inside text literals, doubled double quotes stand for a single quote character.
				text = text.Replace("\"\"", "\"");
				return new TextNode2(token.Start, token.End, text);
			}
			if (token.Type == TemplateTokenKind.Logical)
			{
				this.Advance(1);
				return new LogicalNode2(token.Start, token.End, token.Subtype != 0);
			}
			if (token.Type != TemplateTokenKind.Error)
			{
				return null;
			}
			this.Advance(1);
			return new ErrorNode2(token.Start, token.End, (CalcError)token.Subtype);
		}

		/// <summary>
		/// Collects a dotted path. Each Dot followed by a name or reference adds one part, so a.b.c
		/// gives Parts [a, b, c]. The node's span covers only the first token, and the cursor ends
		/// after the last part.
		/// </summary>
		private OperandNode ParseName(FormulaToken token)
		{
			string text = this.GetNameText(token, false);
			NameNode2 nameNode = new NameNode2(token.Start, token.End);
			nameNode.Parts.Add(text);
			for (FormulaToken next = this.NextToken(); next.Type == TemplateTokenKind.Dot; next = this.NextToken())
			{
				next = this.NextToken();
				if (next.IsName || next.Type == TemplateTokenKind.Reference)
				{
					text = this.GetNameText(next, false);
					nameNode.Parts.Add(text);
				}
			}
			return nameNode;
		}

		private OperandNode ParseReference(FormulaToken token)
		{
			CellReference reference = new CellReference
			{
				Flags = (ReferenceFlags)token.Subtype
			};
			// A whole-row or whole-column range token carries both bounds itself. The Row flag
			// decides whether they fill the row or column fields.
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
				this.Advance(1);
			}
			else
			{
				// A cell-like token followed by a dot is treated as the first part of a dotted
				// name.
				if (this.PeekToken(1).Type == TemplateTokenKind.Dot)
				{
					return this.ParseName(token);
				}
				reference.Row = token.FirstIndex;
				reference.Column = token.SecondIndex;
				// FirstIndex is the row and SecondIndex the column. NextToken moves past the cell
				// to check for ":".
				FormulaToken next = this.NextToken();
				if (next.Type == TemplateTokenKind.Range)
				{
					next = this.PeekToken(1);
					ReferenceFlags nextFlags = (ReferenceFlags)next.Subtype;
					// Only a single-cell reference after ":" merges into this node, and its
					// relative flags carry over to the last-row and last-column flags. Example:
					// A1:B2 becomes one range node spanning both tokens. Advance(2) skips ":" and
					// the second cell.
					if (next.IsReference && (nextFlags & ReferenceFlags.Range) != ReferenceFlags.Range)
					{
						reference.Flags |= ReferenceFlags.Range;
						if ((nextFlags & ReferenceFlags.RowIsRelative) == ReferenceFlags.RowIsRelative)
						{
							reference.Flags |= ReferenceFlags.LastRowIsRelative;
						}
						if ((nextFlags & ReferenceFlags.ColumnIsRelative) == ReferenceFlags.ColumnIsRelative)
						{
							reference.Flags |= ReferenceFlags.LastColumnIsRelative;
						}
						reference.LastRow = next.FirstIndex;
						reference.LastColumn = next.SecondIndex;
						this.Advance(2);
						return new ReferenceNode2(reference, token.Start, next.End);
					}
				}
			}
			return new ReferenceNode2(reference, token.Start, token.End);
		}

        /// <summary>
        /// Returned for any position outside the token array, so callers test for Eof instead of
        /// checking bounds.
        /// </summary>
        private readonly FormulaToken eofToken = new FormulaToken(TemplateTokenKind.Eof, 0, 0, 0);

        private readonly FormulaTokenizer tokenizer = new FormulaTokenizer();

        /// <summary>
        /// Moves the cursor forward, then returns the token now under it.
        /// </summary>
        private FormulaToken NextToken()
		{
			this.position++;
			if (this.position >= this.tokens.Length)
			{
				return this.eofToken;
			}
			return this.tokens[this.position];
		}

		/// <summary>
		/// Does not check bounds; a cursor past the end simply reads as Eof.
		/// </summary>
		private void Advance(short count = 1)
		{
			this.position += count;
		}

		private FormulaToken CurrentToken()
		{
			if (this.position >= this.tokens.Length)
			{
				return this.eofToken;
			}
			return this.tokens[this.position];
		}

		/// <summary>
		/// Offsets are relative to the cursor, and negative offsets look back. For example,
		/// PeekToken(-1) at position 0 returns Eof, whose End is 0.
		/// </summary>
		private FormulaToken PeekToken(int offset)
		{
			int index = this.position + offset;
			if (index < 0 || index >= this.tokens.Length)
			{
				return this.eofToken;
			}
			return this.tokens[index];
		}
	}
}
