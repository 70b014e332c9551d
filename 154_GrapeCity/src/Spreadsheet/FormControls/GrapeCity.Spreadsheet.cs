/*
 * Two sealed worksheet form controls: a group box that holds an ordered list of option buttons,
 * and a label. The group box keeps a two-way link with its buttons: each button's _groupBox points
 * back to the box whose list holds it. AddOptionButton detaches a button from any earlier box
 * before inserting it in sorted position, and DeleteCore clears every back-link before emptying
 * the list. Group box hit testing counts only its caption rectangle and a thin band around the
 * frame, so points in its interior fall through as transparent. Painting is handed to the skin's
 * renderer for the group box, the label paints nothing itself, and both throw
 * NotSupportedException from DrawShape.
 */
namespace GrapeCity.Spreadsheet.FormControls
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using GrapeCity.CalcEngine;
    using GrapeCity.Drawing;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.IO;
    using static GrapeCity.Spreadsheet.Styles;

    /// <summary>
    /// Specifies the native GroupBox control.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class GroupBox : Control, IGroupBox, IReadonlyArray<IOptionButton>
    {
        /// <summary>
        /// Buttons are kept sorted by Comparer&lt;OptionButton&gt;.Default, and that order gives
        /// each button's 1-based value. Readers index _innerArray directly and stop at _size, so
        /// slots at or beyond _size are not live entries.
        /// </summary>
        internal GrapeCity.CalcEngine.DynamicArray<OptionButton> _optionButtons;
        /// <summary>
        /// Half-width of the frame band that counts as a hit, on each side of the edge; also part
        /// of the caption's vertical offset.
        /// </summary>
        internal const int EXTRA_OUTLINE_WIDTH = 1;
        /// <summary>
        /// Scaled by 4 and the zoom for the caption's left indent, and added unscaled to the right
        /// of the measured text.
        /// </summary>
        internal const int TEXT_MARGIN = 5;
        internal const int BORDER_DISTANCE = 15;

        public override bool IsLinkedCellSupported()
        {
            return false;
        }

        /// <summary>初始化 GroupBox 类的新实例。</summary>
        public GroupBox()
        {
            _optionButtons = new GrapeCity.CalcEngine.DynamicArray<OptionButton>(0);
        }

        /// <summary>
        /// Overridden to return true.
        /// </summary>
        /// <returns>true</returns>
        protected internal override bool IsFillHidden()
        {
            return true;
        }

        internal override GrapeCity.Spreadsheet.Drawing.FormControl FormControlType
        {
            get { return GrapeCity.Spreadsheet.Drawing.FormControl.GroupBox; }
        }

        internal override bool CanEditText
        {
            get { return true; }
        }

        #region IReadonlyArray<IOptionButton>

        int IReadonlyArray<IOptionButton>.Length
        {
            get
            {
                return _optionButtons.Length;
            }
        }

        /// <summary>
        /// Indexes the backing array directly, so the order seen through IOptionButton is the
        /// sorted order.
        /// </summary>
        IOptionButton IReadonlyArray<IOptionButton>.this[int index]
        {
            get
            {
                return _optionButtons._innerArray[index];
            }
        }

        #endregion

        /// <summary>
        /// Returns the lowest-ordered button, or null when the box holds none.
        /// </summary>
        internal OptionButton GetFirstOptionButton()
        {
            var size = _optionButtons._size;
            if (size != 0)
            {
                return _optionButtons._innerArray[0];
            }
            return null;
        }

        /// <summary>
        /// Finds the button by reference identity and returns its 1-based position; value always
        /// equals i + 1. For example, the third button yields 3, and a button not in this box
        /// yields -1.
        /// </summary>
        internal int GetOptionButtonValue(OptionButton button)
        {
            var size = _optionButtons._size;
            var value = 1;
            if (size != 0)
            {
                OptionButton[] optionButtons = _optionButtons._innerArray;
                for (int i = 0; i < size; i++)
                {
                    if (object.ReferenceEquals(optionButtons[i], button))
                    {
                        return value;
                    }
                    value++;
                }
            }
            return -1;
        }

        internal void AddOptionButton(OptionButton optionButton)
        {
            // Detaching first keeps a button from sitting in two lists; if the old box is this
            // one, the button is removed and then reinserted.
            GroupBox oldGroupBox = optionButton._groupBox;
            if (oldGroupBox != null)
            {
                oldGroupBox.RemoveOptionButton(optionButton);
            }
            optionButton._groupBox = this;
            // BinarySearch returns the complement of the insertion point when no equal entry
            // exists. For example, a button sorting between entries 0 and 1 gives ~1 = -2, which
            // flips back to 1. When an equal entry exists, its index is used and the new button
            // goes before it.
            int pos = _optionButtons.BinarySearch(optionButton, Comparer<OptionButton>.Default);
            if (pos < 0)
            {
                pos = ~pos;
            }
            _optionButtons.Insert(pos, optionButton);
        }

        /// <summary>
        /// The back-link is cleared even if the button was not found in the list.
        /// </summary>
        internal void RemoveOptionButton(OptionButton optionButton)
        {
            _optionButtons.Remove(optionButton);
            optionButton._groupBox = null;
        }

        /// <summary>
        /// Scans in sorted order, so if several buttons are checked the earliest wins; returns null
        /// when none is checked.
        /// </summary>
        internal OptionButton SelectedOptionButton
        {
            get
            {
                OptionButton[] optionButtons = _optionButtons._innerArray;
                for (int i = 0, n = _optionButtons._size; i < n; i++)
                {
                    OptionButton optionButton = optionButtons[i];
                    if (optionButton.Checked)
                    {
                        return optionButton;
                    }
                }
                return null;
            }
        }

        internal override bool AutoFill
        {
            get
            {
                return false;
            }
            // Assignments are ignored, so AutoFill always reads false.
            set
            {
            }
        }

        private protected override DrawingObject CreateInstance()
        {
            return new GroupBox();
        }

        public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
        {
            // innerRect is captured before rect is grown, so the two rectangles differ by two
            // outline widths on each side.
            Rectangle innerRect = rect;
            Workbook workbook = WorksheetDrawing.Worksheet.Workbook;
            string text = ((IFormControl)this).Text;

            // The caption is tested first, so a point on the caption hits even when it lies inside
            // the frame.
            if (!string.IsNullOrEmpty(text))
            {
                Rectangle textRect = GetTextRectangle(context, rect, zoomFactor);

                if (textRect.Contains(x, y))
                {
                    return new HitTestInfo((int)HitTestInfo.Hit.Default, this);
                }
            }

            innerRect.Inflate(-EXTRA_OUTLINE_WIDTH, -EXTRA_OUTLINE_WIDTH);
            rect.Inflate(EXTRA_OUTLINE_WIDTH, EXTRA_OUTLINE_WIDTH);
            // Only the band between the grown and shrunk frames hits. For example, with a frame
            // from 0 to 100, the outer bounds are -1 to 101 and the inner bounds are 1 to 99. Then
            // x = 0.5 hits, while x = 50 (with y inside) is transparent.
            if (rect.Contains(x, y) && !innerRect.Contains(x, y))
            {
                return new HitTestInfo((int)HitTestInfo.Hit.Default, this);
            }
            return HitTestInfo.Transparent;
        }

        /// <summary>
        /// 获取文本的绘制矩形范围。
        /// </summary>
        /// <param name="context">IDrawingContext对象，用于辅助测量文本。</param>
        /// <param name="shapeRect">Shape的宽高矩形范围。</param>
        /// <param name="zoomScale">Shape的缩放比例。</param>
        /// <returns>文本的绘制矩形范围。</returns>
        internal override Rectangle GetTextRectangle(IDrawingContext context, Rectangle shapeRect, double zoomScale)
        {
            RichText text = Text;
            bool isTextEmpty = text == null || string.IsNullOrEmpty(text.Text);

            Workbook workbook = WorksheetDrawing.Worksheet._workbook;
            Factory factory = WorksheetDrawing.Worksheet._workbookSet._factory;

            // When no context is supplied, a fresh one is created from the factory so that
            // measurement can still happen.
            if (context == null)
            {
                context = factory.CreateDrawingContext(AssociatedWorkbook, null, false);
            }

            // Falls back to the workbook's Normal style font when there is no rich text, or when
            // its common font is empty.
            Font font = (text == null) ? workbook.Styles.GetNormalStyleRef().Font : text.GetCommonFont(workbook);
            if (font.IsEmpty())
            {
                font = workbook.Styles.GetNormalStyleRef().Font;
            }

            if ((font.ThemeFont != ThemeFont.None))
            {
                // Theme fonts are resolved to a concrete render font before sizing.
                workbook.Theme.GetRenderFont(workbook, ref font);
            }
            // Scales by the zoom and cancels the device DPI relative to 96. For example, at zoom 1
            // and 144 DPI, the size becomes two thirds of the original.
            font.Size *= zoomScale / (context.DpiX / 96d);

            // The size handed to MeasureText is the frame's width and height, truncated to whole
            // units.
            var size = context.MeasureText(text, font, new Size((int)shapeRect.Width, (int)shapeRect.Height), false);
            // The indent is 20 × zoom, rounded away from zero; zoom 1.25 gives 25, and zoom 0.625
            // gives 12.5, which rounds to 13.
            double x = shapeRect.X + System.Math.Round(TEXT_MARGIN * 4 * zoomScale, System.MidpointRounding.AwayFromZero);
            Rectangle marginRect = context.GetAutoMargins(font);

            // Lifts the caption above the frame's top edge by half of the top auto-margin plus the
            // outline width, so the text straddles the border.
            double y = shapeRect.Y - (marginRect.top + EXTRA_OUTLINE_WIDTH) / 2d;
            // Empty text yields a zero-width rectangle at x; otherwise the right edge is the
            // measured width plus the unscaled margin.
            double r = isTextEmpty ? x : (x + size.Width + TEXT_MARGIN);
            return new Rectangle(x, y, r, y + size.Height);
        }

        private protected override int ResolveIndex()
        {
            // Position among the worksheet's group boxes, not among all controls.
            return WorksheetDrawing.GetControlIndex<IGroupBox>(this);
        }

        /// <summary>
        /// 绘制经过处理的Shape。
        /// </summary>
        /// <param name="drawingContext">绘制过程中的上下文环境信息。</param>
        /// <param name="rect"> Shape的宽高矩形范围。</param>
        /// <param name="workbook">绘制Shape的工作簿。</param>
        protected internal override void PaintCore(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
        {
            workbook._styles._skin.GroupBoxRenderer.PaintGroupBox(workbook, drawingContext, this, rect);
        }

        protected internal override void DeleteCore()
        {
            // After the base deletion, each button's back-link is severed so no button still
            // refers to the deleted box; only then is the list emptied.
            base.DeleteCore();
            OptionButton[] optionButtons = _optionButtons._innerArray;
            for (int i = 0, n = _optionButtons._size; i < n; i++)
            {
                optionButtons[i]._groupBox = null;
            }
            _optionButtons.Clear();
        }

        internal override bool IsCustomizedTextRectangle()
        {
            return true;
        }

        internal override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            throw new System.NotSupportedException();
        }

        private protected override bool HasTextLinkFormula
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Specifies the native Label control.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class Label : Control, ILabel
    {
        internal override GrapeCity.Spreadsheet.Drawing.FormControl FormControlType
        {
            get { return GrapeCity.Spreadsheet.Drawing.FormControl.Label; }
        }

        internal override bool CanEditText
        {
            get { return true; }
        }

        /// <summary>
        /// Overridden to return true.
        /// </summary>
        /// <returns>true</returns>
        protected internal override bool IsFillHidden()
        {
            return true;
        }

        public override bool IsLinkedCellSupported()
        {
            return false;
        }

        /// <summary>
        /// Gets Placement of the shape when the cells sharing the shape are moved/sized
        /// </summary>
        protected internal override Placement AutoPlacement
        {
            // Labels move and resize with the cells beneath them.
            get
            {
                return GrapeCity.Spreadsheet.Drawing.Placement.MoveAndSize;
            }
        }

        private protected override int ResolveIndex()
        {
            return WorksheetDrawing.GetControlIndex<ILabel>(this);
        }

        /// <summary>
        /// 绘制Shape对象。
        /// </summary>
        /// <param name="drawingContext">绘制过程中的上下文环境信息。</param>
        /// <param name="rect"> Shape的宽高矩形范围。</param>
        /// <param name="workbook">绘制Shape的工作簿。</param>
        protected internal override void PaintCore(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
        {
            // do nothing
        }

        private protected override DrawingObject CreateInstance()
        {
            return new Label();
        }

        internal override bool OnDrawBackground(Workbook workbook, IDrawingContext context, Rectangle rect)
        {
            // The result depends only on the parent: a label hosted by a ControlShape gets false,
            // and any other parent (or none) gets true.
            return !(_parent is ControlShape);
        }

        private protected override bool HasTextLinkFormula
        {
            get
            {
                return true;
            }
        }

        internal override bool IsLineSupported()
        {
            return true;
        }

        internal override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            // Like GroupBox, a label offers no visual shape here, and any call gets
            // NotSupportedException.
            throw new System.NotSupportedException();
        }
    }
}
