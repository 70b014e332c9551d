/*
 * Compiles a parsed formula into an evaluable form and runs it for single cells, array ranges and
 * batches of buffered cells. The constructor walks the parse tree once. It moves cell and table
 * references into snapshot.Values and unresolved names into snapshot.Dependencies, leaving tokens
 * that hold their positions, and Root turns that tree into Argument nodes on first use. A
 * single-cell calculation swaps in a private copy of the evaluation context, positions it on the
 * target cell, calls UpdateDependencies to rebind references and names for that position,
 * evaluates Root, then restores the saved context. Names are bound through ResolveName, and
 * ResolveRecursion flags defined names that refer back to themselves.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Holds mutable position and context state between calls; isCalculating marks a calculation in
    /// progress so that nested single-cell calls take their re-entrant branches.
    /// </summary>
    internal class Formula2: CalcContext
	{
		/// <summary>
		/// Current evaluation context; Sheet reads and writes this field, and single-cell
		/// calculations temporarily replace it with a copy.
		/// </summary>
		private CalcContextBase context;
		/// <summary>
		/// Values holds the reference objects that IndexTokens point at by position; Dependencies
		/// holds the FormulaRef slots that AttributeTokens point at.
		/// </summary>
		private CalcSnapshot snapshot;
		private Tuple<string, int>[] namedSlots;
		private Argument root;
		private ISheetLookup sheetLookup;
		private bool hasFunctionRef;
		/// <summary>
		/// Set by UpdateDependencies and read by FormulaRef.Evaluate to decide whether to keep an
		/// evaluated result.
		/// </summary>
		private bool canCache;
		private bool allAbsolute;
		/// <summary>
		/// True while a top-level calculation runs; nested CalculateAt calls then take the
		/// re-entrant branch, and the batch methods throw.
		/// </summary>
		private bool isCalculating;
		private string formulaText;
		private FormulaContext3 formulaContext;
		private bool isArrayResult;
		/// <summary>
		/// Bitwise union of the ResultCategory of every qualified function in the tree; any value
		/// other than None disables caching.
		/// </summary>
		private AxisKind resultCategory;
		private FormulaToken2 rootToken;
		private bool isLambda;
		private ArrayFormulaAnalyzer analyzer;

		/// <summary>
		/// Contexts saved before a calculation swaps in a copy; they are popped in finally, so the
		/// caller's context comes back even when evaluation throws.
		/// </summary>
		private readonly Stack<CalcContext2> contextStack = new Stack<CalcContext2>();
		/// <summary>
		/// -1 means nothing is bound yet, so the first UpdateDependencies call sees a change for
		/// any non-negative sheet index or offset and forces name resolution.
		/// </summary>
		private int lastSheetIndex = -1;
		private int lastColumnOffset = -1;

		/// <summary>
		/// When true, single-cell calculations lock a CalculationTarget, and the batch methods hand
		/// their work to NotifyCells instead of calculating in place.
		/// </summary>
		public bool useLocking;

		/// <summary>
		/// Guards the Sheet setter against re-entry: setting a dependency's Scope sets its
		/// formula's Sheet, which can lead back here through names that refer to each other.
		/// </summary>
		private bool isSettingSheet;

		/// <summary>
		/// Position of the latest non-lambda Evaluate call; together with evaluationDepth it
		/// detects a name being evaluated again at the same cell.
		/// </summary>
		private string lastSheetName;
		private int lastRow;
		private int lastColumn;
		private int evaluationDepth;

		public Argument Root
		{
			get
			{
				// Built on first read from rootToken; a Clone shares rootToken but not this tree,
				// so it builds its own nodes on first use.
				if (root == null)
				{
					root = this.CreateCalcNode(rootToken);
					root.Context = this;
				}
				return root;
			}
			set
			{
				root = value;
			}
		}

		public bool HasFunctionRef
		{
			get
			{
				return hasFunctionRef;
			}
		}

		/// <summary>
		/// Copies per-instance state so the clone can be bound to another context. The snapshot is
		/// cloned through CalcSnapshot.Clone, while the token tree, analyzer and lookup are shared
		/// and the flags are copied as values. Root is not copied, so the clone builds a fresh
		/// Argument tree from rootToken when it is first read.
		/// </summary>
		public Formula2 Clone()
		{
			Formula2 clone = new Formula2();
			if (context != null)
			{
				clone.context = context.Copy();
			}
			clone.lastSheetIndex = lastSheetIndex;
			clone.lastColumnOffset = lastColumnOffset;
			if (snapshot != null)
			{
				clone.snapshot = snapshot.Clone();
			}
			if (namedSlots != null)
			{
				clone.namedSlots = new Tuple<string, int>[namedSlots.Length];
				for (int i = 0; i < namedSlots.Length; i++)
				{
					Tuple<string, int> tuple = namedSlots[i];
					if (tuple != null)
					{
						Tuple<string, int> value = new Tuple<string, int>(tuple.Item1, tuple.Item2);
						clone.namedSlots[i] = value;
					}
				}
			}
			clone.context = context;
			clone.rootToken = rootToken;
			clone.analyzer = analyzer;
			clone.sheetLookup = sheetLookup;
			clone.hasFunctionRef = hasFunctionRef;
			clone.canCache = canCache;
			clone.allAbsolute = allAbsolute;
			clone.isCalculating = isCalculating;
			clone.formulaText = formulaText;
			clone.formulaContext = formulaContext;
			clone.isArrayResult = isArrayResult;
			clone.resultCategory = resultCategory;
			clone.isLambda = isLambda;
			return clone;
		}

		public FormulaContext3 NumberFormat
		{
			get
			{
				return formulaContext;
			}
		}

		public bool IsArrayResult
		{
			get
			{
				return isArrayResult;
			}
		}

		/// <summary>
		/// Setting the property rebinds the Owner of every value reference and the Scope of every
		/// dependency to the new context, which in turn repoints any formula bound to a dependency.
		/// A value that is not a CalcContextBase leaves context null, and snapshot must already be
		/// set.
		/// </summary>
		public CalcContext2 Sheet
		{
			get
			{
				return context;
			}
			set
			{
				// A nested set on this instance during propagation is ignored, which stops the
				// walk when formulas reference each other in a cycle.
				if (!isSettingSheet)
				{
					isSettingSheet = true;
					try
					{
						context = (value as CalcContextBase);
						CalcReferenceBase[] array = snapshot.Values;
						for (int i = 0; i < array.Length; i++)
						{
							CalcReferenceBase reference = array[i];
							reference.Owner = context;
						}
						FormulaRef[] array2 = snapshot.Dependencies;
						for (int j = 0; j < array2.Length; j++)
						{
							FormulaRef formulaRef = array2[j];
							formulaRef.Scope = context;
						}
					}
					finally
					{
						isSettingSheet = false;
					}
				}
			}
		}

		public CalcSettings SheetHost
		{
			get
			{
				return this.Sheet.SheetContext;
			}
		}

		public CalcSnapshot Graph
		{
			get
			{
				return snapshot;
			}
		}

		public bool CanCache
		{
			get
			{
				return canCache;
			}
		}

		public Formula2()
		{
		}

		/// <summary>
		/// BuildTree rewrites the analyzer's parse tree once. The lists it fills become the
		/// snapshot arrays, whose positions the IndexToken and AttributeToken nodes store.
		/// </summary>
		public Formula2(string text, ArrayFormulaAnalyzer formulaAnalyzer, IWorkbookModel workbook, ISheetLookup lookup, FormulaContext3 contextKind)
		{
			contextStack = new Stack<CalcContext2>();
			lastSheetIndex = -1;
			lastColumnOffset = -1;
			sheetLookup = lookup;
			formulaContext = contextKind;
			formulaText = text;
			analyzer = formulaAnalyzer;
			isArrayResult = analyzer.IsSingleCellArray;
			FunctionToken function = analyzer.Root as FunctionToken;
			// A formula whose root is a LAMBDA call is never cached and skips the same-cell check
			// in Evaluate.
			isLambda = (function != null && function.FunctionName == "LAMBDA");
			List<CalcReferenceBase> list = new List<CalcReferenceBase>();
			List<FormulaRef> list2 = new List<FormulaRef>();
			List<CalcReferenceBase> list3 = new List<CalcReferenceBase>();
			List<CalcReferenceBase[]> list4 = new List<CalcReferenceBase[]>();
			rootToken = this.BuildTree(analyzer.Root, list, list2, list3, list4, workbook);
			snapshot = new CalcSnapshot();
			snapshot.Values = list.ToArray();
			snapshot.Dependencies = list2.ToArray();
			// The evaluator comes from the workbook and carries the formula kind as its options.
			context = workbook.CreateEvaluator();
			context.Options = formulaContext;
		}

		/// <summary>
		/// Returns a copy of token with parentheses removed and references replaced by indexes.
		/// Each valid cell range or table reference is appended to references and replaced by an
		/// IndexToken holding its position, so the third reference met becomes IndexToken(2). Names
		/// without a resolver, and functions without a qualifier, become AttributeTokens that index
		/// names.
		/// </summary>
		private FormulaToken2 BuildTree(FormulaToken2 token, IList<CalcReferenceBase> references, IList<FormulaRef> names, IList<CalcReferenceBase> extraReferences, IList<CalcReferenceBase[]> referenceGroups, IWorkbookModel workbook)
		{
			// Nested parentheses such as ((A1)) unwrap to the inner token, because grouping is
			// already expressed by the shape of the tree.
			while (token is ParenthesisToken)
			{
				token = token.Arguments[0];
			}
			if (token == null)
			{
				return null;
			}
			FormulaToken2 result = null;
			if (token is CellRangeToken)
			{
				CellRangeToken rangeToken = (CellRangeToken)token;
				// An invalid reference is kept as a #REF! error token over the same text span and
				// adds nothing to references.
				if (rangeToken.Reference.IsError)
				{
					result = new ErrorToken(rangeToken.StartIndex, rangeToken.EndIndex, CalcError.Ref);
				}
				else
				{
					int count = references.Count;
					references.Add(workbook.CreateFormula(rangeToken.Reference, false));
					result = new IndexToken(count, rangeToken.ValueType);
				}
			}
			else if (token is TableReferenceToken)
			{
				TableReferenceToken tableToken = (TableReferenceToken)token;
				int count2 = references.Count;
				references.Add(workbook.ResolveFormulaResult(tableToken.SheetIndex, tableToken.TableName, tableToken.Area, tableToken.ColumnStart, tableToken.ColumnEnd));
				result = new IndexToken(count2, ValueKindFlags.RangeReference);
			}
			else if (token is NameToken)
			{
				NameToken nameToken = (NameToken)token;
				// Without a resolver, the name is bound later through a FormulaRef; NeedsPrefix
				// becomes IsMarked, and UpdateDependencies skips marked slots.
				if (nameToken.Resolver == null)
				{
					int count3 = names.Count;
					FormulaRef formulaRef = new FormulaRef(nameToken.SheetIndex, nameToken.SheetName, nameToken.Name);
					formulaRef.IsMarked = nameToken.NeedsPrefix;
					names.Add(formulaRef);
					result = new AttributeToken(count3);
				}
				else
				{
					result = token.CloneTree(false);
				}
			}
			else
			{
				FunctionToken function = token as FunctionToken;
				if (function != null)
				{
					// A function with no qualifier is treated as a call to a defined name. Sheet
					// index -1 and an empty sheet name make ResolveName search the sheet scope
					// first, then the workbook. IsOptional tells CreateCalcNode to pass the call's
					// arguments to the name.
					if (function.Qualifier == null)
					{
						int count4 = names.Count;
						names.Add(new FormulaRef(-1, string.Empty, function.FunctionName));
						result = new AttributeToken(count4);
						(result as AttributeToken).IsOptional = true;
					}
					else
					{
						if (function.Qualifier.IsVolatile2)
						{
							hasFunctionRef = true;
						}
						// resultCategory accumulates by bitwise OR; any value other than None
						// later blocks caching in UpdateDependencies.
						resultCategory |= function.Qualifier.ResultCategory;
					}
				}
				if (result == null)
				{
					result = token.CloneTree(false);
				}
				// Children are rebuilt recursively into the same lists, so positions count across
				// the whole formula in depth-first order; null children stay null to keep argument
				// positions.
				foreach (FormulaToken2 child in token.Arguments)
				{
					if (child != null)
					{
						result.Arguments.Add(this.BuildTree(child, references, names, extraReferences, referenceGroups, workbook));
					}
					else
					{
						result.Arguments.Add(child);
					}
				}
			}
			// Applied to every result kind, including index and attribute tokens, so argument
			// groups on any token are rebuilt.
			this.CopyArgumentGroups(result, token, references, names, extraReferences, referenceGroups, workbook);
			result.IsDynamic = token.IsDynamic;
			return result;
		}

		/// <summary>
		/// Rebuilds the argument groups of source on target, replacing whatever target holds. A
		/// null group stays null so that group positions are kept. Every other group becomes a
		/// PlaceholderToken with the same text span, and its children pass through BuildTree, so
		/// they share the reference and name lists.
		/// </summary>
		private void CopyArgumentGroups(FormulaToken2 target, FormulaToken2 source, IList<CalcReferenceBase> references, IList<FormulaRef> names, IList<CalcReferenceBase> extraReferences, IList<CalcReferenceBase[]> referenceGroups, IWorkbookModel workbook)
		{
			if (source.ArgumentGroups.Count == 0)
			{
				return;
			}
			target.ArgumentGroups.Clear();
			foreach (FormulaToken2 group in source.ArgumentGroups)
			{
				if (group == null)
				{
					target.ArgumentGroups.Add(null);
				}
				else
				{
					PlaceholderToken placeholder = new PlaceholderToken(group.StartIndex, group.EndIndex);
					foreach (FormulaToken2 child in group.Arguments)
					{
						placeholder.Arguments.Add(this.BuildTree(child, references, names, extraReferences, referenceGroups, workbook));
					}
					target.ArgumentGroups.Add(placeholder);
				}
			}
		}

		/// <summary>
		/// Maps one rewritten token to its runtime Argument. Literal tokens become value arguments,
		/// while IndexToken and AttributeToken look up the snapshot slot at their stored position,
		/// so the snapshot must be the one built with this tree. Any other token kind returns null.
		/// </summary>
		public Argument CreateCalcNode(FormulaToken2 token)
		{
			if (token is MissingToken)
			{
				return new EmptyArgument();
			}
			if (token is NumberToken)
			{
				return new NumberArgument(((NumberToken)token).Value);
			}
			if (token is TextToken)
			{
				return new TextArgument(((TextToken)token).Text);
			}
			if (token is LogicalToken)
			{
				return new LogicalArgument(((LogicalToken)token).Flag);
			}
			if (token is ErrorToken)
			{
				return new ErrorArgument(((ErrorToken)token).Code);
			}
			if (token is ArrayToken)
			{
				return new ReferenceArgument(this.Sheet, ((ArrayToken)token).Values)
				{
					IsRange = token.IsDynamic
				};
			}
			if (token is IndexToken)
			{
				return new ReferenceArgument(snapshot.Values[((IndexToken)token).Position])
				{
					IsRange = token.IsDynamic
				};
			}
			AttributeToken attribute = token as AttributeToken;
			if (attribute != null)
			{
				NamedReference namedReference = new NamedReference(snapshot.Dependencies[attribute.Position])
				{
					IsRange = token.IsDynamic
				};
				// For a function-style call to a name, the call's own arguments are pushed onto
				// the name's Results as one ArgumentList; a call with no arguments pushes an empty
				// list.
				if (attribute.IsOptional)
				{
					List<Argument> list = new List<Argument>();
					if (token.Arguments.Count > 0)
					{
						list = this.CreateArguments(token);
					}
					ArgumentList item = new ArgumentList(this, list);
					namedReference.Results.Push(item);
				}
				if (attribute.ArgumentGroups.Count > 0)
				{
					this.PushArgumentGroups(token, namedReference);
				}
				return namedReference;
			}
			if (token is NameToken)
			{
				NameToken nameToken = (NameToken)token;
				return new FormulaArgument(nameToken.Name, nameToken.Resolver)
				{
					IsRange = token.IsDynamic
				};
			}
			FunctionToken function = token as FunctionToken;
			if (function != null)
			{
				List<Argument> list2 = new List<Argument>();
				foreach (FormulaToken2 child in function.Arguments)
				{
					Argument argument = this.CreateCalcNode(child);
					argument.IsFallback = child.IsOmitted;
					list2.Add(argument);
				}
				// LAMBDA and LET calls get their qualifier here, assigned on the token; LAMBDA
				// receives the argument nodes already built.
				if (FormulaUtil.IsLambdaFunction(function.FunctionName))
				{
					function.Qualifier = new LambdaFunction(this, list2);
				}
				if (FormulaUtil.IsLetFunction(function.FunctionName))
				{
					function.Qualifier = new LetFunction(this);
				}
				ArgumentList item2 = new ArgumentList(this, list2);
				FunctionCall call = new FunctionCall(function.Qualifier, item2);
				this.PushArgumentGroups(function, call);
				call.Cache = function.ArrayMode;
				call.IsRange = function.IsDynamic;
				// SavedResults is a separate stack made from Results when the call is built, so
				// later pops from Results leave it unchanged.
				call.SavedResults = new Stack<ArgumentReader>(call.Results);
				return call;
			}
			return null;
		}

		/// <summary>
		/// Walks the groups from last to first, so that on the Results stack group 0 ends on top
		/// and is popped first; with groups G0, G1 and G2, the pushes are G2, G1, G0.
		/// </summary>
		private void PushArgumentGroups(FormulaToken2 token, Argument target)
		{
			for (int i = token.ArgumentGroups.Count - 1; i >= 0; i--)
			{
				FormulaToken2 group = token.ArgumentGroups[i];
				List<Argument> list = this.CreateArguments(group);
				ArgumentList item = new ArgumentList(this, list);
				target.Results.Push(item);
			}
		}

		/// <summary>
		/// Null nodes are kept as null entries so positions match the token's arguments; each other
		/// node gets this formula as Context and takes IsFallback from the parent token's
		/// IsOmitted.
		/// </summary>
		private List<Argument> CreateArguments(FormulaToken2 token)
		{
			List<Argument> list = new List<Argument>();
			foreach (FormulaToken2 child in token.Arguments)
			{
				Argument argument = this.CreateCalcNode(child);
				if (argument == null)
				{
					list.Add(argument);
				}
				else
				{
					argument.Context = this;
					argument.IsFallback = token.IsOmitted;
					list.Add(argument);
				}
			}
			return list;
		}

		/// <summary>
		/// Evaluates the formula for one cell and returns its reference result; pending is set when
		/// the target's result is not yet valid. Both branches push the current context, evaluate
		/// on a copy and pop it in finally. The nested branch keeps isCalculating set and does not
		/// force rebinding, while the top-level branch forces rebinding and clears isCalculating
		/// when done.
		/// </summary>
		public CalcReferenceBase CalculateAt(IWorksheet3 sheet, int row, int column, CellRange4 range, out bool pending, bool hasError = false, CalculationTarget target = null)
		{
			pending = false;
			if (isCalculating)
			{
				// The nested call runs on its own copy, so the outer calculation's position, held
				// in the saved context, is left untouched.
				this.contextStack.Push(this.Sheet);
				this.Sheet = this.context.Copy();
				try
				{
					CalcState2 state = new CalcState2(this.Sheet);
					// For an array formula, the context is filled at the array's top-left cell and
					// the cell's place is kept as offsets. A range starting at row 2, column 3
					// with 4 rows and 2 columns, evaluated at row 4, column 3, gives CurrentRow 4,
					// RowAnchor 2, ColumnAnchor 2 and CurrentColumn 0.
					if (this.formulaContext == FormulaContext3.ArrayFormula)
					{
						this.context.FillRange(sheet, range.Row, range.Column);
						state.CurrentRow = range.RowCount;
						state.RowAnchor = range.ColumnCount;
						state.ColumnAnchor = row - range.Row;
						state.CurrentColumn = column - range.Column;
					}
					else
					{
						this.context.FillRange(sheet, row, column);
					}
					bool flag = false;
					bool owner = false;
					// When locking, a target is created if the caller gave none. Monitor.Enter
					// with ref owner records whether the lock was taken, and Exit below runs only
					// in that case.
					if (this.useLocking)
					{
						if (target == null)
						{
							target = new CalculationTarget(state.Sheet, row, column, range);
							flag = true;
						}
						target.Key = this;
						state.CurrentResult = target;
						Monitor.Enter(target, ref owner);
					}
					// Rebinds dependencies for the new position before evaluation; force is false
					// because the nested path does not force rebinding.
					this.UpdateDependencies(target, false, null, null);
					CalcReferenceBase result = this.Root.Evaluate(state);
					if (target != null)
					{
						if (!target.Result.IsValid)
						{
							pending = true;
							// A listener is registered only for a target created in this call; a
							// target supplied by the caller is left to that caller.
							if (flag)
							{
								state.Sheet.Workbook.CalcEngine.RegisterListener(new FormulaCalculation(target, this, true));
							}
						}
						if (owner)
						{
							Monitor.Exit(target);
						}
					}
					// A Busy state is turned into a fresh CalcRange carrying the Busy error in
					// place of the evaluated result.
					if (state.Error == CalcError.Busy)
					{
						CalcRange busyRange = new CalcRange(state.Context, true);
						busyRange.OnError(CalcError.Busy);
						return busyRange;
					}
					// A reference result is cloned first, so Transpose(true) changes the copy
					// rather than the object that evaluation returned.
					if (result != null && result.RefKind == ReferenceKind2.Reference)
					{
						result = result.Clone();
						result.Transpose(true);
					}
					return result;
				}
				catch
				{
					throw;
				}
				finally
				{
					// Restores the saved context and rebinds references and names to it.
					this.Sheet = this.contextStack.Pop();
					this.UpdateDependencies(null, false, null, null);
				}
			}
			this.isCalculating = true;
			this.contextStack.Push(this.Sheet);
			this.Sheet = this.context.Copy();
			CalcReferenceBase result2;
			try
			{
				CalcState2 state2 = null;
				if (this.formulaContext == FormulaContext3.ArrayFormula)
				{
					this.context.FillRange(sheet, range.Row, range.Column);
					state2 = new CalcState2(this.context)
					{
						CurrentRow = range.RowCount,
						RowAnchor = range.ColumnCount,
						ColumnAnchor = row - range.Row,
						CurrentColumn = column - range.Column
					};
				}
				else
				{
					this.context.FillRange(sheet, row, column);
					state2 = new CalcState2(this.context);
				}
				bool flag2 = false;
				bool owner2 = false;
				if (this.useLocking)
				{
					if (target == null)
					{
						target = new CalculationTarget(state2.Sheet, row, column, range);
						flag2 = true;
					}
					target.Key = this;
					state2.CurrentResult = target;
					Monitor.Enter(target, ref owner2);
				}
				// Top-level calls force rebinding for the new position.
				this.UpdateDependencies(target, true, null, null);
				CalcReferenceBase reference = this.Root.Evaluate(state2);
				if (target != null)
				{
					if (!target.Result.IsValid)
					{
						pending = true;
						if (flag2)
						{
							state2.Sheet.Workbook.CalcEngine.RegisterListener(new FormulaCalculation(target, this, true));
						}
					}
					if (owner2)
					{
						Monitor.Exit(target);
					}
				}
				if (state2.Error == CalcError.Busy)
				{
					CalcRange busyRange2 = new CalcRange(state2.Context, true);
					busyRange2.OnError(CalcError.Busy);
					return busyRange2;
				}
				if (reference != null && reference.RefKind == ReferenceKind2.Reference)
				{
					reference = reference.Clone();
					reference.Transpose(true);
				}
				result2 = reference;
			}
			catch
			{
				throw;
			}
			finally
			{
				this.Sheet = this.contextStack.Pop();
				// UpdateDependencies reads context.Sheet.Index, so rebinding is skipped when the
				// restored context has no sheet.
				if (this.context.Sheet != null)
				{
					this.UpdateDependencies(null, false, null, null);
				}
				this.isCalculating = false;
			}
			return result2;
		}

		/// <summary>
		/// Uses the same context handling as CalculateAt, but reduces the result to a CalcValue and
		/// passes hasError into the state. The top-level branch also reports pending when
		/// HasVolatile is true. It returns a value carrying state.Error when one is set, and a
		/// default CalcValue when evaluation yields null.
		/// </summary>
		public CalcValue CalculateArrayAt(IWorksheet3 sheet, int row, int column, CellRange4 range, out bool pending, bool hasError = false, CalculationTarget target = null)
		{
			pending = false;
			if (isCalculating)
			{
				this.contextStack.Push(this.context);
				this.Sheet = this.context.Copy();
				try
				{
					CalcState2 state = new CalcState2(this.Sheet);
					state.HasError = hasError;
					if (this.formulaContext == FormulaContext3.ArrayFormula)
					{
						this.context.FillRange(sheet, range.Row, range.Column);
						state.CurrentRow = range.RowCount;
						state.RowAnchor = range.ColumnCount;
						state.ColumnAnchor = row - range.Row;
						state.CurrentColumn = column - range.Column;
					}
					else
					{
						this.context.FillRange(sheet, row, column);
					}
					bool flag = false;
					bool owner = false;
					if (this.useLocking)
					{
						if (target == null)
						{
							target = new CalculationTarget(state.Sheet, row, column, range);
							flag = true;
						}
						target.Key = this;
						state.CurrentResult = target;
						Monitor.Enter(target, ref owner);
					}
					this.UpdateDependencies(target, false, null, null);
					// The nested path reduces the reference to a value directly, without the error
					// and lambda checks of the top-level path.
					CalcValue result = this.Root.Evaluate(state).Evaluate(state);
					if (target != null)
					{
						if (!target.Result.IsValid)
						{
							pending = true;
							if (flag)
							{
								state.Sheet.Workbook.CalcEngine.RegisterListener(new FormulaCalculation(target, this, false));
							}
						}
						if (owner)
						{
							Monitor.Exit(target);
						}
					}
					return result;
				}
				finally
				{
					this.Sheet = this.contextStack.Pop();
					this.UpdateDependencies(null, false, null, null);
				}
			}
			this.isCalculating = true;
			this.contextStack.Push(this.Sheet);
			this.Sheet = this.context.Copy();
			CalcValue result2;
			try
			{
				CalcState2 state2 = null;
				if (this.formulaContext == FormulaContext3.ArrayFormula)
				{
					this.context.FillRange(sheet, range.Row, range.Column);
					state2 = new CalcState2(this.context);
					state2.HasError = hasError;
					state2.CurrentRow = range.RowCount;
					state2.RowAnchor = range.ColumnCount;
					state2.ColumnAnchor = row - range.Row;
					state2.CurrentColumn = column - range.Column;
				}
				else
				{
					this.context.FillRange(sheet, row, column);
					state2 = new CalcState2(this.context);
					state2.HasError = hasError;
				}
				bool flag2 = false;
				bool owner2 = false;
				if (this.useLocking)
				{
					if (target == null)
					{
						target = new CalculationTarget(state2.Sheet, row, column, range);
						flag2 = true;
					}
					target.Key = this;
					state2.CurrentResult = target;
					Monitor.Enter(target, ref owner2);
				}
				this.UpdateDependencies(target, true, null, null);
				CalcReferenceBase reference = this.Root.Evaluate(state2);
				if (target != null)
				{
					if (!target.Result.IsValid || this.HasVolatile())
					{
						pending = true;
						if (flag2)
						{
							state2.Sheet.Workbook.CalcEngine.RegisterListener(new FormulaCalculation(target, this, false));
						}
					}
					if (owner2)
					{
						Monitor.Exit(target);
					}
				}
				if (state2.Error != CalcError.None)
				{
					result2 = new CalcValue
					{
						ErrorValue = state2.Error
					};
				}
				else if (reference != null)
				{
					// A lambda result is marked with the Calc error before being reduced to a
					// value.
					if (reference.RefKind == ReferenceKind2.Lambda)
					{
						reference.OnError(CalcError.Calc);
					}
					result2 = reference.Evaluate(state2);
				}
				else
				{
					result2 = default(CalcValue);
				}
			}
			finally
			{
				this.Sheet = this.contextStack.Pop();
				if (this.context.Sheet != null)
				{
					this.UpdateDependencies(null, false, null, null);
				}
				this.isCalculating = false;
			}
			return result2;
		}

		/// <summary>
		/// True when the analyzer is marked, or when any bound dependency formula reports
		/// HasVolatile; the check recurses through those formulas.
		/// </summary>
		public bool HasVolatile()
		{
			bool flag = this.analyzer != null && this.analyzer.IsMarked;
			bool flag2 = false;
			if (this.snapshot != null && this.snapshot.Dependencies != null)
			{
				foreach (FormulaRef formulaRef in this.snapshot.Dependencies)
				{
					if (formulaRef.Formula != null && formulaRef.Formula.HasVolatile())
					{
						flag2 = true;
						break;
					}
				}
			}
			return flag | flag2;
		}

		/// <summary>
		/// Evaluates Root when this formula is reached through a name. This applies to non-lambda
		/// formulas with a sheet lookup. If a call arrives while an evaluation is still running, at
		/// the same sheet name, row (RowOffset plus ExtraRowOffset) and column as the latest
		/// recorded call, it does not recurse: it sets #NAME? on state and returns a range carrying
		/// that error.
		/// </summary>
		public CalcReferenceBase Evaluate(EvalContext state)
		{
			if (this.sheetLookup != null && !this.isLambda)
			{
				if (this.evaluationDepth > 0 && this.lastSheetName != null && state.Sheet.Name == this.lastSheetName && state.RowOffset + state.ExtraRowOffset == this.lastRow && state.ColumnOffset == this.lastColumn)
				{
					state.Error = CalcError.Name;
					CalcRange range = new CalcRange(state.Context, true);
					range.OnError(CalcError.Name);
					return range;
				}
				this.lastSheetName = state.Sheet.Name;
				this.lastRow = state.RowOffset + state.ExtraRowOffset;
				this.lastColumn = state.ColumnOffset;
			}
			// The depth counter is decremented in finally, so an evaluation that throws does not
			// leave the formula looking busy.
			this.evaluationDepth++;
			CalcReferenceBase result;
			try
			{
				result = this.Root.Evaluate(state);
			}
			finally
			{
				this.evaluationDepth--;
			}
			return result;
		}

		/// <summary>
		/// Batch path for the parts of cells that fall within each range. It is not re-entrant, so
		/// a call during another calculation throws InvalidOperationException. Each intersecting
		/// range gets its own clipped copy of cells, is loaded into the context and is rebound with
		/// force.
		/// </summary>
		public void CalculateRanges(IWorksheet3 sheet, IEnumerable<CellRange4> ranges, IntervalList cells)
		{
			if (this.useLocking)
			{
				this.NotifyCells(sheet, cells);
				return;
			}
			if (this.isCalculating)
			{
				throw new InvalidOperationException();
			}
			this.isCalculating = true;
			// Assigning the context to Sheet repoints every reference and dependency at it before
			// the batch runs.
			this.Sheet = this.context;
			try
			{
				foreach (CellRange4 range in ranges)
				{
					if (cells.Intersects(range))
					{
						IntervalList intervals = cells.Clone();
						intervals.KeepOnly(range);
						this.context.SetValue(sheet, range, intervals);
						this.UpdateDependencies(null, true, null, null);
						int num = -1;
						// Each round takes the context's current area as one batch. columnCount is
						// the exclusive end index into the cell buffer, area.End minus area.Start
						// past sheetIndex: with sheetIndex 10 and an area from 3 to 7, columnCount
						// is 14 and cells[10] to cells[13] are calculated.
						while (this.context.HasRow(num))
						{
							num = this.context.area.End;
							this.context.columnCount = num - this.context.area.Start + this.context.sheetIndex;
							this.CalculateCells();
						}
					}
				}
			}
			finally
			{
				this.isCalculating = false;
			}
		}

		/// <summary>
		/// Batch path for one sheet. It works like CalculateRanges, but splits the filled area by
		/// the span that UpdateDependencies returns.
		/// </summary>
		public void CalculateRange(IWorksheet3 sheet, IntervalList cells)
		{
			if (this.useLocking)
			{
				this.NotifyCells(sheet, cells);
				return;
			}
			if (this.isCalculating)
			{
				throw new InvalidOperationException();
			}
			this.isCalculating = true;
			this.Sheet = this.context;
			try
			{
				this.context.FillRange(sheet, cells);
				this.UpdateDependencies(null, true, null, null);
				int num = -1;
				while (this.context.HasRow(num))
				{
					// The span is where every reference and dependency stays valid. Clipping its
					// End to area.End keeps a batch inside the filled area, and here columnCount
					// is measured from RowOffset rather than area.Start.
					IndexSpan span = this.UpdateDependencies(null, false, null, null);
					if (span.End > this.context.area.End)
					{
						span.End = this.context.area.End;
					}
					num = span.End;
					this.context.columnCount = num - this.context.RowOffset + this.context.sheetIndex;
					this.CalculateCells();
				}
			}
			finally
			{
				this.isCalculating = false;
			}
		}

		/// <summary>
		/// Used in locking mode. It visits every cell position in the interval list, passing the
		/// segment index as the first argument of GetCellReference and the span index as the
		/// second. The workbook engine is asked to calculate only those cells whose formula is
		/// Dirty.
		/// </summary>
		public void NotifyCells(IWorksheet3 sheet, IntervalList cells)
		{
			foreach (TextSpan span in cells)
			{
				for (int i = span.Start; i < span.End; i++)
				{
					foreach (IndexSpan segment in span.Formats)
					{
						for (int j = segment.Start; j < segment.End; j++)
						{
							SheetRange cell = sheet.GetCellReference(j, i);
							if (sheet.GetFormulaAt(cell.Column, cell.FormulaIndex).State == CalcState.Dirty)
							{
								sheet.Workbook.CalcEngine.CalculateCell(cell);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Evaluates the formula for each buffered cell from sheetIndex up to, but not including,
		/// columnCount. Cells already Valid or Interative are skipped. The context still advances
		/// one step per cell (ColumnAnchor for array formulas, ExtraRowOffset otherwise), so the
		/// position stays in step with the buffer index.
		/// </summary>
		private void CalculateCells()
		{
			CellValue4[] cells = this.context.cells;
			int num = this.context.sheetIndex;
			int num2 = this.context.columnCount;
			// Fast path: a Number-kind root outside dynamic arrays is evaluated straight to a
			// double, without building a reference result.
			if (this.Root.Kind == ValueKindFlags.Number && this.NumberFormat != FormulaContext3.DynamicArray)
			{
				while (num < num2)
				{
					if (cells[num].State != CalcState.Valid && cells[num].State != CalcState.Interative)
					{
						// The cell stays Calculating while its evaluation runs between BeginNest
						// and EndNest on the workbook's engine.
						cells[num].State = CalcState.Calculating;
						FormulaEngine engine = this.context.Locale.CalcEngine as FormulaEngine;
						engine.BeginNest();
						CalcState2 state = new CalcState2(this.Sheet);
						double number = this.Root.EvaluateNumber(state);
						this.MarkIfInterrupted(cells, num, engine);
						engine.EndNest();
						// If the engine was asked to interrupt, MarkIfInterrupted has set
						// Interative, and the computed value is not written.
						if (cells[num].State != CalcState.Interative)
						{
							if (state.Error != CalcError.None)
							{
								cells[num].SetError(state.Error);
							}
							else
							{
								cells[num].SetNumber(number);
							}
						}
					}
					if (this.formulaContext == FormulaContext3.ArrayFormula)
					{
						this.context.ColumnAnchor++;
					}
					else
					{
						this.context.ExtraRowOffset++;
					}
					num++;
				}
				return;
			}
			while (num < num2)
			{
				if (cells[num].State != CalcState.Valid && cells[num].State != CalcState.Interative)
				{
					cells[num].State = CalcState.Calculating;
					FormulaEngine engine2 = this.context.Locale.CalcEngine as FormulaEngine;
					engine2.BeginNest();
					CalcState2 state2 = new CalcState2(this.Sheet);
					CalcReferenceBase reference = this.Root.Evaluate(state2);
					reference.Evaluate(state2);
					this.MarkIfInterrupted(cells, num, engine2);
					engine2.EndNest();
					if (cells[num].State != CalcState.Interative)
					{
						// A dynamic-array result is written as a matrix through SetDynamicFormula;
						// an error becomes a 1x1 matrix holding that error.
						bool flag = this.NumberFormat == FormulaContext3.DynamicArray && this.IsArrayResult;
						if (flag)
						{
							CellMatrix matrix = null;
							if (state2.Error != CalcError.None)
							{
								int cols = 1;
								int rows = 1;
								CalcValue emptyValue = default(CalcValue);
								matrix = new CellMatrix(cols, rows, emptyValue, ArrayOptions.Default, AllocationKind.None);
								CalcValue errorValue = default(CalcValue);
								errorValue.ErrorValue = state2.Error;
								matrix[0, 0] = errorValue;
							}
							else
							{
								matrix = reference.GetRange(0, AllocationKind.None);
							}
							CellValue4 cell = cells[num];
							state2.Sheet.SetDynamicFormula(state2.RowOffset + state2.ExtraRowOffset, state2.ColumnOffset, num, cell, matrix);
						}
						else if (state2.Error != CalcError.None)
						{
							cells[num].SetError(state2.Error);
						}
						else
						{
							CalcValue value = reference.Evaluate(state2);
							value.WriteToCell(ref cells[num], state2);
						}
					}
				}
				if (this.formulaContext == FormulaContext3.ArrayFormula)
				{
					this.context.ColumnAnchor++;
				}
				else
				{
					this.context.ExtraRowOffset++;
				}
				num++;
			}
		}

		private void MarkIfInterrupted(CellValue4[] cells, int index, FormulaEngine engine)
		{
			if (engine.interruptRequested)
			{
				cells[index].State = CalcState.Interative;
			}
		}

		/// <summary>
		/// Rebinds names and references for the context's current position and returns the span
		/// over which all of them stay valid. Name rebinding is forced when the caller asks for it,
		/// or when the sheet index or column offset has changed since the last call. visited
		/// carries every formula already handled in this walk, so names that refer to each other
		/// are not walked twice.
		/// </summary>
		public IndexSpan UpdateDependencies(CalculationTarget target, bool force, WorksheetCalc sheetCalc = null, HashSet<Formula2> visited = null)
		{
			if (visited == null)
			{
				visited = new HashSet<Formula2>();
			}
			visited.Add(this);
			bool flag = this.context.Sheet.Index != this.lastSheetIndex;
			bool flag2 = this.context.ColumnOffset != this.lastColumnOffset;
			force = (force || flag || flag2);
			if (this.sheetLookup is WorksheetCalc)
			{
				sheetCalc = (this.sheetLookup as WorksheetCalc);
			}
			if ((force || flag) && this.Graph.Dependencies != null)
			{
				Dictionary<string, Formula2> dictionary = null;
				// A name already bound for this target, keyed by LocalName in target.dependencies,
				// is reused; all others go through ResolveName.
				if (target != null && !target.dependencies.TryGetValue(this, out dictionary))
				{
					dictionary = null;
				}
				foreach (FormulaRef formulaRef in this.Graph.Dependencies)
				{
					if (!formulaRef.IsMarked)
					{
						Formula2 formula;
						if (dictionary != null && dictionary.TryGetValue(formulaRef.LocalName, out formula))
						{
							formulaRef.SetFormula(formula);
						}
						else
						{
							this.ResolveName(formulaRef, sheetCalc);
						}
					}
				}
			}
			// The span starts open-ended and narrows to the intersection: Start takes the largest
			// start and End the smallest end, so spans 0..10 and 3..20 give 3..10.
			IndexSpan span = new IndexSpan
			{
				End = 2147483647
			};
			CalcReferenceBase[] values = this.Graph.Values;
			for (int i = 0; i < values.Length; i++)
			{
				IndexSpan span2 = values[i].Transpose(force);
				if (span.Start < span2.Start)
				{
					span.Start = span2.Start;
				}
				if (span.End > span2.End)
				{
					span.End = span2.End;
				}
			}
			foreach (FormulaRef formulaRef2 in this.Graph.Dependencies)
			{
				if (!formulaRef2.IsMarked)
				{
					// Dependencies whose formula is already in visited are skipped and add nothing
					// to the span.
					if (formulaRef2.Formula == null || !visited.Contains(formulaRef2.Formula))
					{
						IndexSpan span3 = formulaRef2.Calculate(target, force, sheetCalc, visited);
						if (span.Start < span3.Start)
						{
							span.Start = span3.Start;
						}
						if (span.End > span3.End)
						{
							span.End = span3.End;
						}
					}
				}
			}
			// Caching needs every cell reference to be absolute, no qualified function with a
			// result category, and a non-lambda formula. After a sheet change, any dependency
			// whose HasError is false also turns caching off.
			this.allAbsolute = true;
			CalcReferenceBase[] values2 = this.Graph.Values;
			for (int j = 0; j < values2.Length; j++)
			{
				foreach (CellReference reference in values2[j].Ranges)
				{
					if (!reference.IsAbsolute)
					{
						this.allAbsolute = false;
						break;
					}
				}
				if (!this.allAbsolute)
				{
					break;
				}
			}
			this.canCache = (this.allAbsolute && this.resultCategory == AxisKind.None && !this.isLambda);
			if (this.canCache && flag)
			{
				foreach (FormulaRef formulaRef3 in this.Graph.Dependencies)
				{
					if (!formulaRef3.HasError)
					{
						this.canCache = false;
						break;
					}
				}
			}
			// Recorded for the change test on the next call.
			this.lastSheetIndex = this.context.Sheet.Index;
			this.lastColumnOffset = this.context.ColumnOffset;
			return span;
		}

		/// <summary>
		/// Binds one dependency slot. A positive SheetIndex means an explicit reference: it becomes
		/// a formula over that reference, or a #REF! range when it cannot be resolved. Otherwise
		/// the name is looked up as a defined name. An explicit sheet name searches that sheet, and
		/// SheetIndex 0 searches the workbook. Other cases search the sheet scope first and fall
		/// back to the workbook, except that a null sheet name under a sheet lookup goes straight
		/// to the workbook. An unknown name binds a #NAME? range.
		/// </summary>
		public void ResolveName(FormulaRef formulaRef, WorksheetCalc sheetCalc = null)
		{
			object obj = null;
			bool flag = false;
			if (formulaRef.SheetIndex > 0)
			{
				CellReference reference = this.context.Locale.ResolveReference(formulaRef.SheetIndex, formulaRef.SheetName, formulaRef.LocalName);
				if (reference.IsError)
				{
					CalcRange range = new CalcRange(null, true);
					range.OnError(CalcError.Ref);
					obj = range;
				}
				else
				{
					obj = this.context.Locale.CreateFormula(reference, false);
				}
			}
			else
			{
				ICalcEngine engine = null;
				ViewState2 definedName = null;
				if (!string.IsNullOrEmpty(formulaRef.SheetName))
				{
					IWorksheet3 worksheet = this.context.Locale.Sheets[formulaRef.SheetName];
					if (worksheet != null)
					{
						definedName = worksheet.Calculator.FindSheet(formulaRef.LocalName);
						engine = worksheet.Calculator;
					}
				}
				else if (formulaRef.SheetIndex == 0)
				{
					definedName = this.context.Locale.CalcEngine.FindSheet(formulaRef.LocalName);
				}
				else if (this.sheetLookup != null)
				{
					if (formulaRef.SheetName == string.Empty)
					{
						if (sheetCalc != null)
						{
							definedName = sheetCalc.FindSheet(formulaRef.LocalName);
							engine = sheetCalc;
						}
						else
						{
							definedName = this.context.Sheet.Calculator.FindSheet(formulaRef.LocalName);
							engine = this.context.Sheet.Calculator;
						}
						if (definedName == null)
						{
							definedName = this.context.Locale.CalcEngine.FindSheet(formulaRef.LocalName);
							engine = null;
						}
					}
					else
					{
						definedName = this.context.Locale.CalcEngine.FindSheet(formulaRef.LocalName);
					}
				}
				else
				{
					definedName = this.context.Sheet.Calculator.FindSheet(formulaRef.LocalName);
					engine = this.context.Sheet.Calculator;
					if (definedName == null)
					{
						definedName = this.context.Locale.CalcEngine.FindSheet(formulaRef.LocalName);
						engine = null;
					}
				}
				if (definedName != null)
				{
					obj = definedName.Extra;
					// Enabled is null until ResolveRecursion has checked this name; it ends as
					// true, or as false for a name found on a reference cycle.
					if (definedName.Enabled == null)
					{
						this.ResolveRecursion(engine, definedName, sheetCalc ?? this.context.Sheet.Calculator, this.context.Locale, null);
					}
					flag = (definedName.Enabled == true);
				}
			}
			if (obj != null)
			{
				if (obj is CalcReferenceBase)
				{
					formulaRef.SetResult(((CalcReferenceBase)obj).Clone());
					return;
				}
				// A name checked as non-recursive is bound to its own clone of the formula;
				// otherwise the defined name's formula object itself is bound. A stored value of
				// any other kind leaves the slot unchanged.
				if (obj is Formula2)
				{
					Formula2 formula = (Formula2)obj;
					if (flag)
					{
						formula = formula.Clone();
					}
					formulaRef.SetFormula(formula);
					return;
				}
			}
			else
			{
				CalcRange range2 = new CalcRange(null, true);
				range2.OnError(CalcError.Name);
				formulaRef.SetResult(range2);
			}
		}

		/// <summary>
		/// Applies the same scope rules as the defined-name branch of ResolveName and is used while
		/// walking a definition. It returns null for a positive sheet index or a missing sheet.
		/// scope is the engine of the sheet that owns the found name, or null for a workbook-level
		/// name.
		/// </summary>
		private ViewState2 FindDefinedName(string name, string sheetName, int sheetIndex, ICalcEngine fallback, IWorkbookModel workbook, out ICalcEngine scope)
		{
			scope = null;
			if (sheetIndex > 0)
			{
				return null;
			}
			ViewState2 result = null;
			if (!string.IsNullOrEmpty(sheetName))
			{
				IWorksheet3 worksheet = workbook.Sheets[sheetName];
				if (worksheet == null)
				{
					return null;
				}
				result = worksheet.Calculator.FindSheet(name);
				if (result != null)
				{
					scope = worksheet.Calculator;
				}
			}
			else if (sheetIndex == 0)
			{
				result = workbook.CalcEngine.FindSheet(name);
			}
			else if (sheetName == string.Empty)
			{
				result = fallback.FindSheet(name);
				scope = fallback;
				if (result == null)
				{
					result = workbook.CalcEngine.FindSheet(name);
					scope = null;
				}
			}
			else
			{
				result = workbook.CalcEngine.FindSheet(name);
			}
			return result;
		}

		/// <summary>
		/// Depth-first walk over the names and unqualified function calls in a definition, setting
		/// Enabled on every name it finishes. Keys are Sheet!Caption for sheet-level names and the
		/// caption alone otherwise. When A refers to B and B refers back to A, the walk reaches A's
		/// key a second time and sets A's Enabled to false; B then finishes with true, and A keeps
		/// false. Names whose Enabled is already set are not walked again.
		/// </summary>
		private void ResolveRecursion(ICalcEngine scopeEngine, ViewState2 definedName, ICalcEngine fallback, IWorkbookModel workbook, HashSet<string> visited)
		{
			string text = null;
			if (scopeEngine != null)
			{
				text = scopeEngine.Sheet.Name + "!" + definedName.Caption;
			}
			else
			{
				text = definedName.Caption;
			}
			if (visited == null)
			{
				visited = new HashSet<string>();
			}
			if (visited.Contains(text))
			{
				definedName.Enabled = new bool?(false);
				return;
			}
			visited.Add(text);
			// Inside a sheet-level name, unqualified names are looked up in that sheet first.
			if (scopeEngine != null)
			{
				fallback = scopeEngine;
			}
			foreach (NameToken nameToken in (definedName.Value as ArrayFormulaAnalyzer).GetNodes<NameToken>())
			{
				ICalcEngine engine;
				ViewState2 found = this.FindDefinedName(nameToken.Name, nameToken.SheetName, nameToken.SheetIndex, fallback, workbook, out engine);
				if (found != null && found.Enabled == null)
				{
					this.ResolveRecursion(engine, found, fallback, workbook, visited);
				}
			}
			// Function calls without a qualifier may name a defined name, so they are followed as
			// well.
			foreach (FunctionToken function in (definedName.Value as ArrayFormulaAnalyzer).GetNodes<FunctionToken>())
			{
				if (function.Qualifier == null)
				{
					ICalcEngine engine2;
					ViewState2 found2 = this.FindDefinedName(function.FunctionName, null, function.SheetIndex, fallback, workbook, out engine2);
					if (found2 != null && found2.Enabled == null)
					{
						this.ResolveRecursion(engine2, found2, fallback, workbook, visited);
					}
				}
			}
			if (definedName.Enabled == null)
			{
				definedName.Enabled = new bool?(true);
			}
		}
	}
}
