/*
 * Turns a formula held in a raw character buffer into an expression tree, using two growable
 * stacks: a token stack of pending operators, openings and whitespace, and an expression stack of
 * operands already built. The tokenizer hands over one token per loop pass. Operands become
 * expressions and are pushed. Function and brace openings are pushed as tokens. Separators,
 * closings and operators reduce the token stack through ParseToken, ParseParentheses and
 * ParseBraces, which read and write both stacks by reference. Whitespace tokens are kept so their
 * text can be attached to neighbouring expressions, or turned into an intersection operator. When
 * input ends, the remaining tokens are reduced, and success needs exactly one expression left; in
 * highlighting mode many failures instead jump to ReadError and build a partial tree with
 * placeholders.
 */
using System;
using System.Collections.Generic;
using System.Security;
using GrapeCity.CalcEngine.BuiltInFunctions;

namespace GrapeCity.CalcEngine
{
	public partial class FormulaEngine
	{
		/// <summary>
		/// Parses a formula into an expression using direct pointer access.
		/// </summary>
		/// <param name="formula">The formula to parse.</param>
		/// <param name="formulaLength">The length of the formula.</param>
		/// <param name="parsedExpression">The expression instance which is created by parsing.</param>
		/// <param name="highlightSyntax">true to parse formula for syntax highlighting; otherwise, false.</param>
		/// <param name="detectFormulaSymbol">true to detect the formula symbol to parse; otherwise, false.</param>
		/// <returns>true if succeed to parse the formula; otherwise, false.</returns>
		[SecuritySafeCritical]
		unsafe internal bool Parse(char* formula, int formulaLength, out Expression parsedExpression, bool highlightSyntax, bool detectFormulaSymbol = false)
		{
			// Scratch range reused by every A1 and R1C1 parse below; each successful TryParse call
			// refills it before an expression is built from it.
			var sequenceMap = new RangeReference();
			// The starting row and column are captured once and passed to the tokenizer, to
			// EnterContext and to structured-object resolution, so those calls keep the start
			// position even while a sheet context is temporarily entered.
			int originalRow = ContextRow;
			int originalColumn = ContextColumn;
			bool normalWhitespaces = ReserveWhitespaces;
			// Highlighting needs whitespace tokens for their spans even when whitespace is not
			// reserved; only normalWhitespaces decides whether whitespace text is attached to
			// expressions.
			bool constructWhitespaces = normalWhitespaces | highlightSyntax;

			FormulaScope formulaScope = new FormulaScope(formula, this, constructWhitespaces);
			Tokenizer tokenizer = new Tokenizer(formula, formulaLength, originalRow, originalColumn, _decimalSeparator, _listSeparator, _rowSeparator, _columnSeparator, !_isA1Reference, IsImporting, this, highlightSyntax);
			tokenizer._enableFieldValue = _enableFieldValue;
			// With detection on and a leading '=', tokenizing starts at index 1 so the symbol is
			// not parsed as an operator; otherwise parsing starts at index 0.
			if (detectFormulaSymbol && *formula == '=')
				tokenizer.CurrentCharIndex = 1;
			// opCount and tokenCount are top-of-stack indexes, so -1 means empty. exprCount and
			// tokenCount2 are the array capacities; a push that reaches the capacity doubles it
			// with Array.Resize (8, 16, 32 and so on).
			int opCount = -1;
			int exprCount = 8;
			Expression[] exprStack = new Expression[8];
			int tokenCount = -1;
			int tokenCount2 = 8;
			Token[] tokenStack = new Token[8];
			// combineTokenType holds the pair type of the last non-whitespace token, and
			// currentToken holds the last token read. Both start as Exception to mean "nothing
			// read yet".
			var combineTokenType = default(PairTokenType);
			combineTokenType.Type = TokenType.Exception;
			var currentToken = default(Token);
			currentToken.Type = TokenType.Exception;
			// Counts operands or arguments seen at the current nesting level. An opening token
			// stores the outer count in its Value and resets this to 0, so 0 later means the open
			// call or brace has no argument yet.
			int recentFunctionCount = 0;
			// Position inside the argument list of a function that supports input names, and
			// whether the current argument sits directly in such a function; letNames maps
			// declared names case-insensitively and is shared with the tokenizer once created.
			int inputNameIndex = 0;
			bool inInputNameFuncDirect = false;
			Dictionary<string, LetNameArgument> letNames = null;
			// Record for the innermost open function that supports input names: it is created for
			// the first such function and overridden for later ones, through the ref alias below.
			LetNameArgument defiNameArgName = null;
			// Number of open calls and braces; the tokenizer receives it on every read, and when a
			// closing brings it back to 0, the tokenizer's last function is cleared.
			int nestedFunctionLevel = 0;
			// Set only when a LAMBDA is the first token of the formula and dynamic arrays and
			// field values are enabled; it is then passed to every Resolve and ParseToken call.
			bool evalOptionalName = false;
			bool supportCellReference = SupportCellReference;

			// When ReadToken returns false, control falls out of the loop into ReadError.
			// Highlighting-mode recoveries inside the loop jump to the same place.
			while (tokenizer.ReadToken(nestedFunctionLevel, inputNameIndex))
			{
				// Whitespace does not replace combineTokenType, so a token after a gap still sees
				// the token before the gap; in "A1 B1", B1 sees the A1 operand.
				if (currentToken.Type != TokenType.Whitespace)
					combineTokenType = currentToken.PairTokenType;
				// currentToken is a copy: the Index, Length, Type and Value changes made below do
				// not touch the tokenizer's own token.
				var t = tokenizer._currentToken;
				currentToken = t;
				Expression expr;
				bool isEtaLambda, isQuoted, isOptionalParameter;
				char firstChar;
				switch (t.Type)
				{
					// Function tokens do nothing here; their opening and closing are handled after
					// the switch.
					case TokenType.Function:
						break;
					// At the opening of a call applied to an expression, the expression being
					// called is on top of the stack. Nested parentheses are unwrapped first.
					// Functions, delegates and names are callable as they are. Reference results
					// are callable only when they were parenthesised, and a source operator is
					// also callable when it is a scoped defined name. Anything else fails.
					case TokenType.FunctionDelegate:
						if (currentToken.SubType == TokenSubType.Start)
						{
							if (opCount < 0)
								goto func_nosupport_error;
							var delegateExpr = exprStack[opCount];
							var inParentheses = delegateExpr._exprType == ExpressionTypes.Parentheses;
							while (delegateExpr._exprType == ExpressionTypes.Parentheses)
								delegateExpr = ((ParenthesesExpression)delegateExpr)._expr;
							switch (delegateExpr._exprType)
							{
								case ExpressionTypes.Function:
								case ExpressionTypes.Delegate:
								case ExpressionTypes.DefinedName:
								case ExpressionTypes.EvaluatedName:
									break;
								case ExpressionTypes.CellReference:
								case ExpressionTypes.RangeReference:
								case ExpressionTypes.RangeOperator:
								case ExpressionTypes.IntersectOperator:
								case ExpressionTypes.UnionOperator:
									if (!inParentheses)
										goto func_nosupport_error;
									break;
								case ExpressionTypes.SourceOperator:
									if (!inParentheses && !(delegateExpr is DefinedNameScopedExpression))
										goto func_nosupport_error;
									break;
								default:
									goto func_nosupport_error;
							}
						}
						break;
					case TokenType.Expression:	// '{' 
						// Opening brace: the token records the outer argument count and input-name
						// state, so they can be restored from the token stack later.
						if (currentToken.SubType == TokenSubType.Start)
						{
							currentToken.Function = Function.UnknownFunction.Default;
							currentToken.InputNameIndex = inputNameIndex;
							currentToken.InInputNameFuncDirect = inInputNameFuncDirect;
							currentToken.Value = recentFunctionCount;
							// If the pending tokens end with a reference-source operator followed
							// by a range operator, the source operator is reduced now, and the
							// range token is moved down into its slot. The range token then ends
							// up on top, directly below the new brace opening.
							if (tokenCount > 0 && tokenStack[tokenCount].Type == TokenType.OperatorInfix
								&& tokenStack[tokenCount].SubType == TokenSubType.Range) 
							{
								var index = tokenCount - 1;
								if (tokenStack[index].Type == TokenType.OperatorInfix
									&& tokenStack[index].SubType == TokenSubType.ReferenceSource) 
								{
									if (!ParseToken(ref tokenStack[index], ref exprStack, ref exprCount, ref opCount, tokenStack, ref index, ref formulaScope, ref letNames, highlightSyntax, evalOptionalName))
										goto func_nosupport_error;
									tokenStack[index] = tokenStack[tokenCount];
									tokenCount = index;
								}
							}
							// Inside braces the tokenizer's last function is the unknown-function
							// placeholder, and name-declaring context is switched off until the
							// brace closes.
							++nestedFunctionLevel;
							tokenizer._lastFunction = Function.UnknownFunction.Default;
							inInputNameFuncDirect = false;
							if (++tokenCount == tokenCount2)
								Array.Resize(ref tokenStack, tokenCount2 <<= 1);
							tokenStack[tokenCount] = currentToken;
							recentFunctionCount = 0;
							continue;
						}
						// Closing brace: everything pending down to the matching Expression
						// opening is reduced. Whitespace found on the way is attached as a suffix
						// of the top expression only when whitespace is reserved.
						while (tokenCount >= 0 && tokenStack[tokenCount].Type != TokenType.Expression)
						{
							if (tokenStack[tokenCount].Type == TokenType.Whitespace)
							{
								if (normalWhitespaces && opCount >= 0)
								{
									AttachSuffixWhitespace(ref exprStack[opCount], formula, tokenStack[tokenCount].Index, tokenStack[tokenCount].Length);
									exprStack[opCount].CharIndex2 = tokenStack[tokenCount].Index2;
								}
								--tokenCount;
							}
							else if (!ParseToken(ref tokenStack[tokenCount--], ref exprStack, ref exprCount, ref opCount, tokenStack, ref tokenCount, ref formulaScope, ref letNames, highlightSyntax, evalOptionalName))
							{
								// Outside highlighting, or with nothing built, a failed reduction
								// fails the parse. Otherwise a null slot left by the failed call
								// is popped and ReadError completes the tree.
								if (!highlightSyntax || opCount < 0)
									goto func_nosupport_error;
								if (exprStack[opCount] == null)
									--opCount;
								goto ReadError;
							}
						}
						// ParseBraces turns the braces and their contents into one expression on
						// top of the stack; its failures are handled the same way as failed
						// reductions above.
						if (!ParseBraces(formula, ref currentToken, exprStack, ref opCount, tokenStack, ref tokenCount, ref exprCount, ref recentFunctionCount, ref inputNameIndex, ref inInputNameFuncDirect, highlightSyntax))
						{
							if (!highlightSyntax || opCount < 0)
								goto func_nosupport_error;
							if (exprStack[opCount] == null)
								--opCount;
							goto ReadError;
						}
						var bracesExpr = exprStack[opCount];
						// Only a Parentheses result undoes the nesting increment made at the
						// opening. The tokenizer's last function is then cleared at level 0, or
						// handed to RetraceRecentFunction otherwise.
						if (bracesExpr._exprType == ExpressionTypes.Parentheses)
						{
							--nestedFunctionLevel;
							if (nestedFunctionLevel == 0)
								tokenizer._lastFunction = null;
							else
								tokenizer.RetraceRecentFunction();
						}
						// Extends the span of the braced expression to the end of the closing
						// token.
						if (constructWhitespaces)
							bracesExpr.CharIndex2 = currentToken.Index2;
						continue;
					// An array literal is consumed whole by ParseArrayConstants through the same
					// tokenizer; _parsingArrayConstans stays true only while that read runs, and
					// is cleared on both success and failure.
					case TokenType.Array:
						if (recentFunctionCount == 0)
							recentFunctionCount = 1;
						tokenizer._parsingArrayConstans = true;
						if (ParseArrayConstants(ref tokenizer, nestedFunctionLevel, inputNameIndex, out ArrayConstants arrayConstants))
						{
							if (++opCount == exprCount)
								Array.Resize(ref exprStack, exprCount <<= 1);
							exprStack[opCount] = new ArrayConstantsExpression(arrayConstants);
							if (normalWhitespaces && tokenCount >= 0 && tokenStack[tokenCount].Type == TokenType.Whitespace)
							{
								AttachPrefixWhitespace(ref exprStack[opCount], formula, tokenStack[tokenCount].Index, tokenStack[tokenCount].Length);
								--tokenCount;
							}
							tokenizer._parsingArrayConstans = false;
							if (constructWhitespaces)
								exprStack[opCount].SetHighlightText2(currentToken.Index, tokenizer._currentToken.Index - currentToken.Index + 1);
							continue;
						}
						if (!highlightSyntax)
							goto func_nosupport_error;
						tokenizer._parsingArrayConstans = false;
						// Resetting the type to Array makes ReadError's switch match none of its
						// cases, so no placeholder is added after a failed array literal.
						tokenizer._currentToken.Type = TokenType.Array;
						goto ReadError;
					case TokenType.StructuredReference:
						if (recentFunctionCount == 0)
							recentFunctionCount = 1;
						// "A[#B]"
						var structRefExpr = opCount >= 0 && combineTokenType.Type == TokenType.Operand ? exprStack[opCount] as StructuredReferenceExpression : null;
						if (structRefExpr != null && structRefExpr.ColumnId == -1 && structRefExpr.ColumnId2 == -1)
						{
							if (!ParseExplicitStructuredReferenceItem(ref tokenizer, structRefExpr, true))
							{
								if (highlightSyntax)
									goto ReadError;
								goto func_nosupport_error;
							}
							if (constructWhitespaces)
							{
								// The span ends at the last character the item parse consumed, one
								// before the tokenizer's current index.
								structRefExpr.CharIndex2 = tokenizer.CurrentCharIndex - 1;
							}
							continue;
						}

						// With auto-detection, a bracket with no table name first tries the
						// structured object at the starting cell. If there is none, or its item
						// parse fails, the general structured-reference parse below is used
						// instead.
						if(AutoDetectStructuredReferenceObject) {
							IStructuredObject detectedObj;
							if ((detectedObj = ResolveStructuredObject(originalRow, originalColumn)) != null) {
								structRefExpr = new StructuredReferenceExpression(detectedObj, 0, -1, -1);
								if (ParseExplicitStructuredReferenceItem(ref tokenizer, structRefExpr, false))
								{
									if (constructWhitespaces) {
										structRefExpr.SetHighlightText(currentToken.Index, tokenizer.CurrentCharIndex - 1);
									}
									if (++opCount == exprCount)
										Array.Resize(ref exprStack, exprCount <<= 1);
									exprStack[opCount] = structRefExpr;
									continue;
								}
							}
						}

						expr = ParseStructuredReference(ref tokenizer, nestedFunctionLevel, inputNameIndex);
						if (expr == null)
						{
							if (!highlightSyntax)
								goto func_nosupport_error;
							goto ReadError;
						}
						if (normalWhitespaces && tokenCount >= 0 && tokenStack[tokenCount].Type == TokenType.Whitespace)
						{
							AttachPrefixWhitespace(ref expr, formula, tokenStack[tokenCount].Index, tokenStack[tokenCount].Length);
							--tokenCount;
						}
						if (constructWhitespaces)
							expr.SetHighlightText2(currentToken.Index, tokenizer.CurrentCharIndex - currentToken.Index);
						if (++opCount == exprCount)
							Array.Resize(ref exprStack, exprCount <<= 1);
						exprStack[opCount] = expr;
						continue;
					// Operand tokens are all turned into expressions at ParseTokenState.
					case TokenType.Operand:
						goto ParseTokenState;
					case TokenType.Argument:
						// Argument separator: pending tokens are reduced down to the nearest
						// opening (SubType Start), and the opening itself stays on the stack for
						// the next argument.
						while (tokenCount >= 0 && tokenStack[tokenCount].SubType != TokenSubType.Start)
						{
							if (tokenStack[tokenCount].Type == TokenType.Whitespace)
							{
								if (normalWhitespaces && opCount >= 0)
								{
									// Whitespace is attached as a suffix when it starts where the
									// top expression ends, or as a prefix when it ends where that
									// expression starts; whitespace that touches neither is
									// dropped.
									if (exprStack[opCount]._suffixWhitespace == null
										&& exprStack[opCount].CharIndexRight == tokenStack[tokenCount].Index)
									{
										AttachSuffixWhitespace(ref exprStack[opCount], formula, tokenStack[tokenCount].Index, tokenStack[tokenCount].Length);
										exprStack[opCount].CharIndex2 = tokenStack[tokenCount].Index2;
									}
									else if (exprStack[opCount]._prefixWhitespace == null
										&& exprStack[opCount].CharIndex == tokenStack[tokenCount].IndexRight)
										AttachPrefixWhitespace(ref exprStack[opCount], formula, tokenStack[tokenCount].Index, tokenStack[tokenCount].Length);
								}
								--tokenCount;
								continue;
							}
							// When highlighting, a field-access operator with no name after it, as
							// in "A.,", gets an empty field-name operand. Its start is one past
							// its end, which gives an empty span at the separator.
							if (highlightSyntax && tokenStack[tokenCount].Type == TokenType.OperatorInfix
								&& tokenStack[tokenCount].SubType == TokenSubType.Field
								&& exprStack[opCount]._exprType != ExpressionTypes.FieldName)
							{
								var fieldName = new FieldNameExpression(string.Empty, EncodeType.Field);
								fieldName.CharIndex = tokenizer._currentToken.Index + 1;
								fieldName.CharIndex2 = tokenizer._currentToken.Index;
								if (++opCount == exprCount)
									Array.Resize(ref exprStack, exprCount <<= 1);
								exprStack[opCount] = fieldName;
							}
							// ParseToken is called with tokenCount already decremented; if
							// tokenCount is back at tkc afterwards, the call pushed a token again,
							// and reduction for this separator stops.
							var tkc = tokenCount;
							if (!ParseToken(ref tokenStack[tokenCount--], ref exprStack, ref exprCount, ref opCount, tokenStack, ref tokenCount, ref formulaScope, ref letNames, highlightSyntax, evalOptionalName))
								goto func_nosupport_error;
							if (tkc == tokenCount)
								break;
						}
						// A separator with no opening below it, such as a top-level "1,2", fails
						// the parse.
						if (tokenCount < 0)
							goto func_nosupport_error;
						// Each separator starts another argument; inside a name-declaring function
						// it also moves to the next input-name position.
						++recentFunctionCount;
						if (inInputNameFuncDirect)
							++inputNameIndex;
						continue;
					case TokenType.OperatorInfix:
						// A Missing infix token needs a parenthesised expression on top. Reference
						// operators, calls, delegates, array constants and defined names inside it
						// make the token be skipped, with the tokenizer's previous token marked as
						// Colon-combining; any other inner expression must return a reference.
						if (currentToken.SubType == TokenSubType.Missing)
						{
							var missingExpr = exprStack[opCount];
							if (missingExpr._exprType != ExpressionTypes.Parentheses)
								goto func_nosupport_error;
							do
								missingExpr = ((ParenthesesExpression)missingExpr)._expr;
							while (missingExpr._exprType == ExpressionTypes.Parentheses);

							var missingType = missingExpr._exprType;
							if (missingType == ExpressionTypes.RangeOperator
								|| missingType == ExpressionTypes.IntersectOperator
								|| missingType == ExpressionTypes.UnionOperator
								|| missingType == ExpressionTypes.SourceOperator
								|| missingType == ExpressionTypes.Delegate
								|| missingType == ExpressionTypes.Function
								|| missingType == ExpressionTypes.ArrayConstants
								|| missingType == ExpressionTypes.DefinedName)
							{
								// continue without pushing the token: it adds nothing to either
								// stack.
								tokenizer._previousToken.CombineTokenType = PairTokenType.Colon;
								continue;
							}

							// "R:R+W"
							var returnedType = missingExpr.ReturnedType();
							if (returnedType != ExpressionFlags.Reference && returnedType != ExpressionFlags.MultiReference)
								goto func_nosupport_error;
							goto StopPendingOperators;
						}
						// An infix operator with no operand before it, as in "*2", fails.
						if (opCount == -1)
							goto func_nosupport_error;
						goto StopPendingOperators;
					case TokenType.OperatorPrefix:
						// The active-sheet prefix is accepted only when the engine allows it or
						// when highlighting; all other prefix operators always go on to reduction.
						if (((currentToken.SubType != TokenSubType.ActiveSheet) || _allowActiveSheetPrefix) || highlightSyntax)
							goto StopPendingOperators;
						goto func_nosupport_error;
					case TokenType.OperatorPostfix:
						goto PostfixOperator;
					// Whitespace after an operand or closing first forces pending range,
					// reference-source and postfix operators to reduce, so in "A: A B" the range
					// is complete before the gap can become an intersection. Whitespace after a
					// separator or infix operator is kept only when whitespace is reserved.
					case TokenType.Whitespace:
						if (combineTokenType.Type != TokenType.Argument && combineTokenType.Type != TokenType.OperatorInfix)
						{
							while (tokenCount >= 0)
							{
								var token = tokenStack[tokenCount];
								if (token.Type == TokenType.OperatorInfix)
								{
									// "A: A B"
									var subType = token.SubType;
									if (subType != TokenSubType.Range && subType != TokenSubType.ReferenceSource)
										break;
									var tkc = tokenCount;
									--tokenCount;
									if (!ParseToken(ref token, ref exprStack, ref exprCount, ref opCount, tokenStack, ref tokenCount, ref formulaScope, ref letNames, highlightSyntax, evalOptionalName))
										goto func_nosupport_error;
									// The reduced range or source result is an operand, so the
									// whitespace now follows an operand.
									combineTokenType.Type = TokenType.Operand;
									if (tokenCount == tkc)
										break;
								}
								else if (token.Type == TokenType.OperatorPostfix)
								{
									var tkc2 = tokenCount;
									--tokenCount;
									if (!ParseToken(ref token, ref exprStack, ref exprCount, ref opCount, tokenStack, ref tokenCount, ref formulaScope, ref letNames, highlightSyntax, evalOptionalName))
										goto func_nosupport_error;
									if (tokenCount == tkc2)
										break;
								}
								else
									break;
							}
						}
						else if (!normalWhitespaces)
							continue;
						if (++tokenCount == tokenCount2)
							Array.Resize(ref tokenStack, tokenCount2 <<= 1);
						tokenStack[tokenCount] = currentToken;
						continue;
					default:
						if (!highlightSyntax)
							goto func_nosupport_error;
						var errorExpr = tokenizer.GetLastInvalidSyntaxExpression();
						if (errorExpr == null)
							goto ReadError;
						if (++opCount == exprCount)
							Array.Resize(ref exprStack, exprCount <<= 1);
						exprStack[opCount] = errorExpr;
						if (recentFunctionCount == 0)
							recentFunctionCount = 1;
						goto ReadError;
				}

				// Only Function and FunctionDelegate tokens reach this point, because every other
				// case of the switch continues or jumps.
				if (currentToken.SubType == TokenSubType.Start)
				{
					if (t.Type == TokenType.Function)
					{
						var function = ParseFunctionName(formula, ref currentToken, highlightSyntax);
						if (function == null)
							goto func_nosupport_error;
						// An unknown function name is not a call. The tokenizer is asked to
						// TransformFunctionToDefinedName and PullOutOpenCloseToken, and the token
						// is handled again as a defined-name operand.
						if (function == Function.UnknownFunction.Default)
						{
							inInputNameFuncDirect = false;
							tokenizer.TransformFunctionToDefinedName();
							currentToken.Type = TokenType.Operand;
							currentToken.SubType = TokenSubType.SymbolDefinedName;
							tokenizer.PullOutOpenCloseToken();
							goto ParseTokenState;
						}
						currentToken.Function = function;
						currentToken.InputNameIndex = inputNameIndex;
						currentToken.InInputNameFuncDirect = inInputNameFuncDirect;
						tokenizer.SetCloseFunctionToken(function);
						// Whitespace just before the function name becomes the call token's own
						// prefix whitespace.
						if (normalWhitespaces && tokenCount >= 0 && tokenStack[tokenCount].Type == TokenType.Whitespace)
						{
							currentToken.PrefixWhitespace = CreateWhitespace(formula, tokenStack[tokenCount].Index, tokenStack[tokenCount].Length);
							--tokenCount;
						}
						++nestedFunctionLevel;
						tokenizer._currentToken.Function = tokenizer._lastFunction = function;
						// A ref alias, so creating the record through letNameArg also stores it in
						// defiNameArgName for later symbols and for the closing.
						ref LetNameArgument letNameArg = ref defiNameArgName;
						if (function.SupportsInputNames())
						{
							if (letNames == null)
								tokenizer._letNameArgs = letNames = new Dictionary<string, LetNameArgument>(StringComparer.OrdinalIgnoreCase);
							inInputNameFuncDirect = true;
							inputNameIndex = 0;
							if (letNameArg == null)
							{
								letNameArg = new LetNameArgument(function);
								// Both stacks empty means this LAMBDA is the first token of the
								// formula.
								if (tokenCount == -1 && opCount == -1
									&& function._functionId == BuiltinFunction.LAMBDA
									&& _enableDynamicArray
									&& _enableFieldValue)
								{
									evalOptionalName = true;
								}
							}
							else
								letNameArg.Override(function);
						}
						else
						{
							inInputNameFuncDirect = false;
						}
					}
					else
						inInputNameFuncDirect = false;
					// Value carries the outer argument count on the opening token, and the count
					// restarts at 0 for the new call or group.
					currentToken.Value = recentFunctionCount;
					if (++tokenCount == tokenCount2)
						Array.Resize(ref tokenStack, tokenCount2 <<= 1);
					tokenStack[tokenCount] = currentToken;
					recentFunctionCount = 0;
					continue;
				}

				// Records whitespace met while closing a call that has no argument, as in "SUM(
				// )"; it is stored below as the call's inner whitespace.
				int prefixWhitespaceASFIndex = -1;
				int prefixWhitespaceASFLength = 0;

				// Closing: pending tokens are reduced down to the call's opening, which is left
				// for ParseParentheses.
				while (tokenCount >= 0)
				{
					var closingType = tokenStack[tokenCount].Type;
					if (closingType == TokenType.Function || closingType == TokenType.FunctionDelegate)
						break;
					if (closingType == TokenType.Whitespace)
					{
						if (normalWhitespaces)
						{
							if (recentFunctionCount > 0)
							{
								if (exprStack[opCount]._suffixWhitespace == null
									&& exprStack[opCount].CharIndexRight == tokenStack[tokenCount].Index)
								{
									AttachSuffixWhitespace(ref exprStack[opCount], formula, tokenStack[tokenCount].Index, tokenStack[tokenCount].Length);
									exprStack[opCount].CharIndex2 = tokenStack[tokenCount].Index2;
								}
								else if (exprStack[opCount]._prefixWhitespace == null
									&& exprStack[opCount].CharIndex == tokenStack[tokenCount].IndexRight)
									AttachPrefixWhitespace(ref exprStack[opCount], formula, tokenStack[tokenCount].Index, tokenStack[tokenCount].Length);
							}
							else
							{
								prefixWhitespaceASFIndex = tokenStack[tokenCount].Index;
								prefixWhitespaceASFLength = tokenStack[tokenCount].Length;
							}
						}
						--tokenCount;
						continue;
					}
					// A closing that follows a prefix or infix operator has a missing operand, as
					// in "SUM(1+)". Highlighting pushes an empty placeholder (an empty field name
					// after '.'), so the reduction can run; otherwise the parse fails.
					if (combineTokenType.Type == TokenType.OperatorPrefix)
					{
						if (!highlightSyntax)
							goto func_nosupport_error;
						AttachEmptyExpression(ref exprStack, ref exprCount, ref opCount, currentToken.Index);
					}
					else if (combineTokenType.Type == TokenType.OperatorInfix)
					{
						if (!highlightSyntax)
							goto func_nosupport_error;
						if (tokenStack[tokenCount].SubType == TokenSubType.Field)
						{
							var fieldName = new FieldNameExpression(string.Empty, EncodeType.Field);
							fieldName.SetHighlightText2(currentToken.Index + 1, 0);
							PushExpression(ref exprStack, ref exprCount, ref opCount, fieldName);
						}
						else
							AttachEmptyExpression(ref exprStack, ref exprCount, ref opCount, currentToken.Index);
					}
					if (!ParseToken(ref tokenStack[tokenCount--], ref exprStack, ref exprCount, ref opCount, tokenStack, ref tokenCount, ref formulaScope, ref letNames, highlightSyntax, evalOptionalName))
						goto func_nosupport_error;
				}

				// ParseParentheses returns -1 for a plain failure (a null result) and -2 for a
				// SyntaxError result; any other value leaves the finished expression on top of the
				// stack.
				var isParentheses = ParseParentheses(formula, ref currentToken, ref exprStack, ref opCount, tokenStack, ref tokenCount, ref exprCount, ref recentFunctionCount, ref inputNameIndex, ref inInputNameFuncDirect, ref letNames, highlightSyntax);

				switch (isParentheses)
				{
					case -1:
						goto func_nosupport_error;
					case -2:
						parsedExpression = Expression.SyntaxError;
						return false;
				}

				var lastExpr = exprStack[opCount];
				switch (lastExpr._exprType)
				{
					// Closing a call lowers the nesting level. For a function that supports input
					// names, Delete is called on the shared record, then the whitespace step below
					// is shared with delegates.
					case ExpressionTypes.Function:
						--nestedFunctionLevel;
						if (nestedFunctionLevel == 0)
							tokenizer._lastFunction = null;
						else
							tokenizer.RetraceRecentFunction();

						if (((FunctionExpression)lastExpr)._function.SupportsInputNames())
						{
							defiNameArgName.Delete();
						}
						goto case ExpressionTypes.Delegate;
					case ExpressionTypes.Delegate:
						// Both cases cast to FunctionExpression to store the whitespace recorded
						// for an argument-less call.
						if (prefixWhitespaceASFIndex >= 0)
						{
							((FunctionExpression)exprStack[opCount])._innerWhitespace = CreateWhitespace(formula, prefixWhitespaceASFIndex, prefixWhitespaceASFLength);
						}
						break;
				}
				continue;

			// The slot is pushed before the switch, so every case must fill exprStack[opCount] or
			// leave through a goto. The first operand at a level sets the argument count to 1.
			ParseTokenState:
				if (recentFunctionCount == 0)
					recentFunctionCount = 1;
				++opCount;
				if (opCount == exprCount)
					Array.Resize(ref exprStack, exprCount <<= 1);
				switch (currentToken.SubType)
				{
					case TokenSubType.Text:
						exprStack[opCount] = new StringExpression(tokenizer.GetStringOperand(currentToken.Index, currentToken.Length));
						if (constructWhitespaces)
						{
							// A negative length is the complement of the real one. The span is
							// widened to include both quotes, clamped at the formula end: Index 5
							// and length 3 give a length of 5 starting at 4 when formulaLength is
							// at least 9.
							var tokenTextLen = currentToken.Length;
							if (tokenTextLen < 0)
							{
								tokenTextLen = ~tokenTextLen;
							}
							currentToken.Length = Math.Min(currentToken.Index + tokenTextLen + 1, formulaLength) - currentToken.Index + 1;
							--currentToken.Index;
						}
						break;
					case TokenSubType.IntegerNumber:
						// Highlighting creates fresh instances because each one gets its own span;
						// otherwise shared instances from Create, True, False, Get and Instance
						// are used.
						exprStack[opCount] = highlightSyntax ? new IntegerExpression(currentToken.Value) : IntegerExpression.Create(currentToken.Value);
						break;
					case TokenSubType.Number:
						exprStack[opCount] = new DoubleExpression(currentToken.DoubleValue);
						break;
					case TokenSubType.True:
						exprStack[opCount] = highlightSyntax ? new BooleanExpression(true) : BooleanExpression.True;
						break;
					case TokenSubType.False:
						exprStack[opCount] = highlightSyntax ? new BooleanExpression(false) : BooleanExpression.False;
						break;
					case TokenSubType.Error:
						exprStack[opCount] = highlightSyntax ? new ErrorExpression((CalcError)currentToken.Value) : ErrorExpression.Get((CalcError)currentToken.Value);
						break;
					case TokenSubType.Empty:
						exprStack[opCount] = highlightSyntax ? new EmptyExpression() : EmptyExpression.Instance;
						break;

					case TokenSubType.ExternalReferenceSourceWithIndex:	// [0], [1]
						// An index of 0 with sheet text is handled as a plain sheet reference;
						// with no text it resolves source 0 and uses the source's reference
						// expression, or wraps the source.
						if (currentToken.Value == 0) // [0]
						{
							if (currentToken.Length != 0)
								goto case TokenSubType.ReferenceSource;
							var refS0 = ResolveReferenceSource(0, null);
							exprStack[opCount] = refS0.GetReferenceExpression(this);
							if (exprStack[opCount] == null)
								exprStack[opCount] = new ReferenceSourceExpression(refS0);
							break;
						}

						// If the indexed source does not resolve, an undefined source is named
						// from the text: index 2 with sheet Sheet1 gives "[2]Sheet1".
						var currentSheetName = currentToken.Length != 0 ? tokenizer.GetStringOperand(currentToken.Index, currentToken.Length) : null;
						var refS1 = ResolveReferenceSource(currentToken.Value, currentSheetName);
						if (refS1 != null)
						{
							exprStack[opCount] = refS1.GetReferenceExpression(this);
							if (exprStack[opCount] == null)
								exprStack[opCount] = new ReferenceSourceExpression(refS1);
						}
						else
						{
							exprStack[opCount] = ReferenceSourceExpression.CreateUndefinedReferenceSource("[" + currentToken.Value.ToString(InvariantCultureInfo) + "]" + currentSheetName);
						}
						break;
					case TokenSubType.ExternalReferenceSourceWithName:
						// The token packs extra data. A negative length is complemented and means
						// doubled quotes must be collapsed. Bit 30 of the length marks a bracketed
						// file name for highlighting. Value holds the name offset in its low 16
						// bits and the name length in its high 16: (5 << 16) | 12 puts a
						// 5-character name at 12.
						var tokenLength = currentToken.Length;
						var ignoreEscape = tokenLength < 0;
						if (ignoreEscape)
						{
							tokenLength = ~tokenLength;
							if (constructWhitespaces)
								currentToken.Length = tokenLength;
						}
						var isHighlightFileName = (tokenLength & (1 << 30)) != 0;
						if (isHighlightFileName)
						{
							tokenLength &= ~(1 << 30);
							if (constructWhitespaces)
								currentToken.Length = tokenLength;
						}
						var nameOffset = currentToken.Value & 0xFFFF;
						var nameLength = currentToken.Value >> 16;
						var name = tokenizer.GetStringOperand(nameOffset, nameLength);
						// The file name runs from the token start up to one character before the
						// name; the sheet starts one character after the name and runs to the
						// token end.
						var fileNameLength = nameOffset - currentToken.Index - 1;
						string fileName = fileNameLength != 0 ? tokenizer.GetStringOperand(currentToken.Index, fileNameLength) : "";
						nameOffset += nameLength + 1; // filename]Sheet1!Name
						var sheetName = tokenizer.GetStringOperand(nameOffset, currentToken.Index + tokenLength - nameOffset);
						if (ignoreEscape)
						{
							// Inside single quotes, a doubled quote stands for one quote, so "''"
							// collapses to "'".
							if (fileName != null) fileName = fileName.Replace("''", "'");
							name = name.Replace("''", "'");
							sheetName = sheetName.Replace("''", "'");
						}

						var refS = ResolveReferenceSource(fileName, name, sheetName);
						if (refS != null)
						{
							exprStack[opCount] = refS.GetReferenceExpression(this);
							if (exprStack[opCount] == null)
								exprStack[opCount] = new ReferenceSourceExpression(refS);
						}
						// "[1]Name!A1"
						else if (fileNameLength == 0 && char.IsDigit(name[0]) && int.TryParse(name, System.Globalization.NumberStyles.Integer, InvariantCultureInfo, out currentToken.Value)) {
							currentToken.Index = nameOffset;
							currentToken.Length = sheetName.Length;
							goto case TokenSubType.ExternalReferenceSourceWithIndex;
						}
						else
							exprStack[opCount] = ReferenceSourceExpression.CreateUndefinedReferenceSource(sheetName);
						
						// Widen the span again by one character at each end, so the brackets
						// around the file name are highlighted.
						if (constructWhitespaces && isHighlightFileName)
						{
							--currentToken.Index;	// ignore [
							currentToken.Length += 2; // ignore [ ]
						}
						break;
					case TokenSubType.ReferenceSource:
						// The error sentinel fails the parse. An unresolved sheet becomes an
						// undefined source, so the formula still parses.
						var sheet = tokenizer.GetSingleQuoteStringOperand(ref currentToken);
						var sheetSource = ResolveReferenceSource("", "", sheet);
						if (sheetSource != null)
						{
							if (sheetSource == UndefinedReferenceSource.Error)
								goto func_nosupport_error;

							var refExpr = sheetSource.GetReferenceExpression(this);
							if (refExpr == null)
							{
								exprStack[opCount] = new ReferenceSourceExpression(sheetSource);
								break;
							}
							exprStack[opCount] = refExpr;
							break;
						}
						exprStack[opCount] = ReferenceSourceExpression.CreateUndefinedReferenceSource(sheet);
						break;
					case TokenSubType.Table:	// A[B] or A[@B]
						// A table name right after a sheet qualifier is resolved in that source's
						// context; every path below that entered it calls ExitContext.
						var isContextWhenParseColumnName = opCount > 0 && exprStack[opCount - 1]._exprType == ExpressionTypes.ReferenceSource
							&& tokenCount >= 0 && tokenStack[tokenCount].SubType == TokenSubType.ReferenceSource && tokenStack[tokenCount].Type == TokenType.OperatorInfix;
						if (isContextWhenParseColumnName)
						{
							EnterContext(((ConstantExpression<IReferenceSource>)exprStack[opCount - 1]).ConstantValue, originalRow, originalColumn);
						}

						IStructuredObject structObj;
						if ((structObj = ResolveStructuredObject(formula, currentToken.Index, currentToken.Length)) != null)
						{
							exprStack[opCount] = ReferenceSource?.GetReferenceExpression(this, structObj, 0, -1, -1) ?? new StructuredReferenceExpression(structObj);
						}
						else
						{
							// A name that is not a structured object may be a worksheet, or an
							// undefined object when those are allowed; otherwise highlighting pops
							// the unused slot and stops at ReadError.
							var sheet2 = tokenizer.GetStringOperand(currentToken.Index, currentToken.Length);
							var s = ResolveReferenceSource("", "", sheet2);
							var wsExpr = s as ICalcWorksheet;
							if (wsExpr != null)
							{
								exprStack[opCount] = new StructuredWorksheetExpression(wsExpr);
							}
							else if (AllowUndefinedStructuredObject)
							{
								exprStack[opCount] = new StructuredReferenceExpression(new UndefinedStructuredObject(sheet2));
							}
							else
							{
								if (isContextWhenParseColumnName)
									ExitContext();

								if (!highlightSyntax)
									goto func_nosupport_error;
								--opCount;
								goto ReadError;
							}
						}

						if (isContextWhenParseColumnName)
							ExitContext();
						break;

					case TokenSubType.R1C1:
						// A failed R1C1 parse fails the whole formula. Otherwise whole rows or
						// columns and true ranges become range expressions, and an empty
						// bottom-right corner means a single cell.
						if (!TryParseR1C1Reference(formula + currentToken.Index, currentToken.Length, ref sequenceMap))
							goto func_nosupport_error;

						var isContextWhenParse = opCount > 0 && exprStack[opCount - 1]._exprType == ExpressionTypes.ReferenceSource
							&& tokenCount >= 0 && tokenStack[tokenCount].SubType == TokenSubType.ReferenceSource && tokenStack[tokenCount].Type == TokenType.OperatorInfix;
						if (isContextWhenParse)
						{
							EnterContext(((ConstantExpression<IReferenceSource>)exprStack[opCount - 1]).ConstantValue, originalRow, originalColumn);
						}

						if (_isUnboundR1C1RangeAsRef && IsReferenceError(ref sequenceMap))
						{
							exprStack[opCount] = CellCoverReferenceExpression.ReferenceError;
						}
						else if (sequenceMap.IsWholeColumn || sequenceMap.IsWholeRow)
							exprStack[opCount] = RangeReferenceExpression.Create(ref sequenceMap);
						else if (sequenceMap._bottomRight.IsEmpty())
							exprStack[opCount] = CellReferenceExpression.Create(sequenceMap._topLeft);
						else
							exprStack[opCount] = RangeReferenceExpression.Create(ref sequenceMap);

						if (isContextWhenParse)
						{
							ExitContext();
						}
						break;

					// The three symbol forms differ only in these two flags and share the
					// SymbolName path.
					case TokenSubType.SymbolEtaLambda:
						isEtaLambda = true;
						isQuoted = false;
						goto SymbolName;
					case TokenSubType.SymbolQuote:
						isQuoted = true;
						isEtaLambda = false;
						goto SymbolName;
					case TokenSubType.Symbol:
					case TokenSubType.SymbolOr3DRef:
						isEtaLambda = false;
						isQuoted = false;
						goto SymbolName;
					case TokenSubType.Indexer:
						// Skips the opening bracket and reads the bracketed token. The text before
						// it is the base name; a negative length is complemented and marks doubled
						// quotes.
						++tokenizer.CurrentCharIndex;
						if (!tokenizer.ReadBracketSymbolToken())
							goto func_nosupport_error;
						var length = currentToken.Length;
						var ignoreEscape2 = length < 0;
						if (ignoreEscape2)
							length = ~length;
						var serialStr = new string(formula, currentToken.Index, length);
						if (ignoreEscape2)
							serialStr = serialStr.Replace("''", "'");

						var indexerToken = tokenizer._currentToken;
						if (CoreRT.TryParse(formula + indexerToken.Index, indexerToken.Length, out int serial))
						{
							// A numeric index whose text does not start with a digit is passed as
							// alphabetic columns.
							var isAlphabetColumns = !char.IsDigit(formula[indexerToken.Index]);
							expr = ResolveIndexer(serialStr, serial, isAlphabetColumns);
						}
						else
						{
							var strName = new string(formula, indexerToken.Index, indexerToken.Length);
							// A quoted index has its outer quotes stripped and inner doubled
							// quotes collapsed: 'It''s' becomes It's.
							ignoreEscape2 = strName.StartsWith("'");
							if (ignoreEscape2)
								strName = strName.Substring(1, strName.Length - 2).Replace("''", "'");
							expr = ResolveIndexer(serialStr, strName, ignoreEscape2);
						}
						if (expr == null)
							goto func_nosupport_error;
						exprStack[opCount] = expr;
						break;

					case TokenSubType.Parameter:
						isOptionalParameter = false;
						goto ParameterName;
					case TokenSubType.OptionalParameter:
						isOptionalParameter = true;
						goto ParameterName;
					case TokenSubType.SymbolDefinedName:
						// Inside a call, a name declared by a name-declaring function takes
						// priority over engine names. Highlight and whitespace builds get a
						// duplicate, because spans differ per occurrence.
						if (nestedFunctionLevel != 0 && letNames != null)
						{
							var name10 = new string(formula, currentToken.Index, currentToken.Length);
							if (letNames.TryGetValue(name10, out var optArg))
								expr = constructWhitespaces ? optArg.Expression.DuplicateInternal() : optArg.Expression;
							else
								expr = Resolve(name10, evalOptionalName);
						}
						else
							expr = Resolve(formula, currentToken.Index, currentToken.Length, evalOptionalName);

						// An unresolved name becomes the engine's undefined expression; a null
						// result fails the parse.
						if (expr == null)
						{
							expr = GetUndefinedExpression(tokenizer.GetStringOperand(currentToken.Index, currentToken.Length), false);
							if (expr == null)
								goto func_nosupport_error;
							exprStack[opCount] = expr;
							break;
						}

						exprStack[opCount] = expr;
						// If the pending token pairs with this operand as a structured reference,
						// it is reduced now so the name binds to it first; a failure only stops
						// the parse when not highlighting.
						if (tokenCount >= 0 && tokenStack[tokenCount].CombineTokenType == PairTokenType.StructuredReference_Operand)
						{
							if (!ParseToken(ref tokenStack[tokenCount--], ref exprStack, ref exprCount, ref opCount, tokenStack, ref tokenCount, ref formulaScope, ref letNames, highlightSyntax, evalOptionalName)
								&& !highlightSyntax)
							{
								goto func_nosupport_error;
							}
						}

						break;
					case TokenSubType.Field:
						exprStack[opCount] = new FieldNameExpression(new string(formula, currentToken.Index, currentToken.Length), EncodeType.Field);
						break;
					case TokenSubType.EncodedField:
						// An encoded field drops its first and last characters; a half-encoded
						// field drops only the first and is built only when highlighting.
						exprStack[opCount] = new FieldNameExpression(new string(formula, currentToken.Index + 1, currentToken.Length - 2), EncodeType.EncodeField);
						break;
					case TokenSubType.HalfEncodedField:
						if (!highlightSyntax)
							break;
						exprStack[opCount] = new FieldNameExpression(new string(formula, currentToken.Index + 1, currentToken.Length - 1), EncodeType.HalfEncodeField);
						break;
					default:
						// Any other operand subtype becomes an InvalidOperation error constant.
						exprStack[opCount] = ErrorExpression.Get(CalcError.InvalidOperation);
						break;
				}

				// Whitespace directly before the operand becomes its prefix.
				if (normalWhitespaces && tokenCount >= 0 && tokenStack[tokenCount].Type == TokenType.Whitespace)
				{
					AttachPrefixWhitespace(ref exprStack[opCount], formula, tokenStack[tokenCount].Index, tokenStack[tokenCount].Length);
					--tokenCount;
				}
				if (constructWhitespaces)
					exprStack[opCount].SetHighlightText2(currentToken.Index, currentToken.Length);

				// The steps below only run when another expression exists and whitespace is
				// pending between the two operands.
				if (opCount == 0 || tokenCount < 0 || tokenStack[tokenCount].Type != TokenType.Whitespace)
					continue;

				// The operand must follow a closing, an operand or a structured reference; after
				// an opening or an operator the gap is ordinary whitespace.
				switch (combineTokenType.Type)
				{
					case TokenType.Function:
					case TokenType.Expression:
						if (combineTokenType.SubType != TokenSubType.Stop)
							continue;
						break;
					case TokenType.Operand:
					case TokenType.StructuredReference:
						break;
					default:
						continue;
				}
				// Both operands must be reference-like (ReferenceSource allowed on the right,
				// MultiReference on the left) for the gap to act as an intersection.
				var flags = exprStack[opCount]._exprFlags & ExpressionFlags.ValueTypeMask;
				if (flags != ExpressionFlags.Reference && flags != ExpressionFlags.Variant && flags != ExpressionFlags.ReferenceSource)
					continue;
				// "R R"
				var flags2 = exprStack[opCount - 1]._exprFlags & ExpressionFlags.ValueTypeMask;
				if (flags2 != ExpressionFlags.Reference && flags2 != ExpressionFlags.Variant && flags2 != ExpressionFlags.MultiReference)
					continue;
				// The whitespace token becomes an Intersect infix operator with Value 5, the
				// precedence StopPendingOperators compares: "A1:B5 B2:C3" then intersects.
				tokenStack[tokenCount].Type = TokenType.OperatorInfix;
				tokenStack[tokenCount].SubType = TokenSubType.Intersect;
				tokenStack[tokenCount].Value = 5;
				continue;

			SymbolName:
				firstChar = formula[currentToken.Index];
				if (!isQuoted && '0' <= firstChar && firstChar <= '9')
					goto func_nosupport_error;
				if (char.IsLetter(firstChar) || firstChar == '_' || (supportCellReference && firstChar == '\\' && currentToken.Length != 2) || isQuoted)
				{
					// A symbol after a sheet qualifier is resolved in that sheet's context. A
					// scoped defined name replaces the source expression and pops the qualifier
					// token, so the name stands alone.
					if (supportCellReference && opCount > 0 && exprStack[opCount - 1]._exprType == ExpressionTypes.ReferenceSource
						&& tokenCount >= 0 && tokenStack[tokenCount].SubType == TokenSubType.ReferenceSource && tokenStack[tokenCount].Type == TokenType.OperatorInfix)
					{
						EnterContext(((ConstantExpression<IReferenceSource>)exprStack[opCount - 1]).ConstantValue, originalRow, originalColumn);
						if ((expr = Resolve(formula, currentToken.Index, currentToken.Length, evalOptionalName)) != null)
						{
							if (expr is DefinedNameScopedExpression)
							{
								exprStack[--opCount] = expr;
								--tokenCount;
							}
							else
								exprStack[opCount] = expr;
							if (constructWhitespaces)
								expr.SetHighlightText2(currentToken.Index, currentToken.Length);
							ExitContext();
							goto SymbolWhitespaces;
						}
						ExitContext();
					}
					else
					{
						// Inside a name-declaring function, ParseParameter decides first;
						// eta-lambda resolution is the fallback only for eta symbols it leaves
						// unresolved.
						if (defiNameArgName != null)
						{
							expr = ParseParameter(formula, ref tokenizer, ref currentToken, false, normalWhitespaces, highlightSyntax, evalOptionalName, letNames, defiNameArgName, inputNameIndex, nestedFunctionLevel, tokenStack, tokenCount);
							if (expr == Expression.SyntaxError)
								goto func_nosupport_error;
							if (expr == null && isEtaLambda)
								expr = ResolveEtaLambda(formula, currentToken);
						}
						else if (isEtaLambda)
							expr = ResolveEtaLambda(formula, currentToken);
						else if (currentToken.Length > 0)
							expr = Resolve(formula, currentToken.Index, currentToken.Length, evalOptionalName);
						else
							expr = Resolve(new string(formula, currentToken.Index, ~currentToken.Length).Replace("''", "'"), evalOptionalName);

						if (expr != null)
						{
							exprStack[opCount] = expr;
							if (constructWhitespaces)
								expr.SetHighlightText2(currentToken.Index, currentToken.Length);
							goto SymbolWhitespaces;
						}
					}
				}
				// A symbol that is not a known name may be a cell reference: A1 text unless it is
				// a 3D candidate, otherwise R1C1 text.
				if (supportCellReference)
				{
					if (_isA1Reference)
					{
						if (currentToken.SubType != TokenSubType.SymbolOr3DRef && TryParseA1Reference(formula + currentToken.Index, currentToken.Length, originalRow, originalColumn, ref sequenceMap))
						{
							// An invalid top-left becomes a cell-cover reference over the token's
							// span.
							if (!sequenceMap._topLeft.IsValid())
								exprStack[opCount] = new CellCoverReferenceExpression(sequenceMap._topLeft, currentToken.Index, currentToken.Length);
							else
							{
								// _bottomRight is reused to hold the absolute position. Past
								// 1048576 rows or 16384 columns it is checked against the context
								// source: column 20000 passes with 30000 columns, but with 16384
								// columns it goes to UndefinedSymbol.
								sequenceMap._bottomRight = sequenceMap._topLeft.ToAbsolute(ContextRow, ContextColumn);
								if (sequenceMap._bottomRight._row >= 1048576 || sequenceMap._bottomRight._column >= 16384)
								{
									var contextSource = GetContextReferenceSource(exprStack, opCount, tokenStack, tokenCount);
									if (contextSource != null && contextSource.RowCount != -1
										&& (sequenceMap._bottomRight._column >= contextSource.ColumnCount || sequenceMap._bottomRight._row >= contextSource.RowCount))
										goto UndefinedSymbol;
								}
								exprStack[opCount] = CellReferenceExpression.Create(sequenceMap._topLeft);
							}
							if (constructWhitespaces)
								exprStack[opCount].SetHighlightText2(currentToken.Index, currentToken.Length);
							goto SymbolWhitespaces;
						}
						// A 3D candidate that names a sheet becomes that sheet's reference
						// expression, and the tokenizer's previous token is marked _3DRef.
						if (currentToken.SubType == TokenSubType.SymbolOr3DRef)
						{
							var sheet3D = tokenizer.GetStringOperand(currentToken.Index, currentToken.Length);
							var source3D = ResolveReferenceSource("", "", sheet3D);
							if (source3D != null)
							{
								exprStack[opCount] = source3D.GetReferenceExpression(this);
								if (exprStack[opCount] == null)
									exprStack[opCount] = new ReferenceSourceExpression(source3D);
								if (constructWhitespaces)
									exprStack[opCount].SetHighlightText2(currentToken.Index, currentToken.Length);
								tokenizer._previousToken.SubType = TokenSubType._3DRef;
								goto SymbolWhitespaces;
							}
						}
					}
					else if (TryParseR1C1Reference(formula + currentToken.Index, currentToken.Length, ref sequenceMap))
					{
						// R1C1 references outside a bounded context source fall through to
						// UndefinedSymbol; a RowCount of -1 means no bound is checked.
						var contextSource2 = GetContextReferenceSource(exprStack, opCount, tokenStack, tokenCount);
						if (contextSource2 == null || contextSource2.RowCount == -1
							|| (sequenceMap._bottomRight._column < contextSource2.ColumnCount && sequenceMap._bottomRight._row < contextSource2.RowCount))
						{
							var isContextWhenParseR1C1 = opCount > 0 && exprStack[opCount - 1]._exprType == ExpressionTypes.ReferenceSource
								&& tokenCount >= 0 && tokenStack[tokenCount].SubType == TokenSubType.ReferenceSource && tokenStack[tokenCount].Type == TokenType.OperatorInfix;
							if (isContextWhenParseR1C1)
								EnterContext(((ConstantExpression<IReferenceSource>)exprStack[opCount - 1]).ConstantValue, originalRow, originalColumn);

							if (_isUnboundR1C1RangeAsRef && IsReferenceError(ref sequenceMap))
								exprStack[opCount] = CellCoverReferenceExpression.ReferenceError;
							else if (sequenceMap.IsWholeColumn || sequenceMap.IsWholeRow)
								exprStack[opCount] = RangeReferenceExpression.Create(ref sequenceMap);
							else
								exprStack[opCount] = CellReferenceExpression.Create(sequenceMap._topLeft);

							if (isContextWhenParseR1C1)
								ExitContext();
							if (constructWhitespaces)
								exprStack[opCount].SetHighlightText2(currentToken.Index, currentToken.Length);
							// This path continues directly, so SymbolWhitespaces is not run here.
							combineTokenType.Type = TokenType.Operand;
							continue;
						}
					}
				}
			// With dynamic arrays, a bare built-in function name becomes an eta-lambda; otherwise
			// the undefined expression is used, and only highlighting turns a null into an
			// InvalidSyntax expression.
			UndefinedSymbol:
				var symbolName = tokenizer.GetStringOperand(currentToken.Index, currentToken.Length);
				if (_enableDynamicArray)
				{
					var etaFunction = ResolveFunction(symbolName);
					if (!etaFunction.IsUnknownFunction())
					{
						expr = new EtaLambdaFunctionExpression(etaFunction);
						goto SymbolResolved;
					}
				}
				expr = GetUndefinedExpression(symbolName, false);
				if (expr == null)
				{
					if (!highlightSyntax)
						goto func_nosupport_error;
					expr = new InvalidSyntaxExpression(symbolName);
				}
				// An evaluated name already declared reuses that declaration; a new one is added
				// to letNames with the current nesting level and argument count.
				if (expr._exprType == ExpressionTypes.EvaluatedName)
				{
					var evaluatedName = (EvaluatedNameExpression)expr;
					if (letNames.TryGetValue(evaluatedName._name, out var evaluatedNameArg))
						expr = constructWhitespaces ? evaluatedNameArg.Expression.DuplicateInternal() : evaluatedNameArg.Expression;
					else
						letNames.Add(evaluatedName._name, new LetNameArgument(evaluatedName, nestedFunctionLevel, recentFunctionCount));
				}
			SymbolResolved:
				exprStack[opCount] = expr;
				if (constructWhitespaces)
					expr.SetHighlightText2(currentToken.Index, currentToken.Length);
			// All resolved symbols meet here to take pending whitespace as a prefix and mark the
			// last token as an operand.
			SymbolWhitespaces:
				if (normalWhitespaces && tokenCount >= 0 && tokenStack[tokenCount].Type == TokenType.Whitespace)
				{
					AttachPrefixWhitespace(ref exprStack[opCount], formula, tokenStack[tokenCount].Index, tokenStack[tokenCount].Length);
					--tokenCount;
				}
				combineTokenType.Type = TokenType.Operand;
				continue;

			// When importing, letNames is maintained here. A known name is redeclared only when
			// the last function declares an input name at this argument position and the next
			// token is a separator; otherwise it is a use. Unknown names are added.
			ParameterName:
				if (IsImporting)
				{
					var name2 = new string(formula, currentToken.Index, currentToken.Length);
					if (letNames.TryGetValue(name2, out var optArg))
					{
						var lastFunc = tokenizer._lastFunction;
						if (lastFunc != null && lastFunc.SupportsInputNames() && lastFunc.IsInputName(recentFunctionCount - 1, int.MaxValue) && tokenizer.TryFetchToken(out var tok, true, nestedFunctionLevel, inputNameIndex) && tok.Type == TokenType.Argument)
						{
							var argName = new EvaluatedNameExpression(name2, isOptionalParameter);
							optArg.Override(argName, nestedFunctionLevel, inputNameIndex);
							expr = argName;
						}
						else
						{
							expr = constructWhitespaces ? optArg.Expression.DuplicateInternal() : optArg.Expression;
						}
					}
					else
					{
						var argName = new EvaluatedNameExpression(name2, isOptionalParameter);
						optArg = new LetNameArgument(argName, nestedFunctionLevel, inputNameIndex);
						letNames.Add(argName._name, optArg);
						expr = argName;
					}
				}
				else
				{
					expr = ParseParameter(formula, ref tokenizer, ref currentToken, isOptionalParameter, normalWhitespaces, highlightSyntax, evalOptionalName, letNames, defiNameArgName, inputNameIndex, nestedFunctionLevel, tokenStack, tokenCount);
				}
				// A parameter must resolve to a real expression; null and SyntaxError both fail.
				if (expr == null || expr == Expression.SyntaxError)
					goto func_nosupport_error;
				exprStack[opCount] = expr;
				if (constructWhitespaces)
					expr.SetHighlightText2(currentToken.Index, currentToken.Length);
				if (normalWhitespaces && tokenCount >= 0 && tokenStack[tokenCount].Type == TokenType.Whitespace)
				{
					AttachPrefixWhitespace(ref exprStack[opCount], formula, tokenStack[tokenCount].Index, tokenStack[tokenCount].Length);
					--tokenCount;
				}
				combineTokenType.Type = TokenType.Operand;
				continue;

			// When highlighting, a postfix operator right after a separator gets an empty operand.
			// Whitespace ending just before the operator becomes that operand's prefix and span.
			PostfixOperator:
				if (highlightSyntax && combineTokenType.Type == TokenType.Argument)
				{
					if (tokenCount >= 0 && tokenStack[tokenCount].Type == TokenType.Whitespace && tokenStack[tokenCount].Index2 + 1 == currentToken.Index)
					{
						var emptyArgument = new EmptyExpression();
						var whitespaceLength = tokenStack[tokenCount].Length;
						emptyArgument._prefixWhitespace = new string(' ', whitespaceLength);
						emptyArgument.SetHighlightText2(tokenStack[tokenCount].Index, whitespaceLength);
						PushExpression(ref exprStack, ref exprCount, ref opCount, emptyArgument);
						--tokenCount;
					}
					else
						AttachEmptyExpression(ref exprStack, ref exprCount, ref opCount, currentToken.Index);
				}

			//====================================
			// stop all pending operators
			//====================================
			StopPendingOperators:
				formulaScope.StopPendingOperators = currentToken.SubType < TokenSubType.LessThan || currentToken.SubType > TokenSubType.Equals;
				// Comparison operators (subtypes LessThan through Equals) clear
				// formulaScope.StopPendingOperators for the reduction; it is set back to true
				// before the token is pushed.
				while (tokenCount >= 0)
				{
					// A pending token is reduced while its Value is lower, or equal and not a
					// prefix operator, or while it is a field access. In "1-2+3" the '-' is
					// reduced before '+' is pushed. Any token type outside
					// OperatorPrefix..Whitespace in enum order ends the loop.
					var pendingToken = tokenStack[tokenCount];
					// "A%B" "+B"
					if (pendingToken.Type < TokenType.OperatorPrefix || pendingToken.Type > TokenType.Whitespace
						|| !(currentToken.Value > pendingToken.Value
							|| (currentToken.Value == pendingToken.Value && pendingToken.Type != TokenType.OperatorPrefix)
							// "A:A B"
							|| (currentToken.Value < pendingToken.Value && pendingToken.SubType == TokenSubType.Field)))
						break;

					// Pending whitespace: InvalidAfterWhitespace fails the parse. For an
					// intersect-combining token that overlaps it, the whitespace loses one
					// character, or is dropped at length 1.
					if (pendingToken.Type == TokenType.Whitespace)
					{
						var combinedType = currentToken.CombineTokenType;
						if (combinedType == PairTokenType.InvalidAfterWhitespace)
							goto func_nosupport_error;
						if (combinedType == PairTokenType.Intersect && pendingToken.Index + pendingToken.Length > currentToken.Index)
						{
							if (pendingToken.Length == 1)
							{
								--tokenCount;
								continue;
							}
							--pendingToken.Length;
						}
						if (normalWhitespaces)
						{
							// Before a prefix operator, or with no expression yet, the whitespace
							// becomes the current token's prefix and the loop stops here.
							if (currentToken.Type != TokenType.OperatorPrefix && opCount >= 0)
							{
								if (exprStack[opCount]._suffixWhitespace == null
									&& exprStack[opCount].CharIndexRight == pendingToken.Index)
								{
									AttachSuffixWhitespace(ref exprStack[opCount], formula, pendingToken.Index, pendingToken.Length);
									exprStack[opCount].CharIndex2 = pendingToken.Index2;
								}
								else if (exprStack[opCount]._prefixWhitespace == null
									&& exprStack[opCount].CharIndex == pendingToken.IndexRight)
									AttachPrefixWhitespace(ref exprStack[opCount], formula, pendingToken.Index, pendingToken.Length);
							}
							else
							{
								currentToken.PrefixWhitespace = CreateWhitespace(formula, pendingToken.Index, pendingToken.Length);
								--tokenCount;
								break;
							}
						}
						--tokenCount;
						continue;
					}

					// A pending range operator is left alone when a second range follows an
					// existing range operator, or when implicit intersection follows a cell or
					// range reference, so the current operator binds first.
					if (pendingToken.Type == TokenType.OperatorInfix)
					{
						// "R:R" -> "RR:RR"
						if (opCount > 0 && pendingToken.SubType == TokenSubType.Range &&
							((currentToken.SubType == TokenSubType.Range && exprStack[opCount - 1]._exprType == ExpressionTypes.RangeOperator)
							|| (currentToken.SubType == TokenSubType.ImplicitIntersection &&
								(exprStack[opCount]._exprType == ExpressionTypes.RangeReference || exprStack[opCount]._exprType == ExpressionTypes.CellReference))))
							break;

						// "A.B"
						if (pendingToken.SubType == TokenSubType.Field
							&& exprStack[opCount]._exprType != ExpressionTypes.FieldName) {
							// An empty field-name operand fills a field access that has no name
							// yet.
							var fieldName = new FieldNameExpression(string.Empty, EncodeType.Field);
							fieldName.CharIndex = tokenizer._currentToken.Index + 1;
							fieldName.CharIndex2 = tokenizer._currentToken.Index;
							if (++opCount == exprCount)
								Array.Resize(ref exprStack, exprCount <<= 1);
							exprStack[opCount] = fieldName;
						}
					}

					// Same check as for separators: tokenCount back at pendingCount means
					// ParseToken pushed a token again, which ends the reduction.
					var pendingCount = tokenCount;
					--tokenCount;
					if (ParseToken(ref pendingToken, ref exprStack, ref exprCount, ref opCount, tokenStack, ref tokenCount, ref formulaScope, ref letNames, highlightSyntax, evalOptionalName))
					{
						if (tokenCount == pendingCount)
							break;
					}
					else if (!highlightSyntax)
						goto func_nosupport_error;
				}

				//====================================
				// emit current token
				//====================================
				formulaScope.StopPendingOperators = true;
				// The current operator is pushed to wait for its right operand.
				if (++tokenCount == tokenCount2)
					Array.Resize(ref tokenStack, tokenCount2 <<= 1);
				tokenStack[tokenCount] = currentToken;
			}

		// In highlighting mode with tokens still pending, a placeholder is built from the last
		// token read, so the open operators or calls have something to reduce.
		ReadError:
			if (highlightSyntax && tokenCount != -1)
			{
				switch (tokenizer._currentToken.Type)
				{
					case TokenType.Argument:
					case TokenType.OperatorPrefix:
						// After a separator or prefix operator the missing operand is an empty
						// expression at the token's end, and the token is reduced at once.
						var emptyIndex = tokenizer._currentToken.IndexRight;
						if (recentFunctionCount == 0)
							recentFunctionCount = 1;
						var emptyOperand = new EmptyExpression();
						emptyOperand.SetHighlightText2(emptyIndex, 0);
						if (++opCount == exprCount)
							Array.Resize(ref exprStack, exprCount <<= 1);
						exprStack[opCount] = emptyOperand;
						ParseToken(ref tokenizer._currentToken, ref exprStack, ref exprCount, ref opCount, tokenStack, ref tokenCount, ref formulaScope, ref letNames, true, evalOptionalName);
						break;
					case TokenType.Whitespace:
						// If the last whitespace was never pushed (after a separator, without
						// reservation), a separator is not counted as an argument here.
						if (tokenStack[tokenCount].Type != TokenType.Whitespace)
						{
							if (combineTokenType.Type == TokenType.Argument)
								--recentFunctionCount;
							break;
						}
						--tokenCount;
						if (tokenCount < 0)
							break;
						var beforeWhitespace = tokenStack[tokenCount].Type;
						if (beforeWhitespace == TokenType.Function)
						{
							// Whitespace right after a call opening: with no argument yet, or
							// after a separator, an empty argument is pushed. It is counted only
							// when the function needs at least one argument and no separator came
							// before.
							if (recentFunctionCount == 0 || combineTokenType.Type == TokenType.Argument)
							{
								var emptyArgument = new EmptyExpression();
								emptyArgument.SetHighlightText2(tokenizer._currentToken.Index, tokenizer._currentToken.Length);
								if (++opCount == exprCount)
									Array.Resize(ref exprStack, exprCount <<= 1);
								exprStack[opCount] = emptyArgument;
								if (combineTokenType.Type != TokenType.Argument && tokenStack[tokenCount].Function.MinArgs > 0)
									++recentFunctionCount;
							}
							else
							{
								AttachSuffixWhitespace(ref exprStack[opCount], formula, tokenizer._currentToken.Index, tokenizer._currentToken.Length);
								exprStack[opCount].CharIndex2 = tokenizer._currentToken.Index2;
							}
						}
						else if (beforeWhitespace == TokenType.OperatorPrefix || beforeWhitespace == TokenType.OperatorInfix)
						{
							// The popped whitespace token is still in the array at tokenCount + 1;
							// it becomes a suffix or an InvalidSyntax placeholder of spaces.
							var whitespaceToken = tokenStack[tokenCount + 1];
							if (opCount >= 0 && exprStack[opCount].CharIndexRight == whitespaceToken.Index)
							{
								AttachSuffixWhitespace(ref exprStack[opCount], formula, whitespaceToken.Index, whitespaceToken.Length);
								exprStack[opCount].CharIndex2 = whitespaceToken.Index2;
							}
							else
							{
								var invalidWhitespace = new InvalidSyntaxExpression(new string(' ', whitespaceToken.Length));
								invalidWhitespace.SetHighlightText2(whitespaceToken.Index, whitespaceToken.Length);
								if (++opCount == exprCount)
									Array.Resize(ref exprStack, exprCount <<= 1);
								exprStack[opCount] = invalidWhitespace;
								if (recentFunctionCount == 0)
									recentFunctionCount = 1;
							}
						}
						break;
					case TokenType.Function:
					case TokenType.FunctionDelegate:
					case TokenType.Expression:
						if (tokenizer._currentToken.SubType != TokenSubType.Start || recentFunctionCount != 0)
							break;
						// A call opening with no argument gets an empty argument one character
						// past IndexRight, a brace at IndexRight. Braces or an unknown function
						// always get one; other functions only when MinArgs is above 0.
						var isFunctionToken = tokenizer._currentToken.Type != TokenType.Expression;
						var addEmptyArgument = !isFunctionToken || currentToken.Function == null;
						var emptyArgumentIndex = isFunctionToken ? currentToken.IndexRight + 1 : currentToken.IndexRight;
						if (addEmptyArgument || tokenStack[tokenCount].Function.MinArgs > 0)
						{
							recentFunctionCount = 1;
							var emptyArgument = new EmptyExpression();
							emptyArgument.SetHighlightText2(emptyArgumentIndex, 0);
							if (++opCount == exprCount)
								Array.Resize(ref exprStack, exprCount <<= 1);
							exprStack[opCount] = emptyArgument;
						}
						break;
					case TokenType.OperatorInfix:
						// A trailing infix operator gets an empty right operand, or an empty field
						// name after '.'.
						Expression missingOperand;
						if (tokenizer._currentToken.SubType == TokenSubType.Field)
							missingOperand = new FieldNameExpression(string.Empty, EncodeType.Field);
						else
							missingOperand = new EmptyExpression();
						missingOperand.SetHighlightText2(tokenizer._currentToken.IndexRight, 0);
						if (++opCount == exprCount)
							Array.Resize(ref exprStack, exprCount <<= 1);
						exprStack[opCount] = missingOperand;
						break;
				}
			}

			// Final reduction: every operator is reduced, because StopPendingOperators is true and
			// nothing more will be read.
			formulaScope.StopPendingOperators = true;
			while (tokenCount != -1)
			{
				currentToken = tokenStack[tokenCount];
				switch (currentToken.Type)
				{
					case TokenType.Function:
					case TokenType.FunctionDelegate:
						if (!highlightSyntax)
							goto func_nosupport_error;
						// An unclosed call is closed with a zero-length token just after the later
						// of the top expression's end and the opening, and the result is flagged
						// Uncompleted; outside highlighting it fails.
						currentToken.Index = (opCount >= 0 ? Math.Max(exprStack[opCount].CharIndex2, currentToken.IndexRight) : currentToken.IndexRight) + 1;
						currentToken.Length = 0;
						if (ParseParentheses(formula, ref currentToken, ref exprStack, ref opCount, tokenStack, ref tokenCount, ref exprCount, ref recentFunctionCount, ref inputNameIndex, ref inInputNameFuncDirect, ref letNames, true) != 1)
							goto func_nosupport_error;
						exprStack[opCount]._exprFlags |= ExpressionFlags.Uncompleted;
						continue;
					case TokenType.Whitespace:
						// Trailing whitespace after an operator attaches as a suffix of the top
						// expression. Between two reference operands it is reduced as an
						// intersection, as in "A1 B1" at the end of input.
						if (opCount > 0)
						{
							// "A -B" but not "A- B" 
							// "A%B"
							if (tokenCount > 0)
							{
								var prevToken = tokenStack[tokenCount - 1];
								if (prevToken.Type >= TokenType.OperatorPrefix && prevToken.Type <= TokenType.OperatorPostfix)
								{
									if (normalWhitespaces)
									{
										AttachSuffixWhitespace(ref exprStack[opCount], formula, tokenStack[tokenCount].Index, tokenStack[tokenCount].Length);
										exprStack[opCount].CharIndex2 = tokenStack[tokenCount].Index2;
									}
									--tokenCount;
									continue;
								}
							}

							ExpressionFlags flags = exprStack[opCount]._exprFlags & ExpressionFlags.ValueTypeMask;
							if (flags == ExpressionFlags.Reference || flags == ExpressionFlags.Variant)
							{
								flags = exprStack[opCount - 1]._exprFlags & ExpressionFlags.ValueTypeMask;
								if (flags == ExpressionFlags.Reference || flags == ExpressionFlags.Variant)
								{
									var token = tokenStack[tokenCount--];
									token.Type = TokenType.OperatorInfix;
									token.SubType = TokenSubType.Intersect;
									if (ParseToken(ref token, ref exprStack, ref exprCount, ref opCount, tokenStack, ref tokenCount, ref formulaScope, ref letNames, highlightSyntax, evalOptionalName))
										continue;
								}
							}

							// Any other gap between two expressions is dropped only when
							// highlighting.
							if (!highlightSyntax)
								goto func_nosupport_error;
							--tokenCount;
							continue;
						}
						// With one expression or none, trailing whitespace becomes a prefix only
						// when reserved.
						if (normalWhitespaces && opCount >= 0)
						{
							AttachPrefixWhitespace(ref exprStack[opCount], formula, tokenStack[tokenCount].Index, tokenStack[tokenCount].Length);
						}
						--tokenCount;
						continue;
					case TokenType.Expression:
						if (!highlightSyntax)
							goto func_nosupport_error;
						// An unclosed brace is closed at the end of the top expression and flagged
						// Uncompleted; a brace with nothing after it is just dropped.
						if (opCount >= 0)
						{
							currentToken.Index = exprStack[opCount].CharIndex2 + 1;
							currentToken.Length = 0;
							if (ParseBraces(formula, ref currentToken, exprStack, ref opCount, tokenStack, ref tokenCount, ref exprCount, ref recentFunctionCount, ref inputNameIndex, ref inInputNameFuncDirect, true))
							{
								exprStack[opCount]._exprFlags |= ExpressionFlags.Uncompleted;
							}
							continue;
						}
						--tokenCount;
						continue;
					default:
						if (!ParseToken(ref tokenStack[tokenCount--], ref exprStack, ref exprCount, ref opCount, tokenStack, ref tokenCount, ref formulaScope, ref letNames, highlightSyntax, evalOptionalName))
						{
							if (!highlightSyntax)
								goto func_nosupport_error;
							// A failed reduction pops a null slot left by the call; with an empty
							// stack, the failing token becomes an InvalidSyntax expression over
							// its own text.
							if (opCount >= 0)
							{
								if (exprStack[opCount] == null)
									--opCount;
							}
							else
							{
								currentToken = tokenStack[tokenCount + 1];
								var invalidExpr = new InvalidSyntaxExpression(new string(formula, currentToken.Index, currentToken.Length));
								invalidExpr.SetHighlightText2(currentToken.Index, currentToken.Length);
								exprStack[opCount = 0] = invalidExpr;
								if (recentFunctionCount == 0)
									recentFunctionCount = 1;
							}
						}
						break;
				}
			}

			// Exactly one expression must remain; more or none is a failure.
			if (opCount == 0)
			{
				parsedExpression = exprStack[0];
				if (parsedExpression != null)
				{
					switch (parsedExpression._exprType)
					{
						case ExpressionTypes.CalcError:
							// Error constants at or above CalcError.Null are not accepted as a
							// whole formula.
							if (((ErrorExpression)parsedExpression).ConstantValue >= CalcError.Null)
								goto func_nosupport_error;
							break;
						case ExpressionTypes.CellCoverReference:
							var cellcoverExpr = (CellCoverReferenceExpression)parsedExpression;
							// A cell cover that is a row index fails. The unbound-R1C1 reference
							// form parses as an InvalidOperation error. Other cell covers are
							// resolved through formulaScope, keeping their span when highlighting.
							if (cellcoverExpr.IsRowIndex)
								goto func_nosupport_error;
							if (_isUnboundR1C1RangeAsRef && cellcoverExpr.IsRefExpression())
							{
								parsedExpression = ErrorExpression.Get(CalcError.InvalidOperation);
								return true;
							}
							if (constructWhitespaces)
							{
								var charIndex = parsedExpression.CharIndex;
								var charLength = parsedExpression.CharLength;
								formulaScope.ResolveCellCoverReference(ref parsedExpression, false, evalOptionalName, letNames);
								if (parsedExpression != null)
									parsedExpression.SetHighlightText2(charIndex, charLength);
							}
							else
								formulaScope.ResolveCellCoverReference(ref parsedExpression, false, evalOptionalName, letNames);
							return parsedExpression != null;
					}
					// An expression flagged InvalidSyntax is accepted only when highlighting;
					// top-level suffix whitespace is dropped when reserved.
					if (highlightSyntax || (parsedExpression._exprFlags & ExpressionFlags.InvalidSyntax) == 0)
					{
						if (normalWhitespaces)
							parsedExpression._suffixWhitespace = null;
						return true;
					}
				}
			}

		// Shared failure exit: every jump here leaves a null expression and returns false.
		func_nosupport_error:
			parsedExpression = null;
			return false;
		}
	}
}
