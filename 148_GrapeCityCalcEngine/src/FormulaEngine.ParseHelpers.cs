/*
 * Helpers for a stack-based formula parser that turn tokens into expression nodes. Expressions
 * build up on a growable array whose top index and capacity are passed by reference. When a call
 * or group opens, the outer argument count and input-name position are saved on a token, and they
 * are restored when the matching parenthesis closes. LET and LAMBDA names are entered into a
 * shared letNames dictionary as each name parameter is parsed. They are looked up by nesting level
 * and input index while the body is parsed, and removed when ParseParentheses closes the call.
 * Other helpers parse array constants and structured references, check range bounds and attach
 * whitespace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;
using GrapeCity.CalcEngine.BuiltInFunctions;

namespace GrapeCity.CalcEngine{
public partial class FormulaEngine{
/// <summary>
/// The base implementation resolves no positional indexer and returns null; a derived engine may
/// override it.
/// </summary>
internal virtual Expression ResolveIndexer(string name, int index, bool relative){
return null;}
/// <summary>
/// The base implementation resolves no named indexer and returns null; a derived engine may
/// override it.
/// </summary>
internal virtual Expression ResolveIndexer(string name, string itemName, bool quote){
return null;}
/// <summary>
/// Drops the first seven characters of the token text and resolves the rest as a function name. A
/// known function is wrapped as a function value; otherwise the whole token text becomes an
/// undefined-name expression.
/// </summary>
[SecuritySafeCritical]
unsafe Expression ResolveEtaLambda(char* formula, Token token){
Expression expression;string name=new string(formula, token.Index+7, token.Length-7);Function function=this.ResolveFunction(name);if(!function.IsUnknownFunction()){expression=new EtaLambdaFunctionExpression(function);}else{expression=this.GetUndefinedExpression(new string(formula, token.Index, token.Length), false);}return expression;}
/// <summary>
/// Pushes onto the expression stack, where top is the index of the current top item (-1 when
/// empty). Capacity must equal the array length and be positive for the doubling to make room.
/// </summary>
void PushExpression(ref Expression[] stack, ref int capacity, ref int top, Expression expression){
top++;
// Growth happens when the new index reaches the end of the array. For example, capacity 8 and top
// 7 give top 8, so the array is resized to 16 before the write.
if (top == capacity){
capacity = capacity << 1;
Array.Resize<Expression>(ref stack, capacity);
}
stack[top] = expression;}
/// <summary>
/// Pushes a placeholder for a missing argument, using the same doubling growth as PushExpression.
/// Its highlight span is zero characters long at charIndex, so editors can place a caret there.
/// </summary>
void AttachEmptyExpression(ref Expression[] stack, ref int capacity, ref int top, int charIndex){
top++;
if (top == capacity){
capacity = capacity << 1;
Array.Resize<Expression>(ref stack, capacity);
}
EmptyExpression emptyExpression = new EmptyExpression();
emptyExpression.SetHighlightText2(charIndex, 0);
stack[top] = emptyExpression;}
/// <summary>
/// Returns the expression for one operand inside a call. Inside a LET or LAMBDA input-name slot, a
/// name followed by a separator declares a new name. Elsewhere a name is looked up in letNames
/// before falling back to normal resolution. A null return tells the caller the text was not
/// accepted as a name.
/// </summary>
[SecuritySafeCritical]
unsafe Expression ParseParameter(char* formula, ref Tokenizer tokenizer, ref Token token, bool quoted, bool duplicate, bool editing, bool resolveFlag, Dictionary<string, LetNameArgument> letNames, LetNameArgument letFunction, int inputIndex, int level, Token[] tokens, int tokenTop){
// The input-name path applies only when the nearest non-whitespace token below tokenTop is this
// LET/LAMBDA function's own token, and the argument index is an input-name position.
if (tokenTop >= 0 && this.IsFunctionToken(letFunction.Function, tokens, tokenTop) && letFunction.Function.IsInputName(inputIndex, int.MaxValue)){
Token nextToken;
// The next token is fetched only to decide whether the name is being declared. If none is
// available, the raw token span is resolved as an ordinary operand.
if (!tokenizer.TryFetchToken(out nextToken, true, level, inputIndex)){
return this.Resolve(formula, token.Index, token.Length, resolveFlag);}
// Quoted names exclude their surrounding quote characters. For example, index 5 and length 4
// become index 6 and length 2.
int index = token.Index;int length = token.Length;if (quoted){index++;length -= 2;}
string text;LetNameArgument letNameArgument;
// A name directly followed by an argument separator is a declaration, not a use.
if (nextToken.Type == TokenType.Argument){
bool isA1Reference=this._isA1Reference;
// The validity code selects the outcome. Code 0 accepts the text. Codes 2 and 3 give null or a
// syntax error depending on A1 mode, with the two cases swapped. Any other code is a syntax error.
switch (this.IsValidName(formula+index, length, (ICalcWorksheet)null, isA1Reference, isA1Reference ? (byte)3 : (byte)4)){case 0:text=new string(formula, index, length);break;case 2:if(!isA1Reference){return null;}return Expression.SyntaxError;case 3:if(!isA1Reference){return Expression.SyntaxError;}return null;default:return Expression.SyntaxError;}
// Declared names may not contain a period.
if(text.IndexOf('.')!=-1){return Expression.SyntaxError;}
EvaluatedNameExpression evaluatedNameExpression=new EvaluatedNameExpression(text, quoted);
// A name already in letNames has its entry overridden for this level and input index; otherwise a
// new entry is added. This lets nested scopes reuse a name.
if(letNames.TryGetValue(text, out letNameArgument)){letNameArgument.Override(evaluatedNameExpression, level, inputIndex);}else{letNameArgument=new LetNameArgument(evaluatedNameExpression, level, inputIndex);letNames.Add(text, letNameArgument);}
return evaluatedNameExpression;}
// Not a declaration, so the text is treated as a use of a name that may have been declared
// earlier.
text=new string(formula, index, length);
// Lookup narrows the entry to the declaration visible at this level and input index. A null result
// falls through to normal resolution.
if (letNames.TryGetValue(text, out letNameArgument)){letNameArgument=letNameArgument.Lookup(level, inputIndex);if (letNameArgument!=null){
// The shared name expression is returned directly unless a duplicate is requested or the parse is
// for editing. In those cases a private copy is made so the tree does not reuse one node in two
// places.
if(!(duplicate|editing)){
return letNameArgument.Expression;}return letNameArgument.Expression.DuplicateInternal();}}return this.Resolve(text, resolveFlag);}
// Outside an input-name slot, the full token text, quotes included, is looked up in letNames with
// the same scoping and duplication rules.
string name= new string(formula, token.Index, token.Length);LetNameArgument argument;if(letNames.TryGetValue(name, out argument)){
argument=argument.Lookup(level, inputIndex);
if(argument!=null){
if(!(duplicate|editing)){
return argument.Expression;}return argument.Expression.DuplicateInternal();}}return this.Resolve(name, resolveFlag);}
/// <summary>
/// Walks back from index over whitespace tokens only. It returns true only when the first other
/// token is a function token bound to this exact Function instance, and false on reaching the
/// bottom of the stack or any other token type.
/// </summary>
bool IsFunctionToken(Function function, Token[] tokens, int index){
while (true){switch (tokens[index].Type){case TokenType.Function:return tokens[index].Function==function;case TokenType.Whitespace:index--;if(index<0){return false;}break;default:return false;}}}
/// <summary>
/// Replaces empty, integer, boolean and error nodes with fresh copies before they are changed.
/// Whitespace written afterwards then lands only on this node, not on an instance that may be
/// reused elsewhere. Other expression kinds are left as they are.
/// </summary>
void EnsureUnshared(ref Expression expression){
// Empty nodes are replaced by a new EmptyExpression rather than a Duplicate call.
switch (expression._exprType){case ExpressionTypes.Empty:expression=new EmptyExpression();return;case ExpressionTypes.Integer:expression=expression.Duplicate();return;case ExpressionTypes.Boolean:expression=expression.Duplicate();return;case ExpressionTypes.CalcError:expression=expression.Duplicate();return;
}}
/// <summary>
/// Prefix and suffix whitespace are stored as text on the node, after it has been made unshared.
/// </summary>
[SecuritySafeCritical]
unsafe void AttachPrefixWhitespace(ref Expression expression, char* formula, int index, int length){
this.EnsureUnshared(ref expression);expression._prefixWhitespace=this.CreateWhitespace(formula, index, length);}
[SecuritySafeCritical]
unsafe void AttachSuffixWhitespace(ref Expression expression, char* formula, int index, int length){
this.EnsureUnshared(ref expression);expression._suffixWhitespace=this.CreateWhitespace(formula, index, length);}
/// <summary>
/// Returns the whitespace span with each tab replaced by a single space. The first loop reads at
/// least one character, so length must be at least 1.
/// </summary>
[SecuritySafeCritical]
unsafe string CreateWhitespace(char* formula, int start, int length){
// The first scan stops at the first tab; with no tab the span is copied as is. For example,
// space-tab-space becomes three spaces. The rebuild restarts from the span start, so characters
// before the tab are copied too.
int index = start;int end = start + length;bool hasTab;do{hasTab=formula[index]=='\t';index++;}while(!hasTab && index<end);if(!hasTab){return new string(formula, start, length);}StringBuilder stringBuilder= StringBuilderCache.Acquire(length);do{char c = formula[start];if (c == '\t'){stringBuilder.Append(' ');}else{stringBuilder.Append(c);}start++;}while(start<end);return StringBuilderCache.GetStringAndRelease(stringBuilder);}
/// <summary>
/// Resolves the span without the resolve flag and reports whether it resolved to a defined-name
/// expression. A null resolution counts as false.
/// </summary>
[SecuritySafeCritical]internal unsafe bool IsDefinedName(char* formula, int index, int length){Expression expression=this.Resolve(formula, index, length, false);return expression!=null && expression._exprType==ExpressionTypes.DefinedName;}
/// <summary>
/// Checks a range against the sheet bounds after moving it to the current context cell. The default
/// is 1048576 rows by 16384 columns when no reference source is set. Negative coordinates count as
/// out of range only when that coordinate is relative.
/// </summary>
bool IsOutOfRange(ref RangeReference range){IReferenceSource referenceSource = this.ReferenceSource;RangeReference rangeReference=range.ToContextWithoutReorder(this.ContextRow, this.ContextColumn);
// For example, a relative row offset of -1 evaluated at context row 0 gives row -1 with the
// row-relative flag, so the method returns true. The same negative row on an absolute reference is
// not rejected here.
int row = rangeReference._topLeft._row;if (row < 0){if ((rangeReference._topLeft._relation & CellRelation.RowRelative)!= 0){return true;}}else if (row >= ((referenceSource==null)? 1048576 : referenceSource.RowCount)){return true;}
int column=rangeReference._topLeft._column;if (column < 0){if ((rangeReference._topLeft._relation & CellRelation.ColumnRelative)!= 0){return true;}}else if (column >= ((referenceSource==null)? 16384 : referenceSource.ColumnCount)){return true;}
// The bottom-right corner is checked only for true ranges. A single cell leaves it empty and only
// the top-left is tested.
if (!rangeReference._bottomRight.IsEmpty()){int bottomRow = rangeReference._bottomRight._row;if (bottomRow < 0){if((rangeReference._bottomRight._relation & CellRelation.RowRelative)!= 0){return true;}}else if (bottomRow >= ((referenceSource == null)? 1048576 : referenceSource.RowCount)){return true;}
int rightColumn = rangeReference._bottomRight._column;if (rightColumn < 0){if ((rangeReference._bottomRight._relation & CellRelation.ColumnRelative) != 0){return true;}}else if (rightColumn >= ((referenceSource==null)? 16384 : referenceSource.ColumnCount)){return true;}}return false;}
/// <summary>
/// Reads a bracketed source name followed by an operand and asks ResolveReferenceSource for a
/// matching source. The source then builds the reference expression. Any unexpected token, operand
/// subtype or unresolved source gives null.
/// </summary>
[SecuritySafeCritical]unsafe Expression ParseStructuredReference(ref Tokenizer tokenizer, int level, int inputIndex){
// Bit 30 of the operand length is a flag and is cleared so that only the character count is used
// for the substring.
if (!tokenizer.ReadBracketSymbolToken(true)){return null;}int index = tokenizer._currentToken.Index;int length = tokenizer._currentToken.Length;if (!tokenizer.ReadToken(level, inputIndex)){return null;}if (tokenizer._currentToken.Type!= TokenType.Operand){return null;}string @string = new string(tokenizer._formula, index, length);TokenSubType subType = tokenizer._currentToken.SubType;if (subType != TokenSubType.SymbolOr3DRef&& subType != TokenSubType.ReferenceSource){return null;}index = tokenizer._currentToken.Index;length = tokenizer._currentToken.Length;if ((length & 1073741824) != 0){length &= -1073741825;}IReferenceSource referenceSource;if ((referenceSource = this.ResolveReferenceSource("", @string, new string(tokenizer._formula, index, length)))!=null){return referenceSource.GetReferenceExpression(this);}return null;}
/// <summary>
/// Returns an undefined-name expression only when the reference's relation is exactly
/// ColumnRelative and no other flag is set; otherwise null, which callers treat as failure.
/// </summary>
[MethodImpl(MethodImplOptions.AggressiveInlining)]internal Expression GetUndefinedNameExpression(ref CellReference cellRef, string name){if(cellRef._relation!=CellRelation.ColumnRelative){return null;}return this.GetUndefinedExpression(name, false);}
/// <summary>
/// Parses the bracketed item list of a structured reference and fills in columns, item specifiers
/// and space flags on the reference. On any failure the tokenizer is rewound to where it started
/// and false is returned.
/// </summary>
[SecuritySafeCritical]unsafe bool ParseExplicitStructuredReferenceItem(ref Tokenizer tokenizer, StructuredReferenceExpression reference, bool readFirst){bool hasUnion = false;bool isWorksheet=reference is StructuredWorksheetExpression;int currentCharIndex = tokenizer.CurrentCharIndex;
// When the first token cannot be read, the previous token is also marked as an exception before
// rewinding.
if (!tokenizer.ReadStructuredObjectToken(isWorksheet, readFirst)){tokenizer._previousToken.Type = TokenType.Exception;tokenizer.CurrentCharIndex = currentCharIndex;return false;}
while (true){TokenType type = tokenizer._currentToken.Type;
if (type == TokenType.StructuredReference){
// The closing token succeeds only if the combined item specifiers form a valid set.
if (tokenizer._currentToken.SubType == TokenSubType.Stop && reference.IsValidItemSpecifiers(reference.ItemSpecifiers)){
// A this-row item with no column on a table is rewritten to the table's column named "@", if one
// exists, with the specifiers reset to Default.
if (reference.ItemSpecifiers == StructuredItemSpecifiers.ThisRow && reference.ColumnId == -1 && reference.ColumnId2 == -1 && !isWorksheet){int thisRowColumnId = reference.StructuredObject.GetColumnId("@");if (thisRowColumnId != -1){reference.ColumnId = thisRowColumnId;reference.ItemSpecifiers = StructuredItemSpecifiers.Default;}}
return true;}
// A structured-reference token that is not a valid stop ends the parse as a failure.
tokenizer.CurrentCharIndex = currentCharIndex;return false;}
// Any token other than a specifier or the closing token ends the loop and falls through to the
// failure path below.
if (type != TokenType.StructuredSpecifier){break;}
// A column token counts as escaped when its value is 2 or -1.
TokenSubType subType = tokenizer._currentToken.SubType;switch (subType){case TokenSubType.Table:{int index = tokenizer._currentToken.Index;int length = tokenizer._currentToken.Length;bool escaped = tokenizer._currentToken.Value == 2 || tokenizer._currentToken.Value == -1;
// The column is accepted when its value is 1 or more, or when it is 0 or -1 and no item specifier
// has been set yet, or when the tokenizer confirms the text is a valid column specifier.
if (!(tokenizer._currentToken.Value >= 1 || ((tokenizer._currentToken.Value == 0 || tokenizer._currentToken.Value == -1) && reference.ItemSpecifiers == StructuredItemSpecifiers.Default) || tokenizer.IsValidStructuredColumnSpecifier(index, length, escaped))){tokenizer.CurrentCharIndex = currentCharIndex;return false;}
bool bound = false;
// For tables, the column name is unescaped and CRLF is normalised to LF before the lookup.
StructuredWorksheetExpression structuredWorksheetExpression=reference as StructuredWorksheetExpression;if (structuredWorksheetExpression==null){string columnName=tokenizer.GetEscapeString(index, length, escaped).Replace("\r\n", "\n");IStructuredObject structuredObject=reference.StructuredObject;
// An undefined table takes column 0, or column 1 after a union, and names it if the slot has no
// name yet. A defined table binds the looked-up id only to a slot still at -1, so a second column
// without a union fails.
if(structuredObject.IsUndefined()){int columnIndex;if (hasUnion){reference.ColumnId2=(columnIndex=1);}else{reference.ColumnId= (columnIndex=0);}if (structuredObject.GetColumnName(columnIndex)==null){structuredObject.SetColumnName(columnIndex, columnName);bound=true;}}
else{int columnId=structuredObject.GetColumnId(columnName);if (columnId!=-1){if (hasUnion){if (reference.ColumnId2==-1){reference.ColumnId2=columnId;bound=true;}}else if (reference.ColumnId==-1){reference.ColumnId=columnId;bound=true;}}}}
else if (!escaped){
// Worksheet references accept only unescaped text, and only while no range is stored yet.
RangeReference rangeReference=structuredWorksheetExpression._rangeReference;if (rangeReference.IsEmpty()){if(this._isA1Reference){
// In R1C1 mode a single cell is widened into a one-cell range by copying the top-left corner into
// the empty bottom-right corner.
if (!TryParseA1Reference(tokenizer._formula+ index, length, tokenizer._contextRow, tokenizer._contextColumn, ref rangeReference)){tokenizer.CurrentCharIndex= currentCharIndex;return false;}}else if (TryParseR1C1Reference(tokenizer._formula+ index, length, ref rangeReference)){if (rangeReference._bottomRight.IsEmpty()){rangeReference._bottomRight= rangeReference._topLeft;}}else{tokenizer.CurrentCharIndex = currentCharIndex;return false;}
if (rangeReference.IsValid()){
structuredWorksheetExpression._rangeReference = rangeReference;bound=true;}}}
// A column that could not be bound to any slot fails the whole reference.
if (!bound){tokenizer.CurrentCharIndex = currentCharIndex;return false;}break;}
// Only one column union is allowed. Space tokens are recorded only when whitespace is kept: value
// 0 marks an outer space, any other value an inner space. The All specifier may join only Default
// or All, and nothing may be added after All; accepted specifiers are ORed together.
case TokenSubType.TableColumnUnion:if (hasUnion){tokenizer.CurrentCharIndex = currentCharIndex;return false;}hasUnion=true;break;case TokenSubType.Space:if (this.ReserveWhitespaces){if(tokenizer._currentToken.Value == 0){reference._hasOuterSpace = true;}else{reference._hasInnerSpace = true;}}break;default:{TokenSubType subType2 = tokenizer._currentToken.SubType;StructuredItemSpecifiers structuredItemSpecifiers=((StructuredItemSpecifiers)subType2);if (subType2==TokenSubType.IS_All){if (reference.ItemSpecifiers!=StructuredItemSpecifiers.Default&&reference.ItemSpecifiers!=StructuredItemSpecifiers.All){tokenizer.CurrentCharIndex=currentCharIndex;return false;}}else if (reference.ItemSpecifiers==StructuredItemSpecifiers.All){tokenizer.CurrentCharIndex=currentCharIndex;return false;}reference.ItemSpecifiers|=structuredItemSpecifiers;break;}}
// A failed read after a specifier ends the loop and falls through to the failure path.
if(!tokenizer.ReadStructuredObjectToken(isWorksheet, true)){break;}}
// The loop exits here only after a non-specifier token or a failed read, so this path always
// fails.
tokenizer.CurrentCharIndex = currentCharIndex;return false;}
/// <summary>
/// Reads array constant tokens up to the closing brace into a row-major value list. Width is
/// counted by operands, not separators. The first row separator fixes the column count, and every
/// later row, including the last, must match it.
/// </summary>
[SecuritySafeCritical]bool ParseArrayConstants(ref Tokenizer tokenizer, int level, int inputIndex, out ArrayConstants arrayConstants){int rowCount = 1;int columnCount = -1;int currentColumns = 0;List<CellValue> values=new List<CellValue>(8);while (tokenizer.ReadToken(level, inputIndex)){Token token=tokenizer._currentToken;switch (token.Type){
// For example, {1,2;3,4} gives two operands, a row separator fixing the width at 2, two more
// operands and then the close, which yields a 2×2 array with values 1, 2, 3, 4. An empty {} has
// zero columns and fails.
case TokenType.Array:if(token.SubType==TokenSubType.Stop){if(columnCount==-1){if(currentColumns!=0){arrayConstants=new ArrayConstants(1, currentColumns, values.ToArray(), 1);return true;}}else if(currentColumns==columnCount){arrayConstants=new ArrayConstants(rowCount, columnCount, values.ToArray(), 1);return true;}}arrayConstants=null;return false;
// rowCount starts at 1 and is raised at each separator, so n separators mean n+1 rows.
case TokenType.ArrayRow:if(columnCount==-1){columnCount=currentColumns;}else if(columnCount!=currentColumns){arrayConstants=null;return false;}rowCount++;currentColumns=0;break;
// Integer operands are stored as doubles. Operand kinds other than text, number, error and boolean
// reject the whole array.
case TokenType.Operand:currentColumns++;switch (token.SubType){case TokenSubType.Text:values.Add(new CellValue(tokenizer.GetStringOperand(token.Index, token.Length)));break;case TokenSubType.IntegerNumber:values.Add(new CellValue((double)token.Value));break;case TokenSubType.Number:values.Add(new CellValue(token.DoubleValue));break;case TokenSubType.Error:values.Add(new CellValue((CalcError)token.Value));break;case TokenSubType.True:values.Add(CellValue.True);break;case TokenSubType.False:values.Add(CellValue.False);break;default:arrayConstants=null;return false;}break;
// Argument separators and whitespace carry no value and are skipped.
case TokenType.Argument:case TokenType.Whitespace:break;
default:arrayConstants=null;return false;}}
// Reaching the end of the token stream without the closing brace fails.
arrayConstants=null;return false;}
/// <summary>
/// Closes a grouping parenthesis with no function in front of it. It wraps the stack top in a
/// parentheses node and restores the outer argument state saved on the opening token. It returns
/// false for empty parentheses, an unusable reference or no opening token.
/// </summary>
unsafe bool ParseBraces(char* formula, ref Token closeToken, Expression[] stack, ref int top, Token[] tokens, ref int tokenTop, ref int capacity, ref int argCount, ref int inputNameIndex, ref bool inInputNameFuncDirect, bool forEditing){
// The opening token is popped first. An argCount of 0 means "()" with nothing inside, which is
// rejected.
if(tokenTop>=0){Token token= tokens[tokenTop--];if(argCount==0)return false;Expression expression=stack[top];CellCoverReferenceExpression cellCoverReferenceExpression;
// An unresolved cell-like reference inside the group becomes #REF! when it is a reference form.
// Otherwise it becomes an undefined name, or the whole group fails. While editing, the replacement
// keeps the original node's index data.
if(expression._exprType== ExpressionTypes.CellCoverReference){cellCoverReferenceExpression=(CellCoverReferenceExpression)expression;if(cellCoverReferenceExpression.IsRefExpression()){expression=ErrorExpression.Get(CalcError.InvalidCellReference);}else if((expression=this.GetUndefinedNameExpression(ref cellCoverReferenceExpression.ConstantValue, new string(formula, cellCoverReferenceExpression._startIndex, cellCoverReferenceExpression._length)))==null){return false;}if(forEditing){expression._indexData= stack[top]._indexData;}}stack[top]= new ParenthesesExpression(expression);if(this.ReserveWhitespaces){if(tokenTop>=0&&tokens[tokenTop].Type==TokenType.Whitespace){this.AttachPrefixWhitespace(ref stack[top], formula, tokens[tokenTop].Index, tokens[tokenTop].Length);tokenTop=(tokenTop-1);}stack[top].SetHighlightText(token.Index, closeToken.Index2);}else if(forEditing){stack[top].SetHighlightText(token.Index, closeToken.Index2);}
// The opening token holds the outer argument count, where 0 is read as 1, together with the outer
// input-name state, so the enclosing call continues where it left off.
argCount=((token.Value==0)? 1 : token.Value);inputNameIndex=token.InputNameIndex;inInputNameFuncDirect=token.InInputNameFuncDirect;return true;}return false;}
/// <summary>
/// Turns a function-name token into a Function, or null when the name is not acceptable here. A
/// trailing space is refused unless allowed. TABLE and EVALUATE are allowed only when their engine
/// flags are set.
/// </summary>
[SecuritySafeCritical]unsafe Function ParseFunctionName(char* formula, ref Token token, bool allowTrailingSpace){if(!allowTrailingSpace && formula[token.Index+ token.Length-1]== ' '){return null;}string text=new string(formula, token.Index, token.Length);if(string.Equals(text, "TABLE", StringComparison.OrdinalIgnoreCase)){if(this._allowTableFunction){return TableFunctionExpression.TABLE_FUNCTION;}return null;}if(string.Equals(text, "EVALUATE", StringComparison.OrdinalIgnoreCase)){if(this._x){return EvaluateFunctionExpression.EVALUATE_FUNCTION;}return null;}Function function=(this._q? this.ResolveFunctionByResolvers(text): this.ResolveFunction(text));if(this.IsImporting){if(function._functionType==FunctionType.Xlfn&&!CoreRT.StartsWithOrdinal(text, XlfnFunction.PREFIX, 0)){function=new Function.UnknownFunction(text);}}else if(function.Hidden){return null;}
// When importing, a function of type Xlfn whose text lacks the Xlfn prefix is replaced by an
// unknown function. Hidden functions are refused only when not importing.
return function;}
/// <summary>
/// Closes a function call or a call on an expression. It pops argCount operands into an argument
/// array, builds the call node and restores the outer argument state. It returns 1 on success, -1
/// on a general failure and -2 on an invalid LET or LAMBDA.
/// </summary>
[SecuritySafeCritical]
unsafe int ParseParentheses(char* formula, ref Token closeToken, ref Expression[] stack, ref int top, Token[] tokens, ref int tokenTop, ref int capacity, ref int argCount, ref int inputNameIndex, ref bool inInputNameFuncDirect, ref Dictionary<string, LetNameArgument> letNames, bool forEditing){
// The stack must hold at least argCount operands. Argument counts are not checked while editing. A
// wrong count while importing turns the function into an unknown one instead of failing.
if(top+ 1<argCount)return-1;if(tokenTop>= 0){bool isImporting = this.IsImporting;Token token=tokens[tokenTop--];Function function=token.Function;bool flag = token.Type== TokenType.Function && function!=null;Expression[] array; if(!forEditing & flag && !function.IsAcceptedArgumentCount(argCount)){if(isImporting){function=new Function.UnknownFunction(function._functionName);}else{return-1;}}if(argCount==0){if(forEditing & flag && function.MaxArgs>0){EmptyExpression emptyExpression=new EmptyExpression();emptyExpression.SetHighlightText2(token.Index2+ 2, 0);array=new Expression[]{emptyExpression};}else{array=null;}}else{
// Operands come off the stack in reverse order. For example, with argCount 3 the top of the stack
// fills slot 2 and the third from the top fills slot 0.
array=new Expression[argCount];for (int i = 0,num= argCount- 1; i<= num; i++){
int num2 = num - i;
// Unresolved cell-like operands become #REF! for reference forms. When dynamic arrays are on, a
// matching function name becomes a function value; otherwise the operand becomes an undefined
// name, and failing that an invalid-syntax node while editing or a -1 result otherwise.
Expression expression = stack[top];if(expression!=null){if(expression._exprType==ExpressionTypes.CellCoverReference){
CellCoverReferenceExpression cellCoverReferenceExpression=(CellCoverReferenceExpression)expression;
if(cellCoverReferenceExpression.IsRefExpression()){expression= ErrorExpression.Get(CalcError.InvalidCellReference);}else{string name= new string(formula, cellCoverReferenceExpression._startIndex, cellCoverReferenceExpression._length);expression=null;if(this._enableDynamicArray){Function function2=this.ResolveFunction(name);if(!function2.IsUnknownFunction()){expression= new EtaLambdaFunctionExpression(function2);}}if(expression==null){expression= this.GetUndefinedNameExpression(ref cellCoverReferenceExpression.ConstantValue, name);if (expression==null){if (!forEditing){return -1;}expression= new InvalidSyntaxExpression(name);
}}
expression._prefixWhitespace= cellCoverReferenceExpression._prefixWhitespace;expression._suffixWhitespace= cellCoverReferenceExpression._suffixWhitespace;if(forEditing){expression.SetHighlightText((Expression)cellCoverReferenceExpression);}}}
array[num2]= expression;}else{
// A null stack slot is allowed only while editing. The count is reduced and the same argument slot
// is tried again with the next stack entry.
if(!forEditing){return-1;}argCount= argCount- 1;i--;}
// When editing empties the stack, the remaining argument slots are filled with new empty
// expressions so every slot is non-null.
top=(top-1);if(forEditing && top<=-1){
i++;for(;num-i>=0;i++){array[num-i]= forEditing ? new EmptyExpression(): EmptyExpression.Instance;}}}}bool flag2=(this.ReserveWhitespaces | forEditing);if(flag){
// A function call pushes a new node above the popped arguments, growing the stack as
// PushExpression does.
top++;if(top==capacity){capacity= capacity<< 1;Array.Resize<Expression>(ref stack, capacity);}switch (function._functionId){case BuiltinFunction.ANCHORARRAY:stack[top]= new SpilledAnchorOperatorExpression(array[0]);break;case BuiltinFunction.SINGLE:stack[top]= forEditing ? (Expression)new SingleFunctionExpression(array): new ImplicitIntersectionOperatorExpression(array[0]);break;case BuiltinFunction._TRO_ALL:case BuiltinFunction._TRO_LEADING:case BuiltinFunction._TRO_TRAILING: ExpressionTypes trimKind= ExpressionTypes.TrimRefsTrailing; switch (function._functionId){case BuiltinFunction._TRO_ALL: trimKind= ExpressionTypes.TrimRefsAll;break;case BuiltinFunction._TRO_LEADING: trimKind= ExpressionTypes.TrimRefsLeading;break;case BuiltinFunction._TRO_TRAILING: trimKind= ExpressionTypes.TrimRefsTrailing;break;
}
// For the TRO functions the first argument must split into an operand and an option; otherwise the
// call becomes #REF!.
if(TrimRefsOperatorExpression.TryExtractArguments(array[0], out var operand, out var opArg)){stack[top]= new TrimRefsOperatorExpression(operand, opArg, trimKind);}else{stack[top]= ErrorExpression.Get(CalcError.InvalidCellReference);}
// LET arguments go in name/value pairs with a body last, so names sit at every second slot. LAMBDA
// lists names and then a body, so every slot but the last is a name. Zero arguments fail with -2
// unless editing.
break;case BuiltinFunction.TABLE:stack[top]= new TableFunctionExpression(array);break;case BuiltinFunction.EVALUATE:stack[top]= new EvaluateFunctionExpression(array[0]);break;case BuiltinFunction.LET:case BuiltinFunction.LAMBDA:
int letArgCount= ((function._functionId== BuiltinFunction.LET)? 2: 1);if(argCount==0){if(!forEditing){return-2;}}else{
// The declared names are collected from letNames into array2 at the same slots as the arguments.
int num4= argCount- 1;LetNameArgument[] array2=new LetNameArgument[num4];bool namesValid=true;int num5= 0;while(num5<num4){ Expression expression2= array[num5];
// A slot that should hold a name must be an evaluated-name node. Editing only marks the names
// invalid and skips the checks below.
if(expression2._exprType!= ExpressionTypes.EvaluatedName){if(forEditing){namesValid=false;break;}return-2;}
// The same name node appearing again at a later name slot is rejected.
if(num4>2){for(int j= num5+ 2;j<num4;j+=2){
if((object)array[j]== expression2){return-2;}}}array2[num5]=letNames[((EvaluatedNameExpression)array[num5])._name];
// In LET each name's content is the expression right after it. In LAMBDA, undefined names in the
// body are resolved first.
num5+= letArgCount;}if(namesValid){if(letArgCount==2){for(int k= 0;k<num4;k+=2){((EvaluatedNameExpression)array[k]).ContentExpression= array[k+ 1];}}else{
Expression expression3= array[num4];if((expression3._exprFlags& ExpressionFlags.UndefinedName)!= 0){array[num4]= this.ResolveUndefinedNames(expression3);}}
// Names used in the body are then bound, using evaluated-name resolution when importing and
// defined-name resolution otherwise.
if(this.IsImporting){this.ResolveEvaluatedNames(array, letArgCount, ref array[num4]);}else{this.ResolveDefinedNames(array, letArgCount, ref array[num4], forEditing);}
// Optional parameters must all come last. A required name after an optional one gives -2.
bool flag3=false;List<string> list=new List<string>(num4/ letArgCount);int l= 0;while(l<num4){
EvaluatedNameExpression evaluatedNameExpression= array2[l].Expression;if(flag3){if(!evaluatedNameExpression._optional){return-2;}}else if(evaluatedNameExpression._optional){flag3=true;}
string name2= evaluatedNameExpression._name;
// A name leaves letNames when its entry reports that its last declaration was deleted, which
// closes the scope for later tokens.
LetNameArgument valueOrNull;if(letNames.TryGetValue(name2, out valueOrNull) && valueOrNull.Delete()){letNames.Remove(name2);}
// The sorted list catches repeats ignoring case. For example, declaring "x" and later "X" finds a
// match and returns -2.
int num6= list.BinarySearch(name2, StringComparer.OrdinalIgnoreCase);if(num6>= 0){return-2;}
list.Insert(~num6, name2);l+= letArgCount;}}}
stack[top]= this.CreateFunction(function, array, forEditing);break;default:
stack[top]= this.CreateFunction(function, array, forEditing);break;}if(flag2){
// The highlight spans from the function token to the end of the closing parenthesis.
stack[top].SetHighlightText(token.Index, closeToken.Index2);}}else{
// Without a function the callee is the expression left on the stack under the arguments. It is
// replaced in place by a delegate call, and its highlight starts at the callee.
Expression operand3=stack[top];stack[top]= new DelegateExpression(operand3, array);
if(flag2){stack[top].SetHighlightText(operand3.CharIndex, closeToken.Index2);}}
// Whitespace recorded before the opening token moves onto the finished call node.
if(token.PrefixWhitespace!=null){stack[top]._prefixWhitespace= token.PrefixWhitespace;}
// The popped token saved the outer argument count, with 0 read as 1, and the outer input-name
// state; they are restored for the enclosing call.
argCount= ((token.Value== 0)? 1: token.Value);
inputNameIndex= token.InputNameIndex;
inInputNameFuncDirect= token.InInputNameFuncDirect;return 1;}return-1;}
/// <summary>
/// Copies the index data and whitespace from one node to another so a rebuilt node keeps its place
/// in the source text.
/// </summary>
void CopyExpressionInfo(Expression source, Expression target){target._indexData= source._indexData;target._prefixWhitespace= source._prefixWhitespace;target._suffixWhitespace= source._suffixWhitespace;}
/// <summary>
/// Rebuilds nodes flagged as containing undefined names once scopes are known. Ordinary nodes are
/// walked into flagged children and changed children are replaced in place. A delegate call is
/// replaced by a new delegate when its callee now resolves differently.
/// </summary>
Expression ResolveUndefinedNames(Expression expression){
// Only flagged children are visited. A delegate's arguments are not searched here, only its
// callee.
if(expression._exprType!= ExpressionTypes.Delegate){int count=expression.ExpressionCount;for(int i= 0;i<count;i++){Expression child= expression.GetExpression(i);if((child._exprFlags & ExpressionFlags.UndefinedName)!= 0){Expression resolved= this.ResolveUndefinedNames(child);if(child!= resolved){expression.SetExpression(i, resolved);}}}return expression;}DelegateExpression delegateExpression=(DelegateExpression)expression;Expression functionExpression=delegateExpression.Expression;
// A callee of the form source plus defined name is rebound to the name as scoped to that source,
// keeping the original arguments and text positions.
if (functionExpression._exprType == ExpressionTypes.SourceOperator)
{
SourceOperatorExpression sourceOperatorExpression=(SourceOperatorExpression)functionExpression;
Expression leftExpression=sourceOperatorExpression._leftExpr;
if (leftExpression._exprType == ExpressionTypes.ReferenceSource)
{
Expression rightExpression=sourceOperatorExpression._rightExpr;
if (rightExpression._exprType == ExpressionTypes.DefinedName && (expression._exprFlags & ExpressionFlags.UndefinedName)!= 0)
{
IDefinedName definedName2=((DefinedNameExpression)rightExpression).GetDefinedName();
Expression scopedExpression = definedName2.GetScopedExpression(this, leftExpression, true);
this.CopyExpressionInfo(functionExpression, scopedExpression);
DelegateExpression delegateExpression3 = new DelegateExpression(scopedExpression, delegateExpression._arguments);
this.CopyExpressionInfo(delegateExpression, delegateExpression3);
return delegateExpression3;
}
}
}
else if (functionExpression._exprType == ExpressionTypes.DefinedName && (expression._exprFlags & ExpressionFlags.UndefinedName) != 0)
{
// A callee that is a defined name is re-resolved. A new delegate is built only when resolution
// returns a different name.
IDefinedName definedName=((DefinedNameExpression)functionExpression).GetDefinedName();
IDefinedName resolvedDefinedName = this.ResolveDefinedName(definedName);
if (definedName != resolvedDefinedName)
{
Expression definedNameExpression2=resolvedDefinedName.GetDefinedNameExpression();
this.CopyExpressionInfo(functionExpression, definedNameExpression2);
DelegateExpression delegateExpression2 = new DelegateExpression(definedNameExpression2, delegateExpression._arguments);
this.CopyExpressionInfo(delegateExpression, delegateExpression2);
return delegateExpression2;
}
}
// Callees of any other shape, or those that do not change, are returned unchanged.
return expression;}
/// <summary>
/// Fills an evaluated name's missing content from a same-named entry among the first count
/// arguments. A name that already has content, or finds no match, is left unchanged.
/// </summary>
void InitEvaluatedNameContent(Expression nameExpression, Expression[] arguments, int count){
EvaluatedNameExpression evaluatedNameExpression=(EvaluatedNameExpression)nameExpression;
if(evaluatedNameExpression.ContentExpression == null){
EvaluatedNameExpression evaluatedNameExpression2=this.FindEvaluatedName(arguments, count, evaluatedNameExpression._name);if(evaluatedNameExpression2 !=null){evaluatedNameExpression.ContentExpression=evaluatedNameExpression2.ContentExpression;}}}
}}
