/*
 * Wraps a workbook as a constant reference source inside formulas and rebinds it when a formula is
 * deep-cloned into another formula engine. CloneDeeply chooses between a plain
 * WorkbookReferenceExpression and an ExternalWorkbookReferenceExpression, depending on whether the
 * target engine shares the workbook set and has its own context workbook. Evaluation ignores the
 * stored workbook and yields the evaluation context's reference source, so the stored workbook
 * only matters for cloning, equality and unparsing. ExternalTable keeps a named table of an
 * external workbook, together with the expression range indexes that depend on it, and orders
 * tables by name.
 */
using System;
using System.Text;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine
{
    internal sealed class WorkbookReferenceExpression : ConstantExpression<IReferenceSource>
    {
        /// <summary>
        /// Same object the base receives as the constant value; Equals compares ConstantValue by
        /// identity, and Unparse and CloneDeeply read this field.
        /// </summary>
        internal Workbook _workbook;

        public WorkbookReferenceExpression(Workbook workbook) : base(workbook, ExpressionTypes.WorkbookReference, 0L)
        {
            _workbook = workbook;
        }

        internal override Expression CloneDeeply(FormulaEngine engine)
        {
            Expression res = null;
            Workbook contextWorkbook = _workbook;
            // When the target engine is this workbook's own engine, nothing below runs and the
            // fallback at the end makes a plain copy of the same workbook.
            if (ReferenceEquals(contextWorkbook._formulaEngine, engine) == false)
            {
                SpreadsheetFormulaEngine se = (SpreadsheetFormulaEngine)engine;
                Workbook engineWorkbook = se.ContextWorkbook;
                WorkbookSet set = se.WorkbookSet;
                if (ReferenceEquals(set, contextWorkbook.WorkbookSet) == false)
                {
                    // This is from external WorkbookSet so we need to find Wb with the same name
                    Workbook dst = set._workbooks[contextWorkbook.Name];
                    if (dst != null)
                    {
                        if (engineWorkbook == null || ReferenceEquals(engineWorkbook, dst))
                            // This is the same workbook, or there is no engine workbook. Doesn't need to wrap with ExternalWorkbookReferenceExpression.
                            res = new WorkbookReferenceExpression(dst);
                        else
                            res = new ExternalWorkbookReferenceExpression(
                                engineWorkbook.GetExternalWorkbook(dst)
                            );
                    }
                }
                else if (engineWorkbook != null)
                {
                    // Let the engine workbook know it's dependent on this context workbook to keep consistency
                    res = new ExternalWorkbookReferenceExpression(
                        engineWorkbook.GetExternalWorkbook(contextWorkbook)
                    );
                }
            }
            // Fallback for three cases: the same engine, another set with no workbook of this
            // name, and the same set when the engine has no context workbook.
            if (res == null)
                res = new WorkbookReferenceExpression(contextWorkbook);
            // Whitespace is carried over so the clone unparses with the same spacing; Equals also
            // compares it.
            res._prefixWhitespace = _prefixWhitespace;
            res._suffixWhitespace = _suffixWhitespace;
            return res;
        }

        public override bool Equals(Expression other)
        {
            if (ReferenceEquals(this, other))
                return true;

            // 1. Only the expression type is ExpressionType.WorkbookReference
            // 2. Only when the constant value is evaluateable next to the client.
            if (other._exprType == ExpressionTypes.WorkbookReference && (other._exprFlags & ExpressionFlags.Evaluateable) != 0)
            {
                // Equal only when both hold the very same workbook object and the same surrounding
                // whitespace; a different workbook with the same name does not match.
                return other is WorkbookReferenceExpression reference
                    && ReferenceEquals(reference.ConstantValue, this.ConstantValue)
                    && string.Equals(_prefixWhitespace, other._prefixWhitespace)
                    && string.Equals(_suffixWhitespace, other._suffixWhitespace);
            }
            return false;
        }

        /// <summary>
        /// Both evaluation paths return the context's reference source, not _workbook.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling) =>
           result.SetReferenceSource(context._contextRefSource);

        internal override void EvaluateRebuild(EvaluationContext context, Value result) =>
            result.SetReferenceSource(context._contextRefSource);

        protected internal override void Unparse(FormulaEngine engine, StringBuilder sb)
        {
            if (engine.IsExporting)
            {
                // Export this case with '[0]'
                sb.Append(THIS_WORKBOOK);
            }
            else
                FormulaEngine.UnparseReferenceSource(_workbook, sb);
        }

        static char[] THIS_WORKBOOK = new char[]
        {
            '[', (char)('0'), ']'
        };
    }

    internal sealed class ExternalTable : UndefinedStructuredObject, IComparable
    {
        internal ExternalWorkbook _externalWorkbook;
        internal DynamicArray<int> _dependencies;

        public ExternalTable(ExternalWorkbook externalWorkbook, string name) : base(name, null)
        {
            _externalWorkbook = externalWorkbook;
            _dependencies = new DynamicArray<int>(0);
        }

        internal void AddDependency(int exprRangeIndex)
        {
            // We need temporary layer because the dependency is added while the dependency tree is not updated.
            _dependencies.Add(exprRangeIndex);
        }

        /// <summary>
        /// Orders tables by Name with culture-sensitive string comparison; any other object, null
        /// included, gets -1, so this table sorts before it.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ExternalTable t)
                return this.Name.CompareTo(t.Name);
            else
                return -1;
        }
    }
}
