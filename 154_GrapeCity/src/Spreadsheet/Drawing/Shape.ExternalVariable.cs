using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Drawing
{
    partial class Shape
    {
        /// <summary>
        /// An external variable (a formula binding such as a control's linked cell) owned by a
        /// shape. Its formula is evaluated in the sheet that holds the shape, not the active one.
        /// </summary>
        internal abstract class ShapeExternalVariable : ExternalVariable
        {
            private protected abstract Shape Shape { get; }

            protected override IWorksheet ContextWorksheet
            {
                get { return Shape?.WorksheetDrawing?.Worksheet ?? base.ContextWorksheet; }
            }
        }

        /// <summary>The text link's binding: each new value of its formula becomes the shape's text.</summary>
        internal sealed class TextLinkExternalVariable : ShapeExternalVariable
        {
            private readonly Shape _owner;

            public TextLinkExternalVariable(Shape owner)
            {
                _owner = owner;
            }

            private protected override Shape Shape
            {
                get { return _owner; }
            }

            protected internal override void OnDirtied()
            {
                _owner.RefreshTextFromFormula(EvaluationContext, this);
            }
        }

        /// <summary>The binding of the text link (_textLink) while the shape is on a sheet, or null.</summary>
        private TextLinkExternalVariable _textLinkVariable;

        /// <summary>
        /// Gets or sets the formula whose value is the shape's text (the text link); an empty one
        /// removes the link. While bound, the formula is read back as the sheet adjusted it.
        /// </summary>
        public virtual string Formula
        {
            get { return GetFormula(0, 0); }
            set
            {
                DeleteExternalVariables(false, true);
                _textLink = string.IsNullOrEmpty(value) ? null : value;
                LoadFormulaBindings(true);
            }
        }

        private string GetFormula(int row, int column)
        {
            var sheet = WorksheetDrawing?.Worksheet;
            if (_textLinkVariable == null || sheet == null || _textLinkVariable.IsUndefined())
                return _textLink;
            return sheet.UnparseFormula(_textLinkVariable.Expression, row, column, true);
        }

        /// <summary>The text link as it is written to a file: unparsed at the export's translated origin.</summary>
        internal string ExportFormula(GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
        {
            int row = 0, column = 0;
            if (context != null && _textLinkVariable != null && WorksheetDrawing != null)
                context.GetTranslatedRowsColumns(WorksheetDrawing.Worksheet, out row, out column);
            return GetFormula(row, column);
        }

        /// <summary>
        /// Binds the text link to the sheet's calculation (groups and frames pass this on to their
        /// parts); with <paramref name="updateText"/> the text takes the formula's value at once,
        /// otherwise (a pasted or restored shape keeps its text) only later changes reach it.
        /// </summary>
        internal virtual void LoadFormulaBindings(bool updateText = true)
        {
            var drawing = WorksheetDrawing;
            if (drawing == null || string.IsNullOrEmpty(_textLink) && _textLinkVariable == null)
                return;
            if (_textLinkVariable == null || _textLinkVariable.Expression == null)
            {
                var sheet = drawing.Worksheet;
                var workbook = sheet._workbook;
                var variable = new TextLinkExternalVariable(this);
                if (!workbook._names.AddExternalVariable(sheet, 0, 0, null, variable, _textLink, workbook._formulaEngine._isA1Reference))
                    return;
                _textLinkVariable = variable;
            }
            if (updateText)
            {
                _textLinkVariable.SetDirty(true, true);
                _textLinkVariable.EnsureEvaluated();
            }
        }

        /// <summary>
        /// Takes the text link out of the calculation; with <paramref name="keepFormula"/> its
        /// formula text stays, as the sheet last adjusted it, to be bound again.
        /// </summary>
        internal virtual void DeleteExternalVariables(bool keepFormula = false, bool removeComplete = true)
        {
            if (removeComplete && _textLinkVariable != null)
            {
                string formula = keepFormula ? Formula : null;
                _textLinkVariable.DeleteInternal(deleteFromDefinedNameCollection: false);
                _textLinkVariable = null;
                _textLink = formula;
            }
        }

        /// <summary>The text link's value as the shape's text; the shape sizes itself again and is drawn.</summary>
        private void RefreshTextFromFormula(IEvaluationContext context, TextLinkExternalVariable variable)
        {
            if (variable != _textLinkVariable)
                return;
            var value = variable.Value;
            string text = value == null ? null : ((PrimitiveValue)value.GetPrimitiveValue(context)).GetText(context, false);
            SetText(text);
            OnTextChanged();
            PerformAutoSize();
            NotifyUI(true, true, true);
        }
    }
}
