/*
 * Models a radio-style form control whose checked state is exclusive among the buttons that share
 * its group box, or among all ungrouped option buttons on the worksheet drawing. SetChecked clears
 * the previously selected peer and writes this button's position value into the cell linked
 * through the group's first button. RefreshValueFromFormula goes the other way: it reads that
 * cell's number and checks the matching button. The linked cell is read from and stored on the
 * first button, so the LinkedCell members route through GetFirstOptionButton. Painting and text
 * placement share CalcuateLayout, and both export paths mark the checked button and the first
 * button.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using RectangleF = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>
    /// Represents the option button (formerly known as OLEOptionButton in Excel 5.0/7.0 in Visual Basic for applications) form control on workbook.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class OptionButton : Control, IOptionButton, IComparer<OptionButton>, IControlFormat
    {
        /// <summary>
        /// Sizes at 96 DPI; CalcuateLayout multiplies them by the zoom factor, so at zoom 2 the
        /// circle is 30 units across and the gap is 8.
        /// </summary>
        private const int CHECKBOX_SIZE_96_DPI = 15;
        private const int CHECKBOX_TEXT_GAP_96_DPI = 4;

        /// <summary>
        /// Owning group box, or null when the button belongs to the worksheet-wide ungrouped set;
        /// this decides which peers are mutually exclusive with it and where the selection and
        /// first button are looked up.
        /// </summary>
        internal GroupBox _groupBox = null;
        private bool _checked = false;

        internal override FormControl FormControlType
        {
            get { return FormControl.OptionButton; }
        }

        internal override bool DefaultInsetAuto
        {
            get { return true; }
        }

        internal override bool CanEditText
        {
            get { return true; }
        }

        protected internal override bool IsFillHidden()
        {
            return true;
        }

        bool IOptionButton.Checked
        {
            get { return _checked; }
            set
            {
                SetChecked(value);
            }
        }

        /// <summary>
        /// No-op when the state is unchanged. The old selection is looked up and unchecked before
        /// this flag is set, so SelectedOptionButton still finds the old button. The shared linked
        /// cell is then written through the first button: this button's position value when
        /// checking, 0 when unchecking. Without a worksheet drawing only the flag changes. This
        /// button is repainted in both cases.
        /// </summary>
        private void SetChecked(bool check)
        {
            if (_checked != check)
            {
                if (WorksheetDrawing != null)
                {
                    if (check)
                    {
                        var btn = SelectedOptionButton;
                        if (btn != null && btn != this)
                        {
                            btn._checked = false;
                            btn.NotifyUI(true, true, true);
                        }
                    }

                    _checked = check;
                    GetFirstOptionButton().SetValueToCellInternal(check ? GetOptionButtonValue() : 0, true);
                }
                else
                {
                    _checked = check;
                }
                NotifyUI(true, true, true);
            }
        }

        internal override bool OnDrawBackground(Workbook workbook, IDrawingContext context, RectangleF rect)
        {
            return !(_parent is ControlShape);
        }

        /// <summary>
        /// Writes only the flag, with no peer update, cell write or repaint; import and formula
        /// refresh use it so their changes are not written back to the cell.
        /// </summary>
        internal bool Checked
        {
            get { return _checked; }
            set
            {
                _checked = value;
            }
        }

        int IControlFormat.Value
        {
            get { return _checked ? 1 : 0; }
            set
            {
                // Values other than 0 or 1 are ignored without error.
                if (value != 0 && value != 1)
                {
                    return;
                }
                SetChecked(value == 1);
            }
        }

        /// <summary>
        /// Reads the linked cell as a number, floors it, and treats it as a 1-based position within
        /// the group; 2.7 becomes 2. Infinite or NaN values leave every button as it is.
        /// </summary>
        private protected override void RefreshValueFromFormula(IEvaluationContext context, ControlExternalVariable extVar, bool notifyDataUpdated)
        {
            base.RefreshValueFromFormula(context, extVar, notifyDataUpdated);

            var val = extVar.Value;
            double d = ((IReadonlyPrimitiveValue)val).GetNumber(context, false);
            if (!CoreRT.IsInfinityOrNaN(d))
            {
                int n = (int)Math.Floor(d);
                OptionButton newBtn = null;
                OptionButton selectedBtn = null;
                if (_groupBox != null)
                {
                    selectedBtn = _groupBox.SelectedOptionButton;
                    // The group's list is 0-based, so a cell value of 2 selects _optionButtons[1];
                    // 0 or a value above the count leaves newBtn null, which clears the current
                    // selection below.
                    --n;
                    if (n >= 0 && n < _groupBox._optionButtons._size)
                    {
                        newBtn = _groupBox._optionButtons._innerArray[n];
                    }
                }
                else
                {
                    // Ungrouped buttons are counted in control-shape order starting at 1 and
                    // compared with n as is, so a value of 3 picks the third ungrouped option
                    // button; the loop also records the one currently checked.
                    int length = this.WorksheetDrawing._controlShapes._size;
                    var shapes = this.WorksheetDrawing._controlShapes._innerArray;
                    int index = 0;
                    for (int i = 0; i < length; ++i)
                    {
                        var button = shapes[i].Control as OptionButton;
                        if (button != null && button._groupBox == null)
                        {
                            ++index;
                            if (index == n)
                            {
                                newBtn = button;
                            }
                            if (button.Checked)
                            {
                                selectedBtn = button;
                            }
                        }
                    }
                }

                // Changes go through the internal Checked setter, so the cell that triggered this
                // refresh is not written again; an out-of-range value only unchecks the old
                // button.
                if (selectedBtn != newBtn)
                {
                    if (selectedBtn != null)
                    {
                        selectedBtn.Checked = false;
                        selectedBtn.NotifyUI(true, true, true);
                    }
                    if (newBtn != null)
                    {
                        newBtn.Checked = true;
                        newBtn.NotifyUI(true, true, true);
                    }
                }
            }
        }

        IGroupBox IOptionButton.GroupBox
        {
            get { return _groupBox; }
        }

        /// <summary>
        /// Both LinkedCell implementations read from and write through the first button, so every
        /// button in a group reports the same cell.
        /// </summary>
        string IControlFormat.LinkedCell
        {
            get { return GetFirstOptionButton().LinkedCell; }
            set { SetLinkedCell(value); }
        }

        string IOptionButton.LinkedCell
        {
            get { return GetFirstOptionButton().LinkedCell; }
            set { SetLinkedCell(value); }
        }

        /// <summary>
        /// The current selection among this button's peers: the group box's selection, or the
        /// worksheet drawing's selection for ungrouped buttons.
        /// </summary>
        internal OptionButton SelectedOptionButton
        {
            get
            {
                if (_groupBox != null)
                {
                    return _groupBox.SelectedOptionButton;
                }
                return WorksheetDrawing.SelectedOptionButton;
            }
        }

        /// <summary>
        /// Stores the reference on the first button and, when it yields an expression, immediately
        /// pushes the current selection's value (or 0 when nothing is selected) into the cell.
        /// </summary>
        private void SetLinkedCell(string value)
        {
            var first = GetFirstOptionButton();
            first.LinkedCell = value;

            if (first._linkedValueExtVariable?.Expression != null)
            {
                var selected = SelectedOptionButton;
                int v = selected != null ? selected.GetOptionButtonValue() : 0;
                first.SetValueToCellInternal(v, true);
            }

            // If the single selected drawing object is an option button in the same group, the
            // formula bar of the active sheet is invalidated so it shows the new link.
            if (WorksheetDrawing.SelectedDrawingObjectCount == 1)
            {
                var selObj = WorksheetDrawing.SelectedDrawingObjects[0];
                var ctrlshape = selObj as ControlShape;
                if (ctrlshape != null && ctrlshape.Selected)
                {
                    var optBtn = ctrlshape.Control as OptionButton;
                    if (optBtn != null)
                    {
                        // When _groupBox is null this also matches any other ungrouped option
                        // button, because both group boxes are null.
                        if (optBtn == this || optBtn._groupBox == _groupBox)
                        {
                            var worksheet = WorksheetDrawing.Worksheet;
                            if (worksheet == worksheet._workbook.ActiveSheet)
                            {
                                var workbookSet = worksheet._workbookSet;
                                if (workbookSet._isUIManagerAttached)
                                {
                                    workbookSet._uiManager.Invalidate(worksheet._workbook, ActionCategory.FormulaBar);
                                }
                            }
                        }
                    }
                }
            }

            if (first != this)
            {
                first.NotifyUI(true, true, true);
            }
            NotifyUI(true, true, true);
        }

        internal OptionButton GetFirstOptionButton()
        {
            var groupBox = _groupBox;
            if (groupBox != null)
            {
                return groupBox.GetFirstOptionButton();
            }
            // Falls back to this button when the worksheet drawing reports no first button.
            return WorksheetDrawing.GetFirstOptionButton() ?? this;
        }

        /// <summary>
        /// The value written to the linked cell when this button is checked; it comes from the
        /// group box, or from the worksheet drawing for ungrouped buttons.
        /// </summary>
        internal int GetOptionButtonValue()
        {
            var groupBox = _groupBox;
            if (groupBox != null)
            {
                return groupBox.GetOptionButtonValue(this);
            }
            return WorksheetDrawing.GetOptionButtonValue(this);
        }

        private protected override int ResolveIndex()
        {
            return WorksheetDrawing.GetControlIndex<IOptionButton>(this);
        }

        /// <summary>
        /// With 3D shading the drawing context renders the native-style button. Otherwise a circle
        /// inset by 2 units is drawn with anti-aliasing, and a filled dot inset by a further 3
        /// scaled units is added when checked. The previous anti-alias setting is restored
        /// afterwards.
        /// </summary>
        protected internal override void PaintCore(Workbook workbook, IDrawingContext drawingContext, RectangleF rect)
        {
            RectangleF rcCheck;
            RectangleF rcText;
            this.CalcuateLayout(rect, Utils.ZoomScaleIncludeDpi(drawingContext), out rcCheck, out rcText);

            if (Display3DShading)
            {
                drawingContext.DrawOptionButton(rcCheck, State, Checked);
            }
            else
            {
                rcCheck.Inflate(-2, -2);
                bool antialias = drawingContext.AntiAlias;
                drawingContext.AntiAlias = true;
                Pen borderPen = new Pen(Brushes.WindowText, 1);
                drawingContext.DrawEllipse(Brushes.Window, borderPen, new Point(rcCheck.Left + rcCheck.Width / 2, rcCheck.Top + rcCheck.Height / 2), rcCheck.Width / 2, rcCheck.Height / 2);
                if (_checked)
                {
                    rcCheck.Inflate(-3 * Utils.ZoomScaleIncludeDpi(drawingContext), -3 * Utils.ZoomScaleIncludeDpi(drawingContext));
                    drawingContext.DrawEllipse(Brushes.WindowText, borderPen, new Point(rcCheck.Left + rcCheck.Width / 2, rcCheck.Top + rcCheck.Height / 2),
                                                     rcCheck.Width / 2, rcCheck.Height / 2);
                }

                drawingContext.AntiAlias = antialias;
            }

        }

        internal void CalcuateLayout(RectangleF r, double zoomFactor, out RectangleF rectCheck, out RectangleF rectText)
        {
            double gap = CHECKBOX_TEXT_GAP_96_DPI * zoomFactor;
            double boxSize = CHECKBOX_SIZE_96_DPI * zoomFactor;
            // The circle sits one gap from the left and is vertically centred, with top and bottom
            // truncated to whole units; for a top of 0, height 20 and zoom 1 it spans 2 to 17.
            rectCheck = new RectangleF(r.Left + gap, (int)(r.Top + r.Height / 2 - boxSize / 2), r.Left + gap + boxSize, (int)(r.Top + r.Height / 2 + boxSize / 2));
            // Text starts one gap to the right of the circle and fills the rest of the shape at
            // full height.
            rectText = new RectangleF(rectCheck.Right + gap, r.Top, r.Right, r.Bottom);
        }

        /// <summary>
        /// Writes a Checked element only when checked, and the FirstButton marker only on the
        /// group's first button.
        /// </summary>
        internal override void ExportVmlData(XmlWriter writer, ExportContext context)
        {
            base.ExportVmlData(writer, context);
            if (Checked)
            {
                writer.WriteElementString("x", "Checked", null, "1");
            }
            if (this.GetFirstOptionButton() == this)
            {
                OpenXmlHelper.WriteSelfCloseElement(writer, "x", "FirstButton");
            }
        }

        /// <summary>
        /// Checked is set through the internal setter, so importing does not touch peers or the
        /// linked cell.
        /// </summary>
        internal override void ImportVmlData(string name, string text)
        {
            if (name == "Checked")
            {
                this.Checked = OpenXmlHelper.ParseBoolean(text, true);
            }
            else
            {
                base.ImportVmlData(name, text);
            }
        }

        /// <summary>
        /// Same markers as the VML export, written as attributes before the base class writes its
        /// own.
        /// </summary>
        internal override void ExportCtrlProp(XmlWriter writer, ExportContext context)
        {
            if (Checked)
            {
                writer.WriteAttributeString(null, "checked", null, "Checked");
            }
            if (this.GetFirstOptionButton() == this)
            {
                writer.WriteAttributeString(null, "firstButton", null, "1");
            }
            base.ExportCtrlProp(writer, context);
        }

        internal override RectangleF GetTextRectangle(IDrawingContext context, RectangleF shapeRect, double zoomScale)
        {
            RectangleF rcCheck;
            RectangleF rcText;
            this.CalcuateLayout(shapeRect, zoomScale, out rcCheck, out rcText);
            return rcText;
        }

        /// <summary>
        /// A click counts as triggering the control's action only while the control is not
        /// selected.
        /// </summary>
        protected internal override bool IsAssignedAction()
        {
            return !Selected;
        }

        private protected override DrawingObject CreateInstance()
        {
            return new OptionButton();
        }

        /// <summary>
        /// Only the checked flag is copied here; the group box reference is not.
        /// </summary>
        private protected override void CopyTo(DrawingObject destination)
        {
            base.CopyTo(destination);

            var dst = (OptionButton)destination;
            dst._checked = _checked;
        }

        internal override bool IsCustomizedTextRectangle()
        {
            return true;
        }

        /// <summary>
        /// Orders option buttons by the z-order of their parent shapes.
        /// </summary>
        int IComparer<OptionButton>.Compare(OptionButton x, OptionButton y)
        {
            return x.Parent.ZOrder.CompareTo(y.Parent.ZOrder);
        }

        #region DrawingObject Implementation
        internal override bool IsLineSupported()
        {
            return true;
        }

        /// <summary>
        /// Option buttons are painted through PaintCore; this shape path always throws.
        /// </summary>
        internal override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            throw new NotSupportedException();
        }
        #endregion //DrawingObject Implementation
    }
}
