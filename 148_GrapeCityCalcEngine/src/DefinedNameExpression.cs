/*
 * Stands for a defined name inside a formula. Subclasses supply the name through GetDefinedName.
 * This class answers dependency, return-type and indentation questions by passing them on to that
 * name's own expression. It is a leaf with no child expressions. When the name is unresolved or
 * has no expression, it falls back to Variant and to no indentation.
 */
using System;

namespace GrapeCity.CalcEngine {
	internal abstract class DefinedNameExpression : Expression
	{
		internal abstract IDefinedName GetDefinedName();

		public DefinedNameExpression(ExpressionFlags flags)
			: base(ExpressionTypes.DefinedName, ExpressionFlags.DefinedName | flags) {
		}

		protected override internal sealed int ExpressionCount {
			get { return 0; }
		}

		/// <summary>
		/// Checks whether the target name is reached from here. It first compares by reference
		/// identity. If that fails and the name's body is itself flagged as holding defined names,
		/// the search goes on into that body. A name reached only through a chain of names
		/// therefore also counts.
		/// </summary>
		internal override bool ContainsDefinedName(IDefinedName definedName, bool excludeDelegate) {
			IDefinedName moduleLevelDefinedName;
			if ((moduleLevelDefinedName = this.GetDefinedName()) == definedName) {
				return true;
			}
			Expression expression;
			return moduleLevelDefinedName != null && (expression = moduleLevelDefinedName.Expression) != null && (expression._exprFlags & ExpressionFlags.DefinedName) != ExpressionFlags.None && expression.ContainsDefinedName(definedName, excludeDelegate);
		}

		/// <summary>
		/// The type comes from the name's expression, so a name bound to an array formula reports
		/// what that formula reports. A missing name or empty body gives Variant.
		/// </summary>
		internal override ExpressionFlags ReturnedType() {
			IDefinedName definedName = this.GetDefinedName();
			if (definedName != null && definedName.Expression != null) {
				return definedName.Expression.ReturnedType();
			}
			return ExpressionFlags.Variant;
		}

		internal override bool NeedAutoIndent(FormulaEngine engine, ref string[] autoIndentCacheStrings, Func<string, int> measureTextFunc, int indentSize, int level, int maxWidth, int formatWidthLimit) {
			IDefinedName definedName = this.GetDefinedName();
			Expression expression = definedName != null ? definedName.Expression : null;
			return expression != null && expression.NeedAutoIndent(engine, ref autoIndentCacheStrings, measureTextFunc, indentSize, level, maxWidth, formatWidthLimit);
		}
	}
}
