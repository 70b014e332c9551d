/*
 * Keeps formulas consistent when a defined name is changed or removed, and rewrites expression
 * trees so their references name an explicit or new source. The two name handlers walk the
 * engine's calc node lists. Each list is a chain of expression range entries linked by
 * `_nextIndex` from head index to tail index, with index 0 meaning empty or end. Matching entries
 * are marked dirty, moved to the untouched node, or given a rewritten expression. Each walk sits
 * between SuspendProcessingUntouchedExpressionRanges and
 * ResumeProcessingUntouchedExpressionRanges, and the suspend result is handed back to resume. The
 * static rewriters recurse through operators and flagged children, clone a node only when
 * something under it changes, and carry whitespace over to the result.
 */
using System;
using System.Numerics;
using System.Buffers;
using System.IO;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet
{
	public sealed partial class CalculationEngine : IAsyncFunctionManager, CalculationEngine.ICalculationEngineHost
	{
		/// <summary>
		/// Called after a defined name's definition changes. Every formula that uses the name
		/// either has its flags refreshed and is marked dirty, or, when affectToDependencies is
		/// true, is also moved to the untouched calc node.
		/// </summary>
		internal void OnDefinedNameModified(DefinedName definedName, bool affectToDependencies, bool notifyUI = false)
		{
			// Nothing is done unless at least one of the six lists holds an entry; a head index of
			// 0 means the list is empty.
			if (_processedCalcNode.HeadExpressionRangeIndex != 0
				|| _volatileAsyncCalcNode.HeadExpressionRangeIndex != 0
				|| _circularCalcNode.HeadExpressionRangeIndex != 0
				|| _viewCalcNode.HeadExpressionRangeIndex != 0
				|| _untouchedCalcNode.HeadExpressionRangeIndex != 0
				|| _externalVariableCalcNode.HeadExpressionRangeIndex != 0)
			{
				// The suspend result is kept so the matching resume at the end of the block can
				// restore the previous state.
				bool flag1 = SuspendProcessingUntouchedExpressionRanges();
				// Read once before the walk, so every entry in this pass uses the same tracking
				// decision.
				bool flag2 = IsTrackingDirtyCells();
				var expressionRanges = _expressionRanges;
				foreach (var ci in modifiedCalcNodes)
				{
					if (ci.HeadExpressionRangeIndex != 0)
					{
						int tailIndex = ci.TailExpressionRangeIndex;
						int index = ci.HeadExpressionRangeIndex;
						do
						{
							// The successor is captured before any work on the entry, because the
							// entry may be moved to another list and its own link would then lead
							// elsewhere.
							int nextIndex = expressionRanges[index]._nextIndex;
							var expression = expressionRanges[index].Expression;
							if (expression != null && (expression._exprFlags & ExpressionFlags.HasDefinedName) != 0)
							{
								// View entries hold a column view as container. Only the entry
								// whose column equals the view's own column acts, so a view
								// spanning several columns is handled once, not once per column.
								if ((expressionRanges[index].State & ExpressionRangeState.View) != 0)
								{
									var columnView = (ExpressionView.ExpressionColumnView)expressionRanges[index].Container;
									var view = columnView.ExpressionView;
									if (expressionRanges[index].CalcNodeType != CalcNodeType.Untouched
										&& columnView.ColumnIndex == view.Column
										&& (view._expression._exprFlags & ExpressionFlags.HasDefinedName) != 0
										&& view._expression.ContainsDefinedName(definedName))
									{
										// The ref lets the view adjust the walk's next index,
										// since moving the view can unlink entries further along
										// this chain.
										if (affectToDependencies)
											view.MoveToUntouchedCalcNode(ref nextIndex);
										else
											view.SetDirty();
									}
								}
								else if (expression.ContainsDefinedName(definedName))
								{
									var workbook = expressionRanges[index].Container.GetWorkbook();
									// Flags are recomputed with the owning workbook's formula
									// engine; an unchanged result comes back as the same instance
									// and skips the swap.
									expression = expression.UpdateBubbleFlags(workbook._formulaEngine);
									if (!ReferenceEquals(expressionRanges[index].Expression, expression))
									{
										// The replacement is interned and its count raised before
										// the old expression is released, so the entry never
										// points at an uncounted expression.
										expression = Intern(expression);
										expression.IncreaseRefCount();
										Remove(expressionRanges[index].Expression);
										expressionRanges[index].Expression = expression;
									}
									if (expressionRanges[index].CalcNodeType != CalcNodeType.Untouched)
									{
										// With dirty-cell tracking on, the entry's rows from
										// `_startRow` to `_endRow` are recorded as a one-column
										// block.
										if (flag2)
										{
											var worksheet = expressionRanges[index].Container.GetWorksheet();
											if (worksheet != null)
											{
												int columnIndex = expressionRanges[index].Container.GetColumnIndex();
												TrackDirtyCell(worksheet, expressionRanges[index]._startRow, columnIndex, expressionRanges[index]._endRow, columnIndex);
											}
										}
										expressionRanges[index].SetDirty(false);
										if (affectToDependencies)
											MoveToUntouchedCalcNode(index);
									}
								}
							}
							// The tail check ends the walk even when the tail still has a non-zero
							// link, so entries past this node's tail are never visited.
							if (index == tailIndex)
								break;
							index = nextIndex;
						} while (index != 0);
					}
				}
				ResumeProcessingUntouchedExpressionRanges(flag1, notifyUI, true, true);
			}
		}

		/// <summary>
		/// Removes a defined name, or replaces it when replacedDefinedName is not null, and updates
		/// every formula that refers to it. The name collections of the workbook and its external
		/// workbooks are prepared first, and formulas are then dirtied or rewritten.
		/// </summary>
		internal void OnDefinedNameRemoved(Workbook workbook, DefinedName removedDefinedName, DefinedName replacedDefinedName, bool notifyUI = false)
		{
			// One AdjustExpressionData describes the removal and carries the parser for this
			// workbook; the same instance is passed to every name collection.
			var data = new AdjustExpressionData();

			data.Type = AdjustType.RemoveDefinedName;
			data.RemovedDefinedName = removedDefinedName;
			data.ReplacedDefinedName = replacedDefinedName;

			data.SetParser(workbook._formulaEngine, workbook._workbookSet._calcEngine._evaluationContext);

			// Besides preparing the collections, this sets `_definedNameAdjusted` on data when any
			// collection was adjusted, which is read just below.
			StartAdjustNamesInWorkbook(workbook, ref data);

			bool anotherBookHasDefinedNames = data._definedNameAdjusted;

			if (_untouchedCalcNode.HeadExpressionRangeIndex != 0
				|| _processedCalcNode.HeadExpressionRangeIndex != 0
				|| _volatileAsyncCalcNode.HeadExpressionRangeIndex != 0
				|| _untouchedCalcNode.HeadExpressionRangeIndex != 0
				|| _circularCalcNode.HeadExpressionRangeIndex != 0)
			{
				bool flag1 = SuspendProcessingUntouchedExpressionRanges();

				// True when no collection was adjusted and there is no replacement. Formulas then
				// only need to be marked dirty, not rewritten.
				bool flag2 = (!anotherBookHasDefinedNames && replacedDefinedName == null);

				var expressionRanges = _expressionRanges;
				// View lists are not walked here, unlike in OnDefinedNameModified.
				foreach (var ci in nonViewCalcNodes)
				{
					if (ci.HeadExpressionRangeIndex != 0)
					{
						int tailIndex = ci.TailExpressionRangeIndex;
						int index = ci.HeadExpressionRangeIndex;
						do
						{
							int nextIndex = expressionRanges[index]._nextIndex;
							var expression = expressionRanges[index].Expression;
							if (expression != null && (expression._exprFlags & ExpressionFlags.HasDefinedName) != 0)
							{
								var container = expressionRanges[index].Container;
								var bookForExp = container.GetWorkbook();
								if (flag2)
								{
									if (expressionRanges[index].CalcNodeType != CalcNodeType.Untouched && expression.ContainsDefinedName(removedDefinedName))
									{
										expressionRanges[index].SetDirty(false);
										if (expressionRanges[index].CalcNodeType != CalcNodeType.Untouched)
											MoveToUntouchedCalcNode(index);
									}
								}
								else
								{
									// Returns the same instance when the expression is unaffected,
									// null when it can no longer stand, or a rewritten expression.
									var newExp = expression.OnRemovedDefinedName(removedDefinedName, replacedDefinedName, bookForExp._formulaEngine);
									if (!ReferenceEquals(expression, newExp))
									{
										var worksheet = container.GetWorksheet();
										// An external-variable entry hands the new expression,
										// which may be null, to its container instead of being
										// rewritten here.
										if (expressionRanges[index].CalcNodeType == CalcNodeType.ExternalVariable)
										{
											container.OnDefinedNameUpdated(newExp);
										}
										else if (newExp == null)
										{
											// A lost array formula has its ranges reset; nextIndex
											// goes by ref because the reset can unlink entries
											// ahead in the walk.
											if (expression.IsArrayFormula())
												ResetArrayFormulaRanges((ArrayFormulaExpression)expression, ref nextIndex);
											else if (expressionRanges[index].CalcNodeType != CalcNodeType.Untouched)
											{
												expressionRanges[index].SetDirty(false);
												if (expressionRanges[index].CalcNodeType != CalcNodeType.Untouched)
													MoveToUntouchedCalcNode(index);
											}
										}
										else if (expression.IsArrayFormula())
										{
											// tailIndex is passed too, so the replacement can keep
											// the walk's next index valid when it relinks entries
											// up to this node's tail.
											ReplaceArrayFormulaExpression(worksheet, (ArrayFormulaExpression)expression, (ArrayFormulaExpression)newExp, index, ref nextIndex, tailIndex);
										}
										else
										{
											int row = expressionRanges[index]._startRow;
											int endRow = expressionRanges[index]._endRow;
											var cd = container.ColumnData;
											int columnIndex = cd.ColumnIndex;

											// The interned expression is stored for the whole row
											// block while cached values are kept, and dependents
											// of that block are then asked to be notified.
											cd.SetExpressionWithoutChangingValue(row, endRow, Intern(newExp));
											RequestNotifyDependencyRange((WorksheetBase)worksheet, row, columnIndex, endRow, columnIndex);
											// The array is re-read after the store call, since
											// that call can replace `_expressionRanges`, and later
											// indexing must use the current one.
											expressionRanges = _expressionRanges;
										}
									}
								}
							}
							if (index == tailIndex)
								break;
							index = nextIndex;
						} while (index != 0);
					}
				}

				// The finish step runs only when the start step adjusted some collection, both
				// here and when no list held an entry.
				if (anotherBookHasDefinedNames)
					FinishAdjustNamesInWorkbook(workbook);
				ResumeProcessingUntouchedExpressionRanges(flag1, notifyUI, true, true);
			}
			else if (anotherBookHasDefinedNames)
				FinishAdjustNamesInWorkbook(workbook);
		}

		/// <summary>
		/// Ends a name adjustment on the workbook's own names and then on the names of each
		/// external workbook's owner, reading the raw buffer up to `_size`.
		/// </summary>
		private void FinishAdjustNamesInWorkbook(WorkbookBase workbook)
		{
			var names = workbook._names;
			names.FinishAdjustNames();
			var book = workbook as Workbook;
			if (book != null)
			{
				var arr = book._externalWorkbooks;
				var c = arr._size;
				var buffer = arr._innerArray;
				for (int i = 0; i < c; i++)
				{
					var externalWorkbook = buffer[i];
					var bookNames = externalWorkbook._ownerWorkbook._names;
					bookNames.FinishAdjustNames();
				}
			}
		}

		/// <summary>
		/// Returns true as soon as the workbook or any external workbook's owner has defined names,
		/// and false when none do or there are no external workbooks.
		/// </summary>
		private bool HasDefinedNames(WorkbookBase workbook)
		{
			var names = workbook._names;
			if (names.ContainsDefinedNames())
				return true;
			var book = workbook as Workbook;
			if (book != null)
			{
				var arr = book._externalWorkbooks;
				var c = arr._size;
				var buffer = arr._innerArray;
				for (int i = 0; i < c; i++)
				{
					var externalWorkbook = buffer[i];
					var bookNames = externalWorkbook._ownerWorkbook._names;
					if (bookNames.ContainsDefinedNames())
						return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Starts the adjustment on the workbook's names and on each external owner's names. All of
		/// them share one data by ref, so any of them can set the adjusted flag that
		/// OnDefinedNameRemoved reads afterwards.
		/// </summary>
		private void StartAdjustNamesInWorkbook(WorkbookBase workbook, ref AdjustExpressionData data)
		{
			var names = workbook._names;
			names.StartAdjustNames(ref data);

			var book = workbook as Workbook;
			if (book != null)
			{
				var arr = book._externalWorkbooks;
				var c = arr._size;
				var buffer = arr._innerArray;
				for (int i = 0; i < c; i++)
				{
					buffer[i]._ownerWorkbook._names.StartAdjustNames(ref data);
				}
			}
		}

		/// <summary>
		/// Parses the text as if it were entered at the given cell, so relative references are
		/// resolved against contextRow and contextColumn. The context is exited again before the
		/// parse result is returned.
		/// </summary>
		internal bool TryParseExpression(string formulaText, Worksheet worksheet, int contextRow, int contextColumn, out Expression expression)
		{
			var workbook = worksheet._workbook;
			var engine = workbook._formulaEngine;
			engine.EnterContext(worksheet, contextRow, contextColumn);
			bool result = engine.Parse(formulaText, out expression, false);
			engine.ExitContext();

			return result;
		}

		/// <summary>
		/// Gives each reference in the tree an explicit source. With defaultRefSource null, the
		/// engine builds an active-sheet source; otherwise the default is wrapped around the
		/// reference. Expressions that already have a source are returned as they are.
		/// </summary>
		internal static Expression SetExplicitReferenceSource(Expression expression, IReferenceSource defaultRefSource, WorksheetBase scopedWorksheet, FormulaEngine engine)
		{
			Expression newExpr;
			switch (expression._exprType)
			{
				case ExpressionTypes.Reference3D:
				case ExpressionTypes.ReferenceSource:
					return expression;
				// A single cell becomes a one-cell range. For example, a reference to B2 gets the
				// RangeReference (B2, B2) under the default source.
				case ExpressionTypes.CellReference:
					if (defaultRefSource == null)
						newExpr = engine.CreateActiveReferenceSource(expression);
					else
					{
						var refExpr = (CellReferenceExpression)expression;
						newExpr = new SourceConstantOperatorExpression(
							new ReferenceSourceExpression(defaultRefSource),
							refExpr,
							defaultRefSource, new RangeReference(refExpr.ConstantValue, refExpr.ConstantValue));
					}

					break;
				case ExpressionTypes.RangeReference:
					var rangeRef = ((ConstantExpression<RangeReference>)(object)expression).ConstantValue;
					if (defaultRefSource == null)
						newExpr = engine.CreateActiveReferenceSource(expression);
					else if (rangeRef.IsAbsolute())
						newExpr = new AbsoluteSourceConstantOperatorExpression(new ReferenceSourceExpression(defaultRefSource), expression, defaultRefSource, rangeRef);
					else
						newExpr = new SourceConstantOperatorExpression(new ReferenceSourceExpression(defaultRefSource), expression, defaultRefSource, rangeRef);

					break;
				case ExpressionTypes.RangeOperator:
					var refOper = (ReferenceOperatorExpression)expression;
					var leftExpr = SetExplicitReferenceSource(refOper._leftExpr, defaultRefSource, scopedWorksheet, engine);
					var rightExpr = SetExplicitReferenceSource(refOper._rightExpr, defaultRefSource, scopedWorksheet, engine);
					// The operator is rebuilt only when one of its sides came back as a new
					// instance; otherwise the original tree is shared.
					if (!ReferenceEquals(leftExpr, refOper._leftExpr) || !ReferenceEquals(rightExpr, refOper._rightExpr))
						return RangeOperatorExpression.Create(engine, leftExpr, rightExpr, false);
					return expression;
				case ExpressionTypes.IntersectOperator:
					var interOper = (ReferenceOperatorExpression)expression;
					leftExpr = SetExplicitReferenceSource(interOper._leftExpr, defaultRefSource, scopedWorksheet, engine);
					rightExpr = SetExplicitReferenceSource(interOper._rightExpr, defaultRefSource, scopedWorksheet, engine);
					if (!ReferenceEquals(leftExpr, interOper._leftExpr) || !ReferenceEquals(rightExpr, interOper._rightExpr))
						return IntersectOperatorExpression.Create(leftExpr, rightExpr);
					return expression;
				case ExpressionTypes.UnionOperator:
					var unionOper = (ReferenceOperatorExpression)expression;
					leftExpr = SetExplicitReferenceSource(unionOper._leftExpr, defaultRefSource, scopedWorksheet, engine);
					rightExpr = SetExplicitReferenceSource(unionOper._rightExpr, defaultRefSource, scopedWorksheet, engine);
					if (!ReferenceEquals(leftExpr, unionOper._leftExpr) || !ReferenceEquals(rightExpr, unionOper._rightExpr))
						return UnionOperatorExpression.Create(leftExpr, rightExpr);
					return expression;
				case ExpressionTypes.DefinedName:
					// Local variables are left alone. A worksheet-scoped name is wrapped with its
					// own sheet. A name with no workbook that also exists in the scoped sheet's
					// dictionary is replaced by that sheet's name of the same text. Any other name
					// is returned unchanged.
					if ((expression._exprFlags & ExpressionFlags.LocalVariable) == 0)
					{
						var name = (DefinedName)((DefinedNameExpression)expression).GetDefinedName();
						if (name._worksheet != null)
							newExpr = new DefinedNameScopedExpression(new ReferenceSourceExpression(name._worksheet), expression);
						else if (scopedWorksheet != null && name._workbook == null && scopedWorksheet._definedNameDict != null &&
								 scopedWorksheet._definedNameDict.TryGetValue(name.Name, out var nameInWorksheet))
							newExpr = new DefinedNameScopedExpression(new ReferenceSourceExpression(scopedWorksheet), new DefinedNameExpression<DefinedName>(nameInWorksheet));
						else return expression;
					}
					else return expression;
					break;
				case ExpressionTypes.ErrorValue:
					// Only #REF! errors are wrapped, so a broken reference keeps a source; other
					// errors pass through.
					if (((ErrorExpression)expression).ConstantValue == CalcError.InvalidReference)
					{
						if (defaultRefSource == null)
							newExpr = engine.CreateActiveReferenceSource(expression);
						else
							newExpr = new SourceErrorOperatorExpression(
								new ReferenceSourceExpression(defaultRefSource),
								expression, CalcError.InvalidReference);
					}
					else return expression;
					break;
				default:
					newExpr = expression;
					var isNew = true;
					// Only children flagged DeferResolving or LocalVariable are visited. The node
					// is cloned once, on the first child that changes, and later changes go into
					// that same clone.
					for (int i = 0, c = expression.ExpressionCount; i < c; i++)
					{
						var item = expression.GetExpression(i);
						if ((item._exprFlags & (ExpressionFlags.DeferResolving | ExpressionFlags.LocalVariable)) != 0)
						{
							var newItem = SetExplicitReferenceSource(item, defaultRefSource, scopedWorksheet, engine);
							if (!ReferenceEquals(newItem, item))
							{
								if (isNew)
								{
									newExpr = expression.Clone(engine);
									isNew = false;
								}

								newExpr.SetExpression(i, newItem);
							}
						}
					}
					if (isNew)
						return expression;
					break;
			}

			// Whitespace moves to the new expression and is cleared on the old one, so the two do
			// not both hold it.
			newExpr._suffixWhitespace = expression._suffixWhitespace;
			newExpr._prefixWhitespace = expression._prefixWhitespace;
			expression._prefixWhitespace = expression._suffixWhitespace = null;
			return newExpr;
		}

		/// <summary>
		/// Maps a source operand to its new source. The current source maps to the target.
		/// Otherwise a match in sourceWorksheets maps to the sheet at the same index in
		/// copiedWorksheets. For example, with sources [A, B] and copies [A2, B2], B becomes B2. It
		/// returns false when neither rule applies.
		/// </summary>
		private static bool TryGetRetargetedSource(ConstantExpression<IReferenceSource> leftExpr, IReferenceSource currentRefSource, IReferenceSource targetRefSource,
			IReferenceSource[] sourceWorksheets, IReferenceSource[] copiedWorksheets, out Expression newLeftExpr)
		{

			if (ReferenceEquals(leftExpr.ConstantValue, currentRefSource))
			{
				newLeftExpr = new ReferenceSourceExpression(targetRefSource);
				return true;
			}

			if (sourceWorksheets != null)
			{
				int i = Array.IndexOf(sourceWorksheets, leftExpr.ConstantValue);
				if (i >= 0)
				{
					newLeftExpr = new ReferenceSourceExpression(copiedWorksheets[i]);
					return true;
				}
			}

			newLeftExpr = null;
			return false;
		}

		/// <summary>
		/// Moves references from currentRefSource to targetRefSource, and optionally from sheets in
		/// sourceWorksheets to their copies. It returns the same instance when nothing changes.
		/// </summary>
		internal static Expression RetargetReferenceSource(Expression expression, IReferenceSource currentRefSource, IReferenceSource targetRefSource, FormulaEngine engine, bool includeDefinedName = true,
			IReferenceSource[] sourceWorksheets = null, IReferenceSource[] copiedWorksheets = null)
		{
			Expression clone = expression;
			var isNew = true;
			var checkItems = true;
			switch (expression._exprType)
			{
				case ExpressionTypes.ReferenceSource:
					var refOper = (ReferenceOperatorExpression)expression;
					var leftExpr = (ConstantExpression<IReferenceSource>)refOper._leftExpr;
					var rightExpr = RetargetReferenceSource(refOper._rightExpr, currentRefSource, targetRefSource, engine, includeDefinedName, sourceWorksheets, copiedWorksheets);
					// A sourced defined name whose inner part came back unchanged is kept whole,
					// even when its source would match; its source is not retargeted here.
					if (rightExpr._exprType == ExpressionTypes.DefinedName && ReferenceEquals(rightExpr, refOper._rightExpr))
						return expression;
					Expression newLeftExpr;
					if (TryGetRetargetedSource(leftExpr, currentRefSource, targetRefSource, sourceWorksheets, copiedWorksheets, out newLeftExpr))
						clone = SourceOperatorExpression.Create(engine, ref newLeftExpr, rightExpr);
					else if (!ReferenceEquals(rightExpr, refOper._rightExpr))
						clone = SourceOperatorExpression.Create(engine, ref refOper._leftExpr, rightExpr);
					else
						return expression;
					// The node was rebuilt from retargeted parts, so its children are not walked
					// again below.
					checkItems = false;
					break;
				case ExpressionTypes.Reference3D:
					var ref3dExpr = (Reference3DOperatorExpression)expression;
					var wsExpr1 = (ReferenceSourceExpression)ref3dExpr._leftExpr;
					var wsExpr2 = (ReferenceSourceExpression)ref3dExpr._rightExpr;
					// The two ends of a 3D reference are retargeted on their own, so one end can
					// move while the other stays.
					if (TryGetRetargetedSource(wsExpr1, currentRefSource, targetRefSource, sourceWorksheets, copiedWorksheets, out newLeftExpr))
					{
						if (TryGetRetargetedSource(wsExpr2, currentRefSource, targetRefSource, sourceWorksheets, copiedWorksheets, out var newRightExpr))
							clone = Reference3DOperatorExpression.Create(newLeftExpr, newRightExpr);
						else
							clone = Reference3DOperatorExpression.Create(newLeftExpr, wsExpr2);
					}
					else if (TryGetRetargetedSource(wsExpr2, currentRefSource, targetRefSource, sourceWorksheets, copiedWorksheets, out newLeftExpr))
					{
						clone = Reference3DOperatorExpression.Create(wsExpr1, newLeftExpr);
					}
					else
						return expression;
					checkItems = false;
					break;
				// Plain references and errors carry no source of their own, so they are returned
				// unchanged.
				case ExpressionTypes.CellReference:
				case ExpressionTypes.RangeReference:
				case ExpressionTypes.ErrorValue:
					return expression;
				case ExpressionTypes.IntersectOperator:
				case ExpressionTypes.RangeOperator:
					var biOper = (ReferenceOperatorExpression)expression;
					var interLeftExpr = RetargetReferenceSource(biOper._leftExpr, currentRefSource, targetRefSource, engine, includeDefinedName, sourceWorksheets, copiedWorksheets);
					rightExpr = RetargetReferenceSource(biOper._rightExpr, currentRefSource, targetRefSource, engine, includeDefinedName, sourceWorksheets, copiedWorksheets);
					if (!ReferenceEquals(interLeftExpr, biOper._leftExpr) || !ReferenceEquals(rightExpr, biOper._rightExpr))
					{
						if (expression._exprType == ExpressionTypes.IntersectOperator)
							clone = IntersectOperatorExpression.Create(interLeftExpr, rightExpr);
						else
							clone = RangeOperatorExpression.Create(engine, interLeftExpr, rightExpr, false);
						checkItems = false;
						break;
					}
					return expression;
				case ExpressionTypes.UnionOperator:
					var unionOper = (ReferenceOperatorExpression)expression;
					var unionLeftExpr = RetargetReferenceSource(unionOper._leftExpr, currentRefSource, targetRefSource, engine, includeDefinedName, sourceWorksheets, copiedWorksheets);
					rightExpr = RetargetReferenceSource(unionOper._rightExpr, currentRefSource, targetRefSource, engine, includeDefinedName, sourceWorksheets, copiedWorksheets);
					if (!ReferenceEquals(unionLeftExpr, unionOper._leftExpr) || !ReferenceEquals(rightExpr, unionOper._rightExpr))
					{
						clone = UnionOperatorExpression.Create(unionLeftExpr, rightExpr);
						checkItems = false;
						break;
					}
					return expression;
				case ExpressionTypes.DefinedName:
					if (includeDefinedName)
					{
						var name = (DefinedName)((DefinedNameExpression)expression).GetDefinedName();

						WorksheetBase srcWorksheet = null;
						// A name owned by the current workbook, or by a sheet that is current or
						// listed in sourceWorksheets, is looked up by the same text in the target
						// sheet or the copied sheet. In the workbook case the target must be a
						// WorksheetBase.
						if (ReferenceEquals(name._workbook, currentRefSource))
							srcWorksheet = (WorksheetBase)targetRefSource;
						else if (name._worksheet != null)
						{
							if (ReferenceEquals(name._worksheet, currentRefSource))
								srcWorksheet = (WorksheetBase)targetRefSource;
							else if (sourceWorksheets != null)
							{
								int i1 = Array.IndexOf(sourceWorksheets, name._worksheet);
								if (i1 >= 0)
									srcWorksheet = (WorksheetBase)copiedWorksheets[i1];
							}
						}

						if (srcWorksheet != null)
						{
							// If the chosen sheet has no name with that text, the original
							// expression is returned.
							var n = srcWorksheet.GetNames().GetInternal(name.Name, srcWorksheet);
							if (n != null)
							{
								clone = new DefinedNameScopedExpression(new ReferenceSourceExpression(targetRefSource), new DefinedNameExpression<DefinedName>(n));
								checkItems = false;
								break;
							}
						}
					}
					return expression;
				// For a delegate, a changed inner expression yields a new delegate with cloned
				// arguments. isNew is cleared so the child loop below writes into that delegate
				// instead of cloning again.
				case ExpressionTypes.Custom:
					var item = (DelegateExpression)expression;
					var subExpression1 = item.Expression;
					var subExpression2 = RetargetReferenceSource(subExpression1, currentRefSource, targetRefSource, engine, includeDefinedName, sourceWorksheets, copiedWorksheets);
					if (!ReferenceEquals(subExpression2, subExpression1))
					{
						clone = new DelegateExpression(subExpression2, ArrayHelper.Clone(item._arguments));
						isNew = false;
					}
					break;
			}

			if (checkItems)
			{
				for (int i = 0, c = expression.ExpressionCount; i < c; i++)
				{
					Expression item = expression.GetExpression(i);
					// Besides deferred and local items, children that contain defined names are
					// also visited, since those may need re-scoping.
					if ((item._exprFlags & (ExpressionFlags.DeferResolving | ExpressionFlags.LocalVariable | ExpressionFlags.HasDefinedName)) != 0)
					{
						var newItem = RetargetReferenceSource(item, currentRefSource, targetRefSource, engine, includeDefinedName, sourceWorksheets, copiedWorksheets);
						if (!ReferenceEquals(newItem, item))
						{
							if (isNew)
							{
								clone = expression.Clone(engine);
								isNew = false;
							}

							clone.SetExpression(i, newItem);
						}
					}
				}
			}

			// Whitespace is copied to a new result; the original keeps its own copy, unlike in
			// SetExplicitReferenceSource.
			if (!ReferenceEquals(clone, expression))
			{
				clone._prefixWhitespace = expression._prefixWhitespace;
				clone._suffixWhitespace = expression._suffixWhitespace;
			}

			return clone;
		}

		internal static Expression MapIdToTableObject(Expression expression, Workbook workbook, bool convertToError = false)
		{
			return expression;
		}
		internal static Expression MapTableObjectToId(Expression expression, Workbook workbook)
		{
			return expression;
		}
	}
}
