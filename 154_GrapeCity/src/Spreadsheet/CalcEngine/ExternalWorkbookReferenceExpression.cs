/*
 * Formula node for a reference to an external workbook; it always evaluates to that workbook as a
 * reference source. CloneDeeply rebinds the reference for a target engine: it becomes a local
 * workbook reference when the engine belongs to the associated workbook, a lookup by name when the
 * engine has a different workbook set, or a plain copy otherwise. Unparse writes either a
 * one-based bracketed index or the quoted workbook name or path.
 */
#nullable disable warnings
using System;
using System.Text;

using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine
{
	sealed class ExternalWorkbookReferenceExpression : ConstantExpression<IReferenceSource>
	{
		internal ExternalWorkbook _workbook;

		public ExternalWorkbookReferenceExpression(ExternalWorkbook workbook)
			: base(workbook, ExpressionTypes.Constant | ExpressionTypes.ReferenceSource, (ExpressionFlags)0x2000L)
		{
			_workbook = workbook;
		}

		internal override Expression CloneDeeply(FormulaEngine engine)
		{
			Expression result = null;
			Workbook workbook = this._workbook._associatedWorkbook;
			if (workbook != null)
			{
				switch (engine.ReferenceSource)
				{
					case ICalcWorksheet worksheet:
						// The target engine matches when its reference source is a sheet of the
						// associated workbook or that workbook itself, and the workbook's own
						// engine is the target.
						if (workbook._formulaEngine == engine && worksheet.Workbook == workbook)
							result = new WorkbookReferenceExpression(workbook);
						break;
					case IWorkbook otherWorkbook:
						if (otherWorkbook == workbook && workbook._formulaEngine == engine)
							result = new WorkbookReferenceExpression(workbook);
						break;
				}
			}

			if (result == null)
			{
				// This path requires a SpreadsheetFormulaEngine; the ?. only covers a null engine.
				var spreadsheetEngine = (SpreadsheetFormulaEngine)engine;
				var workbookSet = spreadsheetEngine?.WorkbookSet;
				if (workbookSet != null && this._workbook._workbookSet != workbookSet)
				{
					workbook = workbookSet._workbooks[this._workbook.Name];
					if (workbook != null)
						result = workbook.GetReferenceExpression(engine);
					else
					{
						// A name that is not open in the target set is registered as an external
						// workbook of the context workbook.
						var outerWorkbook = spreadsheetEngine.ContextWorkbook.GetExternalWorkbook(this._workbook.Name, true);
						result = new ExternalWorkbookReferenceExpression(outerWorkbook);
					}
				}
				else
					result = new ExternalWorkbookReferenceExpression(this._workbook);
			}

			// Whitespace around the token is kept, so unparsing the clone reproduces the original
			// spacing.
			result._prefixWhitespace = this._prefixWhitespace;
			result._suffixWhitespace = this._suffixWhitespace;
			return result;
		}

		public override bool Equals(Expression other)
		{
			if (this == other)
				return true;
			// Equal when the other node has the same type, has the Values flag, refers to the same
			// workbook, and has ordinally equal surrounding whitespace.
			return other._exprType == (ExpressionTypes.Constant | ExpressionTypes.ReferenceSource) &&
				   (other._exprFlags & ExpressionFlags.Values) != 0 &&
				   other is ExternalWorkbookReferenceExpression expr &&
				   expr.ConstantValue == this.ConstantValue &&
				   string.Equals(this._prefixWhitespace, other._prefixWhitespace, StringComparison.Ordinal) &&
				   string.Equals(this._suffixWhitespace, other._suffixWhitespace, StringComparison.Ordinal);
		}

		public override int GetHashCode()
		{
			// Hashes only the workbook, which is consistent with Equals because equal nodes share
			// the same ConstantValue.
			return MathOptimizer.ComputeHash(39, this.ConstantValue.GetHashCode());
		}

		internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
		{
			result.SetReferenceSource(this._workbook);
		}

		internal override void EvaluateRebuild(EvaluationContext context, Value result)
		{
			result.SetReferenceSource(this._workbook);
		}

		protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
		{
			var name = this._workbook.Name;
			// Workbook index 0 is written as "[1]".
			if (engine.IsExporting || string.IsNullOrEmpty(name))
			{
				sb.Append('[');
				sb.Append((this._workbook._workbookIndex + 1).ToString(SpreadsheetHelper.InvariantCultureInfo));
				sb.Append(']');
			}
			else
			{
				var removeQuote = false;
				// For an unlinked workbook the path writer emits the prefix and reports whether a
				// closing quote is needed; a linked name is quoted only when it requires encoding.
				if (!this._workbook.IsLinked())
					removeQuote = ExternalReferenceSourceExpression.BuiltExternalWorkbookPath(sb, this._workbook);
				else if (IsEncodeRequired(name))
				{
					removeQuote = true;
					sb.Append('\'');
				}
				// Embedded quotes are doubled, so a'b is written as a''b.
				sb.Append(name.Replace("'", "''"));
				if (removeQuote)
					sb.Append('\'');
			}
		}
	}
}
