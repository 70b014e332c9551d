using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>
    /// Colours the cell and range references of a formula being edited. Each distinct reference
    /// takes the next of the workbook theme's accent colours (Accent1..Accent6, cycling), the same
    /// reference always the same colour; the rest of the text keeps no format. The accent colours
    /// are the lead's reading: no file shows which colours the references take.
    /// </summary>
    internal sealed class RichTextBoxSyntaxHighlighter
    {
        private static readonly ThemeColors[] ReferenceColors =
        {
            ThemeColors.Accent1, ThemeColors.Accent2, ThemeColors.Accent3,
            ThemeColors.Accent4, ThemeColors.Accent5, ThemeColors.Accent6
        };

        /// <summary>
        /// Parses the formula at the cell (as IsInputtedFormula does, with source positions kept) and
        /// formats its references; a formula that does not parse comes back as plain text.
        /// </summary>
        public unsafe RichText Format(IWorksheet worksheet, string formula, int row, int column)
        {
            var richText = new RichText(formula ?? string.Empty);
            if (string.IsNullOrEmpty(formula))
                return richText;
            var sheet = (Worksheet)worksheet;
            var workbook = sheet._workbook;
            var calcEngine = workbook._formulaEngine;
            Expression expression;
            bool parsed;
            calcEngine.EnterContext(sheet, row, column, sheet._workbookSet._calcEngine.IsA1Reference);
            try
            {
                fixed (char* p = formula)
                    parsed = calcEngine.Parse(p, formula.Length, out expression, true, true);
            }
            finally
            {
                calcEngine.ExitContext();
            }
            if (!parsed || expression == null)
                return richText;

            var spans = new List<Expression>();
            CollectReferences(expression, spans);
            var theme = workbook.Theme;
            var colorIndexes = new Dictionary<string, int>(System.StringComparer.OrdinalIgnoreCase);
            foreach (var reference in spans)
            {
                int start = reference.CharIndex, length = reference.CharLength;
                if (start + length > formula.Length)
                    continue;
                string text = formula.Substring(start, length);
                if (!colorIndexes.TryGetValue(text, out int index))
                    colorIndexes.Add(text, index = colorIndexes.Count % ReferenceColors.Length);
                richText.Format(start, length, new Font(theme.ResolveColor(ReferenceColors[index])));
            }
            return richText;
        }

        /// <summary>
        /// Gathers, in text order, the cell and range references and the sheet-qualified ones
        /// (a source operator is one reference, sheet name included) that carry a source position.
        /// </summary>
        private static void CollectReferences(Expression expression, List<Expression> references)
        {
            if (expression == null)
                return;
            switch (expression._exprType)
            {
                case ExpressionTypes.CellReference:
                case ExpressionTypes.RangeReference:
                case ExpressionTypes.SourceOperator:
                    if (expression.CharIndex >= 0 && expression.CharLength > 0)
                    {
                        references.Add(expression);
                        return;
                    }
                    break;
            }
            for (int i = 0, count = expression.ExpressionCount; i < count; i++)
                CollectReferences(expression.GetExpression(i), references);
        }
    }
}
