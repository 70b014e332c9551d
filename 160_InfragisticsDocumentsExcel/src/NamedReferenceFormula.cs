/*
 * Holds the formula behind a defined name. Besides plain construction and copying, it can be built
 * from another single-target formula. That path clones every postfix token so none is shared with
 * the source, and when the source lives on a worksheet it rewrites cell and area references into
 * 3D forms that name that worksheet. RefreshInCalcNetwork re-registers the formula with its target
 * only while the target still points at it.
 */
#region Using directives

using Infragistics.Documents.Excel.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities;
using Infragistics.Documents.Excel.FormulaUtilities.CalcEngine;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;
using Infragistics.Documents.Excel.Serialization;

#endregion // Using directives

namespace Infragistics.Documents.Excel
{
    /// <summary>
    /// Represents a formula acting as the reference a defined name.
    /// </summary>
    internal class NamedReferenceFormula : SingleTargetFormula
    {
        #region Constructor

        internal NamedReferenceFormula(byte creationCellReferenceModeEncoded, FormulaType type)
            : base(creationCellReferenceModeEncoded, type) { }

        internal NamedReferenceFormula(NamedReferenceFormula formula)
            : base(formula, false) { }

		// convert the reference to only absolute/3D syntax
		internal NamedReferenceFormula(SingleTargetFormula formula)
			: base((byte)formula.Workbook.CellReferenceMode, FormulaType.Reference)
		{
			// To3DTokenConverter reads its worksheet from this context. The converter is created
			// only when the source's sheet is a worksheet, so other sheet types and a null sheet
			// keep their tokens as plain clones.
			FormulaContext context = new FormulaContext(formula.Workbook, formula);

			var tokenConverter = formula.Sheet != null && formula.Sheet.Type == SheetType.Worksheet
				? To3DTokenConverter.Initialize(context) 
				: null;

			FormulaToken[] newTokenList = new FormulaToken[formula.PostfixTokenList.Length];

			for (int i = 0; i < newTokenList.Length; i++)
			{
				FormulaToken token = formula.PostfixTokenList[i];

				// make sure the reference is to a separate token - for example if we use a
				// shared formula then we need unique references per reference
				FormulaToken newToken = token.Accept<FormulaToken>(CloneTokenVisitor.Instance);

				if (tokenConverter != null)
					newToken = newToken.Accept<FormulaToken>(tokenConverter);

				newTokenList[i] = newToken;
			}

            // The converter is a shared per-thread instance, so Reset is called once every token
            // has been converted.
            if (tokenConverter != null)
                tokenConverter.Reset();

            this.PostfixTokenList = newTokenList;
		}
        #endregion // Constructor

        #region Base class overrides

        #region Clone

        internal override Formula Clone()
        {
            return new NamedReferenceFormula(this);
        }
        #endregion // Clone

        #region RefreshInCalcNetwork

        internal override void RefreshInCalcNetwork()
        {
            RefBase targetReference = this.TargetReference;

            // The call is skipped when the target now holds a different formula, so this one
            // cannot overwrite it.
            if (targetReference != null && targetReference.Formula == this)
                targetReference.SetFormula(this, false, true, false);
        }
        #endregion // RefreshInCalcNetwork
        #endregion // Base class overrides
    }
}
