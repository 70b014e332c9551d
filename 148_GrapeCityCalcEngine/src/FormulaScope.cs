using System;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// What the parser keeps while it reduces one formula: the formula text, the engine, and
    /// whether pending operators may be reduced now or must wait for the operand that follows.
    /// </summary>
    internal unsafe struct FormulaScope
    {
        private readonly char* _formula;
        internal readonly FormulaEngine _formulaEngine;
        /// <summary>
        /// True when the nodes keep their positions in the formula text (whitespace kept or syntax
        /// highlighting).
        /// </summary>
        internal readonly bool RequiredTokenLocation;
        internal bool StopPendingOperators;

        internal FormulaScope(char* formula, FormulaEngine formulaEngine, bool requiredTokenLocation)
        {
            _formula = formula;
            _formulaEngine = formulaEngine;
            RequiredTokenLocation = requiredTokenLocation;
            StopPendingOperators = true;
        }

        /// <summary>
        /// A lone column or row cover ("A", "$3") is no reference: it is read as the name it spells,
        /// or as #REF! when it stands for a reference that failed. expression becomes null when the
        /// text is no name either.
        /// </summary>
        internal void ResolveCellCoverReference(ref Expression expression, bool allowCreatingDefinedName, bool evalOptionalName, Dictionary<string, FormulaEngine.LetNameArgument> letNames)
        {
            var cover = expression as CellCoverReferenceExpression;
            if (cover == null)
                return;
            if (cover.IsRefExpression())
            {
                expression = ErrorExpression.Get(CalcError.Reference);
                return;
            }
            string name = new string(_formula, cover._startIndex, cover._length);
            if (letNames != null && letNames.TryGetValue(name, out var letName) && letName.Expression != null)
            {
                expression = letName.Expression;
                return;
            }
            expression = _formulaEngine.Resolve(name, allowCreatingDefinedName | evalOptionalName)
                ?? _formulaEngine.GetUndefinedExpression(name, false);
        }

        /// <summary>
        /// The row of a row operand of a row range ("3" or "$3" in "3:$5"): the sheet row, with the
        /// relation the operand was written with.
        /// </summary>
        internal int GetRowIndex(ref Expression expression, out CellRelation relation)
        {
            if (expression._exprType == ExpressionTypes.Integer)
            {
                relation = CellRelation.RowRelative;
                return ((IntegerExpression)expression).ConstantValue - 1;
            }
            var cell = ((CellReferenceExpression)expression).ConstantValue;
            relation = cell._relation & CellRelation.RowRelative;
            return relation == CellRelation.RowRelative ? cell._row + _formulaEngine.ContextRow : cell._row;
        }

        /// <summary>
        /// Turns two column covers ("A", "$C") into the cell references that bound a column range.
        /// </summary>
        internal void TransformColumnCovers(ref Expression left, ref Expression right, bool transform)
        {
            if (!transform)
                return;
            if (left is CellCoverReferenceExpression leftCover)
                left = leftCover.Transform();
            if (right is CellCoverReferenceExpression rightCover)
                right = rightCover.Transform();
        }
    }
}
