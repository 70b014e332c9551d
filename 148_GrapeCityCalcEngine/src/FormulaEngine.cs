/*
 * Applies one operator token to a stack of parsed operand expressions, replacing the topmost
 * entries in place with a new expression node. ParseToken pops operands from expressions at index
 * top and resolves cell-cover operands through the FormulaScope. It then builds arithmetic,
 * comparison, reference, range, source, field, prefix or postfix nodes, and asks ResolveOperation
 * first whenever _s is set. Range handling may also consume a following ReferenceSource token by
 * moving tokenIndex and top downward, or leave the operator pending by restoring top and moving
 * tokenIndex back up. When whitespace is reserved or reconstruction is on, character spans are
 * copied onto each new node so highlight positions survive.
 */
using System;
using System.Collections.Generic;

using GrapeCity.CalcEngine.BuiltInFunctions;

namespace GrapeCity.CalcEngine
{
	public partial class FormulaEngine
	{
		/// <summary>
		/// Combines the operand expressions at the top of the stack according to token and writes
		/// the result back at expressions[top]. It returns false when the token cannot be applied.
		/// All stack state is passed by ref: top is the index of the topmost expression, and
		/// expressionsCount is the array capacity, which doubles when a pushed entry reaches it.
		/// tokenIndex points at the next token to consume, which the code reads as
		/// tokens[tokenIndex]. reconstruction makes the code accept incomplete operands and keep
		/// character positions instead of rejecting them.
		/// </summary>
		[System.Security.SecuritySafeCritical]
		private bool ParseToken(ref Token token, ref Expression[] expressions, ref int expressionsCount, ref int top, Token[] tokens, ref int tokenIndex, ref FormulaScope context, ref Dictionary<string, FormulaEngine.LetNameArgument> letNameArguments, bool reconstruction, bool unsafePerformance)
		{
			// A top of -1 means the stack is empty, so no operator has an operand to work on.
			if ((top == -1))
			{
				return false;
			}
			// Highlight spans are kept either when the engine is configured to reserve whitespace
			// or for every reconstruction pass.
			bool reserveWhitespaces = this.ReserveWhitespaces || reconstruction;
			Expression operand;
			switch (token.Type)
			{
				case TokenType.OperatorInfix:
				{
					Expression leftExpr;
					Expression rightExpr;
					// With fewer than two entries on the stack there is no right operand; only
					// reconstruction continues here, using a zero-length EmptyExpression placed at
					// the token's right index as the right side.
					if ((top < 1))
					{
						if (reconstruction)
						{
							rightExpr = new EmptyExpression();
							rightExpr.SetHighlightText2(token.IndexRight, 0);
							leftExpr = expressions[top];
							// The operator must lie between the start of the left operand and the
							// placeholder's position; otherwise the token does not belong to this
							// pair and the call fails.
							if (((token.Index < leftExpr.CharIndex) 
										|| ((rightExpr == null) 
										|| (token.Index > rightExpr.CharIndex))))
							{
								return false;
							}
						}
						else
						{
							return false;
						}
					}
					else
					{
						// Pops the right operand; top now addresses the left operand, which is
						// also the slot that will receive the combined expression.
						rightExpr = expressions[top--];
						leftExpr = expressions[top];
						if ((leftExpr == null))
						{
							return false;
						}
					}
					// In reconstruction the operator position must fall inside the span of its
					// operands; on a mismatch top is moved back up to undo the pop before failing.
					if (reconstruction)
					{
						if (((token.Index < leftExpr.CharIndex) 
									|| ((rightExpr == null) 
									|| (token.Index > rightExpr.CharIndex))))
						{
							top++;
							return false;
						}
					}

					TokenSubType ts = token.SubType;
					// Range and trim-refs operators are left out here because they combine
					// unresolved column and row covers themselves further down; every other infix
					// operator needs concrete operands first.
					if (ts != TokenSubType.Range 
								&& ts != TokenSubType.TrimRefsAll 
								&& ts != TokenSubType.TrimRefsLeading 
								&& ts != TokenSubType.TrimRefsTrailing)
					{
						// A row-index cover has no meaning as an operand of a non-range operator,
						// so it is rejected; any other cover is resolved through the scope, and a
						// null result means it could not be resolved.
						if (leftExpr._exprType == ExpressionTypes.CellCoverReference)
						{
							if (((CellCoverReferenceExpression) (leftExpr)).IsRowIndex)
							{
								return false;
							}
							// Resolution replaces the expression object, so its original character
							// index and length are read first and reapplied to the resolved node,
							// keeping highlights on the source text.
							if (reserveWhitespaces)
							{
								int leftCharIndex = leftExpr.CharIndex;
								int leftCharLength = leftExpr.CharLength;
								context.ResolveCellCoverReference(ref leftExpr, false, unsafePerformance, letNameArguments);
								if (leftExpr != null)
								{
									leftExpr.SetHighlightText2(leftCharIndex, leftCharLength);
								}
							}
							else
							{
								context.ResolveCellCoverReference(ref leftExpr, false, unsafePerformance, letNameArguments);
							}
							if (leftExpr == null)
							{
								return false;
							}
						}
						// The right operand is checked for null only here; the left one was
						// already checked when popped, or is a stack entry in the reconstruction
						// path.
						if (rightExpr == null)
						{
							return false;
						}
						if (rightExpr._exprType == ExpressionTypes.CellCoverReference)
						{
							if (((CellCoverReferenceExpression) (rightExpr)).IsRowIndex)
							{
								return false;
							}
							if (reserveWhitespaces)
							{
								int rightCharIndex = rightExpr.CharIndex;
								int rightCharLength = rightExpr.CharLength;
								context.ResolveCellCoverReference(ref rightExpr, false, unsafePerformance, letNameArguments);
								if (rightExpr != null)
								{
									rightExpr.SetHighlightText2(rightCharIndex, rightCharLength);
								}
							}
							else
							{
								context.ResolveCellCoverReference(ref rightExpr, false, unsafePerformance, letNameArguments);
							}
							if (rightExpr == null)
							{
								return false;
							}
						}
					}

					// Set by the range branches and the ReferenceSource case to request the shared
					// source-combining step after the switch.
					bool applySource = false;
					switch (token.SubType)
					{
						// Each arithmetic and comparison case follows one pattern: when _s is set,
						// ResolveOperation may supply a replacement node, and only a null answer
						// falls back to the built-in operator expression's Create.
						case TokenSubType.Exponent:
							{
								if (this._s)
								{
									Expression expr = this.ResolveOperation(OperatorType.Exponentiation, leftExpr, rightExpr);
									if (expr != null)
									{
										expressions[top] = expr;
										break;
									}
								}
								expressions[top] = ExponentOperatorExpression.Create(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.Multiply:
							{
								if (this._s)
								{
									Expression expr2 = this.ResolveOperation(OperatorType.Multiplication, leftExpr, rightExpr);
									if (expr2 != null)
									{
										expressions[top] = expr2;
										break;
									}
								}
								expressions[top] = MultiplyOperatorExpression.Create(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.Divide:
							{
								if (this._s)
								{
									Expression expr3 = this.ResolveOperation(OperatorType.Division, leftExpr, rightExpr);
									if (expr3 != null)
									{
										expressions[top] = expr3;
										break;
									}
								}
								expressions[top] = DivideOperatorExpression.Create(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.Add:
							{
								if (this._s)
								{
									Expression expr4 = this.ResolveOperation(OperatorType.Addition, leftExpr, rightExpr);
									if (expr4 != null)
									{
										expressions[top] = expr4;
										break;
									}
								}
								expressions[top] = AddOperatorExpression.Create(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.Subtract:
							{
								if (this._s)
								{
									Expression expr5 = this.ResolveOperation(OperatorType.Subtraction, leftExpr, rightExpr);
									if (expr5 != null)
									{
										expressions[top] = expr5;
										break;
									}
								}
								expressions[top] = SubtractOperatorExpression.Create(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.Concat:
							{
								if (this._s)
								{
									Expression expr6 = this.ResolveOperation(OperatorType.Concatenation, leftExpr, rightExpr);
									if (expr6 != null)
									{
										expressions[top] = expr6;
										break;
									}
								}
								expressions[top] = ConcatOperatorExpression.Create(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.Equals:
							{
								if (this._s)
								{
									Expression expr7 = this.ResolveOperation(OperatorType.Equals, leftExpr, rightExpr);
									if (expr7 != null)
									{
										expressions[top] = expr7;
										break;
									}
								}
								expressions[top] = LogicalOperatorExpression<BuiltInDatas.EqualsOperator>.Create(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.GreaterThan:
							{
								if (this._s)
								{
									Expression expr8 = this.ResolveOperation(OperatorType.GreaterThan, leftExpr, rightExpr);
									if (expr8 != null)
									{
										expressions[top] = expr8;
										break;
									}
								}
								expressions[top] = LogicalOperatorExpression<BuiltInDatas.GreaterThanOperator>.Create(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.GreaterThanOrEquals:
							{
								if (this._s)
								{
									Expression expr9 = this.ResolveOperation(OperatorType.GreaterThanOrEquals, leftExpr, rightExpr);
									if (expr9 != null)
									{
										expressions[top] = expr9;
										break;
									}
								}
								expressions[top] = LogicalOperatorExpression<BuiltInDatas.GreaterThanOrEqualsOperator>.Create(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.LessThan:
							{
								if (this._s)
								{
									Expression expr10 = this.ResolveOperation(OperatorType.LessThan, leftExpr, rightExpr);
									if (expr10 != null)
									{
										expressions[top] = expr10;
										break;
									}
								}
								expressions[top] = LogicalOperatorExpression<BuiltInDatas.LessThanOperator>.Create(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.LessThanOrEquals:
							{
								if (this._s)
								{
									Expression expr11 = this.ResolveOperation(OperatorType.LessThanOrEquals, leftExpr, rightExpr);
									if (expr11 != null)
									{
										expressions[top] = expr11;
										break;
									}
								}
								expressions[top] = LogicalOperatorExpression<BuiltInDatas.LessThanOrEqualsOperator>.Create(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.DoesNotEquals:
							{
								if (this._s)
								{
									Expression expr12 = this.ResolveOperation(OperatorType.DoesNotEquals, leftExpr, rightExpr);
									if (expr12 != null)
									{
										expressions[top] = expr12;
										break;
									}
								}
								expressions[top] = LogicalOperatorExpression<BuiltInDatas.DoesNotEqualsOperator>.Create(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.Intersect:
							{
								// Outside reconstruction, intersection is rejected when either
								// side is an error other than #REF, or is a non-error value that
								// can be optimized as a primitive constant, since such operands
								// are not references.
								if (!reconstruction)
								{
									if (leftExpr.IsErrorExceptREF() 
												|| (leftExpr.CanOptimizeAsPrimitiveConstant() 
												&& leftExpr.ReturnedType() != ExpressionFlags.Error) 
												|| rightExpr.IsErrorExceptREF() 
												|| (rightExpr.CanOptimizeAsPrimitiveConstant() 
												&& rightExpr.ReturnedType() != ExpressionFlags.Error))
									{
										return false;
									}
								}
								expressions[top] = IntersectOperatorExpression.Create(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.Union:
							{
								// A union is built only when neither operand is a non-#REF error
								// and Create returns a node; otherwise reconstruction still
								// produces a union with a span from the left start to the right
								// end and returns at once, skipping the shared highlight step
								// below.
								if ((!leftExpr.IsErrorExceptREF() 
											&& !rightExpr.IsErrorExceptREF()))
								{
									Expression expression5;
									expression5 = expressions[top] = UnionOperatorExpression.Create(leftExpr, rightExpr);
									if ((expression5 != null))
									{
										break;
									}
								}
								if (reconstruction)
								{
									UnionOperatorExpression unionExpr = new UnionOperatorExpression(leftExpr, rightExpr);
									expressions[top] = unionExpr;
									unionExpr.SetHighlightText(leftExpr.CharIndex, rightExpr.CharIndex2);
									return true;
								}
								return false;
							}
						case TokenSubType.Missing:
							{
								// The missing operator simply keeps both operands inside a
								// MissingOperatorExpression without resolving or checking them.
								expressions[top] = new MissingOperatorExpression(leftExpr, rightExpr);
								break;
							}
						case TokenSubType.Range:
						case TokenSubType.TrimRefsAll:
						case TokenSubType.TrimRefsLeading:
						case TokenSubType.TrimRefsTrailing:
							{
								// Plain ranges and the three trim-refs forms share this branch;
								// only at the end is the built range wrapped by CreateTrimRefs for
								// the trim variants.
								bool isPlainRange = token.SubType == TokenSubType.Range;
								ExpressionTypes left_exprType = leftExpr._exprType;
								ExpressionTypes right_exprType = rightExpr._exprType;
								// A left operand that is a local reference source is not combined
								// here; top++ undoes the pop, leaving both operands on the stack,
								// and the call reports success without building anything.
								if (((left_exprType == ExpressionTypes.ReferenceSource) 
											&& ((leftExpr._exprFlags & ExpressionFlags.ExternalReference) == 0)))
								{
									top++;
									return true;
								}
								// While pending operators are allowed, a right side that is a
								// reference source, or a cell reference paired with a non-cell
								// left side, is deferred: both operands go back on the stack and
								// tokenIndex moves up one, the opposite of how a token is consumed
								// below.
								if (!context.StopPendingOperators 
											&& (right_exprType == ExpressionTypes.ReferenceSource 
											|| (right_exprType == ExpressionTypes.CellReference 
											&& left_exprType != ExpressionTypes.CellReference)))
								{
									top++;
									tokenIndex++;
									return true;
								}
								// True when an expression lies below the left operand and the next
								// token is an infix ReferenceSource operator; in that case the
								// built range still has to be combined with that source.
								bool sourceFollows = top > 0 
											&& tokenIndex >= 0 
											&& tokens[tokenIndex].Type == TokenType.OperatorInfix 
											&& tokens[tokenIndex].SubType == TokenSubType.ReferenceSource;
								bool rangeBuilt = false;
								bool sourceCombined = false;
								// First branch: the right side is a row number, either an integer
								// or a row-index cover. If the left side is one too, the pair
								// becomes a whole-row range whose column is -1.
								if (((right_exprType == ExpressionTypes.Integer) 
											|| ((right_exprType == ExpressionTypes.CellCoverReference) 
											&& ((CellCoverReferenceExpression) (rightExpr)).IsRowIndex)))
								{
									if (((left_exprType == ExpressionTypes.Integer) 
												|| ((left_exprType == ExpressionTypes.CellCoverReference) 
												&& ((CellCoverReferenceExpression) (leftExpr)).IsRowIndex)))
									{
										int leftRow;
										int rightRow;
										CellRelation left_relation;
										CellRelation right_relation;
										// GetRowIndex takes the expression by ref and may change
										// its _indexData, so reconstruction saves and restores
										// that value. A row-relative result is turned into an
										// offset from ContextRow; for example, row 7 with
										// ContextRow 4 gives 3.
										if (reconstruction)
										{
											int index1 = leftExpr._indexData;
											leftRow = context.GetRowIndex(ref leftExpr, out left_relation);
											leftExpr._indexData = index1;
											if ((left_relation == CellRelation.RowRelative))
											{
												leftRow -= context._formulaEngine.ContextRow;
											}
										}
										else
										{
											leftRow = context.GetRowIndex(ref leftExpr, out left_relation);
											if ((left_relation == CellRelation.RowRelative))
											{
												leftRow -= context._formulaEngine.ContextRow;
											}
										}
										if (reconstruction)
										{
											int num5 = rightExpr._indexData;
											rightRow = context.GetRowIndex(ref rightExpr, out right_relation);
											rightExpr._indexData = num5;
											if ((right_relation == CellRelation.RowRelative))
											{
												rightRow -= context._formulaEngine.ContextRow;
											}
										}
										else
										{
											rightRow = context.GetRowIndex(ref rightExpr, out right_relation);
											if ((right_relation == CellRelation.RowRelative))
											{
												rightRow -= context._formulaEngine.ContextRow;
											}
										}
										RangeReference rangeReference;
										// _x picks the plain constructor over
										// RangeReference.Create; both get the same rows, relations
										// and -1 columns.
										if (this._x)
										{
											rangeReference = new RangeReference(leftRow, -1, left_relation, rightRow, -1, right_relation);
										}
										else
										{
											rangeReference = RangeReference.Create(leftRow, -1, left_relation, rightRow, -1, right_relation);
										}
										Expression expr = RangeReferenceExpression.Create(ref rangeReference, null);
										if (!isPlainRange)
										{
											expr = this.CreateTrimRefs(expr, token.SubType);
										}
										// The whitespace of the outer ends is moved onto the
										// range: the prefix from the left operand and the suffix
										// from the right operand.
										if (this.ReserveWhitespaces)
										{
											expr._prefixWhitespace = leftExpr._prefixWhitespace;
											expr._suffixWhitespace = rightExpr._suffixWhitespace;
										}
										// The span runs inclusively from the left start to the
										// right end, so its length is CharIndex2 minus CharIndex
										// plus 1; for example, 3 to 6 gives length 4.
										if (reserveWhitespaces)
										{
											expr.SetHighlightText2(leftExpr.CharIndex, ((rightExpr.CharIndex2 - leftExpr.CharIndex) 
														+ 1));
										}
										expressions[top] = expr;
										rangeBuilt = true;
									}
									else
									{
										// A column cover on the left cannot pair with a row number
										// on the right. Any other left side is deferred like above
										// while pending operators are allowed, and fails once
										// StopPendingOperators is set.
										if (((left_exprType == ExpressionTypes.CellCoverReference) 
													&& !((CellCoverReferenceExpression) (leftExpr)).IsRowIndex))
										{
											return false;
										}
										if (!context.StopPendingOperators)
										{
											top++;
											tokenIndex++;
											return true;
										}
										return false;
									}
								}
								else if (((right_exprType == ExpressionTypes.CellCoverReference) 
											&& !((CellCoverReferenceExpression) (rightExpr)).IsRowIndex))
								{
									// Second branch: the right side is a column cover. When the
									// left side is one too, a #REF-style cover on either side
									// turns that operand into a #REF error, and on both sides the
									// result is #REF directly.
									if (((left_exprType == ExpressionTypes.CellCoverReference) 
												&& !((CellCoverReferenceExpression) (leftExpr)).IsRowIndex))
									{
										if (((CellCoverReferenceExpression) (leftExpr)).IsRefExpression())
										{
											if (((CellCoverReferenceExpression) (rightExpr)).IsRefExpression())
											{
												expressions[top] = ErrorExpression.Get(CalcError.Reference);
												rangeBuilt = true;
											}
											else
											{
												leftExpr = ErrorExpression.Get(CalcError.Reference);
												left_exprType = ExpressionTypes.CalcError;
											}
										}
										else if (((CellCoverReferenceExpression) (rightExpr)).IsRefExpression())
										{
											rightExpr = ErrorExpression.Get(CalcError.Reference);
											right_exprType = ExpressionTypes.CalcError;
										}
										else
										{
											// TransformColumnCovers turns both covers into cell
											// references, which the casts below rely on.
											// Reconstruction keeps each operand's _indexData
											// across that replacement.
											if (reconstruction)
											{
												int expectedOffset = leftExpr._indexData;
												int actualOffset = rightExpr._indexData;
												context.TransformColumnCovers(ref leftExpr, ref rightExpr, true);
												if (leftExpr != null)
												{
													leftExpr._indexData = expectedOffset;
												}
												if (rightExpr != null)
												{
													rightExpr._indexData = actualOffset;
												}
											}
											else
											{
												context.TransformColumnCovers(ref leftExpr, ref rightExpr, true);
											}
											CellReferenceExpression leftCell = (CellReferenceExpression) (leftExpr);
											CellReferenceExpression rightCell = (CellReferenceExpression) (rightExpr);
											RangeReference rangeReference;
											// Whole-column range: rows are -1, and the columns and
											// relations come from the two cell references produced
											// by the transform.
											if (this._x)
											{
												rangeReference = new RangeReference(-1, leftCell.ConstantValue._column, leftCell.ConstantValue._relation, -1, rightCell.ConstantValue._column, rightCell.ConstantValue._relation);
											}
											else
											{
												rangeReference = RangeReference.Create(-1, leftCell.ConstantValue._column, leftCell.ConstantValue._relation, -1, rightCell.ConstantValue._column, rightCell.ConstantValue._relation);
											}
											Expression expr = RangeReferenceExpression.Create(ref rangeReference, null);
											if (!isPlainRange)
											{
												expr = this.CreateTrimRefs(expr, token.SubType);
											}
											if (this.ReserveWhitespaces)
											{
												expr._prefixWhitespace = leftExpr._prefixWhitespace;
												expr._suffixWhitespace = rightExpr._suffixWhitespace;
											}
											if (reserveWhitespaces)
											{
												expr.SetHighlightText2(leftExpr.CharIndex, ((rightExpr.CharIndex2 - leftExpr.CharIndex) 
															+ 1));
											}
											expressions[top] = expr;
											rangeBuilt = true;
										}
									}
									else
									{
										// A row number on the left cannot pair with a column cover
										// on the right.
										if (((left_exprType == ExpressionTypes.Integer) 
													|| ((left_exprType == ExpressionTypes.CellCoverReference) 
													&& ((CellCoverReferenceExpression) (leftExpr)).IsRowIndex)))
										{
											return false;
										}
										// A #REF-style right cover paired with a cell reference
										// yields #REF outright; with any other left side the right
										// becomes a #REF error and normal combining continues.
										if (((CellCoverReferenceExpression) (rightExpr)).IsRefExpression())
										{
											if ((left_exprType == ExpressionTypes.CellReference))
											{
												expressions[top] = ErrorExpression.Get(CalcError.Reference);
												rangeBuilt = true;
											}
											else
											{
												rightExpr = ErrorExpression.Get(CalcError.Reference);
												right_exprType = ExpressionTypes.CalcError;
											}
										}
										else
										{
											// Resolution of the right cover waits until
											// StopPendingOperators is set; before that, the
											// operator is deferred the same way as above.
											if (!context.StopPendingOperators)
											{
												top++;
												tokenIndex++;
												return true;
											}
											// When the left side is a defined name valid as a new
											// name, the cover is resolved with that flag and its
											// type is kept as CellCoverReference, so the
											// DefinedName case below can pair the name with the
											// cover as a column range.
											bool isDefinedNameCase = ((left_exprType == ExpressionTypes.DefinedName) 
														&& this.IsValidNameToCreate(((DefinedNameExpression) (leftExpr)).GetDefinedName().Name));
											if (reconstruction)
											{
												int num4 = rightExpr._indexData;
												context.ResolveCellCoverReference(ref rightExpr, isDefinedNameCase, unsafePerformance, letNameArguments);
												if (rightExpr != null)
												{
													rightExpr._indexData = num4;
												}
											}
											else
											{
												context.ResolveCellCoverReference(ref rightExpr, isDefinedNameCase, unsafePerformance, letNameArguments);
											}
											if ((rightExpr == null))
											{
												return false;
											}
											if (!isDefinedNameCase)
											{
												right_exprType = rightExpr._exprType;
											}
										}
									}
								}
								else
								{
									// Third branch: the right side is anything else. checkSource
									// marks left operands that may still need to absorb a
									// following ReferenceSource token.
									bool checkSource = false;
									if (left_exprType == ExpressionTypes.CellCoverReference)
									{
										if (((CellCoverReferenceExpression) (leftExpr)).IsRowIndex)
										{
											return false;
										}
										// A #REF-style left cover gives #REF against a cell
										// reference; otherwise the left becomes a #REF error and
										// is still checked for a following source.
										if (((CellCoverReferenceExpression) (leftExpr)).IsRefExpression())
										{
											if ((right_exprType == ExpressionTypes.CellReference))
											{
												expressions[top] = ErrorExpression.Get(CalcError.Reference);
												rangeBuilt = true;
											}
											else
											{
												leftExpr = ErrorExpression.Get(CalcError.Reference);
												left_exprType = ExpressionTypes.CalcError;
												checkSource = true;
											}
										}
										else
										{
											// The name flag is set when the right side is a
											// defined name or structured reference whose name is
											// valid to create. In that case the left keeps its
											// CellCoverReference type so the CellCoverReference
											// case below can pair them.
											bool isFieldNameCase = ((right_exprType == ExpressionTypes.DefinedName) 
														&& this.IsValidNameToCreate(((DefinedNameExpression) (rightExpr)).GetDefinedName().Name)) 
														|| ((right_exprType == ExpressionTypes.StructuredReference) 
														&& this.IsValidNameToCreate(((StructuredReferenceExpression) (rightExpr)).StructuredObject.Name));
											if (reconstruction)
											{
												int expectedOffset = leftExpr._indexData;
												context.ResolveCellCoverReference(ref leftExpr, isFieldNameCase, unsafePerformance, letNameArguments);
												if (leftExpr != null)
												{
													leftExpr._indexData = expectedOffset;
												}
											}
											else
											{
												context.ResolveCellCoverReference(ref leftExpr, isFieldNameCase, unsafePerformance, letNameArguments);
											}
											if ((leftExpr == null))
											{
												return false;
											}
											if (!isFieldNameCase)
											{
												left_exprType = leftExpr._exprType;
											}
										}
									}
									else
									{
										// An integer on the left with a non-row right side cannot
										// form a range.
										if (left_exprType == ExpressionTypes.Integer)
										{
											return false;
										}
										checkSource = true;
									}
									// Runs only when a ReferenceSource token follows and the pair
									// is not made purely of cell references and cell covers. The
									// source then has to be attached before the range is finished.
									if (checkSource 
												&& sourceFollows 
												&& !((right_exprType == ExpressionTypes.CellReference || right_exprType == ExpressionTypes.CellCoverReference) 
												&& (left_exprType == ExpressionTypes.CellReference || left_exprType == ExpressionTypes.CellCoverReference)))
									{
										// Two valid names are first joined with a colon into one
										// text and parsed as a single A1 reference. On success the
										// source token is consumed and the stack entry below
										// becomes the left side, with the parsed range as the
										// right side for the source step.
										if (right_exprType == ExpressionTypes.DefinedName && left_exprType == ExpressionTypes.DefinedName)
										{
											string leftName = ((DefinedNameExpression) (leftExpr)).GetDefinedName().Name;
											if (this.IsValidNameToCreate(leftName))
											{
												string rightName = ((DefinedNameExpression) (rightExpr)).GetDefinedName().Name;
												if (this.IsValidNameToCreate(rightName))
												{
													RangeReference combinedReference = default(RangeReference);
													if (TryParseA1ReferenceInternal(leftName + ":" + rightName, this.ContextRow, this.ContextColumn, ref combinedReference))
													{
														top--;
														tokenIndex--;
														leftExpr = expressions[top];
														rightExpr = RangeReferenceExpression.Create(ref combinedReference, null);
														sourceCombined = true;
													}
												}
											}
										}
										// Otherwise the source token is consumed and the stack
										// entry below is wrapped with the left operand in a
										// SourceOperatorExpression. Its span runs from the start
										// of that entry to the end of the left operand.
										// sourceFollows is then recomputed because another source
										// token may precede it.
										if (!sourceCombined)
										{
											top--;
											tokenIndex--;
											int sourceCharIndex = expressions[top].CharIndex;
											int sourceCharLength = leftExpr.CharIndex2 - sourceCharIndex + 1;
											expressions[top] = leftExpr = SourceOperatorExpression.Create(this, ref expressions[top], leftExpr);
											left_exprType = ExpressionTypes.SourceOperator;
											if (reserveWhitespaces)
											{
												leftExpr.SetHighlightText2(sourceCharIndex, sourceCharLength);
											}
											sourceFollows = top > 0 
														&& tokenIndex >= 0 
														&& tokens[tokenIndex].Type == TokenType.OperatorInfix 
														&& tokens[tokenIndex].SubType == TokenSubType.ReferenceSource;
										}
									}
								}
								// Reached when no branch above produced a result. An operand that
								// is a non-#REF error cannot take part in a range.
								if (!rangeBuilt && !sourceCombined)
								{
									if ((leftExpr.IsErrorExceptREF() 
												|| rightExpr.IsErrorExceptREF()))
									{
										return false;
									}
									switch (left_exprType)
									{
										// A #REF error on the left is still accepted so that the
										// generic range below can be built around it.
										case ExpressionTypes.CalcError:
										{
											if (((((ErrorExpression) (leftExpr)).ConstantValue != CalcError.Reference) 
														|| rightExpr.IsErrorExceptREF()))
											{
												return false;
											}
											break;
										}
										case ExpressionTypes.DefinedName:
										{
											switch (right_exprType)
											{
												case ExpressionTypes.CalcError:
												{
													if ((((ErrorExpression) (rightExpr)).ConstantValue != CalcError.Reference))
													{
														return false;
													}
													break;
												}
												// Each name is parsed on its own as an A1 reference
												// at the context cell and only its Column is kept.
												// The two columns form an absolute whole-column
												// range with rows -1; if either parse fails, the
												// generic range operator is used instead.
												case ExpressionTypes.DefinedName:
												{
													string leftName = ((DefinedNameExpression) (leftExpr)).GetDefinedName().Name;
													if (this.IsValidNameToCreate(leftName))
													{
														string rightName = ((DefinedNameExpression) (rightExpr)).GetDefinedName().Name;
														if (this.IsValidNameToCreate(rightName))
														{
															int contextRow = this.ContextRow;
															int contextColumn = this.ContextColumn;
															RangeReference rangeReference = default(RangeReference);
															if (TryParseA1ReferenceInternal(leftName, contextRow, contextColumn, ref rangeReference))
															{
																int leftColumn = rangeReference.Column;
																if (TryParseA1ReferenceInternal(rightName, contextRow, contextColumn, ref rangeReference))
																{
																	expressions[top] = RangeReferenceExpression.Create(new RangeReference(-1, leftColumn, CellRelation.AbsoluteAll, -1, rangeReference.Column, CellRelation.AbsoluteAll), null);
																	rangeBuilt = true;
																}
															}
														}
													}
													break;
												}
												// The right cover was kept unresolved above, so it
												// is read as a cell reference: the left name's
												// parsed column gives the start, and the right
												// cell's column and relation give the end.
												case ExpressionTypes.CellCoverReference:
												{
													string leftName = ((DefinedNameExpression) (leftExpr)).GetDefinedName().Name;
													RangeReference rangeReference = default(RangeReference);
													if (this.IsValidNameToCreate(leftName) && TryParseA1ReferenceInternal(leftName, this.ContextRow, this.ContextColumn, ref rangeReference))
													{
														CellReference rightCellReference = ((CellReferenceExpression) (rightExpr)).ConstantValue;
														expressions[top] = RangeReferenceExpression.Create(new RangeReference(-1, rangeReference.Column, CellRelation.AbsoluteAll, -1, rightCellReference.Column, rightCellReference._relation), null);
														rangeBuilt = true;
													}
													break;
												}
												case ExpressionTypes.SourceOperator:
												{
													// A right-side source operator with a mixed
													// reference and no defined name, paired with an
													// undefined left name, tries that name as a
													// reference source. A match becomes a 3D reference
													// that carries over the name's index data and
													// whitespace. A miss falls back to
													// RangeOperatorExpression with the reconstruction
													// flag.
													ExpressionFlags exprFlags = rightExpr._exprFlags;
													if ((((exprFlags & ExpressionFlags.DefinedName) == 0) 
																&& ((exprFlags & ExpressionFlags.MixedReference) != 0)))
													{
														IDefinedName leftDefinedName = ((DefinedNameExpression) (leftExpr)).GetDefinedName();
														if (leftDefinedName.IsUndefinedName())
														{
															string txt = leftDefinedName.Name;
															IReferenceSource rsc = this.ResolveReferenceSource(null, null, txt);
															if ((rsc != null))
															{
																Expression lefte = rsc.GetReferenceExpression(this);
																lefte._indexData = leftExpr._indexData;
																lefte._prefixWhitespace = leftExpr._prefixWhitespace;
																lefte._suffixWhitespace = leftExpr._suffixWhitespace;
																leftExpr = lefte;
																expressions[top] = Reference3DOperatorExpression.Create(leftExpr, rightExpr);
															}
															else
															{
																expressions[top] = RangeOperatorExpression.Create(this, leftExpr, rightExpr, reconstruction);
															}
															rangeBuilt = true;
														}
													}
													break;
												}
											}
											break;
										}
										case ExpressionTypes.CellCoverReference:
										{
											switch (right_exprType)
											{
												case ExpressionTypes.CalcError:
												{
													if ((((ErrorExpression) (rightExpr)).ConstantValue != CalcError.Reference))
													{
														return false;
													}
													break;
												}
												// The left cover was kept unresolved because the
												// right side is a valid name. The name is parsed as
												// A1 for the end column, and the left cell supplies
												// the start column and its relation.
												case ExpressionTypes.DefinedName:
												{
													RangeReference rangeReference = default(RangeReference);
													string rightName = ((DefinedNameExpression) (rightExpr)).GetDefinedName().Name;
													if (this.IsValidNameToCreate(rightName) && TryParseA1ReferenceInternal(rightName, this.ContextRow, this.ContextColumn, ref rangeReference))
													{
														CellReference leftCellReference = ((CellReferenceExpression) (leftExpr)).ConstantValue;
														expressions[top] = RangeReferenceExpression.Create(new RangeReference(-1, leftCellReference.Column, leftCellReference._relation, -1, rangeReference.Column, CellRelation.AbsoluteAll), null);
														rangeBuilt = true;
													}
													break;
												}
												case ExpressionTypes.StructuredReference:
												{
													RangeReference rangeReference = default(RangeReference);
													string rightName = ((StructuredReferenceExpression) (rightExpr)).StructuredObject.Name;
													if (this.IsValidNameToCreate(rightName) && TryParseA1ReferenceInternal(rightName, this.ContextRow, this.ContextColumn, ref rangeReference))
													{
														CellReference leftCellReference = ((CellReferenceExpression) (leftExpr)).ConstantValue;
														expressions[top] = RangeReferenceExpression.Create(new RangeReference(-1, leftCellReference.Column, leftCellReference._relation, -1, rangeReference.Column, CellRelation.AbsoluteAll), null);
														rangeBuilt = true;
													}
													break;
												}
											}
											break;
										}
										// A structured reference on the left pairs with a
										// structured reference or defined name on the right. Both
										// names must be valid and parse as A1 for the column range
										// to be built.
										case ExpressionTypes.StructuredReference:
										{
											string leftName = ((StructuredReferenceExpression) (leftExpr)).StructuredObject.Name;
											if (this.IsValidNameToCreate(leftName))
											{
												string rightName = null;
												if ((right_exprType == ExpressionTypes.StructuredReference))
												{
													rightName = ((StructuredReferenceExpression) (rightExpr)).StructuredObject.Name;
												}
												else if ((right_exprType == ExpressionTypes.DefinedName))
												{
													rightName = ((DefinedNameExpression) (rightExpr)).GetDefinedName().Name;
												}
												if (this.IsValidNameToCreate(rightName))
												{
													int contextRow = this.ContextRow;
													int contextColumn = this.ContextColumn;
													RangeReference rangeReference = default(RangeReference);
													if (TryParseA1ReferenceInternal(leftName, contextRow, contextColumn, ref rangeReference))
													{
														int leftColumn = rangeReference.Column;
														if (TryParseA1ReferenceInternal(rightName, contextRow, contextColumn, ref rangeReference))
														{
															expressions[top] = RangeReferenceExpression.Create(new RangeReference(-1, leftColumn, CellRelation.AbsoluteAll, -1, rangeReference.Column, CellRelation.AbsoluteAll), null);
															rangeBuilt = true;
														}
													}
												}
											}
											break;
										}
									}
									// The general fallback builds RangeOperatorExpression with the
									// scope's RequiredTokenLocation and wraps it for the trim-refs
									// forms.
									if (!rangeBuilt)
									{
										expressions[top] = RangeOperatorExpression.Create(this, leftExpr, rightExpr, context.RequiredTokenLocation);
										if (!isPlainRange)
										{
											expressions[top] = this.CreateTrimRefs(expressions[top], token.SubType);
										}
									}
								}
								// A combined A1 range goes straight to the source step, which
								// already has the source and range as its operands.
								if (sourceCombined)
								{
									applySource = true;
								}
								else
								{
									if (reserveWhitespaces)
									{
										expressions[top].SetHighlightText(leftExpr.CharIndex, rightExpr.CharIndex2);
									}
									// When a source token follows the built range, that token is
									// consumed and the stack is popped again. The range becomes
									// the right operand and the entry below becomes the left, so
									// the source step attaches the source to the whole range.
									if (sourceFollows)
									{
										tokenIndex--;
										rightExpr = expressions[top--];
										leftExpr = expressions[top];
										applySource = true;
									}
								}
								break;
							}
						case TokenSubType.Reference3D:
							{
								expressions[top] = Reference3DOperatorExpression.Create(leftExpr, rightExpr);
								break;
							}
						// Plain source syntax sends the popped operands to the shared source step
						// without building anything here.
						case TokenSubType.ReferenceSource:
							{
								applySource = true;
								break;
							}
						case TokenSubType.Field:
							{
								// A field access needs a FieldName on the right; the left side
								// supplies the owning name, either a defined name or the right
								// part of a scoped defined name.
								if ((rightExpr._exprType != ExpressionTypes.FieldName))
								{
									return false;
								}
								IDefinedName definedName = null;
								switch (leftExpr._exprType)
								{
									case ExpressionTypes.SourceOperator:
									{
										DefinedNameScopedExpression ldne = leftExpr as DefinedNameScopedExpression;
										if ((null != ldne))
										{
											definedName = ((DefinedNameExpression) (ldne._rightExpr)).GetDefinedName();
										}
										break;
									}
									case ExpressionTypes.DefinedName:
									{
										definedName = ((DefinedNameExpression) (leftExpr)).GetDefinedName();
										break;
									}
								}
								bool fieldResolved = false;
								if ((definedName != null))
								{
									FormulaEngine.LetNameArgument letNameArgument;
									// A name bound by a LET argument replaces the left operand
									// with the bound expression. Reconstruction works on a Clone
									// that takes the original highlight, leaving the bound
									// expression untouched. The result is then still wrapped in
									// _FV.
									if (((letNameArguments != null) 
												&& letNameArguments.TryGetValue(definedName.Name, out letNameArgument)))
									{
										if (reconstruction)
										{
											Expression lefte = letNameArgument.Expression.Clone(this);
											lefte.SetHighlightText(leftExpr);
											leftExpr = lefte;
										}
										else
										{
											leftExpr = letNameArgument.Expression;
										}
									}
									else
									{
										FieldNameExpression fne = ((FieldNameExpression) (rightExpr));
										// A fully encoded field is looked up as name, dot, field.
										// If that fails, reconstruction keeps an _FV node and
										// ordinary parsing records an undefined expression for the
										// joined text.
										if ((EncodeType.EncodeField == fne._encodeType))
										{
											string fullName = definedName.Name + "." + fne.ConstantValue;
											Expression resolved = this.Resolve(fullName, unsafePerformance);
											expressions[top] = resolved ?? (reconstruction ? new _FVFunctionExpression(BuiltInDatas.GetFunction(BuiltinFunction._FV), new Expression[] { leftExpr, rightExpr }) : this.GetUndefinedExpression(fullName, false));
											fieldResolved = true;
										}
										else if ((EncodeType.HalfEncodeField == fne._encodeType))
										{
											// The half-encoded form is looked up as name, dot,
											// open bracket, field, with the same fallbacks.
											string halfName = definedName.Name + ".[" + fne.ConstantValue;
											Expression halfResolved = this.Resolve(halfName, unsafePerformance);
											expressions[top] = halfResolved ?? (reconstruction ? new _FVFunctionExpression(BuiltInDatas.GetFunction(BuiltinFunction._FV), new Expression[] { leftExpr, rightExpr }) : this.GetUndefinedExpression(halfName, false));
										}
									}
								}
								// The _FV wrapper takes the left prefix and right suffix
								// whitespace, and the operands lose theirs, so each piece of
								// whitespace sits on one node only.
								if (!fieldResolved)
								{
									operand = new _FVFunctionExpression(BuiltInDatas.GetFunction(BuiltinFunction._FV), new Expression[] { leftExpr, rightExpr });
									operand._prefixWhitespace = leftExpr._prefixWhitespace;
									operand._suffixWhitespace = rightExpr._suffixWhitespace;
									leftExpr._prefixWhitespace = null;
									rightExpr._suffixWhitespace = null;
									expressions[top] = operand;
								}
								break;
							}
						default:
							{
								break;
							}
					}
					if (applySource)
					{
						// Outside reconstruction, the right side of a source operator must not be
						// a non-#REF error, another reference source, or an expression flagged as
						// invalid syntax.
						if (!reconstruction)
						{
							if (rightExpr.IsErrorExceptREF() 
										|| rightExpr._exprType == ExpressionTypes.ReferenceSource 
										|| (rightExpr._exprFlags & ExpressionFlags.InvalidSyntax) != 0)
							{
								return false;
							}
						}
						Expression sourceExpr = null;
						if (this._s)
						{
							sourceExpr = this.ResolveOperation(OperatorType.ReferenceSource, leftExpr, rightExpr);
						}
						// A node from ResolveOperation wins; otherwise
						// SourceOperatorExpression.Create is tried, and a null from it leads to
						// the fallbacks below.
						if (sourceExpr != null)
						{
							expressions[top] = sourceExpr;
						}
						else if ((expressions[top] = SourceOperatorExpression.Create(this, ref leftExpr, rightExpr)) == null)
						{
							if (reconstruction)
							{
								// Reconstruction keeps the pair as a SourceOperatorExpression even
								// when Create rejected it.
								expressions[top] = new SourceOperatorExpression(leftExpr, rightExpr);
							}
							else
							{
								if (context.StopPendingOperators)
								{
									return false;
								}
								// Without StopPendingOperators, both operands are pushed back as
								// separate entries and tokenIndex moves up one, leaving the source
								// operator pending. Reaching expressionsCount doubles the array,
								// for example from 8 to 16.
								expressions[top] = leftExpr;
								top++;
								if (top == expressionsCount)
								{
									expressionsCount = expressionsCount << 1;
									Array.Resize(ref expressions, expressionsCount);
								}
								expressions[top] = rightExpr;
								tokenIndex++;
							}
						}
					}
					if (reserveWhitespaces)
					{
						// The combined node spans from the left start to the right end inclusive;
						// for example, 2 to 9 gives length 8.
						expressions[top].SetHighlightText2(leftExpr.CharIndex, rightExpr.CharIndex2 - leftExpr.CharIndex + 1);
					}
					break;
				}
				case TokenType.OperatorPostfix:
				{
					// A cover operand of a postfix operator is resolved first; reconstruction
					// keeps its _indexData, and a null result fails the token.
					if ((operand = expressions[top])._exprType == ExpressionTypes.CellCoverReference)
					{
						if (reconstruction)
						{
							int indexData = operand._indexData;
							context.ResolveCellCoverReference(ref operand, false, unsafePerformance, letNameArguments);
							if (operand != null)
							{
								operand._indexData = indexData;
							}
						}
						else
						{
							context.ResolveCellCoverReference(ref operand, false, unsafePerformance, letNameArguments);
						}
						if (operand == null)
						{
							return false;
						}
					}
					switch (token.SubType)
					{
						case TokenSubType.Percentage:
						{
							if (this._s)
							{
								Expression percentExpr = this.ResolveOperation(OperatorType.Percentage, operand, null);
								if (percentExpr != null)
								{
									expressions[top] = percentExpr;
									break;
								}
							}
							expressions[top] = PercentageOperatorExpression.Create(operand);
							break;
						}
						case TokenSubType.Anchor:
						{
							// The spill anchor is only accepted with dynamic arrays enabled,
							// except during reconstruction, where it is always kept.
							if (this._enableDynamicArray || reconstruction)
							{
								Expression anchorExpr = SpilledAnchorOperatorExpression.Create(operand);
								expressions[top] = anchorExpr;
							}
							else
							{
								return false;
							}
							break;
						}
					}
					if (reserveWhitespaces)
					{
						// The postfix node spans from the operand start to the end of the operator
						// token.
						expressions[top].SetHighlightText(operand.CharIndex, token.Index2);
					}
					break;
				}
				case TokenType.OperatorPrefix:
				{
					// The resolved operand takes the span of the unresolved cover, which is still
					// held in expressions[top] at this point.
					if ((operand = expressions[top])._exprType == ExpressionTypes.CellCoverReference)
					{
						context.ResolveCellCoverReference(ref operand, false, unsafePerformance, letNameArguments);
						if (operand == null)
						{
							return false;
						}
						if (reserveWhitespaces)
						{
							operand.SetHighlightText2(expressions[top].CharIndex, expressions[top].CharLength);
						}
					}
					switch (token.SubType)
					{
						case TokenSubType.Plus:
						{
							if (this._s)
							{
								Expression plusExpr = this.ResolveOperation(OperatorType.Plus, null, operand);
								if (plusExpr != null)
								{
									expressions[top] = plusExpr;
									break;
								}
							}
							expressions[top] = PlusOperatorExpression.Create(operand);
							break;
						}
						case TokenSubType.Negation:
						{
							if (this._s)
							{
								Expression negateExpr = this.ResolveOperation(OperatorType.Negation, null, operand);
								if (negateExpr != null)
								{
									expressions[top] = negateExpr;
									break;
								}
							}
							expressions[top] = NegateOperatorExpression.Create(operand);
							break;
						}
						// The active-sheet prefix hands the operand to the engine, which builds
						// the reference-source node itself.
						case TokenSubType.ActiveSheet:
						{
							expressions[top] = context._formulaEngine.CreateActiveReferenceSource(operand);
							break;
						}
						case TokenSubType.ImplicitIntersection:
						{
							// Implicit intersection is only valid with dynamic arrays enabled;
							// there is no reconstruction exception here.
							if (this._enableDynamicArray)
							{
								expressions[top] = new ImplicitIntersectionOperatorExpression(operand);
							}
							else
							{
								return false;
							}
							break;
						}
					}
					if (reserveWhitespaces)
					{
						// The prefix node spans from the operator token to the operand end, and
						// the token's own leading whitespace is placed on the result.
						expressions[top].SetHighlightText(token.Index, operand.CharIndex2);
					}
					if (token.PrefixWhitespace != null)
					{
						expressions[top]._prefixWhitespace = token.PrefixWhitespace;
					}
					break;
				}
				// Any other token type is not an operator this method applies.
				default:
				{
					return false;
				}
			}
			return true;
		}
	}
}
