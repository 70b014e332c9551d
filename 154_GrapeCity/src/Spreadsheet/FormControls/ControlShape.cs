/*
 * Wraps a form control in a rectangle shape so the worksheet drawing can place, paint, hit-test,
 * delete, copy and export it. The constructor copies the control's anchors and name and links the
 * control back to this shape; many overrides then forward to the control. Painting lets the
 * control draw itself and then draws its caption inside a clip. Text measuring removes the
 * margins, measures, and adds them back. Most IControlFormat setters pass the value to the control
 * and then call NotifyUI. Deleting an option button can write a value through the group's first
 * button, and export wraps the shape in alternate content with a legacy shape id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.Xml;
using GrapeCity.IO.Packaging;

namespace GrapeCity.Spreadsheet.FormControls
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ControlShape : Shape, IShape, IShapeBase, IDrawingObject, IDrawingObjectContainer, IControlFormat
    {
        /// <summary>
        /// The wrapped control; only the constructor assigns it, through the private Control
        /// setter, and most members dereference it without a null check.
        /// </summary>
        private Control _control;

        /// <summary>
        /// Takes the control's anchor, placement and anchor points so the shape sits where the
        /// control was, and gives the shape's non-visual properties the control's name. Sets
        /// control._parent so the control can reach this shape. CanEditText and the auto-inset flag
        /// also come from the control.
        /// </summary>
        internal ControlShape(Control control)
            : base(AutoShapeType.Rectangle)
        {
            _anchor = control._anchor;
            _placement = control._placement;
            _startAnchorPoint = control._startAnchorPoint;
            _endAnchorPoint = control._endAnchorPoint;
            _cNvPr._name = control.Name;
            control._parent = this;
            Control = control;
            CanEditText = control.CanEditText;
            _insetAuto = Control.DefaultInsetAuto;
        }

        internal override bool RequireCompatibleBitmap
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Borders default to outset alignment; HitTest and InflateLineBounds only halve the pen
        /// width for Inset pens.
        /// </summary>
        internal override PenAlignment AutoPenAlignment
        {
            get
            {
                return PenAlignment.Outset;
            }
        }

        /// <summary>
        /// The setter only takes effect for buttons; for every other control type the value the
        /// constructor took from DefaultInsetAuto stays.
        /// </summary>
        internal override bool AutoMargins
        {
            get
            {
                return _insetAuto;
            }
            set
            {
                if (Control.FormControlType == FormControl.Button)
                {
                    _insetAuto = value;
                }
            }
        }

        /// <summary>
        /// Borders get mitered joins, with the limit taken as the converter's pixel value for
        /// 800000 EMUs; a null pen from the base is returned as is.
        /// </summary>
        protected override Pen GetPaintingPen(Workbook workbook)
        {
            Pen pen = base.GetPaintingPen(workbook);
            if (pen != null)
            {
                pen.LineJoin = LineJoin.Miter;
                pen.MiterLimit = IO.OpenXml.UnitConverter.DefaultInternal.EmusToPixels(800000L);
            }
            return pen;
        }

        internal override void OnMovedToOtherWorksheet(WorksheetDrawing sourceWorksheetDrawing, WorksheetDrawing targetWorksheetDrawing)
        {
            // The base bookkeeping runs before the control's own move handler.
            base.OnMovedToOtherWorksheet(sourceWorksheetDrawing, targetWorksheetDrawing);
            _control.OnMovedToOtherWorksheet(sourceWorksheetDrawing, targetWorksheetDrawing);
        }

        public override Rectangle GetTextRectangle(Rectangle shapeRect, double zoomScale = 1)
        {
            return DoGetTextRectangle(null, shapeRect, zoomScale);
        }

        /// <summary>
        /// A control with its own text layout supplies the rectangle. Otherwise it is computed as
        /// for a cell note, with a drawing context created from the workbook set's factory when
        /// none is given; GetTextRectangle always passes null, so it always creates one.
        /// </summary>
        private Rectangle DoGetTextRectangle(IDrawingContext context, Rectangle shapeRect, double zoomScale = 1)
        {
            if (_control.IsCustomizedTextRectangle())
                return Control.GetTextRectangle(context, shapeRect, zoomScale);

            Workbook book = WorksheetDrawing.Worksheet._workbook;
            Factory factory = WorksheetDrawing.Worksheet._workbookSet._factory;
            if (context == null)
                context = factory.CreateDrawingContext(AssociatedWorkbook, null, false);

            return CellNote.GetTextRect(context, shapeRect, this);
        }

        public override ShapeType Type
        {
            get { return ShapeType.FormControl; }
        }

        FormControl IShape.FormControlType
        {
            get { return Control.FormControlType; }
        }

        /// <summary>
        /// Rotation is never allowed; assignments are ignored.
        /// </summary>
        public override bool CanRotate { get { return false; } set { } }

        public override string Name
        {
            get
            {
                return base.Name;
            }
            // Keeps the shape's and the control's names equal, as the constructor set them.
            set
            {
                base.Name = value;
                Control.Name = value;
            }
        }

        public override sealed bool IsSupportedText()
        {
            return Control.IsSupportedText();
        }

        public override bool CanEditPoints
        {
            get { return false; }
        }

        /// <summary>
        /// True when either the control or the shape itself has an action;
        /// IsAssignedExcutableAction reports only the shape's own.
        /// </summary>
        public override bool IsAssignedAction()
        {
            return Control.IsAssignedAction() || base.IsAssignedAction();
        }

        internal override void OnBeforeMoveToOtherWorkbook(Workbook workbook)
        {
            Control.OnBeforeMoveToOtherWorkbook(workbook);
        }

        internal bool IsAssignedExcutableAction()
        {
            return base.IsAssignedAction();
        }

        /// <summary>
        /// A form control reports no auto shape type, and setting one is ignored.
        /// </summary>
        AutoShapeType IShapeBase.AutoShapeType
        {
            get
            {
                return AutoShapeType.Unspecified;
            }
            set
            {
            }
        }

        /// <summary>
        /// Likewise no shape style, and setting one is ignored.
        /// </summary>
        ShapeStyle IShapeBase.ShapeStyle
        {
            get
            {
                return ShapeStyle.Unspecified;
            }
            set
            {
            }
        }

        /// <summary>
        /// The default name prefix is the language package's display text for the control type.
        /// </summary>
        internal override string GetPrefixName(Worksheet worksheet)
        {
            return worksheet._workbookSet.LanguagePackage.GetDisplayText(Control.FormControlType);
        }

        internal override void SetWorksheetDrawing(WorksheetDrawing value, bool autoDetectGroupBox = true)
        {
            base.SetWorksheetDrawing(value, autoDetectGroupBox);
            // Keeps the control in the same worksheet drawing as its shape.
            Control.WorksheetDrawing = value;
        }

        public Control Control
        {
            get
            {
                return _control;
            }
            private set
            {
                _control = value;
            }
        }

        /// <summary>
        /// The container's object is the control, so drawing-object code reaches the control
        /// through this shape.
        /// </summary>
        DrawingObject IDrawingObjectContainer.Object
        {
            get { return Control; }
        }

        void IDrawingObjectContainer.UpdateName(WorksheetDrawing dest, string name)
        {
            // dest is not used; the rename goes through Name, so the control is renamed as well.
            this.Name = name;
        }

        private protected override bool CanPaintShape(Workbook workbook, IDrawingContext context, IVisualShape visualShape, Size papaerSize)
        {
            return false;
        }

        /// <summary>
        /// Formats the caption only to learn whether there is text: with a null Text, fr stays
        /// Default and the core falls back to the base rules.
        /// </summary>
        internal override void GetAutoSizeDirection(Workbook workbook, IDrawingContext context, TextOrientation textOrientation, ref bool autoWidth, out  bool autoHeight)
        {
            RichText rich = _control.Text;
            FormatResult fr = FormatResult.Default;

            if (rich != null)
            {
                WindowsGraphics.TextPaintingData paintingContext;
                TextFormatFlags textFormatFlags;
                FormatText(workbook, context, rich, _control.WordWrap, _control.VerticalTextAlignment, _control.HorizontalTextAlignment, _control.Shape.TextFrame, out fr, out paintingContext, out textFormatFlags);
            }
            GetAutoSizeDirectionCore(workbook, context, textOrientation, ref fr, ref autoWidth, out autoHeight);
        }

        /// <summary>
        /// With text, the height grows freely. For HorizontalRotatedFarEast the axes swap: the
        /// incoming width setting becomes the height setting and the width becomes automatic.
        /// Example: autoWidth false in → autoHeight false, autoWidth true.
        /// </summary>
        private void GetAutoSizeDirectionCore(Workbook workbook, IDrawingContext context, TextOrientation textOrientation, ref FormatResult fr, ref bool autoWidth, out bool autoHeight)
        {
            if (fr._richText != null)
            {
                if (textOrientation == TextOrientation.HorizontalRotatedFarEast)
                {
                    autoHeight = autoWidth;
                    autoWidth = true;
                }
                else
                {
                    autoHeight = true;
                }
            }
            else
            {
                base.GetAutoSizeDirection(workbook, context, textOrientation, ref autoWidth, out autoHeight);
            }
        }

        /// <summary>
        /// The control's caption prepared for painting and measuring: fr holds the text with its
        /// runs, paintInfo its common font (a theme font resolved) at the context's zoom, and flags
        /// the alignments' text flags (as a text frame's, WindowsGraphics.ToTextFormatFlags) with WordBreak when
        /// the control wraps. textFrame is not read: the alignments come in their own arguments.
        /// </summary>
        private static void FormatText(Workbook workbook, IDrawingContext context, RichText rich, bool wordWrap, VerticalAlignment verticalAlignment, HorizontalAlignment horizontalAlignment, ITextFrame textFrame,
            out FormatResult fr, out WindowsGraphics.TextPaintingData paintInfo, out TextFormatFlags flags)
        {
            fr = FormatResult.Default;
            fr._unformattedText = rich.Text;
            fr._richText = rich;
            var font = rich.GetCommonFont(workbook);
            // A theme font is replaced by the theme's render font before the painting data is
            // built from it.
            if (font.ThemeFont != ThemeFont.None)
                workbook.Theme.GetRenderFont(workbook, ref font);
            paintInfo = WindowsGraphics.TextPaintingData.Create(workbook, context, ref font);
            flags = WindowsGraphics.ToTextFormatFlags(verticalAlignment, horizontalAlignment);
            if (wordWrap)
                flags |= TextFormatFlags.WordBreak;
        }

        /// <summary>
        /// The size the formatted caption takes within size (a negative extent leaves that side
        /// free); the runs are measured when fr has them, else the plain text.
        /// </summary>
        private static Size MeasureText(IDrawingContext context, ref FormatResult fr, Size size, ref WindowsGraphics.TextPaintingData paintInfo, TextFormatFlags flags)
        {
            // Rich text receives only the WordBreak bit of the flags; the full flag set and the
            // text rotation apply only on the plain-text path.
            if (fr._richText != null)
                return context.MeasureText(fr._richText, paintInfo.Font, size, (flags & TextFormatFlags.WordBreak) != 0);
            return context.MeasureText(fr.Text, paintInfo.Font, size, WindowsGraphics.ToDGTextFormat(flags), paintInfo.TextRotation);
        }

        private protected override bool CanAutoSize()
        {
            return _control.CanAutoSize();
        }

        /// <summary>
        /// Measures the caption plus its margins. The arrange extents lose the padding, the text is
        /// measured in what is left, and the padding is added back. Example: width 100, padding 10
        /// → 90 offered; text measuring 80 → width 90 returned. A control without text uses the
        /// base measure.
        /// </summary>
        private protected override Rectangle MeasureText(Workbook workbook, IDrawingContext context, string text, Rectangle arrangeRect, IVisualShape visualShape, TextFormat textFormat)
        {
            RichText rich = _control.Text;
            if (rich != null)
            {
                TextFormatFlags textFormatFlags;
                WindowsGraphics.TextPaintingData paintInfo;
                FormatResult fr;
                FormatText(workbook, context, rich, _control.WordWrap, _control.VerticalTextAlignment, _control.HorizontalTextAlignment, _control.Shape.TextFrame, out fr, out paintInfo, out textFormatFlags);

                var scale = Utils.ZoomScaleIncludeDpi(context);

                double paddingWidth, paddingHeight;
                var bodyProp = _txBody.BodyProperties;
                // A negative arrange extent marks that side as auto-sized; Math.Abs below still
                // yields its magnitude, but the proposal then sends a large negative value for
                // that side instead.
                bool autoWidth = arrangeRect.Width < 0;
                bool autoHeight = arrangeRect.Height < 0;
                double width = Math.Abs(arrangeRect.Width);
                double height = Math.Abs(arrangeRect.Height);
                // paintInfo.Font is replaced by the resolved common font, which both the margin
                // query and the measuring below use.
                if (AutoMargins)
                {
                    paintInfo.Font = rich.GetCommonFont(workbook);
                    if (paintInfo.Font.ThemeFont != ThemeFont.None)
                        workbook.Theme.GetRenderFont(workbook, ref paintInfo.Font);

                    var padding = context.GetAutoMargins(paintInfo.Font);

                    paddingWidth = padding.left + padding.right;
                    paddingHeight = padding.top + padding.bottom;
                }
                else
                {
                    // Fixed insets are summed and rounded up before zoom scaling. Example: insets
                    // 3.2 + 3.2 at scale 1.5 → Ceiling(6.4) = 7 → 10.5.
                    paddingWidth = Math.Ceiling(bodyProp.InsetLeft + bodyProp.InsetRight) * scale;
                    paddingHeight = Math.Ceiling(bodyProp.InsetTop + bodyProp.InsetBottom) * scale;
                }

                // Clamping keeps the room from going negative when the padding exceeds the extent,
                // e.g. 8 − 10 → 0.
                width = Math.Max(0, width - paddingWidth);
                height = Math.Max(height - paddingHeight, 0);

                Size proposedSize = new Size(
                    autoWidth ? -2147483647.0 : width,
                    autoHeight ? -2147483647.0 : height
                    );

                Size textSize = MeasureText(context, ref fr, proposedSize, ref paintInfo, textFormatFlags);

                return new Rectangle(0, 0, textSize.Width + paddingWidth, textSize.Height + paddingHeight);
            }

            return base.MeasureText(workbook, context, text, arrangeRect, visualShape, textFormat);
        }

        private protected override void OnDrawBackground(Workbook workbook, IDrawingContext context, Rectangle rect, IVisualShape visualShape)
        {
            // The control draws its own background; the base background is painted only when the
            // control returns false.
            if (!Control.OnDrawBackground(workbook, context, rect))
                base.OnDrawBackground(workbook, context, rect, visualShape);
        }

        private protected override void PaintShape(Workbook workbook, IDrawingContext context, ref Rectangle rect)
        {
            Control control = _control;
            // While text is being edited, when the control has no text support, or when the
            // context only measures, only the control paints and no caption is drawn.
            if (IsEditingText || !control.IsSupportedText() || context.IsMeasuring)
            {
                control.PaintCore(workbook, context, rect);
                return;
            }
            // The rect is rounded and used as the clip for both the control and its caption; the
            // previous clip is restored at the end.
            rect.Round();
            RichText rich = control.Text;
            var saveClip = context.IntersectClip(rect);
            control.PaintCore(workbook, context, rect);
            if (rich != null)
            {
                var rectText = DoGetTextRectangle(context, rect, Utils.ZoomScaleIncludeDpi(context));
                // An invalid or empty text rectangle skips the caption, but the clip is still
                // restored below.
                if (!rectText.IsInvalid && !rectText.IsEmpty)
                {
                    FormatResult fr;
                    WindowsGraphics.TextPaintingData paintInfo;
                    TextFormatFlags textFormatFlags;
                    FormatText(workbook, context, rich, _control.WordWrap, _control.VerticalTextAlignment, _control.HorizontalTextAlignment, _control.Shape.TextFrame, out fr, out paintInfo, out textFormatFlags);

                    var drawingTextFormat = WindowsGraphics.ToDGTextFormat(textFormatFlags);
                    if (fr._richText != null)
                    {
                        context.DrawText(fr._richText, rectText, drawingTextFormat);
                    }
                    else
                    {
                        context.DrawText(fr.Text, paintInfo.Font, rectText, drawingTextFormat, paintInfo.TextRotation);
                    }
                }
            }

            context.RestoreClip(saveClip);
        }
        /// <summary>
        /// The control fills the shape, so its rect is the shape's own; other children are placed
        /// by the control.
        /// </summary>
        public override Rectangle CalculateRect(IDrawingContext context, DrawingObject childDrawingObj, Rectangle rect, double zoomFactor = 1)
        {
            Control control = Control;
            if (control == childDrawingObj)
                return rect;
            return control.CalculateRect(context, childDrawingObj, rect, zoomFactor);
        }

        /// <summary>
        /// A point inside rect is tested by the control, and a default hit is re-targeted at this
        /// shape. Outside, a line-supporting control can still be hit on its border: rect grows by
        /// the zoomed pen width, halved for an Inset pen (width 2 at zoom 1.5 → 3; Inset → 1.5).
        /// That hit names the control, not the shape. Anything else is transparent.
        /// </summary>
        public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
        {
            if (rect.Contains(x, y))
            {
                HitTestInfo result = Control.HitTest(context, x, y, rect, zoomFactor);
                return result.HitTest == (int)HitTestInfo.Hit.Default ? new HitTestInfo(result.HitTest, this) : result;
            }
            else
            {
                if (Control.IsLineSupported())
                {
                    Pen pen = Pen;
                    if (pen != null && pen.Visible)
                    {
                        double width = pen.Width * zoomFactor;
                        if (pen.Alignment == PenAlignment.Inset)
                            width /= 2;
                        rect.Inflate(width, width);
                        if (rect.Contains(x, y))
                            return new HitTestInfo((int)HitTestInfo.Hit.Default, Control);
                    }
                }
            }
            return HitTestInfo.Transparent;
        }

        /// <summary>
        /// The pen width is at least 1 and rounded away from zero, halved for Inset, then floored
        /// on the left/top and ceiled on the right/bottom. Example: 2.5 → 3 → Inset 1.5 → left/top
        /// −1, right/bottom +2.
        /// </summary>
        private protected override void InflateLineBounds(ref Rectangle rect)
        {
            Pen pen = Pen;
            if (Control.IsLineSupported() && pen != null && pen.Visible)
            {
                var penWidth = Math.Round(Math.Max(1, pen.Width), MidpointRounding.AwayFromZero);
                if (pen.Alignment == PenAlignment.Inset)
                    penWidth /= 2;

                var f = Math.Floor(penWidth);
                rect.left -= f;
                rect.top -= f;
                var c = Math.Ceiling(penWidth);
                rect.right += c;
                rect.bottom += c;
            }
        }

        void IShapeBase.Delete()
        {
            // The public delete acts as a user delete with every option on.
            DeleteByUser(true, true, true, true, true);
        }

        /// <summary>
        /// Deleting an option button may write a value through the first option button, taken from
        /// its group box or, for an ungrouped button, from the worksheet drawing. Deleting that
        /// first button, or deleting when no button is checked, is a plain delete. Group boxes and
        /// other controls are deleted directly, with a group box also notifying the drawing.
        /// </summary>
        internal override void DeleteByUser(bool notifyUI, bool fireEvent, bool ungroupAuto = true, bool removeComplete = true, bool clearCommand = true)
        {
            var control = this.Control;
            if (control is OptionButton optionButton)
            {
                var groupBox = optionButton._groupBox;
                WorksheetDrawing workingWorksheet = WorksheetDrawing;
                OptionButton firstOptionButton;
                if (groupBox != null)
                    firstOptionButton = groupBox.GetFirstOptionButton();
                else
                    firstOptionButton = workingWorksheet.GetFirstOptionButton();

                if (firstOptionButton == optionButton)
                {
                    Delete(notifyUI, fireEvent, ungroupAuto, removeComplete);
                    return;
                }
                var checkd = optionButton.Checked;
                var checkedOptionButton = checkd ? optionButton : (groupBox != null ? groupBox.SelectedOptionButton : WorksheetDrawing.SelectedOptionButton);
                if (checkedOptionButton == null)
                {
                    Delete(notifyUI, fireEvent, ungroupAuto, removeComplete);
                    return;
                }
                // The checked button's array index is read before Delete and compared with its
                // index after it.
                var delIndex = ((DrawingObject)checkedOptionButton.Shape)._arrayIndex;
                Delete(notifyUI, fireEvent, ungroupAuto, removeComplete);

                // 削除後は強制的に先頭項目がチェックされる
                if (checkd)
                {
                    // clearCommand is passed to this value write, not to Delete.
                    firstOptionButton.SetValueToCellInternal(0, clearCommand);
                }
                else
                {
                    if (delIndex > ((DrawingObject)checkedOptionButton.Shape)._arrayIndex)
                    {
                        var value = checkedOptionButton != null ? checkedOptionButton.GetOptionButtonValue() : 0;
                        firstOptionButton.SetValueToCellInternal(value, clearCommand);
                    }
                }
                // The drawing was captured before Delete and is told about the change after any
                // value write.
                workingWorksheet.OnGroupBoxOrOptionButtonChanged();
            }
            else if (control is GroupBox groupBox)
            {
                var list = groupBox._optionButtons._innerArray;
                var count = groupBox._optionButtons._size;
                // Captured before Delete; the notice goes out only for a complete removal and only
                // when the shape had a drawing.
                var workingWorksheet = WorksheetDrawing;
                Delete(notifyUI, fireEvent, ungroupAuto, removeComplete);
                if (removeComplete && workingWorksheet != null)
                {
                    workingWorksheet.OnGroupBoxOrOptionButtonChanged();
                }
            }
            else
            {
                Delete(notifyUI, fireEvent, ungroupAuto, removeComplete);
            }
        }

        /// <summary>
        /// The UI is notified first, if asked; the base call then gets notifyUI false, so the
        /// notice comes from this override. The control receives ungroupAuto inverted.
        /// </summary>
        internal override void Delete(bool notifyUI, bool fireEvent, bool ungroupAuto = true, bool removeComplete = true)
        {
            if (notifyUI)
            {
                NotifyUI(false, true, true);
            }
            _control.Delete(!ungroupAuto, removeComplete);
            base.Delete(false, fireEvent, ungroupAuto: ungroupAuto, removeComplete: removeComplete);
        }

        internal override void LoadFormulaBindings(bool updateText)
        {
            // The control's bindings load before the shape's own.
            Control.LoadFormulaBindings();
            base.LoadFormulaBindings(updateText);
        }

        internal override void OnTextChanged()
        {
            // Drops the control's cached rich text when the shape text changes; CompositeFont also
            // ends by calling this.
            _control._richText = null;
        }

        internal override void DeleteExternalVariables(bool keepFormula = false, bool removeComplete = true)
        {
            base.DeleteExternalVariables(keepFormula, removeComplete);
            _control.DeleteExternalVariables(keepFormula, removeComplete);
        }

        private protected override DrawingObject CloneDrawingObject(WorksheetDrawing targetWorksheetDrawing, bool renameInScope, bool renameInWorkbook)
        {
            // The control is cloned into the target drawing and a new shape is built around the
            // clone, taking its anchors and name; CloneCore then copies the shape state. Copy
            // below differs only in its fixed rename flags and the extra true passed to CloneCore.
            ControlShape shape = new ControlShape(Control.Clone(targetWorksheetDrawing, renameInScope, renameInWorkbook) as Control);
            CloneCore(shape, targetWorksheetDrawing);
            return shape;
        }

        internal override DrawingObject Copy(WorksheetDrawing targetWorksheetDrawing)
        {
            ControlShape shape = new ControlShape(Control.Clone(targetWorksheetDrawing, false, true) as Control);
            CloneCore(shape, targetWorksheetDrawing, true);
            return shape;
        }

        /// <summary>
        /// Recomputes the shape's rect from its anchor points as the view's display-formulas
        /// setting shows them. CalculateRect maps it unchanged to the control, the control's anchor
        /// points are stored from it, and then the control reacts.
        /// </summary>
        internal override void OnLayoutChanged(bool applyDisplayFormulas, bool changeByRowColumn = false)
        {
            var worksheet = WorksheetDrawing.Worksheet;
            Rectangle rect = WorksheetDrawing.GetRectangleFromAnchorPoints(null, this, worksheet.View.DisplayFormulas);
            Rectangle controlRect = CalculateRect(null, Control, rect);
            WorksheetDrawing.UpdateDrawingObjectAnchorPoints(Control, ref controlRect);
            Control.OnLayoutChanged(applyDisplayFormulas, changeByRowColumn);
        }

        #region IControlFormat

        /// <summary>
        /// Null only when the control is null; the ?. calls then skip the work and getters fall
        /// back to defaults such as 0, −1 for ListIndex, and int.MaxValue or int.MinValue for Max
        /// and Min.
        /// </summary>
        private IControlFormat ControlFormat
        {
            get { return this.Control; }
        }

        void IControlFormat.AddItem(string text, int index)
        {
            ControlFormat?.AddItem(text, index);
            NotifyUI(true, true, true);
        }

        string[] IControlFormat.List(string[] range)
        {
            // NotifyUI runs only when a range is given; a null range just reads the list.
            var list = ControlFormat?.List(range);
            if (range != null)
                NotifyUI(true, true, true);
            return list;
        }

        string IControlFormat.List(int row, string range)
        {
            var list = ControlFormat?.List(row, range);
            if (range != null)
                NotifyUI(true, true, true);
            return list;
        }

        void IControlFormat.RemoveAllItems()
        {
            ControlFormat?.RemoveAllItems();
            NotifyUI(true, true, true);
        }

        void IControlFormat.RemoveItem(int index, int count)
        {
            ControlFormat?.RemoveItem(index, count);
            NotifyUI(true, true, true);
        }

        int IControlFormat.DropDownLines
        {
            get => ControlFormat?.DropDownLines ?? 0;
            set
            {
                // Unlike most setters here, no UI notice is sent.
                if (ControlFormat is { } controlFormat)
                    controlFormat.DropDownLines = value;
            }
        }

        bool IControlFormat.Enabled
        {
            // Goes through Control directly and notifies the UI on every set.
            get => Control.Enabled;
            set
            {
                Control.Enabled = value;
                NotifyUI(true, true, true);
            }
        }

        int IControlFormat.LargeChange
        {
            get => ControlFormat?.LargeChange ?? 0;
            set
            {
                if (ControlFormat is { } controlFormat)
                {
                    controlFormat.LargeChange = value;
                    NotifyUI(true, true, true);
                }
            }
        }

        int IControlFormat.SmallChange
        {
            get => ControlFormat?.SmallChange ?? 0;
            set
            {
                if (ControlFormat is { } controlFormat)
                {
                    controlFormat.SmallChange = value;
                    NotifyUI(true, true, true);
                }
            }
        }

        string IControlFormat.LinkedCell
        {
            // Forwards directly both ways, without a UI notice.
            get => ControlFormat.LinkedCell;
            set => ControlFormat.LinkedCell = value;
        }

        int IControlFormat.ListCount
        {
            get => ControlFormat?.ListCount ?? 0;
        }

        string IControlFormat.ListFillRange
        {
            get => ControlFormat?.ListFillRange;
            set
            {
                if (ControlFormat is { } controlFormat)
                {
                    controlFormat.ListFillRange = value;
                    NotifyUI(true, true, true);
                }
            }
        }

        int IControlFormat.ListIndex
        {
            get => ControlFormat?.ListIndex ?? -1;
            set
            {
                if (ControlFormat is { } controlFormat)
                {
                    controlFormat.ListIndex = value;
                    NotifyUI(true, true, true);
                }
            }
        }

        bool IControlFormat.LockedText
        {
            get => ControlFormat?.LockedText ?? false;
            set
            {
                if (ControlFormat is { } controlFormat)
                {
                    controlFormat.LockedText = value;
                    NotifyUI(true, true, true);
                }
            }
        }

        int IControlFormat.Max
        {
            get => ControlFormat?.Max ?? int.MaxValue;
            set
            {
                if (ControlFormat is { } controlFormat)
                {
                    controlFormat.Max = value;
                    NotifyUI(true, true, true);
                }
            }
        }

        int IControlFormat.Min
        {
            get => ControlFormat?.Min ?? int.MinValue;
            set
            {
                if (ControlFormat is { } controlFormat)
                {
                    controlFormat.Min = value;
                    NotifyUI(true, true, true);
                }
            }
        }

        SelectionMode IControlFormat.MultiSelect
        {
            get => ControlFormat?.MultiSelect ?? SelectionMode.None;
            set
            {
                if (ControlFormat is { } controlFormat)
                {
                    controlFormat.MultiSelect = value;
                    NotifyUI(true, true, true);
                }
            }
        }

        int IControlFormat.Value
        {
            get => ControlFormat?.Value ?? 0;
            set
            {
                if (ControlFormat is { } controlFormat)
                {
                    controlFormat.Value = value;
                    NotifyUI(true, true, true);
                }
            }
        }
        #endregion

        internal override void Export(System.Xml.XmlWriter writer, PackagePart packagePart, ExportContext context, ref int rId, bool isRootShape, string drawingPrefix)
        {
            // The shape's XML is wrapped in alternate content; ExportCore below chooses the
            // clipboard or the regular body.
            OpenXmlHelper.WriteStartAlternateContent(writer);
            base.Export(writer, packagePart, context, ref rId, isRootShape, drawingPrefix);
            OpenXmlHelper.WriteEndAlternateContent(writer);
        }

        internal override void ExportCore(XmlWriter writer, PackagePart packagePart, ExportContext context, ref int rId, ShapeProperties shapeProperties, bool isRootShape, string drawingPrefix)
        {
            // The clipboard export follows a separate path from the shape export.
            if (context._clipboard)
            {
                // 当粘贴选项为链接图片时，导出的xml不同于Excel，
                // 导出一个picture，其子元素blipFill中包含一个指向控件内容外部图片的rld，该元素行为approach-2.
                // 由于目前的blip元素中的rld指向的是控件内置图片，其行为类似于approach-1导出。
                ExportAsApporach1(writer, packagePart, context, ref rId, shapeProperties, isRootShape, drawingPrefix);
                return;
            }
            base.ExportCore(writer, packagePart, context, ref rId, shapeProperties, isRootShape, drawingPrefix);
        }

        /// <summary>
        /// The clipboard form (approach 1): as a graphic frame does for the clipboard, the control is
        /// written as a rectangle shape, its auto shape type changed for that call only.
        /// </summary>
        private void ExportAsApporach1(XmlWriter writer, PackagePart packagePart, ExportContext context, ref int rId, ShapeProperties shapeProperties, bool isRootShape, string drawingPrefix)
        {
            var prevValue = shapeProperties._autoShapeType;
            shapeProperties._autoShapeType = AutoShapeType.Rectangle;
            base.ExportCore(writer, packagePart, context, ref rId, shapeProperties, isRootShape, drawingPrefix);
            // The original type is put back right after, so later exports see the shape properties
            // unchanged.
            shapeProperties._autoShapeType = prevValue;
        }

        internal override bool IsExportAsHidden()
        {
            // Form control shapes are exported hidden in every case.
            return true;
        }

        /// <summary>
        /// Writes only an extension list holding one compat element whose spid is the fixed prefix
        /// followed by this shape's id in invariant culture, e.g. id 1025 → "_x0000_s1025".
        /// </summary>
        internal override void ExportCNvPr(XmlWriter writer, PackagePart packagePart)
        {
            writer.WriteStartElement("a", "extLst", null);
            writer.WriteStartElement("a", "ext", null);
            writer.WriteAttributeString("uri", "{63B3BB69-23CF-44E3-9099-C40C66FF867C}");
            writer.WriteStartElement("a14", "compatExt", null);
            writer.WriteAttributeString("spid", "_x0000_s" + _cNvPr._id.ToString(SpreadsheetHelper.InvariantCultureInfo));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        internal override IDType IdType => IDType.Legacy;

        internal override void CompositeFont(Workbook workbook, Font font)
        {
            // After the base composes the font, the control's cached rich text is dropped through
            // OnTextChanged.
            base.CompositeFont(workbook, font);
            OnTextChanged();
        }

        internal override Brush GetExportedFill(ShapeProperties shapeProperties)
        {
            // A shape with any fill exports Brush.Empty; one with no fill exports null.
            if (shapeProperties._fill == null)
                return null;

            return Brush.Empty;
        }

        public override Brush GetDefaultTextFill()
        {
            // The default caption colour is the Normal style's font colour, copied channel by
            // channel into an ARGB scheme colour.
            Color color = AssociatedWorkbook._styles.NormalStyle.Font.Color;
            var c = SchemeColor.CreateArgbColor(color.R, color.G, color.B, color.A);
            return new SolidColorBrush(c);
        }
    }
}
