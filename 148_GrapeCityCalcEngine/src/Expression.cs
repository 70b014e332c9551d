/*
 * Defines the abstract node of a parsed formula tree. Each node carries a type code, a flag word
 * that sums up what its subtree holds, a packed source-text span, optional whitespace and an owner
 * count. Most tree rewrites walk children through GetExpression and SetExpression and clone a node
 * only when a child comes back as a different object. Unchanged subtrees therefore stay shared,
 * and callers detect a change by reference. Flag tests prune those walks, and evaluation helpers
 * gather precedents and resolve references through an EvaluationContext, reporting the reference
 * error there on failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace GrapeCity.CalcEngine
{
	/// <summary>
	/// Base of every formula-tree node. Subclasses supply ExpressionCount, GetExpression,
	/// SetExpression, Clone and Equals, and everything here is written against those five. A leaf
	/// whose ExpressionCount is 0 therefore gets no-op behaviour from each tree walk without
	/// overriding it.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class Expression : IEquatable<Expression>
	{
		/// <summary>
		/// Equal to the formatWidthLimit value for which NeedAutoIndent reports true for every node
		/// that has children.
		/// </summary>
		internal const int INDENT_MODE_AUTO = -1;

		/// <summary>
		/// Equal to the formatWidthLimit value that makes NeedAutoIndent measure the unparsed text
		/// plus the indent string against maxWidth.
		/// </summary>
		internal const int INDENT_MODE_EDITOR_WITH = -2;

		internal const int SINGLE_CELL_EVAL_EVALUATE = 0;

		internal const int SINGLE_CELL_EVAL_NON_PRIMITIVE = 1;

		internal const int SINGLE_CELL_EVAL_PRIMITIVE = 2;

		internal const int STATIC_EXPR_REF_COUNT = 1;

		/// <summary>
		/// Union of the flags that mark a subtree as depending on cells, names, tables or other
		/// dependencies, so callers can use a single mask test.
		/// </summary>
		internal const ExpressionFlags DEPENDENCY_FLAGS = ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.DefinedName | ExpressionFlags.StructuredReference | ExpressionFlags.ContainsDependency;

		/// <summary>
		/// Single shared instance, built once in the static constructor and flagged InvalidSyntax.
		/// Because it is one object, code can recognize it by reference, and it must not be changed
		/// per use.
		/// </summary>
		internal static readonly Expression SyntaxError;

		/// <summary>
		/// Flag word for this node: its own kind bits plus bits OR-ed up from children (see
		/// BubbleFlagsMask). Nearly every walk below uses it to skip children that cannot be
		/// affected, so a child whose bits were not bubbled up is invisible to those walks.
		/// </summary>
		internal ExpressionFlags _exprFlags;

		/// <summary>
		/// Owner count kept by IncreaseRefCount and DecreaseRefCount; children are only counted
		/// when this goes from zero to positive.
		/// </summary>
		internal int _refCount;

		/// <summary>
		/// Value last computed by GetCachableHashCode; meaningful only while _cachedHashCode is
		/// true.
		/// </summary>
		internal int _hashCode;

		/// <summary>
		/// Packs the node's source-text span: the upper 16 bits hold the start character index and
		/// the lower 16 bits the length. CharIndex and CharLength each rewrite one half and keep
		/// the other.
		/// </summary>
		internal int _indexData;

		/// <summary>
		/// Set once the hash is cached. ClearCachedHashCode resets it and must be called after any
		/// change that alters equality.
		/// </summary>
		internal bool _cachedHashCode;

		internal ExpressionTypes _exprType;

		/// <summary>
		/// Whitespace written before this node when it is unparsed; null means none. The
		/// auto-indent helpers overwrite it and NeedAutoIndent clears it for a moment.
		/// </summary>
		internal string _prefixWhitespace;

		/// <summary>
		/// Whitespace written after this node; same rules as the prefix.
		/// </summary>
		internal string _suffixWhitespace;

		/// <summary>
		/// Number of child nodes. Every index passed to GetExpression and SetExpression must lie in
		/// [0, ExpressionCount).
		/// </summary>
		protected internal abstract int ExpressionCount { get; }

		static Expression()
		{
			SyntaxError = new EmptyExpression();
			// The flag is added after construction, so this shared empty node differs from an
			// ordinary empty expression only by InvalidSyntax.
			SyntaxError._exprFlags |= ExpressionFlags.InvalidSyntax;
		}

		internal Expression(ExpressionTypes exprType, ExpressionFlags flags)
		{
			_exprType = exprType;
			_exprFlags = flags;
			// The CharIndex setter stores -1 in the upper 16 bits with a zero length, so
			// _indexData becomes -65536. CharIndex reads it back as -1 through the arithmetic
			// shift, which marks the node as having no known source position.
			CharIndex = -1;
		}

		/// <summary>
		/// Length of the prefix whitespace, or 0 when there is none.
		/// </summary>
		internal int PrefixWhitespaceCount
		{
			get
			{
				if (_prefixWhitespace != null)
				{
					return _prefixWhitespace.Length;
				}
				return 0;
			}
		}

		internal int SuffixWhitespaceCount
		{
			get
			{
				if (_suffixWhitespace != null)
				{
					return _suffixWhitespace.Length;
				}
				return 0;
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal bool CanOptimizeAsConstant()
		{
			// Qualifies only when Constant is set, DefinedName is not, and a field in the high
			// bits of the flag word is at or below a fixed threshold. The primitive variant below
			// uses a strict less-than on the same field, so whatever qualifies there also
			// qualifies here.
			return (_exprFlags & (ExpressionFlags.Constant | ExpressionFlags.DefinedName)) == ExpressionFlags.Constant && ((long)_exprFlags & 0x7800000000000000L) <= 0x3000000000000000L;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal bool CanOptimizeAsPrimitiveConstant()
		{
			return (_exprFlags & (ExpressionFlags.Constant | ExpressionFlags.DefinedName)) == ExpressionFlags.Constant && ((long)_exprFlags & 0x7800000000000000L) < 0x3000000000000000L;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal bool IsErrorExceptREF()
		{
			// True only for an error constant whose error is anything other than the reference
			// error; nodes that are not errors give false. The Unsafe.As cast is valid only
			// because the type code was checked first.
			if (_exprType == ExpressionTypes.CalcError)
			{
				return !(Unsafe.As<ErrorExpression>(this).ConstantValue == CalcError.Reference);
			}
			return false;
		}

		internal virtual void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling = true)
		{
			// Default evaluation yields the name error, and concrete nodes override it.
			// allowSpilling is not used here.
			result.SetValue(CalcError.Name);
		}

		internal virtual void EvaluateRebuild(EvaluationContext context, Value result)
		{
			// Evaluates first, then records the result as a precedent only if evaluation set no
			// error and the result is a reference kind (a value type ordered at or after
			// Reference). Plain values and failed evaluations add nothing to the precedent list.
			EvaluateCore(context, result, true);
			if (context._calcError == CalcError.None && result._valueType >= ValueType.Reference)
			{
				context.AppendPrecedent(result);
			}
		}

		/// <summary>
		/// Collects the precedents of this subtree without keeping its value, re-evaluating only
		/// the nodes that can produce references. It then flags every precedent added since the
		/// call began as AffectNoData and restores the context error that held at entry, so errors
		/// raised while collecting do not reach the caller.
		/// </summary>
		internal void EvaluatePrecedents(EvaluationContext context, Value result)
		{
			// A subtree with no reference bits can add no precedents, so the walk is skipped
			// entirely.
			if ((_exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.StructuredWorksheetReference)) == 0)
			{
				return;
			}
			CalcError error = context._calcError;
			Stack<Expression> stack = null;
			// Precedent entries from this index onward are the ones this call adds; it is the
			// start passed to MarkPrecedentsAsAffectNoData.
			int precedentNodeLength = context.PrecedentNodeLength;
			Expression expression = this;
			while (true)
			{
				ExpressionTypes exprType = expression._exprType;
				// A source-operator node is rebuilt unless all three of Constant, Number and Text
				// are set on it.
				if (exprType == ExpressionTypes.SourceOperator)
				{
					if ((expression._exprFlags & (ExpressionFlags.Constant | ExpressionFlags.Number | ExpressionFlags.Text)) != (ExpressionFlags.Constant | ExpressionFlags.Number | ExpressionFlags.Text))
					{
						expression.EvaluateRebuild(context, result);
					}
				}
				else if ((uint)((short)exprType - 37) <= 1u || (uint)((short)exprType - 40) <= 1u)
				{
					// Two small contiguous ranges of type codes are rebuilt directly instead of
					// being descended into.
					expression.EvaluateRebuild(context, result);
				}
				else
				{
					// Other nodes are descended into. With one child, the loop simply moves on to
					// it when it carries reference bits, which avoids the stack; with more
					// children, only those with reference bits are pushed.
					int expressionCount = expression.ExpressionCount;
					switch (expressionCount)
					{
					case 0:
						break;
					case 1:
						expression = expression.GetExpression(0);
						if ((expression._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.StructuredWorksheetReference)) != 0)
						{
							continue;
						}
						break;
					default:
					{
						// Children are scanned from the last index down. The first hit creates the
						// stack lazily and the inner loop pushes the rest, so the lowest index
						// ends up on top. Example: if children 0, 1 and 2 all qualify, pushes are
						// 2, 1, 0 and pops come out 0, 1, 2, keeping source order.
						for (int num = expressionCount - 1; num >= 0; num--)
						{
							Expression expression2 = expression.GetExpression(num);
							if ((expression2._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.StructuredWorksheetReference)) != 0)
							{
								if (stack == null)
								{
									stack = new Stack<Expression>();
								}
								stack.Push(expression2);
								num--;
								for (; num >= 0; num--)
								{
									expression2 = expression.GetExpression(num);
									if ((expression2._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.StructuredReference | ExpressionFlags.ExternalReference | ExpressionFlags.StructuredWorksheetReference)) != 0)
									{
										stack.Push(expression2);
									}
								}
								break;
							}
						}
						break;
					}
					}
				}
				// A stack that is empty or was never created ends the walk; otherwise the next
				// pending subtree is processed.
				if (stack == null || stack.Count == 0)
				{
					break;
				}
				expression = stack.Pop();
			}
			context.MarkPrecedentsAsAffectNoData(precedentNodeLength);
			context._calcError = error;
		}

		/// <summary>
		/// Widens rowCount and columnCount to the largest array or reference size seen, and narrows
		/// minRowCount and minColumnCount to the smallest size above 1; a dimension of 1 never
		/// lowers a minimum. Example: starting from 0 and 0 with minimums of 10, a 3x1 result gives
		/// rows 3, min rows 3, columns 1 and min columns still 10. A following 5x4 then gives rows
		/// 5, min rows 3, columns 4 and min columns 4.
		/// </summary>
		internal virtual void UpdateArrayDimensions(EvaluationContext context, ref int rowCount, ref int columnCount, ref int minRowCount, ref int minColumnCount, Value result)
		{
			int num;
			int num2;
			switch (result._valueType)
			{
			case ValueType.ValuesArray:
			{
				var valuesArray = result.GetValuesArray();
				num = valuesArray._rowCount;
				num2 = valuesArray._columnCount;
				break;
			}
			case ValueType.Reference:
			case ValueType.AdjustableReference:
				num = result.GetRowCount(context);
				num2 = result.GetColumnCount(context);
				break;
			// Results that are neither arrays nor references leave every dimension unchanged.
			default:
				return;
			}
			if (num > rowCount)
			{
				rowCount = num;
			}
			if (num > 1 && num < minRowCount)
			{
				minRowCount = num;
			}
			if (num2 > columnCount)
			{
				columnCount = num2;
			}
			if (num2 > 1 && num2 < minColumnCount)
			{
				minColumnCount = num2;
			}
		}

		/// <summary>
		/// Same as the overload above without tracking minimums: only the largest row and column
		/// counts grow.
		/// </summary>
		internal virtual void UpdateArrayDimensions(EvaluationContext context, ref int rowCount, ref int columnCount, Value result)
		{
			int num;
			int num2;
			switch (result._valueType)
			{
			case ValueType.ValuesArray:
			{
				var valuesArray = result.GetValuesArray();
				num = valuesArray._rowCount;
				num2 = valuesArray._columnCount;
				break;
			}
			case ValueType.Reference:
			case ValueType.AdjustableReference:
				num = result.GetRowCount(context);
				num2 = result.GetColumnCount(context);
				break;
			default:
				return;
			}
			if (num > rowCount)
			{
				rowCount = num;
			}
			if (num2 > columnCount)
			{
				columnCount = num2;
			}
		}

		/// <summary>
		/// Decides from Unicode character categories whether sourceName needs encoding. The name
		/// must be non-empty, because its first character is read unguarded. Examples: "Sales_1"
		/// and "x.y" need none, while "1Sales" (starts with a digit) and "a b" (contains a space)
		/// do.
		/// </summary>
		internal static bool IsEncodeRequired(string sourceName)
		{
			UnicodeCategory unicodeCategory = char.GetUnicodeCategory(sourceName[0]);
			// The first character may only be a cased letter, a letter number or connector
			// punctuation such as an underscore. Open or close punctuation is accepted only from
			// U+0100 to U+FF00, and every other category requires encoding.
			switch (unicodeCategory)
			{
			default:
				return true;
			case UnicodeCategory.UppercaseLetter:
			case UnicodeCategory.LowercaseLetter:
			case UnicodeCategory.TitlecaseLetter:
			case UnicodeCategory.LetterNumber:
			case UnicodeCategory.ConnectorPunctuation:
				break;
			case UnicodeCategory.OpenPunctuation:
			case UnicodeCategory.ClosePunctuation:
				if (sourceName[0] <= '\u00ff' || sourceName[0] >= '\uff01')
				{
					return true;
				}
				break;
			}
			// Later characters also accept decimal digits, a period and the same ranges of bracket
			// punctuation.
			int i = 1;
			for (int length = sourceName.Length; i < length; i++)
			{
				char c = sourceName[i];
				UnicodeCategory unicodeCategory2 = char.GetUnicodeCategory(c);
				// In UnicodeCategory, values 0 to 2 are the cased letters and 8 to 9 are decimal
				// digits and letter numbers; those characters pass without further checks.
				if ((uint)unicodeCategory2 > 2u && (uint)(unicodeCategory2 - 8) > 1u)
				{
					switch (unicodeCategory2)
					{
					default:
						return true;
					case UnicodeCategory.OtherPunctuation:
						if (c != '.')
						{
							return true;
						}
						break;
					case UnicodeCategory.OpenPunctuation:
					case UnicodeCategory.ClosePunctuation:
						if (sourceName[i] <= '\u00ff' || sourceName[i] >= '\uff01')
						{
							return true;
						}
						break;
					case UnicodeCategory.ConnectorPunctuation:
						break;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Copy-on-write refresh that visits only children flagged DefinedName. The first child
		/// that comes back as a different object causes one Clone of this node, and that clone
		/// receives every replacement. If nothing changes, this same instance is returned, which is
		/// how callers detect a change. Children always get allDefinedName true, whatever value was
		/// passed in.
		/// </summary>
		internal virtual Expression RefreshDefinedName(IDefinedName definedName, IReferenceSource refSource, FormulaEngine engine, bool allDefinedName, ref bool movedToUntouch, bool namesAdjusting)
		{
			Expression expression = this;
			bool flag = true;
			int i = 0;
			for (int expressionCount = ExpressionCount; i < expressionCount; i++)
			{
				Expression expression2 = GetExpression(i);
				if ((expression2._exprFlags & ExpressionFlags.DefinedName) == 0)
				{
					continue;
				}
				Expression expression3 = expression2.RefreshDefinedName(definedName, refSource, engine, allDefinedName: true, ref movedToUntouch, namesAdjusting);
				if (!object.ReferenceEquals(expression3, expression2))
				{
					if (flag)
					{
						expression = Clone(engine);
						flag = false;
					}
					expression.SetExpression(i, expression3);
				}
			}
			return expression;
		}

		/// <summary>
		/// Same copy-on-write walk as RefreshDefinedName, except that a null from any child returns
		/// null for the whole node. Removal thus propagates up to the root, and any clone already
		/// made is dropped.
		/// </summary>
		internal virtual Expression OnRemovedDefinedName(IDefinedName removedDefinedName, IDefinedName replacedDefinedName, FormulaEngine engine)
		{
			Expression expression = this;
			bool flag = true;
			int i = 0;
			for (int expressionCount = ExpressionCount; i < expressionCount; i++)
			{
				Expression expression2 = GetExpression(i);
				if ((expression2._exprFlags & ExpressionFlags.DefinedName) == 0)
				{
					continue;
				}
				Expression expression3 = expression2.OnRemovedDefinedName(removedDefinedName, replacedDefinedName, engine);
				if (expression3 == null)
				{
					return null;
				}
				if (!object.ReferenceEquals(expression3, expression2))
				{
					if (flag)
					{
						expression = Clone(engine);
						flag = false;
					}
					expression.SetExpression(i, expression3);
				}
			}
			return expression;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void AddFlags(ExpressionFlags flags)
		{
			_exprFlags |= flags;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void RemoveFlags(ExpressionFlags flags)
		{
			_exprFlags &= ~flags;
		}

		internal bool ContainsUndefinedName()
		{
			return (_exprFlags & ExpressionFlags.UndefinedName) != 0;
		}

		/// <summary>
		/// Full recursive search by node type that does not rely on flags, so it finds structured
		/// references even where StructuredReference bits were not bubbled up.
		/// </summary>
		internal bool ContainsStructuredReferenceDirect()
		{
			if (_exprType == ExpressionTypes.StructuredReference)
			{
				return true;
			}
			int i = 0;
			for (int expressionCount = ExpressionCount; i != expressionCount; i++)
			{
				if (GetExpression(i).ContainsStructuredReferenceDirect())
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns only the bits that parents take over from children; a null expression
		/// contributes none.
		/// </summary>
		internal static ExpressionFlags GetBubbleableFlags(Expression expr)
		{
			if (expr != null)
			{
				return expr._exprFlags & ExpressionFlags.BubbleFlagsMask;
			}
			return ExpressionFlags.None;
		}

		/// <summary>
		/// Both expressions must be non-null here.
		/// </summary>
		internal static ExpressionFlags GetBubbleableFlags(Expression expr1, Expression expr2)
		{
			return (expr1._exprFlags | expr2._exprFlags) & ExpressionFlags.BubbleFlagsMask;
		}

		/// <summary>
		/// A null array gives None; the elements themselves are not checked for null.
		/// </summary>
		internal static ExpressionFlags GetBubbleableFlags(Expression[] expressions)
		{
			if (expressions != null)
			{
				ExpressionFlags expressionFlags = ExpressionFlags.None;
				for (int i = 0; i < expressions.Length; i++)
				{
					expressionFlags |= expressions[i]._exprFlags;
				}
				return expressionFlags & ExpressionFlags.BubbleFlagsMask;
			}
			return ExpressionFlags.None;
		}

		/// <summary>
		/// Rebuilds bubbled flags bottom-up: each child is refreshed first and its bubbleable bits
		/// are OR-ed into a running value. Once that value differs from this node's current flags,
		/// this node is cloned once. That child and every later one are then set into the clone,
		/// because the running value only gains bits and stays different.
		/// </summary>
		internal virtual Expression UpdateBubbleFlags(FormulaEngine formulaEngine)
		{
			ExpressionFlags exprFlags = _exprFlags;
			Expression expression = this;
			int i = 0;
			for (int expressionCount = ExpressionCount; i < expressionCount; i++)
			{
				Expression expression2 = GetExpression(i);
				Expression expression3 = expression2.UpdateBubbleFlags(formulaEngine);
				exprFlags |= expression3._exprFlags & ExpressionFlags.BubbleFlagsMask;
				if (exprFlags != _exprFlags)
				{
					if (this == expression)
					{
						expression = Clone(formulaEngine);
					}
					expression.SetExpression(i, expression3);
				}
			}
			return expression;
		}

		/// <summary>
		/// The expression holds something a move or insertion rewrites (references of any kind,
		/// structured or external references, dependencies, spills): the flags
		/// OneArgumentFunctionExpression.Translate tests before translating its argument.
		/// </summary>
		internal bool IsTranslatedOrAffected =>
			(_exprFlags & (ExpressionFlags.AbsoluteReference | ExpressionFlags.RelativeReference | ExpressionFlags.StructuredReference
				| ExpressionFlags.Spillable | ExpressionFlags.ExternalReference | ExpressionFlags.ContainsDependency
				| ExpressionFlags.StructuredWorksheetReference)) != 0;

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool ContainsReference()
		{
			// True when any bit of MixedReference is present; ContainsMixedReference below
			// requires all of them.
			return (_exprFlags & ExpressionFlags.MixedReference) != 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool ContainsMixedReference()
		{
			return (_exprFlags & ExpressionFlags.MixedReference) == ExpressionFlags.MixedReference;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool ContainsRelativeReference()
		{
			return (_exprFlags & ExpressionFlags.RelativeReference) != 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool ContainsAbsoluteReference()
		{
			return (_exprFlags & ExpressionFlags.AbsoluteReference) != 0;
		}

		/// <summary>
		/// Flag-pruned search that skips children without the DefinedName bit. The base class has
		/// no name of its own to compare, so the answer comes from leaf overrides reached below.
		/// </summary>
		internal virtual bool ContainsDefinedName(IDefinedName definedName, bool excludeDelegate = false)
		{
			if ((_exprFlags & ExpressionFlags.DefinedName) == 0)
			{
				return false;
			}
			int num = ExpressionCount;
			if (num != 0)
			{
				int num2 = 0;
				do
				{
					Expression expression = GetExpression(num2);
					if ((expression._exprFlags & ExpressionFlags.DefinedName) != 0 && expression.ContainsDefinedName(definedName, excludeDelegate))
					{
						return true;
					}
				}
				while (++num2 < num);
			}
			return false;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool ContainsHyperlink()
		{
			return (_exprFlags & ExpressionFlags.Hyperlink) != 0;
		}

		/// <summary>
		/// Decides whether argument expressionIndex must be reduced to a single cell, reading its
		/// evaluated value from the context at firstArgResultIndex + expressionIndex. The decision
		/// is also stored on the value's IsSingleCellsEvaluating, which is set to false on every
		/// path that returns false.
		/// </summary>
		internal virtual bool IsRequiredSingleCell(EvaluationContext context, Expression expr, int expressionIndex, int firstArgResultIndex)
		{
			Value value = context.GetValue(firstArgResultIndex + expressionIndex);
			switch (value._valueType)
			{
			case ValueType.Reference:
			case ValueType.AdjustableReference:
				// A reference qualifies only if it spans more than one cell or has a negative row
				// or column bound, the argument allows single-cell use, and no hyperlink URL is
				// being fetched. In a CSE array formula only the single-cell-formula mode enables
				// it; otherwise enabled spilled arrays also do.
				if (IsSingleCellAllowable(context, expressionIndex, firstArgResultIndex) && (value._row < 0 || value._row != value._row2 || value._column < 0 || value._column != value._column2) && !context._gettingHyperlinkUrl)
				{
					if (context._isCalculatingCseArrayFormula)
					{
						return value.IsSingleCellsEvaluating = context._isCalculatingSingleCellFormula;
					}
					return value.IsSingleCellsEvaluating = (context._enableSpilledArray || context._isCalculatingSingleCellFormula);
				}
				break;
			// A literal array is reduced whenever single-cell use is allowed and no hyperlink URL
			// is being fetched.
			case ValueType.ValuesArray:
				if (!context._gettingHyperlinkUrl && IsSingleCellAllowable(context, expressionIndex, firstArgResultIndex))
				{
					return value.IsSingleCellsEvaluating = true;
				}
				break;
			}
			return value.IsSingleCellsEvaluating = false;
		}

		/// <summary>
		/// An argument that already evaluated to a literal array is always allowable. Otherwise
		/// only arguments not declared as always evaluated as arrays are, and a negative
		/// firstArgResultIndex skips the value lookup.
		/// </summary>
		internal virtual bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
		{
			if (firstArgResultIndex >= 0 && context.GetValue(firstArgResultIndex + expressionIndex)._valueType == ValueType.ValuesArray)
			{
				return true;
			}
			return !IsAlwaysEvaluatedAsArrayFormula(expressionIndex);
		}

		/// <summary>
		/// Wrapping is needed exactly when the child at that index would be implicitly intersected,
		/// as judged by the static IsAppliedImplicitIntersection.
		/// </summary>
		internal virtual bool ShouldWrapBySingleFunction(int expressionIndex)
		{
			return IsAppliedImplicitIntersection(GetExpression(expressionIndex));
		}

		/// <summary>
		/// Overridden by nodes that keep certain argument positions as arrays. Such positions are
		/// skipped by the implicit-intersection and export walks below.
		/// </summary>
		internal virtual bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
		{
			return false;
		}

		internal virtual bool IsAppliedImplicitIntersection(int expressionIndex)
		{
			return IsAppliedImplicitIntersectionCore(expressionIndex);
		}

		/// <summary>
		/// Looks through one wrapper (parentheses, percentage, plus, negate or an
		/// implicit-intersection operator) and asks the static check about the wrapped operand. A
		/// child of any other type reports false here.
		/// </summary>
		internal bool IsAppliedImplicitIntersectionCore(int expressionIndex)
		{
			Expression expression = GetExpression(expressionIndex);
			switch (expression._exprType)
			{
			case ExpressionTypes.Parentheses:
				return IsAppliedImplicitIntersection(Unsafe.As<ParenthesesExpression>(expression)._expr);
			case ExpressionTypes.Percentage:
			case ExpressionTypes.Plus:
			case ExpressionTypes.Negate:
				return IsAppliedImplicitIntersection(Unsafe.As<UnaryOperatorExpression>(expression)._expr);
			case ExpressionTypes.ImplicitIntersection:
				return IsAppliedImplicitIntersection(Unsafe.As<ImplicitIntersectionOperatorExpression>(expression)._expr);
			default:
				return false;
			}
		}

		internal virtual bool IsEnforedVector(int expressionIndex)
		{
			return false;
		}

		internal virtual bool ShouldReevaluateInSingleCell(EvaluationContext context)
		{
			return false;
		}

		/// <summary>
		/// Returns a form of this tree whose references are fixed to absolute positions, using
		/// engine.ContextRow and ContextColumn as the base. A reference that lands at a negative
		/// row or column becomes the reference-error constant. New reference nodes keep this node's
		/// _indexData, so source highlighting still points at the same text.
		/// </summary>
		internal Expression ToAbsoluteExpression(FormulaEngine engine)
		{
			SourceOperatorExpression sourceOperatorExpression;
			switch (_exprType)
			{
			case ExpressionTypes.CellReference:
			{
				CellReference cellReference = Unsafe.As<CellReferenceExpression>(this).ConstantValue.ToAbsolute(engine.ContextRow, engine.ContextColumn);
				if (cellReference.Column < 0 || cellReference.Row < 0)
				{
					return ErrorExpression.Get(CalcError.Reference);
				}
				CellAbsoluteReferenceExpression cellAbsoluteReferenceExpression = new CellAbsoluteReferenceExpression(cellReference);
				cellAbsoluteReferenceExpression._indexData = _indexData;
				return cellAbsoluteReferenceExpression;
			}
			case ExpressionTypes.RangeReference:
			{
				RangeReference absolute = Unsafe.As<RangeReferenceExpression>(this).ConstantValue.ToAbsolute(engine.ContextRow, engine.ContextColumn);
				// A whole-row range may have a negative column and a whole-column range a negative
				// row; any other negative coordinate gives the reference error.
				if ((absolute.Column >= 0 || absolute.IsWholeRow) && (absolute.Row >= 0 || absolute.IsWholeColumn))
				{
					RangeAbsoluteReferenceExpression rangeAbsoluteReferenceExpression = new RangeAbsoluteReferenceExpression(absolute);
					rangeAbsoluteReferenceExpression._indexData = _indexData;
					return rangeAbsoluteReferenceExpression;
				}
				return ErrorExpression.Get(CalcError.Reference);
			}
			// The operator cases apply only when CanOptimizeAsConstant holds; otherwise control
			// falls to the default clone-and-recurse case.
			case ExpressionTypes.SourceOperator when CanOptimizeAsConstant():
			{
				BinaryOperatorExpression binaryOperatorExpression3 = Unsafe.As<BinaryOperatorExpression>(this);
				Expression leftExpr = binaryOperatorExpression3._leftExpr.ToAbsoluteExpression(engine);
				Expression expression = binaryOperatorExpression3._rightExpr.ToAbsoluteExpression(engine);
				// Whatever SourceOperatorExpression.Create produces is returned, whether or not it
				// is a SourceOperatorExpression.
				if ((sourceOperatorExpression = SourceOperatorExpression.Create(engine, ref leftExpr, expression) as SourceOperatorExpression) == null)
				{
					return SourceOperatorExpression.Create(engine, ref leftExpr, expression);
				}
				return sourceOperatorExpression;
			}
			case ExpressionTypes.RangeOperator when CanOptimizeAsConstant():
			{
				BinaryOperatorExpression binaryOperatorExpression2 = Unsafe.As<BinaryOperatorExpression>(this);
				// Two integer operands form a row range. Example: operands 3 and 5 give zero-based
				// rows 2 to 4 with column -1, i.e. whole rows, and the AbsoluteReference flag is
				// added explicitly.
				if (binaryOperatorExpression2._leftExpr._exprType == ExpressionTypes.Integer && binaryOperatorExpression2._rightExpr._exprType == ExpressionTypes.Integer)
				{
					IntegerExpression integerExpression = Unsafe.As<IntegerExpression>(binaryOperatorExpression2._leftExpr);
					IntegerExpression integerExpression2 = Unsafe.As<IntegerExpression>(binaryOperatorExpression2._rightExpr);
					RangeReference anchor = new RangeReference(integerExpression.ConstantValue - 1, -1, CellRelation.Absolute, integerExpression2.ConstantValue - 1, -1, CellRelation.Absolute);
					RangeAbsoluteReferenceExpression rangeAbsoluteReferenceExpression2 = new RangeAbsoluteReferenceExpression(ref anchor);
					rangeAbsoluteReferenceExpression2._exprFlags |= ExpressionFlags.AbsoluteReference;
					return rangeAbsoluteReferenceExpression2;
				}
				return RangeOperatorExpression.Create(engine, binaryOperatorExpression2._leftExpr.ToAbsoluteExpression(engine), binaryOperatorExpression2._rightExpr.ToAbsoluteExpression(engine), false);
			}
			case ExpressionTypes.UnionOperator when CanOptimizeAsConstant():
			{
				BinaryOperatorExpression binaryOperatorExpression = Unsafe.As<BinaryOperatorExpression>(this);
				return UnionOperatorExpression.Create(binaryOperatorExpression._leftExpr.ToAbsoluteExpression(engine), binaryOperatorExpression._rightExpr.ToAbsoluteExpression(engine));
			}
			case ExpressionTypes.IntersectOperator when CanOptimizeAsConstant():
			{
				BinaryOperatorExpression binaryOperatorExpression4 = Unsafe.As<BinaryOperatorExpression>(this);
				return IntersectOperatorExpression.Create(binaryOperatorExpression4._leftExpr.ToAbsoluteExpression(engine), binaryOperatorExpression4._rightExpr.ToAbsoluteExpression(engine));
			}
			// Any other node is cloned, its RelativeReference flag is swapped for
			// AbsoluteReference, and each child is replaced by its own absolute form.
			default:
			{
				Expression expression2 = Clone(engine);
				expression2._exprFlags &= ~ExpressionFlags.RelativeReference;
				expression2._exprFlags |= ExpressionFlags.AbsoluteReference;
				int i = 0;
				for (int expressionCount = ExpressionCount; i < expressionCount; i++)
				{
					expression2.SetExpression(i, GetExpression(i).ToAbsoluteExpression(engine));
				}
				return expression2;
			}
			}
		}

		/// <summary>
		/// Top-level entry point. It first lets the tree add implicit-intersection operators inside
		/// through the instance method, then decides from the root's type and guessed return type
		/// whether the root itself needs a wrapper. Defined names leave the switch and are judged
		/// below by the expression they stand for.
		/// </summary>
		internal static Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine formulaEngine, Expression expression)
		{
			expression = expression.AddImplicitIntersectionOperatorIfNeeded(formulaEngine);
			DefinedNameExpression definedNameExpression;
			switch (expression._exprType)
			{
			case ExpressionTypes.Function:
			{
				FunctionExpression functionExpression = Unsafe.As<FunctionExpression>(expression);
				ExpressionFlags flags = functionExpression.Function._flags;
				// Only spillable functions are candidates. They are wrapped when guessed to return
				// a reference, array or spilled array, or when they are dynamic-array functions.
				if ((flags & ExpressionFlags.Spillable) == 0)
				{
					return expression;
				}
				ExpressionFlags expressionFlags = expression.GuessReturnType();
				if (expressionFlags == ExpressionFlags.Reference || expressionFlags == ExpressionFlags.Array || expressionFlags == ExpressionFlags.SpilledArray || (flags & ExpressionFlags.DynamicArrayFunction) != 0)
				{
					return new ImplicitIntersectionOperatorExpression(expression);
				}
				return expression;
			}
			case ExpressionTypes.Delegate:
			{
				DelegateExpression delegateExpression = (DelegateExpression)expression;
				// A delegate is wrapped unless it stands for a defined name flagged as undefined.
				if (delegateExpression.Expression._exprType != ExpressionTypes.DefinedName || (delegateExpression.Expression._exprFlags & ExpressionFlags.UndefinedName) == 0)
				{
					return new ImplicitIntersectionOperatorExpression(expression);
				}
				return expression;
			}
			case ExpressionTypes.SourceOperator:
			{
				// A source operator is wrapped when its right side is a range; a defined name on
				// the right is resolved below, and anything else is left as it is.
				Expression rightExpr = Unsafe.As<BinaryOperatorExpression>(expression)._rightExpr;
				if (rightExpr._exprType == ExpressionTypes.RangeReference)
				{
					return new ImplicitIntersectionOperatorExpression(expression);
				}
				if (rightExpr._exprType != ExpressionTypes.DefinedName)
				{
					return expression;
				}
				definedNameExpression = Unsafe.As<DefinedNameExpression>(rightExpr);
				break;
			}
			case ExpressionTypes.DefinedName:
				definedNameExpression = Unsafe.As<DefinedNameExpression>(expression);
				break;
			case ExpressionTypes.Add:
			case ExpressionTypes.Subtract:
			case ExpressionTypes.Multiply:
			case ExpressionTypes.Divide:
			case ExpressionTypes.Exponent:
			case ExpressionTypes.Concat:
			case ExpressionTypes.StructuredReference:
			{
				// Arithmetic, concatenation and structured references are wrapped through the
				// virtual AddImplicitIntersectionOperator, but only when their guessed return type
				// is a reference, array or spilled array.
				ExpressionFlags expressionFlags2 = expression.GuessReturnType();
				if (expressionFlags2 == ExpressionFlags.Reference || expressionFlags2 == ExpressionFlags.Array || expressionFlags2 == ExpressionFlags.SpilledArray)
				{
					return expression.AddImplicitIntersectionOperator();
				}
				return expression;
			}
			case ExpressionTypes.Parentheses:
			{
				// Parentheses are rebuilt around the wrapped inner expression whenever the virtual
				// wrap returned a new object.
				Expression expression3 = Unsafe.As<ParenthesesExpression>(expression).GetExpression(0);
				Expression expression4 = expression3.AddImplicitIntersectionOperator();
				if (expression4 != expression3)
				{
					return new ParenthesesExpression(expression4);
				}
				return expression;
			}
			case ExpressionTypes.Plus:
			case ExpressionTypes.Negate:
			{
				// Unary plus and negate are recreated with the same operator around the wrapped
				// operand, and only when that operand is guessed to return a reference or array.
				Expression expr = Unsafe.As<UnaryOperatorExpression>(expression)._expr;
				ExpressionFlags expressionFlags2 = expr.GuessReturnType();
				if (expressionFlags2 != ExpressionFlags.Reference && expressionFlags2 != ExpressionFlags.Array && expressionFlags2 != ExpressionFlags.SpilledArray)
				{
					return expression;
				}
				Expression expression5 = expr.AddImplicitIntersectionOperator();
				if (expression5 != expr)
				{
					if (expression._exprType != ExpressionTypes.Negate)
					{
						return PlusOperatorExpression.Create(expression5);
					}
					return NegateOperatorExpression.Create(expression5);
				}
				return expression;
			}
			case ExpressionTypes.Percentage:
			{
				Expression expr2 = Unsafe.As<UnaryOperatorExpression>(expression)._expr;
				ExpressionFlags expressionFlags2 = expr2.GuessReturnType();
				if (expressionFlags2 != ExpressionFlags.Reference && expressionFlags2 != ExpressionFlags.Array && expressionFlags2 != ExpressionFlags.SpilledArray)
				{
					return expression;
				}
				Expression expression6 = expr2.AddImplicitIntersectionOperator();
				if (expression6 != expr2)
				{
					return PercentageOperatorExpression.Create(expression6);
				}
				return expression;
			}
			case ExpressionTypes.IntersectOperator:
			case ExpressionTypes.RangeOperator:
			case ExpressionTypes.SpilledAnchor:
			case ExpressionTypes.ArrayConstants:
			case ExpressionTypes.RangeReference:
				// These types can yield several cells and are wrapped unconditionally.
				return new ImplicitIntersectionOperatorExpression(expression);
			default:
				return expression;
			}
			// A name that cannot be resolved is left alone, while a resolved name with no
			// expression is wrapped.
			IDefinedName definedName = definedNameExpression.GetDefinedName();
			if (definedName == null)
			{
				return expression;
			}
			Expression nameExpression = definedName.Expression;
			if (nameExpression == null)
			{
				return new ImplicitIntersectionOperatorExpression(expression);
			}
			// The six lowest type codes and single-cell references are left unwrapped. A source
			// operator whose right side is a range or another defined name is wrapped, and so is
			// any other kind of definition.
			if ((uint)(short)nameExpression._exprType <= 5u)
			{
				return expression;
			}
			switch (nameExpression._exprType)
			{
			case ExpressionTypes.CellReference:
				return expression;
			case ExpressionTypes.SourceOperator:
			{
				Expression rightExpr2 = Unsafe.As<BinaryOperatorExpression>(nameExpression)._rightExpr;
				switch (rightExpr2._exprType)
				{
				case ExpressionTypes.RangeReference:
				case ExpressionTypes.DefinedName:
					return new ImplicitIntersectionOperatorExpression(expression);
				}
				return expression;
			}
			default:
				return new ImplicitIntersectionOperatorExpression(expression);
			}
		}

		internal virtual ExpressionFlags GuessReturnTypeCore()
		{
			return ReturnedType();
		}

		/// <summary>
		/// ReturnedType reads the flag word, and only when it yields Variant is the overridable
		/// GuessReturnTypeCore asked for a better guess.
		/// </summary>
		internal ExpressionFlags GuessReturnType()
		{
			ExpressionFlags expressionFlags = ReturnedType();
			if (expressionFlags == ExpressionFlags.Variant)
			{
				expressionFlags = GuessReturnTypeCore();
			}
			return expressionFlags;
		}

		/// <summary>
		/// True for guessed arrays and for references other than a plain cell reference.
		/// </summary>
		internal bool IsEvaluatedAsArray()
		{
			switch (GuessReturnType())
			{
			case ExpressionFlags.Reference:
				if (_exprType == ExpressionTypes.CellReference)
				{
					return false;
				}
				break;
			case ExpressionFlags.Array:
				break;
			default:
				return false;
			}
			return true;
		}

		internal bool IsArrayFormula()
		{
			ExpressionTypes exprType = _exprType;
			// Two adjacent type codes count as array formulas.
			if ((uint)((short)exprType - 35) <= 1u)
			{
				return true;
			}
			return false;
		}

		internal bool IsDefinedNameExpression => _exprType == ExpressionTypes.DefinedName;

		internal FormulaType FormulaType => _exprType switch
		{
			ExpressionTypes.ArrayFormula => FormulaType.Array, 
			ExpressionTypes.TableFormula => FormulaType.Table, 
			_ => FormulaType.Normal, 
		};

		/// <summary>
		/// Appends a copy of the entry at precedentNodeIndex, flagged AffectNoData, growing the
		/// array by half when it is full. Example: 4 slots all used grow to max(6, 5) = 6; 0 slots
		/// grow to max(0, 1) = 1; 1 slot grows to 2.
		/// </summary>
		internal void AddDependentRangeReference(ref PrecedentNode[] rangeRefs, ref int length, int precedentNodeIndex)
		{
			if (length == rangeRefs.Length)
			{
				Array.Resize(ref rangeRefs, Math.Max(rangeRefs.Length + (rangeRefs.Length >> 1), length + 1));
			}
			rangeRefs[length] = rangeRefs[precedentNodeIndex];
			rangeRefs[length].Flags|=PrecedentFlags.AffectNoData;
			length++;
		}

		/// <summary>
		/// Refines the precedent just appended at precedentNodeLength - 1 when a multi-cell
		/// reference will be implicitly intersected. Single-cell and non-reference results are left
		/// alone.
		/// </summary>
		internal void AppendPrecedent(EvaluationContext context, int exprIndex, int startIndex, Value result, int precedentNodeLength)
		{
			CellReference implicitIntersecedCellReference;
			ValueType valueType = result._valueType;
			switch (valueType)
			{
			default:
				return;
			case ValueType.Reference:
				if (result.IsReferredOneCell())
				{
					break;
				}
				{
					// _firstArgumentValue is swapped to this result only for the
					// IsSingleCellAllowable call, so overrides that read it see the value being
					// recorded; it is restored right after.
					Value firstArgumentValue = context._firstArgumentValue;
					context._firstArgumentValue = result;
					bool singleCellAllowable = IsSingleCellAllowable(context, exprIndex, startIndex);
					context._firstArgumentValue = firstArgumentValue;
					if (singleCellAllowable)
					{
						// For a plain reference, the last precedent entry is overwritten with the
						// intersected cell. If no cell is found, the range entry stays but is
						// marked ReferenceOnly.
						implicitIntersecedCellReference = result.GetImplicitIntersecedCellReference(context);
						if (!implicitIntersecedCellReference.IsEmpty())
						{
							context.PrecedentNodes[precedentNodeLength - 1].SetValues(implicitIntersecedCellReference._row, implicitIntersecedCellReference._column, implicitIntersecedCellReference._row, implicitIntersecedCellReference._column, (IComparable)(result._refSource ?? context._contextRefSource), PrecedentFlags.None);
						}
						else
						{
							context.PrecedentNodes[precedentNodeLength - 1].Flags|=PrecedentFlags.ReferenceOnly;
						}
					}
				}
				break;
			case ValueType.AdjustableReference:
			{
				if (result.IsReferredOneCell())
				{
					break;
				}
				Value firstArgumentValue = context._firstArgumentValue;
				context._firstArgumentValue = result;
				bool singleCellAllowable = IsSingleCellAllowable(context, exprIndex, startIndex);
				context._firstArgumentValue = firstArgumentValue;
				if (singleCellAllowable)
				{
					// For an adjustable reference, the range entry is kept and marked
					// ReferenceOnly, and the intersected cell is appended as a separate precedent.
					// Entries flagged NoImplicitIntersection are left untouched.
					int num2 = precedentNodeLength - 1;
					PrecedentFlags flags = context.PrecedentNodes[num2].Flags;
					if ((flags & PrecedentFlags.NoImplicitIntersection) == 0)
					{
						context.PrecedentNodes[num2].Flags = flags | PrecedentFlags.ReferenceOnly;
						implicitIntersecedCellReference = result.GetImplicitIntersecedCellReference(context);
						if (!implicitIntersecedCellReference.IsEmpty())
						{
							context.AppendCellPrecedent(result._refSource ?? context._contextRefSource, implicitIntersecedCellReference._row, implicitIntersecedCellReference._column, PrecedentFlags.None);
						}
					}
				}
				break;
			}
			}
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal virtual ExpressionFlags ReturnedType()
		{
			// Only the value-type bits of the flag word.
			return _exprFlags & ExpressionFlags.ValueTypeMask;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal bool ContainsAggregateFunction()
		{
			return (_exprFlags & ExpressionFlags.AggregateFunctions) != 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal bool ContainsDefinedName()
		{
			return (_exprFlags & ExpressionFlags.DefinedName) != 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal bool ContainsUnobviousVolatile()
		{
			return (_exprFlags & ExpressionFlags.UnobviousVolatile) != 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal bool ContainsVolatile()
		{
			return (_exprFlags & ExpressionFlags.Volatile) != 0;
		}

		/// <summary>
		/// Children are counted only when this node goes from zero to one, so each child gains one
		/// count per such transition, however many owners this node later gets. DecreaseRefCount
		/// does not walk children.
		/// </summary>
		internal void IncreaseRefCount()
		{
			if (_refCount++ == 0)
			{
				int i = 0;
				for (int expressionCount = ExpressionCount; i < expressionCount; i++)
				{
					GetExpression(i).IncreaseRefCount();
				}
			}
		}

		/// <summary>
		/// Adds refCount at once; on the transition from zero, each child still gets a single
		/// increment.
		/// </summary>
		internal void IncreaseRefCount(int refCount)
		{
			if (_refCount == 0)
			{
				_refCount = refCount;
				int i = 0;
				for (int expressionCount = ExpressionCount; i < expressionCount; i++)
				{
					GetExpression(i).IncreaseRefCount();
				}
			}
			else
			{
				_refCount += refCount;
			}
		}

		/// <summary>
		/// Returns the count after decrementing. Reaching zero is only reported to the caller;
		/// nothing is released here.
		/// </summary>
		internal int DecreaseRefCount()
		{
			int result = _refCount-1;
			_refCount = result;
			return result;
		}

		internal int DecreaseRefCount(int refCount)
		{
			return _refCount -= refCount;
		}

		internal virtual int GetReferenceCount()
		{
			return 0;
		}

		protected internal abstract Expression GetExpression(int index);

		protected internal abstract void SetExpression(int index, Expression expression);

		/// <summary>
		/// The default appends nothing; nodes override it to write their formula text.
		/// </summary>
		protected internal virtual void Unparse(FormulaEngine engine, StringBuilder sb)
		{
		}

		/// <summary>
		/// True for nodes that evaluate straight to a reference: intersect and range operators,
		/// cell references, unions when includeUnionOperator is set, parentheses around such nodes,
		/// and source operators. A source operator with a defined name on its right is judged by
		/// that name's definition instead, and gives false when the definition is missing.
		/// </summary>
		internal bool IsDirectReferenceExpression(bool includeUnionOperator)
		{
			switch (_exprType)
			{
			case ExpressionTypes.IntersectOperator:
			case ExpressionTypes.RangeOperator:
			case ExpressionTypes.CellReference:
				return true;
			case ExpressionTypes.UnionOperator:
				return includeUnionOperator;
			case ExpressionTypes.SourceOperator:
				if ((_exprFlags & ExpressionFlags.DefinedName) != 0)
				{
					SourceOperatorExpression sourceOperatorExpression = Unsafe.As<SourceOperatorExpression>(this);
					if (sourceOperatorExpression._rightExpr._exprType == ExpressionTypes.DefinedName)
					{
						Expression expression = Unsafe.As<DefinedNameExpression>(sourceOperatorExpression._rightExpr).GetDefinedName().Expression;
						if (expression == null)
						{
							return false;
						}
						return expression.IsDirectReferenceExpression(includeUnionOperator);
					}
				}
				return true;
			case ExpressionTypes.Parentheses:
				return Unsafe.As<ParenthesesExpression>(this)._expr.IsDirectReferenceExpression(includeUnionOperator);
			}
			return false;
		}

		/// <summary>
		/// Identity is checked first, then non-Expression objects compare unequal, and finally the
		/// abstract typed Equals decides.
		/// </summary>
		public sealed override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			if (!(obj is Expression other))
			{
				return false;
			}
			return Equals(other);
		}

		public abstract bool Equals(Expression other);

		/// <summary>
		/// Compares cached hashes first, so most unequal nodes are rejected without a structural
		/// comparison. This depends on the cache being cleared after any change to a node.
		/// </summary>
		internal bool EqualsOptimized(Expression other)
		{
			if (this != other)
			{
				if (GetCachableHashCode() == other.GetCachableHashCode())
				{
					return Equals(other);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Depends only on the node type, so in the base implementation all nodes of one type share
		/// a hash and Equals must tell them apart.
		/// </summary>
		public override int GetHashCode()
		{
			return 1103515245 * (short)_exprType + 12345;
		}

		/// <summary>
		/// Computes the hash once and caches it. A later change to the node leaves the old value in
		/// place until ClearCachedHashCode is called.
		/// </summary>
		internal int GetCachableHashCode()
		{
			if (_cachedHashCode)
			{
				return _hashCode;
			}
			_cachedHashCode = true;
			return _hashCode = GetHashCode();
		}

		internal void ClearCachedHashCode()
		{
			_cachedHashCode = false;
		}

		/// <summary>
		/// Deep copy made with no engine that also keeps the source-text span, so the copy
		/// highlights the same text.
		/// </summary>
		internal virtual Expression Duplicate()
		{
			Expression expression = CloneDeeply(null);
			expression._indexData = _indexData;
			return expression;
		}

		/// <summary>
		/// Clones this node, puts into every child slot a deep clone of the original child, and
		/// copies both whitespace strings.
		/// </summary>
		internal virtual Expression CloneDeeply(FormulaEngine engine)
		{
			Expression expression = Clone(engine);
			int expressionCount = ExpressionCount;
			if (expressionCount != 0)
			{
				for (int i = 0; i < expressionCount; i++)
				{
					expression.SetExpression(i, GetExpression(i).CloneDeeply(engine));
				}
			}
			expression._prefixWhitespace = _prefixWhitespace;
			expression._suffixWhitespace = _suffixWhitespace;
			return expression;
		}

		/// <summary>
		/// Element-by-element deep clone into a new array of the same length; elements must be
		/// non-null.
		/// </summary>
		internal Expression[] CloneDeeply(FormulaEngine engine, Expression[] expressions)
		{
			int num = expressions.Length;
			Expression[] array = new Expression[num];
			for (int i = 0; i < num; i++)
			{
				array[i] = expressions[i].CloneDeeply(engine);
			}
			return array;
		}

		protected internal abstract Expression Clone(FormulaEngine engine);

		/// <summary>
		/// Copy-on-write adjustment for inserted columns. The first loop finds the first child
		/// carrying any of adjustData.AffectedExprFlags; if none does, this instance is returned
		/// with no clone. From there each affected child is adjusted, and the first one that
		/// returns a different object triggers a single Clone that receives it and every later
		/// replacement.
		/// </summary>
		internal virtual Expression InsertColumns(ref AdjustExpressionData adjustData)
		{
			int expressionCount = ExpressionCount;
			if (expressionCount == 0)
			{
				return this;
			}
			ExpressionFlags affectedExprFlags = adjustData.AffectedExprFlags;
			int i;
			for (i = 0; i < expressionCount; i++)
			{
				if ((GetExpression(i)._exprFlags & affectedExprFlags) != 0)
				{
					break;
				}
			}
			if (i == expressionCount)
			{
				return this;
			}
			bool flag = true;
			Expression expression = this;
			do
			{
				Expression expression2 = GetExpression(i);
				if ((expression2._exprFlags & affectedExprFlags) != 0)
				{
					Expression expression3 = expression2.InsertColumns(ref adjustData);
					if (!object.ReferenceEquals(expression2, expression3))
					{
						if (flag)
						{
							expression = Clone(adjustData.Engine);
							flag = false;
						}
						expression.SetExpression(i, expression3);
					}
				}
			}
			while (++i != expressionCount);
			return expression;
		}

		/// <summary>
		/// Same pattern as InsertColumns, for removed columns. Returning this unchanged tells the
		/// caller that nothing in the subtree was altered.
		/// </summary>
		internal virtual Expression RemoveColumns(ref AdjustExpressionData adjustData)
		{
			int expressionCount = ExpressionCount;
			if (expressionCount == 0)
			{
				return this;
			}
			ExpressionFlags affectedExprFlags = adjustData.AffectedExprFlags;
			int i;
			for (i = 0; i < expressionCount; i++)
			{
				if ((GetExpression(i)._exprFlags & affectedExprFlags) != 0)
				{
					break;
				}
			}
			if (i == expressionCount)
			{
				return this;
			}
			bool flag = true;
			Expression expression = this;
			do
			{
				Expression expression2 = GetExpression(i);
				if ((expression2._exprFlags & affectedExprFlags) != 0)
				{
					Expression expression3 = expression2.RemoveColumns(ref adjustData);
					if (!object.ReferenceEquals(expression2, expression3))
					{
						if (flag)
						{
							expression = Clone(adjustData.Engine);
							flag = false;
						}
						expression.SetExpression(i, expression3);
					}
				}
			}
			while (++i != expressionCount);
			return expression;
		}

		/// <summary>
		/// Same pattern as InsertColumns, for inserted rows.
		/// </summary>
		internal virtual Expression InsertRows(ref AdjustExpressionData adjustData)
		{
			int expressionCount = ExpressionCount;
			if (expressionCount == 0)
			{
				return this;
			}
			ExpressionFlags affectedExprFlags = adjustData.AffectedExprFlags;
			int i;
			for (i = 0; i < expressionCount; i++)
			{
				if ((GetExpression(i)._exprFlags & affectedExprFlags) != 0)
				{
					break;
				}
			}
			if (i == expressionCount)
			{
				return this;
			}
			bool flag = true;
			Expression expression = this;
			do
			{
				Expression expression2 = GetExpression(i);
				if ((expression2._exprFlags & affectedExprFlags) != 0)
				{
					Expression expression3 = expression2.InsertRows(ref adjustData);
					if (!object.ReferenceEquals(expression2, expression3))
					{
						if (flag)
						{
							expression = Clone(adjustData.Engine);
							flag = false;
						}
						expression.SetExpression(i, expression3);
					}
				}
			}
			while (++i != expressionCount);
			return expression;
		}

		/// <summary>
		/// Same pattern as InsertColumns, for removed rows.
		/// </summary>
		internal virtual Expression RemoveRows(ref AdjustExpressionData adjustData)
		{
			int expressionCount = ExpressionCount;
			if (expressionCount == 0)
			{
				return this;
			}
			ExpressionFlags affectedExprFlags = adjustData.AffectedExprFlags;
			int i;
			for (i = 0; i < expressionCount; i++)
			{
				if ((GetExpression(i)._exprFlags & affectedExprFlags) != 0)
				{
					break;
				}
			}
			if (i == expressionCount)
			{
				return this;
			}
			bool flag = true;
			Expression expression = this;
			do
			{
				Expression expression2 = GetExpression(i);
				if ((expression2._exprFlags & affectedExprFlags) != 0)
				{
					Expression expression3 = expression2.RemoveRows(ref adjustData);
					if (!object.ReferenceEquals(expression2, expression3))
					{
						if (flag)
						{
							expression = Clone(adjustData.Engine);
							flag = false;
						}
						expression.SetExpression(i, expression3);
					}
				}
			}
			while (++i != expressionCount);
			return expression;
		}

		/// <summary>
		/// Same pattern as InsertColumns, for translation. The adjustment itself happens in leaf
		/// overrides; this level only routes calls and clones.
		/// </summary>
		internal virtual Expression Translate(ref AdjustExpressionData adjustData)
		{
			int expressionCount = ExpressionCount;
			if (expressionCount == 0)
			{
				return this;
			}
			ExpressionFlags affectedExprFlags = adjustData.AffectedExprFlags;
			int i;
			for (i = 0; i < expressionCount; i++)
			{
				if ((GetExpression(i)._exprFlags & affectedExprFlags) != 0)
				{
					break;
				}
			}
			if (i == expressionCount)
			{
				return this;
			}
			bool flag = true;
			Expression expression = this;
			do
			{
				Expression expression2 = GetExpression(i);
				if ((expression2._exprFlags & affectedExprFlags) != 0)
				{
					Expression expression3 = expression2.Translate(ref adjustData);
					if (!object.ReferenceEquals(expression2, expression3))
					{
						if (flag)
						{
							expression = Clone(adjustData.Engine);
							flag = false;
						}
						expression.SetExpression(i, expression3);
					}
				}
			}
			while (++i != expressionCount);
			return expression;
		}

		/// <summary>
		/// Same copy-on-write walk without the pre-scan: each child is tested against the affected
		/// flags inside the single loop, with the same result.
		/// </summary>
		internal virtual Expression OnStructuredReferenceChanged(ref AdjustExpressionData adjustData)
		{
			int expressionCount = ExpressionCount;
			if (expressionCount == 0)
			{
				return this;
			}
			ExpressionFlags affectedExprFlags = adjustData.AffectedExprFlags;
			bool flag = true;
			Expression expression = this;
			int i = 0;
			for (; i < expressionCount; i++)
			{
				Expression expression2 = GetExpression(i);
				if ((expression2._exprFlags & affectedExprFlags) != 0)
				{
					Expression expression3 = expression2.OnStructuredReferenceChanged(ref adjustData);
					if (!object.ReferenceEquals(expression3, expression2))
					{
						if (flag)
						{
							expression = Clone(adjustData.Engine);
							flag = false;
						}
						expression.SetExpression(i, expression3);
					}
				}
			}
			return expression;
		}

		/// <summary>
		/// Same shape as OnStructuredReferenceChanged, for a change in a reference source's
		/// position.
		/// </summary>
		internal virtual Expression OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
		{
			int expressionCount = ExpressionCount;
			if (expressionCount == 0)
			{
				return this;
			}
			ExpressionFlags affectedExprFlags = adjustData.AffectedExprFlags;
			bool flag = true;
			Expression expression = this;
			int i = 0;
			for (; i < expressionCount; i++)
			{
				Expression expression2 = GetExpression(i);
				if ((expression2._exprFlags & affectedExprFlags) != 0)
				{
					Expression expression3 = expression2.OnReferenceSourcePositionChanged(ref adjustData);
					if (!object.ReferenceEquals(expression3, expression2))
					{
						if (flag)
						{
							expression = Clone(adjustData.Engine);
							flag = false;
						}
						expression.SetExpression(i, expression3);
					}
				}
			}
			return expression;
		}

		/// <summary>
		/// Gives the child its prefix whitespace for this level first, then lets it indent its own
		/// children.
		/// </summary>
		internal Expression AutoIndentChildExpression(Expression childExpression, FormulaEngine formulaEngine, Func<string, int> measureTextFunc, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit)
		{
			Expression expression = childExpression.AddIndentWhiteSapce(formulaEngine, ref autoIndentCacheStrings, indentSize, level, maxWidth, isPrefixWhiteSpace: true, isSuffixWhiteSpace: false);
			return expression.AutoIndent(formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
		}

		/// <summary>
		/// Reformats only where needed. When maxWidth is int.MaxValue nothing counts as needed, but
		/// the children are still rebuilt at indent size and level 0; because AddIndentWhiteSapce
		/// clears whitespace for that width, this strips indentation from every descendant while
		/// the root keeps its own. Otherwise a node that fits is returned as it is.
		/// </summary>
		internal Expression AutoIndent(FormulaEngine formulaEngine, Func<string, int> measureTextFunc, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit)
		{
			if (NeedAutoIndentInternal(formulaEngine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit))
			{
				Expression expression = AutoIndentCore(formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
				return expression;
			}
			if (maxWidth == int.MaxValue)
			{
				Expression expression = AutoIndentCore(formulaEngine, measureTextFunc, ref autoIndentCacheStrings, 0, 0, int.MaxValue, formatWidthLimit);
				return expression;
			}
			return this;
		}

		internal virtual Expression AutoIndentCore(FormulaEngine formulaEngine, Func<string, int> measureTextFunc, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit)
		{
			return AutoIndentCore(this, formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level, maxWidth, formatWidthLimit);
		}

		/// <summary>
		/// Rewrites indentExpr in place, replacing each child with a re-indented copy one level
		/// deeper. Unlike the adjustment walks, this node is not cloned first, so the caller must
		/// pass a node it owns; AddIndentWhiteSapce supplies fresh ones through
		/// CreateNewIndentExpression.
		/// </summary>
		internal static Expression AutoIndentCore(Expression indentExpr, FormulaEngine formulaEngine, Func<string, int> measureTextFunc, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, int formatWidthLimit)
		{
			int expressionCount = indentExpr.ExpressionCount;
			if (expressionCount <= 0)
			{
				return indentExpr;
			}
			for (int i = 0; i < expressionCount; i++)
			{
				Expression childExpression = indentExpr.GetExpression(i);
				childExpression = indentExpr.AutoIndentChildExpression(childExpression, formulaEngine, measureTextFunc, ref autoIndentCacheStrings, indentSize, level + 1, maxWidth, formatWidthLimit);
				indentExpr.SetExpression(i, childExpression);
			}
			return indentExpr;
		}

		/// <summary>
		/// An int.MaxValue width means no limit, so nothing is judged to need indenting.
		/// </summary>
		internal bool NeedAutoIndentInternal(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
		{
			if (maxWidth == int.MaxValue)
			{
				return false;
			}
			return NeedAutoIndent(engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit);
		}

		/// <summary>
		/// In the always-indent mode (-1), a leaf never needs indenting, since it has no children
		/// to break onto new lines.
		/// </summary>
		internal virtual bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
		{
			if (formatWidthLimit == -1)
			{
				var exprCount = ExpressionCount;
				if (exprCount == 0)
				{
					return false;
				}
			}
			
			return NeedAutoIndent(this, engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit);
		}

		/// <summary>
		/// Unparses expr without its own whitespace (saved, cleared, then restored) and judges the
		/// text by mode. Mode -2 compares measured text plus the measured indent string against
		/// maxWidth, -1 always says yes, a positive limit compares the character count, and 0 or
		/// other negatives say no. Example: with limit 20, the 18-character text
		/// "SUM(A1:A10,B1:B10)" does not need indenting.
		/// </summary>
		internal static bool NeedAutoIndent(Expression expr, FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit)
		{
			StringBuilder stringBuilder = new StringBuilder();
			string prefixWhitespace = expr._prefixWhitespace;
			string suffixWhitespace = expr._suffixWhitespace;
			expr._prefixWhitespace = null;
			expr._suffixWhitespace = null;
			expr.Unparse(engine, stringBuilder);
			expr._prefixWhitespace = prefixWhitespace;
			expr._suffixWhitespace = suffixWhitespace;
			string text = stringBuilder.ToString();
			if (formatWidthLimit == -2)
			{
				string indentString = expr.GetIndentString(ref autoIndentCacheStrings, indentSize, level);
				if (measureTextFunc(text) + measureTextFunc(indentString) > maxWidth)
				{
					return true;
				}
			}
			else
			{
				if (formatWidthLimit == -1)
				{
					return true;
				}
				if (formatWidthLimit > 0)
				{
					int length = text.Length;
					if (length > formatWidthLimit)
					{
						return true;
					}
				}
			}
			return false;
		}

		internal virtual Expression CreateNewIndentExpression(FormulaEngine engine)
		{
			return Clone(engine);
		}

		/// <summary>
		/// Returns a fresh node from CreateNewIndentExpression with whitespace set for the given
		/// level. Unlimited width clears both strings. An indent size of 0 puts a bare line break
		/// before any node below the root and a line break with no spaces after. Otherwise the
		/// cached line break plus indentSize * level spaces is used, as a prefix only below the
		/// root.
		/// </summary>
		internal virtual Expression AddIndentWhiteSapce(FormulaEngine engine, ref string[] autoIndentCacheStrings, int indentSize, int level, int maxWidth, bool isPrefixWhiteSpace, bool isSuffixWhiteSpace)
		{
			Expression expression = CreateNewIndentExpression(engine);
			if (maxWidth == int.MaxValue)
			{
				expression._prefixWhitespace = (expression._suffixWhitespace = null);
			}
			else if (indentSize == 0)
			{
				if (isPrefixWhiteSpace)
				{
					string prefixWhitespace = ((maxWidth != int.MaxValue && level > 0) ? "\n" : null);
					expression._prefixWhitespace = prefixWhitespace;
				}
				if (isSuffixWhiteSpace)
				{
					string suffixWhitespace = GetIndentString(ref autoIndentCacheStrings, indentSize, level);
					expression._suffixWhitespace = suffixWhitespace;
				}
			}
			else
			{
				string indentString = GetIndentString(ref autoIndentCacheStrings, indentSize, level);
				if (level > 0 && isPrefixWhiteSpace)
				{
					expression._prefixWhitespace = indentString;
				}
				if (isSuffixWhiteSpace)
				{
					expression._suffixWhitespace = indentString;
				}
			}
			return expression;
		}

		/// <summary>
		/// Indent strings are cached by total width. Example: indentSize 4 and level 3 use slot 12,
		/// which holds a line break followed by 12 spaces; a cache shorter than 13 slots is grown
		/// first.
		/// </summary>
		internal string GetIndentString(ref string[] autoIndentCacheStrings, int indentSize, int level)
		{
			int num = indentSize * level;
			if (num >= autoIndentCacheStrings.Length)
			{
				return ResizeIndentStrings(ref autoIndentCacheStrings, num);
			}
			string text = autoIndentCacheStrings[num];
			if (text == null)
			{
				return autoIndentCacheStrings[num] = "\n" + new string(' ', num);
			}
			return text;
		}

		/// <summary>
		/// Grows the cache to exactly index + 1 slots and fills the last one; slots in between stay
		/// null until GetIndentString fills them.
		/// </summary>
		private string ResizeIndentStrings(ref string[] autoIndentCacheStrings, int index)
		{
			Array.Resize(ref autoIndentCacheStrings, index + 1);
			return autoIndentCacheStrings[index] = "\n" + new string(' ', index);
		}

		/// <summary>
		/// Same copy-on-write pattern as InsertColumns, for moved cells.
		/// </summary>
		internal virtual Expression Move(ref AdjustExpressionData adjustData)
		{
			int expressionCount = ExpressionCount;
			if (expressionCount == 0)
			{
				return this;
			}
			ExpressionFlags affectedExprFlags = adjustData.AffectedExprFlags;
			int i;
			for (i = 0; i < expressionCount; i++)
			{
				if ((GetExpression(i)._exprFlags & affectedExprFlags) != 0)
				{
					break;
				}
			}
			if (i == expressionCount)
			{
				return this;
			}
			bool flag = true;
			Expression expression = this;
			do
			{
				Expression expression2 = GetExpression(i);
				if ((expression2._exprFlags & affectedExprFlags) != 0)
				{
					Expression expression3 = expression2.Move(ref adjustData);
					if (!object.ReferenceEquals(expression2, expression3))
					{
						if (flag)
						{
							expression = Clone(adjustData.Engine);
							flag = false;
						}
						expression.SetExpression(i, expression3);
					}
				}
			}
			while (++i != expressionCount);
			return expression;
		}

		/// <summary>
		/// Same copy-on-write pattern as InsertColumns, for swapped ranges.
		/// </summary>
		internal virtual Expression Swap(ref AdjustExpressionData adjustData)
		{
			int expressionCount = ExpressionCount;
			if (expressionCount == 0)
			{
				return this;
			}
			ExpressionFlags affectedExprFlags = adjustData.AffectedExprFlags;
			int i;
			for (i = 0; i < expressionCount; i++)
			{
				if ((GetExpression(i)._exprFlags & affectedExprFlags) != 0)
				{
					break;
				}
			}
			if (i == expressionCount)
			{
				return this;
			}
			bool flag = true;
			Expression expression = this;
			do
			{
				Expression expression2 = GetExpression(i);
				if ((expression2._exprFlags & affectedExprFlags) != 0)
				{
					Expression expression3 = expression2.Swap(ref adjustData);
					if (!object.ReferenceEquals(expression2, expression3))
					{
						if (flag)
						{
							expression = Clone(adjustData.Engine);
							flag = false;
						}
						expression.SetExpression(i, expression3);
					}
				}
			}
			while (++i != expressionCount);
			return expression;
		}

		/// <summary>
		/// Base wrap: a new operator node around this one; overrides may return something else.
		/// </summary>
		internal virtual Expression AddImplicitIntersectionOperator()
		{
			return new ImplicitIntersectionOperatorExpression(this);
		}

		/// <summary>
		/// Decides whether expression would be implicitly intersected when used in a single-cell
		/// position. The loop replaces tail recursion for source operators and evaluated names; the
		/// other cases recurse.
		/// </summary>
		internal static bool IsAppliedImplicitIntersection(Expression expression)
		{
			while (true)
			{
				switch (expression._exprType)
				{
				case ExpressionTypes.Function:
				{
					FunctionExpression functionExpression = Unsafe.As<FunctionExpression>(expression);
					// A spillable function whose guessed type is variant, reference or array
					// qualifies on its own. Otherwise it qualifies when the function reports so
					// for any argument position.
					if ((functionExpression.Function._flags & ExpressionFlags.Spillable) != 0)
					{
						switch (expression.GuessReturnType())
						{
						case ExpressionFlags.Variant:
						case ExpressionFlags.Reference:
						case ExpressionFlags.Array:
						case ExpressionFlags.SpilledArray:
							return true;
						}
					}
					int i = 0;
					for (int expressionCount = functionExpression.ExpressionCount; i < expressionCount; i++)
					{
						if (functionExpression.IsAppliedImplicitIntersection(i))
						{
							return true;
						}
					}
					return false;
				}
				case ExpressionTypes.IntersectOperator:
				case ExpressionTypes.RangeOperator:
				case ExpressionTypes.SpilledAnchor:
				case ExpressionTypes.RangeReference:
					return true;
				case ExpressionTypes.SourceOperator:
				{
					BinaryOperatorExpression binaryOperatorExpression3 = Unsafe.As<BinaryOperatorExpression>(expression);
					// A source operator whose left side is a 3D reference never qualifies;
					// otherwise its right side decides.
					if (binaryOperatorExpression3._leftExpr._exprType == ExpressionTypes.Reference3DOperator)
					{
						return false;
					}
					expression = binaryOperatorExpression3._rightExpr;
					continue;
				}
				case ExpressionTypes.LessThan:
				case ExpressionTypes.LessThanOrEquals:
				case ExpressionTypes.GreaterThan:
				case ExpressionTypes.GreaterThanOrEquals:
				case ExpressionTypes.DoesNotEquals:
				case ExpressionTypes.Equals:
				case ExpressionTypes.Add:
				case ExpressionTypes.Subtract:
				case ExpressionTypes.Multiply:
				case ExpressionTypes.Divide:
				case ExpressionTypes.Exponent:
				case ExpressionTypes.Missing:
				case ExpressionTypes.Concat:
				{
					// Comparisons, arithmetic, Missing and concatenation qualify when either
					// operand does.
					BinaryOperatorExpression binaryOperatorExpression2 = Unsafe.As<BinaryOperatorExpression>(expression);
					return IsAppliedImplicitIntersection(binaryOperatorExpression2._leftExpr) || IsAppliedImplicitIntersection(binaryOperatorExpression2._rightExpr);
				}
				case ExpressionTypes.Percentage:
				case ExpressionTypes.Plus:
				case ExpressionTypes.Negate:
				{
					UnaryOperatorExpression unaryOperatorExpression = Unsafe.As<UnaryOperatorExpression>(expression);
					return IsAppliedImplicitIntersection(unaryOperatorExpression._expr);
				}
				case ExpressionTypes.Parentheses:
					return IsAppliedImplicitIntersection(Unsafe.As<ParenthesesExpression>(expression)._expr);
				case ExpressionTypes.StructuredReference:
				{
					StructuredReferenceExpression structuredReferenceExpression = Unsafe.As<StructuredReferenceExpression>(expression);
					StructuredItemSpecifiers itemSpecifiers = structuredReferenceExpression.ItemSpecifiers;
					// A structured reference qualifies only with no item specifiers or with Data
					// alone.
					if (itemSpecifiers == StructuredItemSpecifiers.None || itemSpecifiers == StructuredItemSpecifiers.Data)
					{
						return true;
					}
					return false;
				}
				case ExpressionTypes.DefinedName:
				{
					// A defined name is judged by its definition. A missing definition qualifies,
					// while the six lowest type codes and single-cell references do not. A source
					// operator qualifies only with a range or a name on its right, and any other
					// definition qualifies.
					expression = Unsafe.As<DefinedNameExpression>(expression).GetDefinedName().Expression;
					if (expression == null)
					{
						return true;
					}
					if ((uint)(short)expression._exprType <= 5u)
					{
						return false;
					}
					switch (expression._exprType)
					{
					case ExpressionTypes.CellReference:
						return false;
					case ExpressionTypes.SourceOperator:
					{
						Expression rightExpr = Unsafe.As<BinaryOperatorExpression>(expression)._rightExpr;
						switch (rightExpr._exprType)
						{
						case ExpressionTypes.RangeReference:
						case ExpressionTypes.DefinedName:
							return true;
						}
						return false;
					}
					default:
						return true;
					}
				}
				case ExpressionTypes.EvaluatedName:
					// An evaluated name is judged by its content, and one with no content
					// qualifies.
					expression = Unsafe.As<EvaluatedNameExpression>(expression).ContentExpression;
					if (expression == null)
					{
						return true;
					}
					continue;
				default:
				{
					// Any other node qualifies when one of its children does, or when the node
					// itself carries the Spillable flag.
					int i = 0;
					for (int expressionCount = expression.ExpressionCount; i < expressionCount; i++)
					{
						if (IsAppliedImplicitIntersection(expression.GetExpression(i)))
						{
							return true;
						}
					}
					return (expression._exprFlags & ExpressionFlags.Spillable) != 0;
				}
				case ExpressionTypes.UnionOperator:
				case ExpressionTypes.ImplicitIntersection:
					return false;
				}
			}
		}

		/// <summary>
		/// True when some argument position that is not forced to stay an array either needs a
		/// wrapper per ShouldWrapBySingleFunction or holds one further down.
		/// </summary>
		protected internal virtual bool IsImplicitIntersectionOperatorAdded()
		{
			int expressionCount = ExpressionCount;
			if (expressionCount == 0)
			{
				return false;
			}
			int i = 0;
			while (true)
			{
				if (!IsAlwaysEvaluatedAsArrayFormula(i))
				{
					Expression expression = GetExpression(i);
					if (ShouldWrapBySingleFunction(i) || expression.IsImplicitIntersectionOperatorAdded())
					{
						break;
					}
				}
				if (++i == expressionCount)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Adds implicit-intersection wrappers bottom-up, skipping argument positions that always
		/// evaluate as arrays. A child that changed while recursing is used as returned, and only
		/// an unchanged child is considered for a wrapper at this level, so one position is not
		/// wrapped twice in a pass. Changes go into a single clone made on first need.
		/// </summary>
		internal virtual Expression AddImplicitIntersectionOperatorIfNeeded(FormulaEngine engine)
		{
			int expressionCount = ExpressionCount;
			if (expressionCount == 0)
			{
				return this;
			}
			int i = 0;
			bool flag = true;
			Expression expression = this;
			do
			{
				if (!IsAlwaysEvaluatedAsArrayFormula(i))
				{
					Expression expression2 = GetExpression(i);
					Expression expression3 = expression2.AddImplicitIntersectionOperatorIfNeeded(engine);
					if (expression2 == expression3)
					{
						if (ShouldWrapBySingleFunction(i))
						{
							expression3 = expression2.AddImplicitIntersectionOperator();
						}
						if (!object.ReferenceEquals(expression2, expression3))
						{
							if (flag)
							{
								expression = Clone(engine);
								flag = false;
							}
							expression.SetExpression(i, expression3);
						}
					}
					else
					{
						if (flag)
						{
							expression = Clone(engine);
							flag = false;
						}
						expression.SetExpression(i, expression3);
					}
				}
			}
			while (++i != expressionCount);
			return expression;
		}

		internal static Expression RemoveImplicitIntersectionOperatorIfNoNeeded(FormulaEngine engine, Expression expr)
		{
			return expr.RemoveImplicitIntersectionOperatorIfNoNeeded(engine);
		}

		/// <summary>
		/// Reverse of the pass above. For each child it looks through parentheses and unary
		/// operators to the innermost node. An implicit-intersection operator that is the child
		/// itself is replaced by its operand when this position reports
		/// IsAppliedImplicitIntersection. Example: an operator around a range at a qualifying
		/// position becomes the bare range. An operator buried under wrappers is handled by
		/// recursion only when it carries reference, name or array-constant bits.
		/// </summary>
		internal virtual Expression RemoveImplicitIntersectionOperatorIfNoNeeded(FormulaEngine engine)
		{
			int expressionCount = ExpressionCount;
			if (expressionCount == 0)
			{
				return this;
			}
			int i = 0;
			bool flag = true;
			Expression expression = this;
			do
			{
				Expression expression2 = GetExpression(i);
				Expression expression3 = expression2;
				while (true)
				{
					ExpressionTypes innerType = expression3._exprType;
					if (innerType == ExpressionTypes.Parentheses)
					{
						expression3 = Unsafe.As<ParenthesesExpression>(expression3)._expr;
					}
					else if (innerType == ExpressionTypes.Percentage || innerType == ExpressionTypes.Plus || innerType == ExpressionTypes.Negate)
					{
						expression3 = Unsafe.As<UnaryOperatorExpression>(expression3)._expr;
					}
					else
					{
						break;
					}
				}
				Expression expression4;
				if (expression3._exprType != ExpressionTypes.ImplicitIntersection)
				{
					// A child without such an operator at its core is searched further down.
					expression4 = expression2.RemoveImplicitIntersectionOperatorIfNoNeeded(engine);
				}
				else if (!IsAppliedImplicitIntersection(i))
				{
					expression4 = expression2;
				}
				else if (expression2 == expression3)
				{
					expression4 = Unsafe.As<ImplicitIntersectionOperatorExpression>(expression2)._expr;
				}
				else if ((expression3._exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.DefinedName | ExpressionFlags.ArrayConstants)) != 0)
				{
					expression4 = expression2.RemoveImplicitIntersectionOperatorIfNoNeeded(engine);
				}
				else
				{
					expression4 = expression2;
				}
				if (expression4 != expression2)
				{
					if (flag)
					{
						expression = Clone(engine);
						flag = false;
					}
					expression.SetExpression(i, expression4);
				}
				i++;
			}
			while (i != expressionCount);
			return expression;
		}

        /// <summary>
        /// ORs into this node the bubbleable flags of each defined name's definition found below
        /// it, descending only through children flagged DefinedName. It returns this node's
        /// bubbleable bits; a leaf returns None and is left unchanged.
        /// </summary>
        internal ExpressionFlags UpdateDefinedNameExpressionFlags()
        {
            int expressionCount = ExpressionCount;
            if (expressionCount != 0)
            {
                ExpressionFlags expressionFlags = ExpressionFlags.None;
                int i = 0;
                do
                {
                    Expression expression = GetExpression(i);
                    if ((expression._exprFlags & ExpressionFlags.DefinedName) != 0)
                    {
                        if (expression._exprType == ExpressionTypes.DefinedName)
                        {
                            expression = Unsafe.As<DefinedNameExpression>(expression).GetDefinedName().Expression;
                            if (expression != null)
                            {
                                expressionFlags |= GetBubbleableFlags(expression);
                            }
                        }
                        else
                        {
                            expressionFlags |= expression.UpdateDefinedNameExpressionFlags();
                        }
                    }
                }
                while (++i < expressionCount);
                _exprFlags |= expressionFlags;
                return _exprFlags & ExpressionFlags.BubbleFlagsMask;
            }

            return ExpressionFlags.None;
        }

        /// <summary>
        /// Builds a range reference result. A null source means the context's own source, while an
        /// explicit one may be replaced by ReflectActualReferenceSource. A non-absolute range is
        /// converted with the context row and column before validation. If it is invalid and index
        /// wrapping is on, the range is wrapped to the source's size and must still pass
        /// ProcessReference. On failure the result becomes the reference error, the context error
        /// is set, and false is returned.
        /// </summary>
        internal static bool SetReference(EvaluationContext context, IReferenceSource source, RangeReference absRangeRef, Value result)
		{
			IReferenceSource referenceSource;
			if (source == null)
			{
				referenceSource = context._contextRefSource;
			}
			else
			{
				referenceSource = source;
				context.ReflectActualReferenceSource(ref referenceSource);
			}
			if (!absRangeRef.IsAbsolute())
			{
				absRangeRef = absRangeRef.ToRelative(context._contextRow, context._contextColumn);
			}
			if (context.IsValidReference(ref absRangeRef, referenceSource))
			{
				result.SetReference(absRangeRef, referenceSource);
				return true;
			}
			if (context._indexesWrappingEnabled)
			{
				CalcHelper.WrapReference(ref absRangeRef, referenceSource.RowCount, referenceSource.ColumnCount);
				if (context.ProcessReference(ref absRangeRef, referenceSource))
				{
					result.SetReference(absRangeRef, referenceSource);
					return true;
				}
			}
			result.SetValue(CalcError.Reference);
			context.Error = CalcError.Reference;
			return false;
		}

		/// <summary>
		/// Same steps as SetReference above, but success yields an adjustable reference, and the
		/// converted or wrapped range is written back through the ref parameter.
		/// </summary>
		internal static bool SetAdjustableReference(EvaluationContext context, IReferenceSource source, ref RangeReference absRangeRef, Value result)
		{
			IReferenceSource referenceSource;
			if (source == null)
			{
				referenceSource = context._contextRefSource;
			}
			else
			{
				referenceSource = source;
				context.ReflectActualReferenceSource(ref referenceSource);
			}
			if (!absRangeRef.IsAbsolute())
			{
				absRangeRef = absRangeRef.ToRelative(context._contextRow, context._contextColumn);
			}
			if (context.IsValidReference(ref absRangeRef, referenceSource))
			{
				result.SetAdjustableReference(absRangeRef, referenceSource);
				return true;
			}
			if (context._indexesWrappingEnabled)
			{
				CalcHelper.WrapReference(ref absRangeRef, referenceSource.RowCount, referenceSource.ColumnCount);
				if (context.ProcessReference(ref absRangeRef, referenceSource))
				{
					result.SetAdjustableReference(absRangeRef, referenceSource);
					return true;
				}
			}
			result.SetValue(CalcError.Reference);
			context.Error = CalcError.Reference;
			return false;
		}

		/// <summary>
		/// Same as SetReference, but the range is used as given, with no conversion by the context
		/// row and column.
		/// </summary>
		internal static bool SetAbsoluteReference(EvaluationContext context, IReferenceSource source, RangeReference rangeRef, Value result)
		{
			IReferenceSource referenceSource;
			if (source == null)
			{
				referenceSource = context._contextRefSource;
			}
			else
			{
				referenceSource = source;
				context.ReflectActualReferenceSource(ref referenceSource);
			}
			if (context.IsValidReference(ref rangeRef, referenceSource))
			{
				result.SetReference(rangeRef, referenceSource);
				return true;
			}
			if (context._indexesWrappingEnabled)
			{
				CalcHelper.WrapReference(ref rangeRef, referenceSource.RowCount, referenceSource.ColumnCount);
				if (context.ProcessReference(ref rangeRef, referenceSource))
				{
					result.SetReference(rangeRef, referenceSource);
					return true;
				}
			}
			result.SetValue(CalcError.Reference);
			context.Error = CalcError.Reference;
			return false;
		}

		/// <summary>
		/// Adjustable counterpart of SetAbsoluteReference; the wrapped range is written back
		/// through the ref parameter.
		/// </summary>
		internal static bool SetAdjustableAbsoluteReference(EvaluationContext context, IReferenceSource source, ref RangeReference rangeRef, Value result)
		{
			IReferenceSource referenceSource;
			if (source == null)
			{
				referenceSource = context._contextRefSource;
			}
			else
			{
				referenceSource = source;
				context.ReflectActualReferenceSource(ref referenceSource);
			}
			if (context.IsValidReference(ref rangeRef, referenceSource))
			{
				result.SetAdjustableReference(rangeRef, referenceSource);
				return true;
			}
			if (context._indexesWrappingEnabled)
			{
				CalcHelper.WrapReference(ref rangeRef, referenceSource.RowCount, referenceSource.ColumnCount);
				if (context.ProcessReference(ref rangeRef, referenceSource))
				{
					result.SetAdjustableReference(rangeRef, referenceSource);
					return true;
				}
			}
			result.SetValue(CalcError.Reference);
			context.Error = CalcError.Reference;
			return false;
		}

		/// <summary>
		/// Cell form: converts by the context row and column, and wrapping uses the context
		/// source's size. When wrapping is on, the wrapped cell is accepted with no further
		/// validity check, so that branch always succeeds.
		/// </summary>
		internal static bool SetReference(EvaluationContext context, CellReference cellRef, Value result)
		{
			CellReference cellRef2 = cellRef.ToRelative(context._contextRow, context._contextColumn);
			if (context.IsValidReference(ref cellRef2))
			{
				result.SetReference(cellRef2);
				return true;
			}
			if (context._indexesWrappingEnabled)
			{
				CalcHelper.WrapReference(ref cellRef2, context._contextRefSource.RowCount, context._contextRefSource.ColumnCount);
				result.SetReference(cellRef2);
				return true;
			}
			result.SetValue(CalcError.Reference);
			context.Error = CalcError.Reference;
			return false;
		}

		/// <summary>
		/// Adjustable counterpart of the cell SetReference above.
		/// </summary>
		internal static bool SetAdjustableReference(EvaluationContext context, CellReference cellRef, Value result)
		{
			CellReference cellRef2 = cellRef.ToRelative(context._contextRow, context._contextColumn);
			if (context.IsValidReference(ref cellRef2))
			{
				result.SetAdjustableReference(cellRef2);
				return true;
			}
			if (context._indexesWrappingEnabled)
			{
				CalcHelper.WrapReference(ref cellRef2, context._contextRefSource.RowCount, context._contextRefSource.ColumnCount);
				result.SetAdjustableReference(cellRef2);
				return true;
			}
			result.SetValue(CalcError.Reference);
			context.Error = CalcError.Reference;
			return false;
		}

		/// <summary>
		/// Cell form with no conversion; wrapping, when enabled, always succeeds.
		/// </summary>
		internal static bool SetAbsoluteReference(EvaluationContext context, CellReference absCellRef, Value result)
		{
			if (context.IsValidReference(ref absCellRef))
			{
				result.SetReference(absCellRef);
				return true;
			}
			if (context._indexesWrappingEnabled)
			{
				CalcHelper.WrapReference(ref absCellRef, context._contextRefSource.RowCount, context._contextRefSource.ColumnCount);
				result.SetReference(absCellRef);
				return true;
			}
			result.SetValue(CalcError.Reference);
			context.Error = CalcError.Reference;
			return false;
		}

		/// <summary>
		/// Adjustable counterpart of the cell SetAbsoluteReference above.
		/// </summary>
		internal static bool SetAdjustableAbsoluteReference(EvaluationContext context, CellReference absCellRef, Value result)
		{
			if (context.IsValidReference(ref absCellRef))
			{
				result.SetAdjustableReference(absCellRef);
				return true;
			}
			if (context._indexesWrappingEnabled)
			{
				CalcHelper.WrapReference(ref absCellRef, context._contextRefSource.RowCount, context._contextRefSource.ColumnCount);
				result.SetAdjustableReference(absCellRef);
				return true;
			}
			result.SetValue(CalcError.Reference);
			context.Error = CalcError.Reference;
			return false;
		}

		/// <summary>
		/// An external-reference bit always gives true. With only the data-source bit, the answer
		/// is the negation of HasNoReferenceToSheet; with neither bit, it is false.
		/// </summary>
		internal bool ContainsOtherSheetReference(IReferenceSource refSource)
		{
			switch (_exprFlags & (ExpressionFlags.ExternalReference | ExpressionFlags.DataReferenceSource))
			{
			case ExpressionFlags.DataReferenceSource:
				return !HasNoReferenceToSheet(refSource);
			case ExpressionFlags.ExternalReference:
			case ExpressionFlags.ExternalReference | ExpressionFlags.DataReferenceSource:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Literal, local reference and name nodes give true, and a source operator defers to its
		/// left side. A single reference-source node gives false only when it holds refSource
		/// itself. For other nodes, any child flagged external or data-source that gives false
		/// makes the whole answer false.
		/// </summary>
		private bool HasNoReferenceToSheet(IReferenceSource refSource)
		{
			switch (_exprType)
			{
			case ExpressionTypes.Empty:
			case ExpressionTypes.Boolean:
			case ExpressionTypes.CalcError:
			case ExpressionTypes.Integer:
			case ExpressionTypes.String:
			case ExpressionTypes.Double:
			case ExpressionTypes.Variant:
			case ExpressionTypes.ActiveSheet:
			case ExpressionTypes.ArrayConstants:
			case ExpressionTypes.CellReference:
			case ExpressionTypes.RangeReference:
			case ExpressionTypes.StructuredReference:
			case ExpressionTypes.DefinedName:
				return true;
			case ExpressionTypes.SourceOperator:
				return Unsafe.As<BinaryOperatorExpression>(this)._leftExpr.HasNoReferenceToSheet(refSource);
			// Here this node is read as a binary operator whose left side is a 3D operator. A span
			// naming one sheet index gives false only when that index equals refSource's, and a
			// span between different indexes gives true.
			case ExpressionTypes.Reference3DOperator:
			{
				BinaryOperatorExpression obj = Unsafe.As<BinaryOperatorExpression>(this);
				Reference3DOperatorExpression reference3DOperatorExpression = Unsafe.As<Reference3DOperatorExpression>(obj._leftExpr);
				IReferenceSource constantValue = Unsafe.As<ReferenceSourceExpression>(reference3DOperatorExpression._leftExpr).ConstantValue;
				int num = constantValue.Get3DReferenceIndex();
				int num2 = Unsafe.As<ReferenceSourceExpression>(reference3DOperatorExpression._rightExpr).ConstantValue.Get3DReferenceIndex();
				if (num == num2)
				{
					return num != refSource.Get3DReferenceIndex();
				}
				return true;
			}
			case ExpressionTypes.ReferenceSource:
				return !object.ReferenceEquals(Unsafe.As<ConstantExpression<IReferenceSource>>(this).ConstantValue, refSource);
			default:
			{
				int i = 0;
				for (int expressionCount = ExpressionCount; i < expressionCount; i++)
				{
					Expression expression = GetExpression(i);
					if ((expression._exprFlags & (ExpressionFlags.ExternalReference | ExpressionFlags.DataReferenceSource)) != 0 && !expression.HasNoReferenceToSheet(refSource))
					{
						return false;
					}
				}
				return true;
			}
			}
		}

		/// <summary>
		/// Index of the first source this expression references per ContainsSheetReference, or -1
		/// when none does, including for an empty array.
		/// </summary>
		internal int IndexOfSheetReference(IReferenceSource[] referenceSources)
		{
			int num = referenceSources.Length;
			for (int i = 0; i < num; i++)
			{
				if (ContainsSheetReference(referenceSources[i]))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Flag-pruned: without external or data-source bits the answer is false, with no node
		/// inspected.
		/// </summary>
		internal bool ContainsSheetReference(IReferenceSource refSource)
		{
			if ((_exprFlags & (ExpressionFlags.ExternalReference | ExpressionFlags.DataReferenceSource)) == 0)
			{
				return false;
			}
			switch (_exprType)
			{
			case ExpressionTypes.Empty:
			case ExpressionTypes.Boolean:
			case ExpressionTypes.CalcError:
			case ExpressionTypes.Integer:
			case ExpressionTypes.String:
			case ExpressionTypes.Double:
			case ExpressionTypes.Variant:
			case ExpressionTypes.ActiveSheet:
			case ExpressionTypes.ArrayConstants:
			case ExpressionTypes.CellReference:
			case ExpressionTypes.RangeReference:
				return false;
			case ExpressionTypes.SourceOperator:
				return ((BinaryOperatorExpression)this)._leftExpr.ContainsSheetReference(refSource);
			// A 3D span includes refSource when both belong to the same workbook and refSource's
			// index lies between the two ends, inclusive, in either order. Example: ends 2 and 5,
			// or 5 and 2, include index 4 but not 6. Both sources are treated as worksheets here.
			case ExpressionTypes.Reference3DOperator:
			{
				Reference3DOperatorExpression reference3DOperatorExpression = Unsafe.As<Reference3DOperatorExpression>(this);
				IReferenceSource referenceSource = Unsafe.As<ReferenceSourceExpression>(reference3DOperatorExpression._leftExpr).ConstantValue;
				if (!object.ReferenceEquals(Unsafe.As<ICalcWorksheet>(referenceSource).Workbook, Unsafe.As<ICalcWorksheet>(refSource).Workbook))
				{
					return false;
				}
				int num = referenceSource.Get3DReferenceIndex();
				int num2 = Unsafe.As<ReferenceSourceExpression>(reference3DOperatorExpression._rightExpr).ConstantValue.Get3DReferenceIndex();
				int num3 = refSource.Get3DReferenceIndex();
				if (num <= num2)
				{
					if (num <= num3)
					{
						return num3 <= num2;
					}
					return false;
				}
				if (num >= num3)
				{
					return num3 >= num2;
				}
				return false;
			}
			case ExpressionTypes.ReferenceSource:
				return object.ReferenceEquals(Unsafe.As<ConstantExpression<IReferenceSource>>(this).ConstantValue, refSource);
			// A structured reference matches when its object lives on refSource. A defined name is
			// judged by its definition, which must exist here.
			case ExpressionTypes.StructuredReference:
			{
				StructuredReferenceExpression structuredReferenceExpression = Unsafe.As<StructuredReferenceExpression>(this);
				return object.ReferenceEquals(structuredReferenceExpression.StructuredObject!.ReferenceSource, refSource);
			}
			case ExpressionTypes.DefinedName:
			{
				DefinedNameExpression definedNameExpression = Unsafe.As<DefinedNameExpression>(this);
				return definedNameExpression.GetDefinedName().Expression.ContainsSheetReference(refSource);
			}
			default:
			{
				int i = 0;
				for (int expressionCount = ExpressionCount; i < expressionCount; i++)
				{
					if (GetExpression(i).ContainsSheetReference(refSource))
					{
						return true;
					}
				}
				return false;
			}
			}
		}

		/// <summary>
		/// Reports whether anything in the tree points into workbook, either the workbook itself
		/// used as a source or a worksheet whose Workbook it is. The seven lowest type codes and
		/// local references never do.
		/// </summary>
		internal bool RefersToWorkbook(ICalcWorkbook workbook)
		{
			ExpressionTypes exprType = _exprType;
			if ((uint)(short)exprType <= 6u)
			{
				return false;
			}
			switch (exprType)
			{
			case ExpressionTypes.ActiveSheet:
			case ExpressionTypes.ArrayConstants:
			case ExpressionTypes.CellReference:
			case ExpressionTypes.RangeReference:
				return false;
			// The left side of a source operator is read as a constant source. If it does not
			// match, the right side decides, with a defined name resolved to its definition.
			case ExpressionTypes.SourceOperator:
			{
				BinaryOperatorExpression binaryOperatorExpression = Unsafe.As<BinaryOperatorExpression>(this);
				IReferenceSource constantValue = Unsafe.As<ConstantExpression<IReferenceSource>>(binaryOperatorExpression._leftExpr).ConstantValue;
				if (object.ReferenceEquals(constantValue, workbook))
				{
					return true;
				}
				if (constantValue is ICalcWorksheet calcWorksheet && object.ReferenceEquals(calcWorksheet.Workbook, workbook))
				{
					return true;
				}
				Expression expression = binaryOperatorExpression._rightExpr;
				if (expression._exprType == ExpressionTypes.DefinedName)
				{
					expression = Unsafe.As<DefinedNameExpression>(expression).GetDefinedName().Expression;
					return expression != null && expression.RefersToWorkbook(workbook);
				}
				return expression.RefersToWorkbook(workbook);
			}
			case ExpressionTypes.StructuredReference:
			{
				StructuredReferenceExpression structuredReferenceExpression = Unsafe.As<StructuredReferenceExpression>(this);
				if (structuredReferenceExpression.StructuredObject!.ReferenceSource is ICalcWorksheet calcWorksheet2)
				{
					return object.ReferenceEquals(calcWorksheet2.Workbook, workbook);
				}
				return false;
			}
			case ExpressionTypes.DefinedName:
			{
				DefinedNameExpression definedNameExpression = Unsafe.As<DefinedNameExpression>(this);
				Expression nameExpression = definedNameExpression.GetDefinedName().Expression;
				return nameExpression != null && nameExpression.RefersToWorkbook(workbook);
			}
			case ExpressionTypes.ReferenceSource:
			{
				IReferenceSource constantValue = Unsafe.As<ConstantExpression<IReferenceSource>>(this).ConstantValue;
				if (constantValue is ICalcWorksheet calcWorksheet3)
				{
					return object.ReferenceEquals(calcWorksheet3.Workbook, workbook);
				}
				return object.ReferenceEquals(constantValue, workbook);
			}
			}
			// Other nodes recurse only into children flagged with a name, a data source or an
			// external reference.
			int i = 0;
			for (int expressionCount = ExpressionCount; i < expressionCount; i++)
			{
				Expression expression2 = GetExpression(i);
				ExpressionFlags exprFlags = expression2._exprFlags;
				if ((exprFlags & (ExpressionFlags.DefinedName | ExpressionFlags.DataReferenceSource | ExpressionFlags.ExternalReference)) != 0 && expression2.RefersToWorkbook(workbook))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the first positive auto-format code found among the children, in order, together
		/// with that child's isFromCell. Nodes without reference or auto-formatting bits, and trees
		/// where no child yields a code, give 0 and false.
		/// </summary>
		internal virtual int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
		{
			if ((_exprFlags & (ExpressionFlags.RelativeReference | ExpressionFlags.AbsoluteReference | ExpressionFlags.AutoFormatting)) != 0)
			{
				int i = 0;
				for (int expressionCount = ExpressionCount; i < expressionCount; i++)
				{
					int autoFormatting = GetExpression(i).GetAutoFormatting(worksheet, row, column, out isFromCell);
					if (autoFormatting > 0)
					{
						return autoFormatting;
					}
				}
			}
			isFromCell = false;
			return 0;
		}

		/// <summary>
		/// Hook for nodes that finish array evaluation; the base does nothing.
		/// </summary>
		internal virtual void FinishEvaluatingFormulaArray(IEvaluationContext context, int startIndex, Arguments arguments)
		{
		}

		/// <summary>
		/// Evaluates as EvaluateRebuild does, then flags the precedent entries it added, those in
		/// [length before, length after), as AffectToDependencies. Returns the new precedent
		/// length.
		/// </summary>
		internal int EvaluateRebuildWithAffectToDependencies(EvaluationContext context, Value result)
		{
			int precedentNodeLength = context.PrecedentNodeLength;
			EvaluateRebuild(context, result);
			int precedentNodeLength2 = context.PrecedentNodeLength;
			if (precedentNodeLength2 != precedentNodeLength)
			{
				context.MarkPrecedents(precedentNodeLength, precedentNodeLength2, PrecedentFlags.AffectToDependencies);
			}
			return precedentNodeLength2;
		}

		/// <summary>
		/// Public read-only view of the child list.
		/// </summary>
		public int NodeCount => ExpressionCount;

		public Expression GetNode(int index)
		{
			return GetExpression(index);
		}

		/// <summary>
		/// Start character index, held in the upper 16 bits; setting it keeps the length in the
		/// lower 16. Example: index 5 with length 3 stores 5 &lt;&lt; 16 | 3 = 327683.
		/// </summary>
		internal int CharIndex
		{
			get
			{
				return _indexData >> 16;
			}
			set
			{
				_indexData = ((_indexData & 0xFFFF) | (value << 16));
			}
		}

		/// <summary>
		/// Inclusive index of the last character. Example: start 5 and length 3 give 7; setting it
		/// to 9 stores a length of 9 - 5 + 1 = 5.
		/// </summary>
		internal int CharIndex2
		{
			get
			{
				return (_indexData >> 16) + (_indexData & 0xFFFF) - 1;
			}
			set
			{
				int indexData = _indexData;
				int num = value - CharIndex + 1;
				_indexData = (indexData & -65536) | num;
			}
		}

		/// <summary>
		/// Exclusive end, one past CharIndex2; start 5 and length 3 give 8.
		/// </summary>
		internal int CharIndexRight => (_indexData >> 16) + (_indexData & 0xFFFF);

		/// <summary>
		/// The length lives in the lower 16 bits, and the setter keeps the start index.
		/// </summary>
		internal int CharLength
		{
			get
			{
				return _indexData & 0xFFFF;
			}
			set
			{
				_indexData = (_indexData & -65536) | value;
			}
		}

		/// <summary>
		/// Sets start and inclusive end together; start 5 and end 7 store a length of 3.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void SetHighlightText(int charIndex, int charIndex2)
		{
			_indexData = ((charIndex << 16) | (charIndex2 - charIndex + 1));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void SetHighlightText(Expression sourceExpr)
		{
			_indexData = sourceExpr._indexData;
		}

		/// <summary>
		/// Sets start and length directly.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal void SetHighlightText2(int charIndex, int length)
		{
			_indexData = ((charIndex << 16) | length);
		}

		/// <summary>
		/// True when some argument position not forced to stay an array holds something that can
		/// yield several cells. That means a range, spill anchor, array constant or structured
		/// reference directly, or one reached through parentheses, a function, the right side of a
		/// source operator, a unary plus or negate, or any other node. The six lowest type codes
		/// and cell references are skipped.
		/// </summary>
		internal virtual bool ShouldExportAsArray(int contextRow, int contextColumn)
		{
			int expressionCount = ExpressionCount;
			if (expressionCount != 0)
			{
				for (int i = 0; i < expressionCount; i++)
				{
					Expression expression = GetExpression(i);
					if (IsAlwaysEvaluatedAsArrayFormula(i))
					{
						continue;
					}
					if ((uint)(short)expression._exprType <= 5u)
					{
						continue;
					}
					switch (expression._exprType)
					{
					case ExpressionTypes.CellReference:
						break;
					case ExpressionTypes.SpilledAnchor:
					case ExpressionTypes.ArrayConstants:
					case ExpressionTypes.RangeReference:
					case ExpressionTypes.StructuredReference:
						return true;
					case ExpressionTypes.Parentheses:
					case ExpressionTypes.Function:
						if (expression.ShouldExportAsArray(contextRow, contextColumn))
						{
							return true;
						}
						break;
					case ExpressionTypes.SourceOperator:
						if (Unsafe.As<BinaryOperatorExpression>(expression)._rightExpr.ShouldExportAsArray(contextRow, contextColumn))
						{
							return true;
						}
						break;
					case ExpressionTypes.Plus:
					case ExpressionTypes.Negate:
						if (Unsafe.As<UnaryOperatorExpression>(expression)._expr.ShouldExportAsArray(contextRow, contextColumn))
						{
							return true;
						}
						break;
					default:
						if (expression.ShouldExportAsArray(contextRow, contextColumn))
						{
							return true;
						}
						break;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True when any child flagged Cacheable itself prefers caching; leaves give false unless
		/// they override this.
		/// </summary>
		internal virtual bool IsPreferredCaching(EvaluationContext context)
		{
			int expressionCount = ExpressionCount;
			if (expressionCount != 0)
			{
				for (int i = 0; i < expressionCount; i++)
				{
					Expression expression = GetExpression(i);
					if ((expression._exprFlags & ExpressionFlags.Cacheable) != 0 && expression.IsPreferredCaching(context))
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
