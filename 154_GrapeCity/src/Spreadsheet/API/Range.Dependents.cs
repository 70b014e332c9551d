/*
 * Collects the cell areas that a range's formulas read (precedents) and the cells whose formulas
 * read the range (dependents), storing each found area per worksheet in an RTree. GetPrecedents
 * walks a formula's expression tree, mostly iteratively through labels, and resolves references
 * relative to the formula cell. It passes each area to TryMergeReference, which inserts the area
 * while coalescing it with touching or overlapping areas already stored, and returns false when
 * the area was already covered, so a visited area is not walked again. GetMultiDependents first
 * calculates the sheet, then GetDependents drains a worklist of dependency-tree hits across
 * worksheets, and GetRangeFromMultiRTrees fills the result list from the collected trees.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.API
{
	partial class Range : IRange
	{
		#region GetPrecedentsAndDependents

		/// <summary>
		/// Walks expression and adds every area it references to rTrees, keyed by worksheet.
		/// contextRow to contextRow2 is the row span of formula cells sharing this expression, and
		/// contextColumn is their column; relative references are resolved against them. wrappable
		/// lets out-of-sheet references be wrapped instead of dropped. isSingleCell stops ranges
		/// being reduced by implicit intersection. direct keeps the walk to the first level instead
		/// of following the areas found.
		/// </summary>
		private void GetPrecedents(Expression expression, WorksheetBase contextWs,
			int contextRow, int contextRow2, int contextColumn,
			Dictionary<WorksheetBase, RTree<string>> rTrees, bool isArrayFormula, bool isSingleCell, bool wrappable, bool direct, bool includeExternal = false, bool includeUnlinkedWorksheet = false)
		{
			// These locals are shared across the labelled blocks below: opExpr1 and secondExpr
			// carry operands to LEvaluate, while arRef (the resolved area) and brRef (the
			// reference as written) carry data to LCheckReference.
			SpreadEvaluationContext ec;
			GrapeCity.CalcEngine.Value value;
			Expression opExpr1 = null, secondExpr = null;
			RangeReference arRef = default, brRef = default;
			RTree<string> rTree;
		// Single-child nodes reassign expression and jump back here instead of recursing, so long
		// chains do not grow the call stack.
		L:
			switch (expression._exprType)
			{
				// Constants reference no cells.
				case ExpressionTypes.Constant:
					return;
				case ExpressionTypes.Argument:
					expression = expression.GetExpression(0);
					goto L;
				// Inside an array formula every relative reference is resolved against the anchor
				// cell of the array range, so the context collapses to one row.
				case ExpressionTypes.ArrayFormula:
				case ExpressionTypes.PseudoArrayFormula:
					isArrayFormula = true;
					var afExp = (ArrayFormulaExpression)expression;
					expression = afExp._expression;
					var afRef = (RangeReference)afExp.Range;
					contextRow2 = contextRow = afRef.Row;
					contextColumn = afRef.Column;
					goto L;
				case ExpressionTypes.DefinedName:
				// Also reached from a sheet-qualified name. Names flagged as functions are not
				// followed.
				L2:
					if ((expression._exprFlags & ExpressionFlags.Function) != 0)
						return;
					// Once inside a name, references that fall outside the sheet may be wrapped.
					wrappable = true;

					IDefinedName name = ((DefinedNameExpression)expression).GetDefinedName();

					ExternalDefinedName exDefName = name as ExternalDefinedName;
					// Names from other workbooks are followed only with includeExternal, and only
					// when they have an associated defined name.
					if (exDefName != null)
					{
						if (!includeExternal)
						{
							return;
						}
						if (exDefName.AssociatedDefinedName == null)
						{
							return;
						}
						expression = ((ExternalDefinedName)name).AssociatedDefinedName.Expression;
					}
					else
						expression = name.Expression;
					// Decides whether the name's content may be reduced by implicit intersection:
					// plain cell and range references keep the current flag, while most other
					// content marks it single-cell.
					switch (expression._exprType)
					{
						case ExpressionTypes.SheetReference:
							// A sheet reference without the IntersectConstant flag is treated as
							// single-cell.
							if ((expression._exprFlags & ExpressionFlags.IntersectConstant) == 0)
							{
								isSingleCell = true;
							}
							break;
						case ExpressionTypes.Function:
							if ((expression._exprFlags & ExpressionFlags.RefactoringWillNestArrayFormula) != 0)
							{
								isSingleCell = true;
							}
							break;
						case ExpressionTypes.CellReference:
						case ExpressionTypes.RangeReference:
							break;
						default:
							isSingleCell = true;
							break;
					}
					goto L;
				// With the IntersectConstant flag, the operator carries a ready range and source,
				// so it is resolved directly; a reference to another sheet needs includeExternal
				// and a worksheet source.
				case ExpressionTypes.IntersectConstantOperator:
					if ((expression._exprFlags & (ExpressionFlags.IntersectConstant)) != 0)
					{
						IntersectConstantOperatorExpression opExpr = expression as IntersectConstantOperatorExpression;
						if (opExpr != null)
						{
							IReferenceSource opSource = opExpr._source;
							if (opSource == null)
							{
								opSource = contextWs;
							}
							if (opSource != contextWs && (!includeExternal || !(opSource is WorksheetBase)))
							{
								return;
							}

							ExternalWorksheet opWorksheet = opSource as ExternalWorksheet;
							// A linked external worksheet is followed through to the worksheet it
							// is associated with.
							if (opWorksheet != null && opWorksheet.IsLinked())
							{
								contextWs = opWorksheet._associatedWorksheet;
							}
							else
							{
								contextWs = (WorksheetBase)opSource;
							}
							brRef = opExpr._rangeRef;
							// Relative parts are resolved against the context cell, and row and
							// column order is kept as written.
							arRef = brRef.ToContextWithoutReorder(contextRow, contextColumn);
							goto LCheckReference;
						}
					}

					// Otherwise both operands are inspected. Only when each one is a range
					// reference, a flagged sheet reference to a range, or a union of those is the
					// operator evaluated as a whole; any other operand sends the node to the
					// generic child walk.
					opExpr1 = expression.GetExpression(0);
				LOp:
					switch (opExpr1._exprType)
					{
						case ExpressionTypes.Argument:
							opExpr1 = opExpr1.GetExpression(0);
							goto LOp;
						case ExpressionTypes.RangeReference:
							goto LUOp;
						case ExpressionTypes.SheetReference:
							if ((opExpr1._exprFlags & ExpressionFlags.IntersectConstant) == 0 || opExpr1.GetExpression(1)._exprType != ExpressionTypes.RangeReference)
								goto LChildren;
							goto LUOp;
						case ExpressionTypes.Union:
							if ((opExpr1._exprFlags & ExpressionFlags.IntersectConstant) != 0)
								goto LUOp;
							// A non-flagged union is accepted only when both of its parts are
							// range references or flagged sheet references to ranges.
							secondExpr = opExpr1.GetExpression(1);
							opExpr1 = opExpr1.GetExpression(0);
							switch (opExpr1._exprType)
							{
								case ExpressionTypes.SheetReference:
									if ((opExpr1._exprFlags & ExpressionFlags.IntersectConstant) == 0 || opExpr1.GetExpression(1)._exprType != ExpressionTypes.RangeReference)
										goto LChildren;
									break;
								case ExpressionTypes.RangeReference:
									break;
								default:
									goto LChildren;
							}
							switch (secondExpr._exprType)
							{
								case ExpressionTypes.RangeReference:
									goto LUOp;
								case ExpressionTypes.SheetReference:
									if ((secondExpr._exprFlags & ExpressionFlags.IntersectConstant) == 0 || secondExpr.GetExpression(1)._exprType != ExpressionTypes.RangeReference)
										goto LChildren;
									goto LUOp;
								default:
									goto LChildren;
							}
						default:
							goto LChildren;
					}

				// The first operand is accepted; the second is checked the same way, and then the
				// operator is evaluated.
				LUOp:
					secondExpr = expression.GetExpression(1);
				LUOpR:
					switch (secondExpr._exprType)
					{
						case ExpressionTypes.RangeReference:
							goto LEvaluate;
						case ExpressionTypes.SheetReference:
							if ((secondExpr._exprFlags & ExpressionFlags.IntersectConstant) == 0 || secondExpr.GetExpression(1)._exprType != ExpressionTypes.RangeReference)
								goto LChildren;
							goto LEvaluate;
						case ExpressionTypes.Union:
							if ((secondExpr._exprFlags & (ExpressionFlags.IntersectConstant)) != 0)
							{
								goto LEvaluate;
							}
							opExpr1 = secondExpr.GetExpression(1);
							secondExpr = secondExpr.GetExpression(0);
							switch (opExpr1._exprType)
							{
								case ExpressionTypes.SheetReference:
									if ((opExpr1._exprFlags & ExpressionFlags.IntersectConstant) == 0 || opExpr1.GetExpression(1)._exprType != ExpressionTypes.RangeReference)
										goto LChildren;
									break;
								case ExpressionTypes.RangeReference:
									break;
								default:
									goto LChildren;
							}
							switch (secondExpr._exprType)
							{
								case ExpressionTypes.RangeReference:
									goto LEvaluate;
								case ExpressionTypes.SheetReference:
									if ((secondExpr._exprFlags & ExpressionFlags.IntersectConstant) == 0 || secondExpr.GetExpression(1)._exprType != ExpressionTypes.RangeReference)
										goto LChildren;
									goto LEvaluate;
								default:
									goto LChildren;
							}
						case ExpressionTypes.Argument:
							secondExpr = secondExpr.GetExpression(0);
							goto LUOpR;
						default:
							goto LChildren;
					}

				// Both operands are walked on their own first, the right one only when it is not a
				// plain cell or range reference. The whole intersection is then evaluated to add
				// the area it yields.
				case ExpressionTypes.ImplicitIntersectionOperator:
					opExpr1 = expression.GetExpression(0);
					secondExpr = expression.GetExpression(1);
					GetPrecedents(opExpr1, contextWs,
						contextRow, contextRow2, contextColumn,
						rTrees, isArrayFormula, isSingleCell, wrappable, direct, includeExternal, includeUnlinkedWorksheet);
					switch (secondExpr._exprType)
					{
						case ExpressionTypes.CellReference:
						case ExpressionTypes.RangeReference:
							break;
						default:
							GetPrecedents(secondExpr, contextWs,
								contextRow, contextRow2, contextColumn,
								rTrees, isArrayFormula, isSingleCell, wrappable, direct, includeExternal, includeUnlinkedWorksheet);
							break;
					}
					goto LEvaluate;
				case ExpressionTypes.CellReference:
					{
						var cref = ((ConstantExpression<GrapeCity.CalcEngine.CellReference>)(CellReferenceExpression)expression).ConstantValue;
						// When the formula covers one row, or the row is absolute, the reference
						// is a single cell.
						if (contextRow == contextRow2 || !cref.IsRowRelative())
						{
							ec = contextWs._workbookSet._calcEngine._evaluationContext;
							cref = cref.ToAbsolute(contextRow, contextColumn);
							if (!ec.IsValidReference(ref cref))
							{
								if (!wrappable)
									return;
								// WrapReference is given the sheet's row and column counts; the
								// reference is checked again afterwards and dropped if it is still
								// invalid.
								CalcHelper.WrapReference(ref cref, contextWs.RowCount, contextWs.ColumnCount);
								if (!ec.IsValidReference(ref cref))
									return;
							}
							if (!rTrees.TryGetValue(contextWs, out rTree))
							{
								rTrees.Add(contextWs, rTree = new RTree<string>(16));
							}
							int row = cref.Row;
							int column = cref.Column;
							// An area already covered by the tree stops the walk here, so each
							// area is followed once; with direct set, only the first level is
							// collected.
							if (!TryMergeReference(rTrees[contextWs], new Reference(row, column, row, column)) || direct) return;
							// Continues with the cell just found, through the overload that takes
							// a worksheet and bounds.
							GetPrecedents(contextWs, row, column, row, column, rTrees, isArrayFormula, isSingleCell, wrappable, includeExternal, includeUnlinkedWorksheet);
							return;
						}
						// A row-relative reference used by a span of formula rows covers every row
						// those formulas reach. For context rows 10 to 14 and a reference
						// resolving to row 3 at row 10, the area is rows 3 to 7.
						brRef = new RangeReference(cref, cref);
						cref = cref.ToAbsolute(contextRow, contextColumn);
						GrapeCity.CalcEngine.CellReference arEnd = cref;
						arEnd.Offset(contextRow2 - contextRow, 0);
						arRef = new RangeReference(cref, arEnd);
						goto LCheckReference;
					}

				case ExpressionTypes.RangeReference:
					// brRef keeps the reference as written, so LCheckReference can resolve it
					// again for the last context row.
					brRef = ((ConstantExpression<RangeReference>)(RangeReferenceExpression)expression).ConstantValue;
					//返回关于给定层次有交集行和列的左上角和右下角坐标：arRef=>作为范围
					arRef = brRef.ToContextWithoutReorder(contextRow, contextColumn);
					goto LCheckReference;

				case ExpressionTypes.SheetReference:
					{
						// Child 0 names the sheet or a 3D sheet span, and child 1 is the reference
						// on it.
						var nextNode = expression.GetExpression(0);
						var nextNodeType = nextNode._exprType;
						// A 3D span is expanded to each worksheet between its two ends, in either
						// order, and each sheet is walked separately. Without includeExternal it
						// falls through to the checks below.
						if (nextNodeType == ExpressionTypes.Reference3DOperator)
						{
							if (includeExternal)
							{
								Reference3DOperatorExpression opExpr = (Reference3DOperatorExpression)nextNode;
								IReferenceSource testSource = ((ReferenceSourceExpression)((BinaryOperatorExpression)opExpr)._leftExpr).ConstantValue;
								WorkbookBase workbook = (WorkbookBase)((ICalcWorksheet)testSource).Workbook;
								int startSheetIndex = testSource.Get3DReferenceIndex();
								int endSheetIndex = ((ReferenceSourceExpression)((BinaryOperatorExpression)opExpr)._rightExpr).ConstantValue.Get3DReferenceIndex();
								expression = expression.GetExpression(1);
								int left = Math.Min(startSheetIndex, endSheetIndex);
								int right = Math.Max(startSheetIndex, endSheetIndex);
								for (int sheetIndex = left; sheetIndex <= right; sheetIndex++)
								{
									GetPrecedents(expression, workbook.GetWorksheetBase(sheetIndex), contextRow, contextRow2, contextColumn, rTrees, isArrayFormula, isSingleCell, wrappable, direct, includeExternal, includeUnlinkedWorksheet);
								}
								return;
							}
						}
						// A reference qualified with the current sheet is handled as if it were
						// unqualified.
						if (nextNode.ContainsSheetReference(contextWs))
						{
							expression = expression.GetExpression(1);
							goto L;
						}
						// Other sheets are entered only with includeExternal: local worksheets
						// directly, linked external ones through their associated worksheet, and
						// unlinked ones only with includeUnlinkedWorksheet.
						if (includeExternal)
						{
							if (nextNode is ReferenceSourceExpression source)
							{
								if (source.ConstantValue is WorksheetBase)
								{
									WorksheetBase srcContent = (WorksheetBase)source.ConstantValue;
									if (srcContent is Worksheet)
									{
										contextWs = (Worksheet)srcContent;
									}
									else if (srcContent is ExternalWorksheet)
									{
										var exWorksheet = (ExternalWorksheet)srcContent;
										if (exWorksheet.IsLinked())
										{
											contextWs = exWorksheet._associatedWorksheet;
										}
										else if (includeUnlinkedWorksheet)
										{
											contextWs = exWorksheet;
										}
										else
										{
											return;
										}
									}
									else
										return;
									// Makes sure the target sheet has a tree even if nothing is
									// added to it.
									if (!rTrees.TryGetValue(contextWs, out rTree))
									{
										rTrees.Add(contextWs, rTree = new RTree<string>(16));
									}
									expression = expression.GetExpression(1);
									goto L;
								}

							}
						}
						// Without entering the other sheet, only structured references and defined
						// names on it are followed.
						expression = expression.GetExpression(1);
						switch (expression._exprType)
						{
							case ExpressionTypes.StructuredReference:
								goto SReference;
							case ExpressionTypes.DefinedName:
								goto L2;
							default:
								return;
						}
					}

				case ExpressionTypes.StructuredReference:
				SReference:
					{
						StructuredReferenceExpression sExpr = (StructuredReferenceExpression)expression;

						// With includeExternal, the table's worksheet becomes the context; without
						// it, tables on another sheet are skipped.
						if (includeExternal)
							contextWs = (WorksheetBase)sExpr.StructuredObject.ReferenceSource;
						else if (contextWs != sExpr.StructuredObject.ReferenceSource)
							return;

						ec = contextWs._workbookSet._calcEngine._evaluationContext;
						// Evaluating the structured reference needs the context cell; EnterContext
						// is paired with the ExitContext below.
						ec.EnterContext(contextWs, contextRow, contextColumn, true);
						var srRef = sExpr.EvaluateReference(ec, out _, StructuredReferenceThisRowMode.Standard);
						// A this-row reference resolved for the first context row is stretched
						// down to the last one; for rows 4 to 9, the bottom row moves down by 5.
						if (sExpr.ItemSpecifiers == StructuredItemSpecifiers.ThisRow)
						{
							srRef._bottomRight._row += contextRow2 - contextRow;
						}
						ec.ExitContext(true);
						if (!rTrees.TryGetValue(contextWs, out rTree))
						{
							rTrees.Add(contextWs, rTree = new RTree<string>(16));
						}

						if (!TryMergeReference(rTrees[contextWs], (Reference)srRef) || direct)
						{
							return;
						}
						GetPrecedents(contextWs, srRef.Row, srRef.Column, srRef.Row2, srRef.Column2, rTrees, isArrayFormula, isSingleCell, wrappable, includeExternal, includeUnlinkedWorksheet);
						return;
					}

				case ExpressionTypes.Function:
					{
						int count = expression.ExpressionCount;
						if (count == 0)
							return;
						// A single argument is walked in the loop. It becomes single-cell when the
						// function nests an array formula inside an array formula, or when
						// IsSingleCellAllowable rejects the argument.
						if (count == 1)
						{
							if ((isArrayFormula && (((FunctionExpression)(expression))._exprFlags & ExpressionFlags.RefactoringWillNestArrayFormula) != 0)
							 || !expression.IsSingleCellAllowable(contextWs._workbookSet._calcEngine._evaluationContext, 0, -1))
								isSingleCell = true;
							expression = expression.GetExpression(0);
							goto L;
						}

						if (isArrayFormula && (((FunctionExpression)(expression))._exprFlags & ExpressionFlags.RefactoringWillNestArrayFormula) != 0)
							isSingleCell = true;
						// In single-cell mode, each argument is walked once per context row, with
						// that row alone as context; three arguments over rows 10 to 12 make nine
						// calls.
						if (isSingleCell)
						{
							for (int i = 0; i < count; ++i)
							{
								int row4 = contextRow;
								while (row4 <= contextRow2)
								{
									GetPrecedents(expression.GetExpression(i), contextWs,
										row4, row4,
										contextColumn, rTrees, isArrayFormula, true, wrappable, direct, includeExternal, includeUnlinkedWorksheet);
									row4++;
								}
							}
							return;
						}
						// Otherwise every argument gets the whole row span, with its single-cell
						// flag taken from IsSingleCellAllowable for its position.
						ec = contextWs._workbookSet._calcEngine._evaluationContext;
						for (int i = 0; i < count; ++i)
						{
							GetPrecedents(expression.GetExpression(i), contextWs,
								contextRow, contextRow2,
								contextColumn, rTrees, isArrayFormula, !expression.IsSingleCellAllowable(ec, i, -1), wrappable, direct, includeExternal, includeUnlinkedWorksheet);
						}
						return;
					}
				default:
					goto LChildren;
			}

		// Evaluates expression at the context cell and adds the reference it returns. Every path
		// from here reaches DeallocValue and ExitContext, which balance AllocValue and
		// EnterContext.
		LEvaluate:
			ec = contextWs._workbookSet._calcEngine._evaluationContext;
			ec.EnterContext(contextWs, contextRow, contextColumn, true);
			value = ec.AllocValue();
			expression.EvaluateCore(ec, value, true);
			// On an evaluation error nothing is added.
			if (ec.Error == 0)
			{
				switch (((PrimitiveValue)value)._valueType)
				{
					case GrapeCity.CalcEngine.ValueType.Reference:
					case GrapeCity.CalcEngine.ValueType.CellReference:
						{
							IReferenceSource refSource = ((PrimitiveValue)value)._refSource;
							if (refSource == null)
							{
								refSource = contextWs;
							}
							// References on another sheet need includeExternal and a worksheet
							// source; otherwise they are ignored.
							if (refSource != contextWs && (!includeExternal || !(refSource is WorksheetBase)))
							{
								break;
							}
							ExternalWorksheet exWorksheet = refSource as ExternalWorksheet;
							if (exWorksheet != null && exWorksheet.IsLinked())
							{
								contextWs = exWorksheet._associatedWorksheet;
							}
							else
							{
								contextWs = (WorksheetBase)refSource;
							}
							// The result is clipped to the accessible area before it is added.
							arRef = new RangeReference(value._row, value._column, value._row2, value._column2);
							contextWs.RefineAccessibleRangeReference(ref arRef);
							if (!rTrees.TryGetValue(contextWs, out rTree))
							{
								rTrees.Add(contextWs, rTree = new RTree<string>(16));
							}
							if (TryMergeReference(rTree, (Reference)arRef) && !direct)
							{
								GetPrecedents(contextWs, arRef.Row, arRef.Column, arRef.Row2, arRef.Column2, rTrees, isArrayFormula, isSingleCell, wrappable, includeExternal, includeUnlinkedWorksheet);
							}
							break;
						}
					case GrapeCity.CalcEngine.ValueType.MultipleReference:
						{
							IReferenceSource refSource = ((PrimitiveValue)value)._refSource;
							if (refSource == null)
							{
								refSource = contextWs;
							}
							if (refSource != contextWs && (!includeExternal || !(refSource is WorksheetBase)))
							{
								break;
							}
							// Each area of a multi-area result is clipped, merged and followed on
							// its own.
							int refCount = value.ReferenceCount;
							if (refCount <= 0)
							{
								break;
							}
							ExternalWorksheet exWorksheet = refSource as ExternalWorksheet;
							if (exWorksheet != null && exWorksheet.IsLinked())
							{
								contextWs = exWorksheet._associatedWorksheet;
							}
							else
							{
								contextWs = (WorksheetBase)refSource;
							}
							if (!rTrees.TryGetValue(contextWs, out rTree))
							{
								rTrees.Add(contextWs, rTree = new RTree<string>(16));
							}
							for (int i = 0; i < refCount; i++)
							{
								arRef = value.GetReference(ec, i);
								contextWs.RefineAccessibleRangeReference(ref arRef);
								if (TryMergeReference(rTree, (Reference)arRef) && !direct)
								{
									GetPrecedents(contextWs, arRef.Row, arRef.Column, arRef.Row2, arRef.Column2, rTrees, isArrayFormula, isSingleCell, wrappable, includeExternal, includeUnlinkedWorksheet);
								}
							}
							break;
						}
					// A non-reference result falls back to walking both operands separately.
					default:
						GetPrecedents(opExpr1, contextWs, contextRow, contextRow2, contextColumn, rTrees, isArrayFormula, isSingleCell, wrappable, direct, includeExternal, includeUnlinkedWorksheet);
						GetPrecedents(secondExpr, contextWs, contextRow, contextRow2, contextColumn, rTrees, isArrayFormula, isSingleCell, wrappable, direct, includeExternal, includeUnlinkedWorksheet);
						break;
				}
			}
			ec.DeallocValue();
			ec.ExitContext(true);
			return;

		// Validates arRef, optionally wraps it, applies implicit intersection, widens it for the
		// formula row span, clips it and adds it.
		LCheckReference:
			ec = contextWs._workbookSet._calcEngine._evaluationContext;
			if (!ec.IsValidReference(ref arRef, contextWs))
			{
				if (!wrappable)
					return;
				CalcHelper.WrapReference(ref arRef, contextWs.RowCount, contextWs.ColumnCount);
				if (!ec.IsValidReference(ref arRef, contextWs))
					return;
			}
			// Without dynamic arrays, a range in a formula that is neither single-cell nor an
			// array formula reads only the cell in the formula's row or column. For a formula in
			// row 7 that reads column C rows 1 to 20, only C7 is added; whole columns (row -1) are
			// reduced too.
			if (!isSingleCell && !isArrayFormula && (contextWs._workbookSet._calcEngine.CalcFeatures & CalcFeatures.DynamicArray) == 0)
			{
				if (arRef.IsSingleColumn)
				{
					if (arRef.Row == -1 || arRef.Row <= contextRow && arRef.Row2 >= contextRow)
					{
						arRef = new RangeReference(contextRow, arRef.Column, contextRow, arRef.Column2);
					}
				}
				else if (arRef.IsSingleRow)
				{
					// The same reduction applies to a single-row range, which is cut down to the
					// formula's column.
					if (arRef.Column == -1 || arRef.Column <= contextColumn && arRef.Column2 >= contextColumn)
					{
						arRef = new RangeReference(arRef.Row, contextColumn, arRef.Row2, contextColumn);
					}
				}
			}
			// A row-relative reference shared by several rows also covers its position at the last
			// row, so brRef is resolved there and unioned with arRef.
			if (contextRow != contextRow2 && brRef.ContainsRowRelative())
			{
				brRef.ApplyContext(contextRow2, contextColumn);
				arRef.Union(ref brRef);
			}
			contextWs.RefineAccessibleRangeReference(ref arRef);
			if (!rTrees.TryGetValue(contextWs, out rTree))
			{
				rTrees.Add(contextWs, rTree = new RTree<string>(16));
			}
			if (!TryMergeReference(rTree, (Reference)arRef) || direct)
				return;
			// Follows the formulas inside the new area, since direct is not set.
			GetPrecedents(contextWs, arRef.Row, arRef.Column, arRef.Row2, arRef.Column2, rTrees, isArrayFormula, isSingleCell, wrappable, includeExternal, includeUnlinkedWorksheet);
			return;

		// Generic walk: a single child continues the loop; with more children, children 1 onward
		// are walked recursively and child 0 continues the loop.
		LChildren:
			{
				int count = expression.ExpressionCount;
				if (count == 0)
					return;
				if (count == 1)
				{
					expression = expression.GetExpression(0);
					goto L;
				}

				for (int i = 1; i < count; ++i)
				{
					GetPrecedents(expression.GetExpression(i), contextWs,
						contextRow, contextRow2,
						contextColumn, rTrees, isArrayFormula, isSingleCell, wrappable, direct, includeExternal, includeUnlinkedWorksheet);
				}
				expression = expression.GetExpression(0);
				goto L;
			}
		}

		/// <summary>
		/// Adds rangeRef to rTree and returns true, unless an existing node contains it, in which
		/// case it returns false. A negative Row or Column means whole columns or rows and is
		/// expanded to the full size of this range's worksheet. The query window is one row and
		/// column wider on each side, so nodes that only touch the area are found too.
		/// </summary>
		private bool TryMergeReference(RTree<string> rTree, Reference rangeRef)
		{
			int maxRow = _worksheet.RowCount - 1;
			int maxColumn = _worksheet.ColumnCount - 1;

			int x, testMaxRow, y, testMaxColumn;
			int top = rangeRef.Row;
			int left = rangeRef.Column;
			int bottom;
			int right;
			if (top < 0)
			{
				x = top = 0;
				testMaxRow = bottom = maxRow;
			}
			else
			{
				// For rows 5 to 7 the query covers rows 4 to 8; at the sheet edge it stops at 0 or
				// at the last row.
				x = top == 0 ? 0 : top - 1;
				bottom = rangeRef.Row2;
				testMaxRow = bottom == maxRow ? bottom : bottom + 1;
			}
			if (left < 0)
			{
				y = left = 0;
				testMaxColumn = right = maxColumn;
			}
			else
			{
				y = left == 0 ? 0 : left - 1;
				right = rangeRef.Column2;
				testMaxColumn = right == maxColumn ? right : right + 1;
			}

			var rtreeArray = rTree._nodes;
			int[] elements = null;
			int foundCount = 0;

			// Collects the nodes to remove from the tree, because they overlap the area or were
			// merged into it.
			var mergedNodes = new DynamicArray<RTree<string>.RTreeNode>(0);
			for (; ; )
			{
				bool foundMergeable = false;
				// The query takes columns before rows: left, top, right, bottom.
				rTree.QueryIndexesRef(y, x, testMaxColumn, testMaxRow, ref foundCount, ref elements);

				int i = 0;
				while (i < foundCount)
				{
					var currentIndex = elements[i];
					var currentRect = rtreeArray[currentIndex];

					// The area is already covered, so there is nothing to add, and the caller
					// stops walking it.
					if (currentRect.Contains(top, left, bottom, right))
						return false;

					// After the first overlapping node, the remaining hits are only collected or
					// merged and are never checked for containment.
					if (currentRect.IsOverlapped(top, left, bottom, right))
					{
						mergedNodes.Add(currentRect);
						while (++i < foundCount)
						{
							currentIndex = elements[i];
							currentRect = rtreeArray[currentIndex];
							if (currentRect.IsOverlapped(top, left, bottom, right))
								mergedNodes.Add(currentRect);
							else if (TryMergeReference(ref currentRect, ref top, ref left, ref bottom, ref right))
							{
								mergedNodes.Add(currentRect);
								foundMergeable = true;
							}
						}

						break;
					}
					else
					{
						// An aligned neighbour grows top, left, bottom and right to include it.
						if (TryMergeReference(ref currentRect, ref top, ref left, ref bottom, ref right))
						{
							mergedNodes.Add(currentRect);
							foundMergeable = true;
						}
					}
					++i;
				}

				// Collected nodes are removed before the tree is queried again; Remove matches
				// them by their bounds.
				foundCount = mergedNodes._size;
				if (foundCount != 0)
				{
					rtreeArray = mergedNodes._innerArray;
					for (int i2 = 0; i2 < foundCount; i2++)
					{
						var innerNode = rtreeArray[i2];
						rTree.Remove(innerNode.Left, innerNode.Top, innerNode.Right, innerNode.Bottom, (string)null);
					}
				}

				// When a merge happened, the query repeats without the removed nodes until a pass
				// merges nothing.
				if (!foundMergeable)
					break;

				foundCount = 0;
				rtreeArray = rTree._nodes;
				mergedNodes._size = 0;
			}
			// Insert takes left, top, right, bottom, and the stored area is the merged rectangle.
			rTree.Insert(left, top, right, bottom, null);
			return true;
		}

		/// <summary>
		/// Merges node into the area when both have the same column span and their rows overlap or
		/// touch, or the same row span and their columns overlap or touch; the area grows to their
		/// union and true is returned. For node rows 2 to 4 and area rows 5 to 6, both in columns 1
		/// to 3: 4 &gt;= 4 and 6 &gt;= 1, so the area becomes rows 2 to 6.
		/// </summary>
		private bool TryMergeReference(ref RTree<string>.RTreeNode node, ref int row, ref int column, ref int row2, ref int column2)
		{
			if (node.Left == column && node.Right == column2)
			{
				// Touch test: a node that ends one row above the area still counts.
				if (node.Bottom >= row - 1)
				{
					if (row2 >= node.Top - 1)
					{
						if (row > node.Top)
							row = node.Top;
						if (row2 < node.Bottom)
							row2 = node.Bottom;
						return true;
					}
				}
			}
			else if (node.Top == row && node.Bottom == row2)
			{
				if (node.Right >= column - 1)
				{
					if (column2 >= node.Left - 1)
					{
						if (column > node.Left)
							column = node.Left;
						if (column2 < node.Right)
							column2 = node.Right;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null when nothing depends on the range, the single range when there is one area,
		/// or a MultiRange on this worksheet when there are several.
		/// </summary>
		private IRange GetDependents(bool direct)
		{
			var range = GetMultiDependents(direct);
			if (range != null)
			{
				if (range.Length == 1)
				{
					return range[0];
				}
				return new MultiRange(_worksheet, Array.ConvertAll(range, i => (Range)i));
			}
			return null;
		}
		
		/// <summary>
		/// Collects the areas whose formulas depend on this range and returns them as an array, or
		/// null when there are none.
		/// </summary>
		private IRange[] GetMultiDependents(bool direct, bool includeExternal = false)
		{
			// refine range reference
			int row = _row, column = _column, row2 = _row2, column2 = _column2;
			var worksheet = _worksheet;
			// Clips the range's bounds to the worksheet's accessible area.
			worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);
			// Ensures the whole sheet, from 0,0 to int.MaxValue, is calculated before the
			// dependency tree is read.
			worksheet._dataStorage.EnsureCalculated(worksheet._workbookSet._calcEngine._evaluationContext
				, 0, 0, int.MaxValue, int.MaxValue, worksheet._workbookSet._calcEngine._evaluationContext._enableSpilledArray, true, true, false);

			// retrieve all tree
			Dictionary<WorksheetBase, RTree<string>> rTrees = new Dictionary<WorksheetBase, RTree<string>>();
			var allRangeList = new DynamicArray<IRange>(0);
			GetDependents(worksheet,row, column, row2, column2, rTrees, direct, includeExternal);

			// With includeExternal, each external worksheet object of this sheet is searched for
			// the same cells.
			if (includeExternal)
			{
				var exWorksheets = ((Worksheet)worksheet)._externalWorksheets;
				for (int i = 0, len = exWorksheets.Length; i < len; i++)
				{
					GetDependents(exWorksheets._innerArray[i], row, column, row2, column2, rTrees, direct, includeExternal);
				}
			}

			if (rTrees.Count > 0)
			{
				GetRangeFromMultiRTrees(rTrees, ref allRangeList);
			}

			if (allRangeList.Length == 0) return null;

			return allRangeList.ToArray();

		}

		/// <summary>
		/// Finds dependents of the area on worksheet using a worklist. Each batch of
		/// dependency-tree hits goes to the GetDependents overload that takes raw query data, which
		/// leaves WorksheetReference entries in wsRefList. Entries are then taken from the end, and
		/// the first one with dependency hits becomes the next batch.
		/// </summary>
		private void GetDependents(WorksheetBase worksheet, int row, int column, int row2, int column2, Dictionary<WorksheetBase, RTree<string>> rTrees, bool direct, bool includeExternal=false)
		{
			var wsRefList = new DynamicArray<WorksheetReference>(0);
			var intArray = worksheet._dependencyTree.QueryRawData(row, column, row2, column2, out int realSize, out var nodes, out var dependencyNodes);
			if (realSize != 0)
			{
				while (true)
				{
					GetDependents(rTrees, nodes, dependencyNodes, intArray, realSize, ref wsRefList, row, row2, direct, includeExternal);
					int wsRefCount = wsRefList._size;
					// Pops entries from the end; entries with no hits are dropped.
					while (wsRefCount != 0)
					{
						var range = wsRefList._innerArray[--wsRefCount];
						var testRange = range._range;
						var testWorksheet = range.WorksheetInternal;
						if (includeExternal)
						{
							var exWorksheets = testWorksheet._externalWorksheets;
							for (int i = 0, len = exWorksheets.Length; i < len; i++)
							{
								GetDependents(exWorksheets._innerArray[i], testRange.Row, testRange.Column, testRange.Row2, testRange.Column2, rTrees, direct, includeExternal);
							}
						}


						// row and row2 are updated as well, since they are passed along with the
						// next batch.
						intArray = testWorksheet._dependencyTree.QueryRawData(row = testRange.Row, testRange.Column, row2 = testRange.Row2, testRange.Column2, out realSize, out nodes, out dependencyNodes);
						if (realSize != 0)
						{
							// Keeps only the entries not yet popped before the next batch is
							// processed.
							wsRefList._size = wsRefCount;
							goto L;
						}
					}
					// The worklist is empty, so every reachable dependent has been collected.
					break;
					L:;
				}
			}
		}
		#endregion
	}
}
