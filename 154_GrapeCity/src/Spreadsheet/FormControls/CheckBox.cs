/*
 * Implements a self-drawn check box whose state is an integer from 0 to 2, read as unchecked,
 * checked or mixed. EvaluateNumber turns the linked cell's value into that state, and
 * SetValueToCell writes a state back to the cell as a boolean or #N/A. The interface setters
 * change Value or the link and then call NotifyUI. Painting goes to the skin's renderer, and
 * CalculateRects splits the bounds into an icon square and a text area. The state is also read
 * from VML and written to VML and control-property XML.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;
using System.ComponentModel;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>
    /// Represents a self-rendered CheckBox.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class CheckBox : Control, ICheckBox, IControlFormat
    {
        #region ICheckBox
        CheckState ICheckBox.CheckState
        {
            // The stored integer is cast straight to CheckState, so this relies on CheckState
            // sharing the 0..2 numbering used by Min, Max and SetValueToCell.
            get { return (CheckState)this.Value; }
            set
            {
                this.Value = (int)value;
                // NotifyUI runs even when the Value setter ignored the write because it was out of
                // range or unchanged.
                this.NotifyUI(true, true, true);
            }
        }
        #endregion

        internal override FormControl FormControlType
        {
            get { return FormControl.CheckBox; }
        }

        internal override bool DefaultInsetAuto { get { return true; } }
        internal override bool CanEditText { get { return true; } }
        
        /// <summary>
        /// Indicates whether the fill part is hidden independent.
        /// </summary>
        protected internal override bool IsFillHidden()
        {
            return true;
        }

        /// <summary> The minimum value of the check box.
        /// </summary>
        internal override int Min
        {
            get { return 0; }
            // The setter is ignored, so the allowed range stays fixed at 0..2.
            set { }
        }

        /// <summary> The maximum value of the check box.
        /// </summary>
        internal override int Max
        {
            get { return 2; }
            set { }
        }

        /// <summary>
        /// The value of the control.
        /// </summary>
        public override int Value
        {
            get { return base.Value; }
            set
            {
                // Writes that are equal to the current value or outside Min..Max are dropped
                // silently, so 3 or -1 never reach the base setter.
                if (value != this.Value && value >= this.Min && value <= this.Max)
                    base.Value = value;
            }
        }

        internal override bool OnDrawBackground(Workbook workbook, IDrawingContext context, Rectangle rect)
        {
            // Returns false when the parent is a ControlShape and true otherwise, including when
            // the parent is null.
            return !(_parent is ControlShape);
        }

        #region IControlFormat Members
        string IControlFormat.LinkedCell
        {
            get { return this.LinkedCell; }
            set
            {
                // The UI is refreshed only when SetLinkCell returns true.
                if (this.SetLinkCell(value))
                    this.NotifyUI(true, true, true);
            }
        }

        string ICheckBox.LinkedCell
        {
            get { return this.LinkedCell; }
            set
            {
                if (this.SetLinkCell(value))
                    this.NotifyUI(true, true, true);
            }
        }

        #endregion

        internal override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            // Any call to DrawShape throws NotSupportedException; this control draws through
            // PaintCore.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Maps the linked value to a state: empty gives 0, #N/A gives 2, and booleans give 1 or 0.
        /// Text "true" or "false" is parsed by bool.TryParse, ignoring case, and other text goes
        /// through GetNumber. Numbers are then reduced to 0 or 1 at the end.
        /// </summary>
        private protected override double EvaluateNumber(IEvaluationContext context, IValue value)
        {
            var primitive = (PrimitiveValue)value.GetPrimitiveValue(context);

            double result = double.NaN;

            switch (primitive._valueType)
            {
                case ValueType.Empty:
                    return 0;
                case ValueType.Error:

                    if (primitive._error == CalcError.NotApplicable)
                    {
                        return 2;
                    }

                    // Any error other than #N/A leaves the result as NaN.
                    break;
                case ValueType.String:

                    var text = value.GetText(context, false);

                    // Blank or whitespace-only text leaves the result as NaN.
                    if (string.IsNullOrWhiteSpace(text)) break;

                    bool boolValue;

                    if (bool.TryParse(text, out boolValue))
                    {
                        result = boolValue ? 1 : 0;
                    }
                    else
                    {
                        result = value.GetNumber(context, false);
                    }

                    break;
                case ValueType.Boolean:
                    return value.GetLogical(context, false) ? 1 : 0;
                case ValueType.Number:
                    result = value.GetNumber(context, false);
                    break;
                default:
                    break;
            }

            // A result that is still NaN or infinite is returned as NaN rather than as a state.
            if (CoreRT.IsInfinityOrNaN(result))
            {
                return double.NaN;
            }
            else
            {
                // Only values in [0, 1) count as unchecked. For example, 0.5 gives 0, while 1, 7
                // and -3 all give 1.
                return result >= 0 && result < 1 ? 0 : 1;
            }
        }

        /// <summary> Sets the new value to the LinkedCell.
        /// </summary>
        protected internal override bool SetValueToCell(Worksheet worksheet, int row, int column, int value)
        {
            bool boolValue;
            switch (value)
            {
                case 0:
                    boolValue = false;
                    break;
                case 1:
                    boolValue = true;
                    break;
                case 2:
                    // If the linked value is already #N/A, this returns false and writes nothing.
                    // Otherwise it returns true only when SetValue succeeds and reports no
                    // rejection.
                    return 
                        _linkedValueExtVariable.Value.GetError(worksheet._workbookSet._calcEngine._evaluationContext) 
                        != CalcError.NotApplicable
                        && (worksheet.SetValue(row, column, CalcError.NotApplicable, true, out var rejected, true))
                        && rejected == null;
                default:
                    // States outside 0..2 are never written.
                    return false;
            }

            var ctx = worksheet._workbookSet._calcEngine._evaluationContext;
            var lv = _linkedValueExtVariable.Value;
            // GetLogical may record an error on the shared evaluation context, for example when
            // the cell holds text that is not a boolean.
            var isTrue = lv.GetLogical(ctx, false);

            if ((byte)ctx.Error != 0)
            {
                // The recorded error is cleared so the context is clean for later evaluation, and
                // the boolean is then written over the unreadable value.
                ctx.Error = CalcError.None;
            }
            else if (lv.ValueType != ValueType.Error && isTrue == boolValue)
            {
                // The cell already holds the wanted boolean, so no write or recalculation is
                // needed.
                return true;
            }

            if (!worksheet.SetValue(row, column, boolValue, true, out var worth, true))
            {
                return false;
            }

            // A write counts as successful only when SetValue reports nothing rejected.
            return worth == null;
        }

        private protected override int ResolveIndex()
        {
            // The index counts only controls of the ICheckBox kind, not all drawing objects.
            return WorksheetDrawing.GetControlIndex<ICheckBox>(this);
        }

        protected internal override bool IsAssignedAction()
        {
            return true;
        }

        internal override Rectangle GetTextRectangle(GrapeCity.Drawing.IDrawingContext context, Rectangle shapeRect, double zoomScale)
        {
            CalculateRects(shapeRect, zoomScale, out var iconRect, out var textRect);
            return textRect;
        }

        /// <summary>
        /// The icon is a square of IconSize scaled by zoom, inset from the left by a third of its
        /// size and centred vertically. For example, zoom 1.5 gives size 19.5 and a gap of 6.5.
        /// With X=10, Y=0 and Bottom=30, the icon is placed at (16.5, 5.25) before rounding.
        /// </summary>
        internal void CalculateRects(GrapeCity.Drawing.Rectangle rect, double zoomFactor, out GrapeCity.Drawing.Rectangle iconRect, out GrapeCity.Drawing.Rectangle textRect)
        {
            double x = rect.X;
            double y = rect.Y;
            double bottom = rect.Bottom;
            double size = IconSize * zoomFactor;
            double spaceSize = size / 3;
            double iconX = x + spaceSize;
            double iconY = y + (bottom - y) / 2 - (size) / 2;

            iconRect = new GrapeCity.Drawing.Rectangle(new GrapeCity.Drawing.Point(iconX, iconY), new GrapeCity.Drawing.Size(size, size));
            iconRect.Round();

            // The text area starts one gap after the rounded icon's right edge and keeps the full
            // height of the control.
            textRect = new GrapeCity.Drawing.Rectangle(iconRect.Right + spaceSize, rect.Y, rect.Right, rect.Bottom);
        }

        protected internal override void PaintCore(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
        {
            // The look comes from the workbook's current skin, not from this class.
            workbook._styles._skin.CheckBoxRenderer.DrawCheckbox(workbook, drawingContext, this, rect);
        }

        private protected override DrawingObject CreateInstance()
        {
            return new CheckBox();
        }

        internal override void ImportVmlData(string name, string text)
        {
            switch (name)
            {
                case "Checked":
                    // int.Parse throws on text that is not an integer; an integer outside 0..2 is
                    // dropped by the Value setter.
                    this.Value = int.Parse(text);
                    break;
                default:
                    base.ImportVmlData(name, text);
                    break;
            }
        }

        internal override void ExportVmlData(System.Xml.XmlWriter writer, IO.OpenXml.ExportContext context)
        {
            base.ExportVmlData(writer, context);
            var value = ((ICheckBox)this).CheckState;
            // Unchecked writes no element. Checked is written as "1" and any other state as "2",
            // the same numbers ImportVmlData reads back.
            if (value != CheckState.Unchecked)
            {
                writer.WriteElementString("x", "Checked", null, value == CheckState.Checked ? "1" : "2");
            }
        }

        /// <summary>
        /// Left empty so that the check state is written only by ExportVmlData.
        /// </summary>
        private protected override void ExportVmlValues(System.Xml.XmlWriter writer) { }

        internal override void ExportCtrlProp(System.Xml.XmlWriter writer, IO.OpenXml.ExportContext context)
        {
            // Unchecked adds no "checked" attribute; the attribute is written before the base
            // attributes.
            switch ((CheckState)this.Value)
            {
                case CheckState.Checked:
                    writer.WriteAttributeString("checked", "Checked");
                    break;
                case CheckState.Indeterminate:
                    writer.WriteAttributeString("checked", "Mixed");
                    break;
            }
            base.ExportCtrlProp(writer, context);
        }

        /// <summary>
        /// Left empty so that the check state is written only by ExportCtrlProp.
        /// </summary>
        private protected override void WriteControlPropValues(System.Xml.XmlWriter writer) { }

        internal override bool IsCustomizedTextRectangle()
        {
            return true;
        }

        internal override bool IsLineSupported()
        {
            return true;
        }

        #region Constants
        /// <summary>
        /// Icon edge length at zoom 1; CalculateRects multiplies it by the zoom factor.
        /// </summary>
        const double IconSize = 13;
        const int UncheckedValue = 0;
        const int CheckedValue = 1;
        const int MixedValue = 2;
        #endregion
    }
}
