/*
 * Contract for formula engines: formulas are added by id and given expressions, Prepare runs
 * before Evaluate, and Unprepare runs afterward.
 */
using System.CodeDom.Compiler;

namespace GrapeCity.QuaveRen.Chart
{
	internal abstract class CalcEngine
	{
		public abstract void Prepare();

		public abstract void Unprepare();

		public abstract int AddFormula();

		public abstract void RemoveFormula(int formulaId);

		public abstract void Evaluate(int formulaId, object[] args, out object result);

		public abstract void SetFormulaExpression(int formulaId, string expression);
	}
}
