/*
 * Represents a reference to a defined name inside a formula tree, and defers evaluation, equality
 * and structural adjustment to the referenced DefinedName and its own _expression. The constructor
 * copies the bubbleable flags of the name's expression into this node, so a node built earlier
 * keeps stale flags until it is replaced by a fresh one. Names can refer to themselves or to each
 * other, so the adjustment and refresh methods set _updating before recursing into the name's
 * expression and return this unchanged if they are re-entered. When adjustment rewrites a name's
 * expression, the name is marked _changedWhenAdjusting and a new node is built so that its flags
 * are recomputed. Evaluation runs through DoEvaluate, which brackets the name's expression between
 * StartEvaluatingDefinedName and FinishEvaluatingDefinedName and then rewrites cross-workbook
 * references and delegates.
 */
#nullable disable warnings

using System;
using System.Diagnostics;
using System.Text;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine
{
	/// <summary>
	/// Shows the sheet-qualified name when the name is sheet-scoped, and the bare name otherwise.
	/// </summary>
	[DebuggerDisplay("{_definedName._worksheet==null?\"\":_definedName._worksheet.Name+\"!\",nq}{_definedName._name,nq}")]
	sealed internal class DefinedNameExpression<T> : DefinedNameExpression where T : DefinedName
	{
		private const int ROW_MASK = ~(-1 << 20);
		private const int COLUMN_MASK = ~(-1 << 14);
		private const string XLMN_PREFIX = "_xlnm.";

		/// <summary>
		/// Computed once per closed generic type and true when T is ExternalVariable or derives
		/// from it. It selects the extra flags set in the constructor and the flag mask used in
		/// AdjustExpression.
		/// </summary>
		private static bool IsExternalVariableExpression = typeof(ExternalVariable).IsAssignableFrom(typeof(T));

		internal T _definedName;
		/// <summary>
		/// Reentrancy guard against cycles of names that refer to each other; every path that sets
		/// it clears it again before returning.
		/// </summary>
		private bool _updating;

		/// <summary>
		/// A detached name (no workbook), or a name on a sheet whose RowCount is -1, makes the node
		/// volatile. External variables always get NeedNewNodeBuilt, and also ContainsDelegate when
		/// _containsDependency is set.
		/// </summary>
		public DefinedNameExpression(T definedName) : base(GetExpressionFlags(definedName))
		{
			_definedName = definedName;

			if (definedName._workbook == null
				|| (definedName._worksheet != null && definedName._worksheet.RowCount == -1))
				AddFlags(ExpressionFlags.IsVolatile);

			if (IsExternalVariableExpression)
				AddFlags(((ExternalVariable)(object)definedName)._containsDependency ? ExpressionFlags.ContainsDelegate | ExpressionFlags.NeedNewNodeBuilt : ExpressionFlags.NeedNewNodeBuilt);
		}

		/// <summary>
		/// A null name or a name without an expression contributes no flags.
		/// </summary>
		private static ExpressionFlags GetExpressionFlags(DefinedName definedName)
		{
			Expression expression = definedName?.Expression;
			return expression != null ? Expression.GetBubbleableFlags(expression) : 0;
		}

		public override bool Equals(Expression other)
		{
			if (((object)this) == ((object)other))
				return true;
			// Compares the cheap type tag and the flags before the cast; the "as" cast also fails
			// for a node with a different generic argument.
			if (other._exprType != ExpressionTypes.DefinedNameExpression || other._exprFlags != _exprFlags)
				return false;
			DefinedNameExpression<T> otherName = other as DefinedNameExpression<T>;
			return otherName != null && ((DefinedName)_definedName).Equals((DefinedName)otherName._definedName)
				&& string.Equals(_prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal)
				&& string.Equals(_suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
		}

		public override int GetHashCode()
		{
			// Uses only the name's hash, so nodes that differ only in whitespace share a hash;
			// Equals still tells them apart.
			return MathOptimizer.ComputeHash(42, ((object)_definedName).GetHashCode());
		}

		/// <summary>
		/// The referenced name's expression is not exposed as a child; every index yields null.
		/// </summary>
		protected internal override Expression GetExpression(int index)
		{
			return null;
		}

		/// <summary>
		/// There are no children to replace, so this does nothing.
		/// </summary>
		protected internal sealed override void SetExpression(int index, Expression expression)
		{
		}

		/// <summary>
		/// Mutates the shared DefinedName, so every node that refers to it sees the new expression.
		/// IsRebuilding is always set here, even when the new expression is null.
		/// </summary>
		internal void ReplaceDefinedNameExpression(Expression expression)
		{
			_definedName._expression = expression;
			_definedName._refersTo = null;
			_exprFlags = expression != null ? (Expression.GetBubbleableFlags(expression) | ExpressionFlags.IsRebuilding) : ExpressionFlags.IsRebuilding;
		}

		internal override IDefinedName GetDefinedName()
		{
			return _definedName;
		}

		/// <summary>
		/// Matches by reference first. _visited marks names on the current recursion path, so a
		/// cycle returns false instead of recursing forever. An external name is checked through
		/// its associated name.
		/// </summary>
		internal override bool ContainsDefinedName(IDefinedName otherDefinedName, bool excludeDelegate)
		{
			T definedName = _definedName;
			if (definedName == otherDefinedName)
				return true;
			if (definedName._visited)
				return false;
			if (definedName is ExternalDefinedName externalDefinedName)
			{
				DefinedName assocDefinedName = externalDefinedName.AssociatedDefinedName;
				if (assocDefinedName == null)
					return false;
				if (assocDefinedName == otherDefinedName)
					return true;
				Expression expr = assocDefinedName._expression;
				// Only expressions flagged IsRebuilding are searched; otherwise the result is
				// false.
				if (expr != null && (expr._exprFlags & ExpressionFlags.IsRebuilding) != 0)
				{
					// The previous _visited value is restored rather than cleared, so an outer
					// walk keeps its own marks.
					bool assocVisited = assocDefinedName._visited;
					assocDefinedName._visited = true;
					bool contains = expr.ContainsDefinedName(otherDefinedName, excludeDelegate);
					assocDefinedName._visited = assocVisited;
					return contains;
				}
				return false;
			}
			{
				Expression expr = definedName._expression;
				if (expr != null && (expr._exprFlags & ExpressionFlags.IsRebuilding) != 0)
				{
					bool visited = definedName._visited;
					definedName._visited = true;
					bool contains = expr.ContainsDefinedName(otherDefinedName, excludeDelegate);
					definedName._visited = visited;
					return contains;
				}
			}
			return false;
		}

		internal override Expression RefreshDefinedName(IDefinedName definedName, IReferenceSource refSource, FormulaEngine engine, bool allDefinedName, ref bool movedToUntouch, bool namesAdjusting)
		{
			if (!_updating)
			{
				_updating = true;

				var name = _definedName;

				// A detached name is rebound to the newly defined name when that name is global or
				// scoped to refSource and matches case-insensitively. The (T)(object) cast throws
				// if the new name is not a T.
				if (name._workbook == null)
				{
					if ((definedName.Scope == null || definedName.Scope == refSource)
						&& string.Equals(name.Name, definedName.Name, StringComparison.OrdinalIgnoreCase))
					{
						_updating = false;
						var localName = (T)(object)definedName;
						return localName._expression != this ? new DefinedNameExpression<T>(localName) : this;
					}
				}
				else if (allDefinedName)
				{
					// A workbook-level name is shadowed by a same-named name newly scoped to
					// refSource, except while names are being adjusted.
					if (name._worksheet == null
						&& definedName.Scope == refSource
						&& string.Equals(name.Name, definedName.Name, StringComparison.OrdinalIgnoreCase)
						&& !namesAdjusting)
					{
						_updating = false;
						return new DefinedNameExpression<T>((T)(object)definedName);
					}

					// A name that was already rewritten only needs a fresh node so that its flags
					// are recomputed from the new expression.
					if (name._changedWhenAdjusting)
					{
						_updating = false;
						return new DefinedNameExpression<T>(name);
					}
					else if (name._expression != null && name._expression.ContainsDefinedName())
					{
						// Recurses with allDefinedName false and namesAdjusting true, so nested
						// names are rewritten in place and never shadowed. A changed result is
						// stored on the shared name.
						Expression expr = name._expression.RefreshDefinedName(definedName, refSource, engine, false, ref movedToUntouch, true);
						if (expr != name._expression)
						{
							name._expression = expr;
							name._refersTo = null;
							name._changedWhenAdjusting = true;
							_updating = false;
							return new DefinedNameExpression<T>(name);
						}
					}
				}
				_updating = false;
			}
			return this;
		}

		internal override Expression OnRemovedDefinedName(IDefinedName removedDefinedName, IDefinedName replacedDefinedName, FormulaEngine engine)
		{
			if (!_updating)
			{
				var name = _definedName;
				// Reached again through a cycle: only a direct reference to the removed name is
				// replaced; otherwise null is returned.
				if (name._visited)
				{
					if (replacedDefinedName != null && ((IDefinedName)name).IsReferredTo(removedDefinedName))
						return new DefinedNameExpression<T>((T)(object)replacedDefinedName);
					return null;
				}

				// A direct reference becomes either the replacement name or an undefined-name
				// expression that carries the removed name's text.
				if (((IDefinedName)name).IsReferredTo(removedDefinedName))
				{
					return replacedDefinedName != null
						? new DefinedNameExpression<T>((T)(object)replacedDefinedName)
						: engine.GetUndefinedExpression(removedDefinedName.Name, false);
				}
				else if (name._expression != null && (name._expression._exprFlags & ExpressionFlags.IsRebuilding) != 0)
				{
					// A name that has already been rewritten is not walked again.
					if (name._changedWhenAdjusting)
						return null;

					_updating = true;
					name._visited = true;
					var expr = name._expression.OnRemovedDefinedName(removedDefinedName, replacedDefinedName, engine);
					name._visited = false;

					if (expr == null)
					{
						_updating = false;
						return null;
					}

					// A rewritten inner expression is stored on the shared name, which is marked
					// changed, and null is returned instead of this node.
					if (expr != name._expression)
					{
						name._changedWhenAdjusting = true;
						name._expression = expr;
						name._refersTo = null;
						_updating = false;
						return null;
					}
					_updating = false;
				}
			}
			return this;
		}

		/// <summary>
		/// Never replaces this node. The adjusted inner expression is not stored; a change in it
		/// only sets NeedAddToUntouchCalNode.
		/// </summary>
		internal override Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
		{
			if (!_updating)
			{
				_updating = true;

				var name = _definedName;
				if (name._workbook != null)
				{
					var expr = name._expression;
					if (expr != null)
					{
						var oldExpr = expr;
						var newExpr =  expr.OnStructuredReferenceChanged(ref adjustData);
						if (newExpr != oldExpr)
						{
							adjustData.NeedAddToUntouchCalNode = true;
						}
					}
				}
				_updating = false;
			}
			return this;
		}

		internal override Expression InsertRows(ref AdjustExpressionData adjustData)
		{
			return AdjustExpression(ref adjustData);
		}

		internal override Expression InsertColumns(ref AdjustExpressionData adjustData)
		{
			return AdjustExpression(ref adjustData);
		}

		internal override Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
		{
			if (!_updating)
			{
				_updating = true;
				// Handles sheets being moved or copied by rebinding a sheet-scoped name to the
				// same-named name in the target sheet, and copying whitespace so that unparsing is
				// unchanged.
				if (adjustData.Type == AdjustType.SheetPositionChanged)
				{
					WorksheetBase refSource = _definedName._worksheet;
					// Case one: the formula's own sheet is the target, and the name belongs to the
					// sheet being changed.
					if (adjustData.TargetSource == adjustData.CellSource
						&& refSource == adjustData.ChangingSource)
					{
						if (refSource != null)
						{
							var targetSource = (WorksheetBase)adjustData.TargetSource;
							var localName = targetSource.GetNames().GetInternal(_definedName.Name, targetSource) as T;
							if (localName != null)
							{
								Expression expr = new DefinedNameExpression<T>(localName);
								expr._prefixWhitespace = _prefixWhitespace;
								expr._suffixWhitespace = _suffixWhitespace;
								_updating = false;
								return expr;
							}
						}
					}
					else if (adjustData.RefSources != null
						&& adjustData.CellSource != null
						&& Array.IndexOf<IReferenceSource>(adjustData.CopiedRefSources, adjustData.CellSource.OwnerWorksheet) != -1)
					{
						if (refSource != null)
						{
							var index = Array.IndexOf<IReferenceSource>(adjustData.RefSources, refSource);
							if (index >= 0)
							{
								var targetSource = (WorksheetBase)adjustData.CopiedRefSources[index];
								var localName = targetSource.GetNames().GetInternal(_definedName.Name, targetSource) as T;
								if (localName != null)
								{
									Expression expr = new DefinedNameExpression<T>(localName);
									expr._prefixWhitespace = _prefixWhitespace;
									expr._suffixWhitespace = _suffixWhitespace;
									_updating = false;
									return expr;
								}
							}
						}
						else
						{
							// A workbook-level name copied into another workbook binds to that
							// workbook's global name of the same name. It is always built as
							// DefinedNameExpression<DefinedName>, whatever T is.
							var srcWorkbook = ((Worksheet)adjustData.RefSources[0]).Workbook;
							var targetWorkbook = ((Worksheet)adjustData.CopiedRefSources[0]).Workbook;
							if (_definedName._workbook == srcWorkbook
								&& targetWorkbook != srcWorkbook
								&& targetWorkbook._names.TryGetDefinedName(null, _definedName.Name, out var localName))
							{
								Expression expr = new DefinedNameExpression<DefinedName>(localName);
								expr._prefixWhitespace = _prefixWhitespace;
								expr._suffixWhitespace = _suffixWhitespace;
								_updating = false;
								return expr;
							}
						}
					}
				}
				// _updating must be cleared here, because AdjustExpression checks the same guard
				// and would otherwise do nothing.
				_updating = false;
			}

			return AdjustExpression(ref adjustData);
		}

		/// <summary>
		/// The name's expression itself is never adjusted here. Row and column inserts, removals,
		/// swaps and moves only decide whether the node must be rebuilt or its calc node re-added.
		/// </summary>
		private Expression AdjustExpression(ref AdjustExpressionData adjustData)
		{
			if (!_updating)
			{
				_updating = true;

				if (_definedName.IsChangedWhenAdjusting)
				{
					// Do not AdjustExpression on changed defined name.
					var mask = IsExternalVariableExpression
						? ~(ExpressionFlags.IsExternalVariable | ExpressionFlags.IsRebuilding | ExpressionFlags.NeedNewNodeBuilt)
						: ~ExpressionFlags.IsRebuilding;
					if (_definedName._expression == null
						|| (_exprFlags & (ExpressionFlags.BubbleableFlags & mask)) != (Expression.GetBubbleableFlags(_definedName._expression) & mask))
					{
						Expression expr = new DefinedNameExpression<T>(_definedName);
						expr._prefixWhitespace = _prefixWhitespace;
						expr._suffixWhitespace = _suffixWhitespace;
						_updating = false;
						return expr;
					}
					else
					{
						adjustData.NeedAddToUntouchCalNode = true;
					}
				}
				else
				{
					// An unchanged name still needs re-adding when its flags show relative
					// references, or when the context cell moved within the sheet being changed.
					adjustData.NeedAddToUntouchCalNode |= ((_exprFlags & ExpressionFlags.ContainsRelativeReference) != 0
						|| (adjustData.ChangingSource == adjustData.CellSource && adjustData.IsContextCellMoved()));
				}
				_updating = false;
			}
			return this;
		}

		internal override Expression RemoveRows(ref AdjustExpressionData adjustData)
		{
			return AdjustExpression(ref adjustData);
		}

		internal override Expression RemoveColumns(ref AdjustExpressionData adjustData)
		{
			return AdjustExpression(ref adjustData);
		}

		internal override Expression Swap(ref AdjustExpressionData adjustData)
		{
			return AdjustExpression(ref adjustData);
		}

		internal override Expression Move(ref AdjustExpressionData adjustData)
		{
			return AdjustExpression(ref adjustData);
		}

		internal override Expression Translate(ref AdjustExpressionData adjustData)
		{
			// Only when copying into another workbook set is the name resolved there; the resolved
			// name's own node is then reused, with this node's whitespace.
			if (adjustData.IsCopyingToOtherWorkbookSet)
			{
				var resolvedDefinedName = adjustData.Engine.ResolveDefinedName(_definedName);
				if (resolvedDefinedName != _definedName)
				{
					Expression expr = resolvedDefinedName.GetDefinedNameExpression();
					expr._prefixWhitespace = _prefixWhitespace;
					expr._suffixWhitespace = _suffixWhitespace;
					return expr;
				}
			}
			return this;
		}

		internal override void EvaluateRebuild(EvaluationContext context, Value result)
		{
			// The rebuild path also records precedents. EvaluateCore ignores allowSpilling.
			EvaluateCoreInternal(context, result, true);
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			EvaluateCoreInternal(context, result, false);
		}

		private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
		{
			var name = _definedName;
			// A detached name evaluates to an invalid-reference error.
			if (name._workbook == null)
			{
				context.Error = CalcError.InvalidReference;
				return;
			}
			switch (name._definedNameType)
			{
			case DefinedNameType.ExternalDefinedName:
				{
					var externalName = name as ExternalDefinedName;
					var assocName = externalName.AssociatedDefinedName;
					// An external name evaluates through its associated name when one exists, and
					// through its own expression otherwise.
					var assocExpr = assocName != null ? assocName._expression : externalName._expression;
					if (assocExpr == null)
					{
						// Drops the cached link once the associated name has lost its workbook, so
						// that later evaluations no longer consult it.
						if (assocName != null && assocName._workbook == null)
						{
							externalName.AssociatedDefinedName = null; // Cached DefinedName has been disposed.
						}
						context.Error = CalcError.InvalidReference;
					}
					else
					{
						DoEvaluate(context, assocName ?? externalName, result, rebuild);
					}
				}
				break;

			case DefinedNameType.ExternalCell:
				{
					// An external cell gets its value from the name itself. On rebuild, the name
					// and the value are both recorded as precedents, and an error is written into
					// result.
					var value = name.EvaluateCoreInternal(context, rebuild);
					if (context.Error == CalcError.None)
					{
						if (value == null)
							result.Reset();
						else
							value.CopyTo(result, true);

						if (rebuild)
						{
							context.AppendPrecedent((IComparable)name);
							context.AppendPrecedent(value);
						}
					}
					else
					{
						result.SetValue(context.Error);
					}
				}
				break;

			default:
				if (name._expression == null)
				{
					context.Error = CalcError.InvalidReference;
				}
				else
				{
					DoEvaluate(context, name, result, rebuild);
				}
				break;
			}
		}

		/// <summary>
		/// Static, so any DefinedName can be evaluated with the same bracketing. Start saves the
		/// context state that Finish restores, so both calls must stay paired around the
		/// evaluation.
		/// </summary>
		internal static void DoEvaluate(EvaluationContext context, DefinedName definedName, Value result, bool rebuild)
		{
			context.StartEvaluatingDefinedName(definedName, out var prevDefinedName, out var topLevel, out var prevAllowVolatileFunctions, out var prevAllowEvaluatingDefinedName);
			var expr = definedName._expression;
			if (rebuild)
			{
				// Precedents that the inner expression appended beyond oldLength are scanned for
				// root nodes.
				var oldLength = context.PrecedentNodeLength;
				expr.EvaluateRebuild(context, result);
				var newLength = context.PrecedentNodeLength;
				if (oldLength != newLength)
				{
					var nodes = context.PrecedentNodes;
					// Delete ROOT node
					for (int n = oldLength; n != newLength; ++n)
					{
						// From the first root node that is neither volatile nor a delegate onward,
						// every root-flagged node in the appended range is removed. Example:
						// appended [A, R1, B, R2 volatile root] gives [A, B]. R1 is removed, B is
						// kept, and R2 is removed because the inner scan checks only IsRootNode.
						if ((nodes[n].Flags & (PrecedentFlags.Volatile | PrecedentFlags.IsDelegate | PrecedentFlags.IsRootNode)) == PrecedentFlags.IsRootNode)
						{
							bool removing = true;
							while (removing)
							{
								Array.Copy(nodes, n + 1, nodes, n, newLength - (n + 1));
								--newLength;

								removing = false;
								while (n != newLength)
								{
									if ((nodes[n].Flags & PrecedentFlags.IsRootNode) != 0)
									{
										removing = true;
										break;
									}
									n++;
								}
							}
							// The shortened length must be written back so that the removed tail
							// slots are not read as precedents.
							context.PrecedentNodeLength = newLength;
							break;
						}
					}
				}
			}
			else
			{
				expr.EvaluateCore(context, result, true);
			}

			switch (result._valueType)
			{
			case ValueType.Reference:
			case ValueType.Reference3DRange:
			case ValueType.Reference3DArea:
				// When the context workbook has external links, a reference into a different
				// workbook is redirected to that workbook's external-link worksheet, as seen from
				// the context workbook.
				if (result._refSource is Worksheet targetSheet && context._contextRefSource is Worksheet contextSheet)
				{
					var contextWorkbook = contextSheet._workbook;
					if (contextWorkbook._externalLinkLength != 0)
					{
						var targetWorkbook = targetSheet._workbook;
						if (contextWorkbook != targetWorkbook)
						{
							result._refSource = contextWorkbook.GetExternalWorkbook(targetWorkbook)
								.GetExternalWorksheet(targetSheet, true);
						}
					}
				}
				break;

			case ValueType.Reference3DRefs:
				if (result.GetStart3DReferenceSource(context) is Worksheet targetSheet3D && context._contextRefSource is Worksheet contextSheet3D)
				{
					var contextWorkbook = contextSheet3D._workbook;
					if (contextWorkbook._externalLinkLength != 0)
					{
						var targetWorkbook = targetSheet3D._workbook;
						if (contextWorkbook != targetWorkbook)
						{
							var externalWorkbook = contextWorkbook.GetExternalWorkbook(targetWorkbook);
							var externalStartSource = externalWorkbook.GetExternalWorksheet(targetSheet3D, true);
							var externalEndSource = externalWorkbook.GetExternalWorksheet((Worksheet)result.GetEnd3DReferenceSource(context), true);
							// Both ends of the 3D span are redirected, and the first range
							// reference is kept.
							result.Set3DReference(context, result._rangeReferences[0], externalStartSource, externalEndSource);
						}
					}
				}
				break;

			case ValueType.Delegate:
				{
					var deleg = result._delegate;
					// The delegate is bound to the name's workbook, and index wrapping lets an
					// indexed name cycle through its array.
					deleg._workbook = definedName._workbook;

					// Ex: @Name where Name => {2,3;4,5;6,7}
					deleg._indexesWrappingEnabled = true;
				}
				break;
			}
			context.FinishEvaluatingDefinedName(prevDefinedName, topLevel, prevAllowVolatileFunctions, prevAllowEvaluatingDefinedName);
		}

		internal override int GetReferenceCount()
		{
			// A name without an expression counts zero references.
			return _definedName._expression != null ? _definedName._expression.GetReferenceCount() : 0;
		}

		protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
		{
			string s;
			if ((s = _prefixWhitespace) != null)
				sb.Append(s);

			// Built-in names get the "_xlnm." prefix only when exporting, so a built-in name X is
			// written as _xlnm.X on export and as X otherwise.
			if (engine.IsExporting && (_definedName._flags & DefinedName.DefinedNameFlags.BuiltIn) != 0)
				sb.Append(XLMN_PREFIX);

			sb.Append(_definedName.Name);

			if ((s = _suffixWhitespace) != null)
				sb.Append(s);
		}

		/// <summary>
		/// Shallow clone that shares the same DefinedName. The constructor recomputes flags from
		/// the name's current expression, so a clone can carry different flags from the original.
		/// </summary>
		protected internal override Expression Clone(FormulaEngine engine)
		{
			Expression expr = new DefinedNameExpression<T>(_definedName);
			expr._prefixWhitespace = _prefixWhitespace;
			expr._suffixWhitespace = _suffixWhitespace;
			return expr;
		}

		internal override Expression CloneDeeply(FormulaEngine engine)
		{
			Expression expr;
			// Resolves the name in the target engine. An undefined name that matches a structured
			// object becomes a structured reference, and a resolved name that is not a T is
			// wrapped as DefinedNameExpression<DefinedName>.
			var resolvedDefinedName = engine.ResolveDefinedName(_definedName);
			if (resolvedDefinedName.IsUndefinedName()
				&& engine.ResolveStructuredObject(_definedName.Name) is IStructuredObject structuredObject)
			{
				expr = new StructuredReferenceExpression(structuredObject);
			}
			else if (resolvedDefinedName is T definedName)
			{
				expr = new DefinedNameExpression<T>(definedName);
			}
			else if (resolvedDefinedName is DefinedName definedName2)
			{
				expr = new DefinedNameExpression<DefinedName>(definedName2);
			}
			else
			{
				// Nothing resolvable: this node is kept.
				return this;
			}

			expr._prefixWhitespace = _prefixWhitespace;
			expr._suffixWhitespace = _suffixWhitespace;
			return expr;
		}

		internal override Expression UpdateBubbleFlags(FormulaEngine formulaEngine)
		{
			// Re-entered through a cycle of names: flags are left as they are.
			if (_updating)
				return this;

			var oldFlags = _exprFlags;
			Expression newExpr = this;
			if (_definedName.Expression != null)
			{
				_updating = true;
				var expr = _definedName.Expression;
				var newSub = expr.UpdateBubbleFlags(formulaEngine);
				// Flags are only ever added, never removed. When the inner expression contributes
				// a new bubbleable flag, a clone is returned whose constructor picks up the
				// updated flags; newSub itself is not stored on the name.
				oldFlags |= newSub._exprFlags & ExpressionFlags.BubbleableFlags;
				if (oldFlags != _exprFlags)
					newExpr = Clone(formulaEngine);
				_updating = false;
			}
			return newExpr;
		}

		internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
		{
			// A null name gives false, and a name without an expression gives true. contextRow and
			// contextColumn are not used.
			if (_definedName != null)
			{
				var expression = _definedName._expression;
				if (expression != null)
				{
					switch (expression._exprType)
					{
					// Check whether is an intersection, range and reference
					case ExpressionTypes.Reference:
					case ExpressionTypes.ExternalReference:
					case ExpressionTypes.Reference3D:
					case ExpressionTypes.Range:
					case ExpressionTypes.Intersection:
					case ExpressionTypes.Union:
					case ExpressionTypes.AreaExpression:
						return false;
					// A binary operator counts as an array only when its right operand is a
					// Semicolon expression or another defined name; any other right operand falls
					// through to false.
					case ExpressionTypes.BinaryOperatorExpression:
						var binaryExpression = (BinaryOperatorExpression)expression;
						Expression rightSibling = binaryExpression._rightExpr;
						if (rightSibling._exprType == ExpressionTypes.Semicolon || rightSibling._exprType == ExpressionTypes.DefinedNameExpression)
						{
							return true;
						}
						break;
					default:
						return true;
					}
				}
				else
				{
					return true;
				}
			}

			return false;
		}
	}
}
