using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>
    /// Provide handling textframe
    /// </summary>
    internal class TextFrameImpl : ITextFrame
    {
        private protected Shape[] _shapes;
        /// <summary>
        /// Names which text-frame property a setter call changes; SetTextFrameInforCore switches on
        /// it.
        /// </summary>
        internal enum UpdateTextFrameType
        {
            AutoMargins,
            AutoSize,
            HorizontalAnchor,
            MarginBottom,
            MarginLeft,
            MarginRight,
            MarginTop,
            Orientation,
            VerticalAnchor,
            HorizontalAlignment,
            VerticalAlignment,
            PresetTextEffect,
            HorizontalOverflow,
            VerticalOverflow,
            WordWrap,
            CanEditText
        }

        public TextFrameImpl(Shape[] shapes)
        {
            this._shapes = shapes;
        }

        /// <summary>
        /// The chart object is not stored; the wrapper becomes the single shape this frame edits.
        /// </summary>
        public TextFrameImpl(Charts.ChartElementShapeWrapper shapeWrapper, ChartObject chartObject)
        {
            _shapes = new Shape[] { shapeWrapper };
        }

        public bool? CanEdit
        {
            get
            {
                // Reads come from the first shape only, even when several shapes are edited
                // together.
                return _shapes[0].CanEditText;
            }

            set
            {
                SetTextFrameInfor(UpdateTextFrameType.CanEditText, value);
            }
        }

        /// <summary>
        /// Sets the value of text frame properties with specified shape.
        /// </summary>
        /// <param name="shape">Target shape.</param>
        /// <param name="updateType">Update type.</param>
        /// <param name="value">Value of property.</param>
        internal void SetTextFrameInfor(Shape shape, UpdateTextFrameType updateType, object value)
        {
            // Set for main shape.
            SetTextFrameInforCore(shape, updateType, value);

            // If the shape is IShapeElementContainer, set for attached shape.
            var attachedShapeContainer = shape as IShapeElementContainer;
            // Shapes that hold attached element shapes get the same value, so they stay in step
            // with the main shape.
            if (attachedShapeContainer != null)
            {
                for (int j = 0; j < attachedShapeContainer.Count; j++)
                {
                    SetTextFrameInforCore(attachedShapeContainer[j], updateType, value);
                }
            }
        }

        internal void SetTextFrameInforCore(Shape shape, UpdateTextFrameType updateType, object value)
        {
            if (shape == null)
                return;

            // A group has no text body of its own; the value goes to each child, and nested groups
            // recurse the same way.
            if (shape is IGroupShape)
            {
                Shape[] innerArray = ((GroupShape)shape)._childShapes._innerArray;
                int size = ((GroupShape)shape)._childShapes._size;
                for (int i = 0; i < size; i++)
                {
                    SetTextFrameInfor(innerArray[i], updateType, value);
                }
                return;
            }

            // The text document is created when missing, so a setter always has body properties to
            // write to.
            TextDocument textDoc = TextRangeImpl.GetOrCreateTextDocument(shape, true);
            var bodyExtra = textDoc.BodyProperties;
            switch (updateType)
            {
                case UpdateTextFrameType.AutoMargins:
                    shape.AutoMargins = (bool)value;
                    break;
                case UpdateTextFrameType.AutoSize:
                    bool newAutoSize = (bool)value;
                    // Turning auto-size on for a top-level shape with absolute placement switches
                    // it to move-with-cells placement; turning it off leaves placement unchanged.
                    if (newAutoSize == true && shape._parent == null && shape._placement == Placement.FreeFloating)
                    {
                        shape.Placement = Placement.Move;
                    }
                    // Auto-fit is stored as value 2 when auto-size is on and 0 when it is off.
                    bodyExtra.AutoFit = (ChartDefaults)(newAutoSize ? 2 : 0);
                    shape.PerformAutoSize();
                    break;
                case UpdateTextFrameType.HorizontalAnchor:
                    bodyExtra.AnchorCentered = (HorizontalAnchor)value == GrapeCity.Spreadsheet.Drawing.HorizontalAnchor.Center ? true : false;
                    shape.PerformAutoSize();
                    break;
                case UpdateTextFrameType.VerticalAlignment:
                    bodyExtra.AnchorAlignment = (VerticalAlignment)value;
                    shape.PerformAutoSize();
                    break;
                case UpdateTextFrameType.HorizontalAlignment:
                    // Alignment is kept on the first paragraph, so an empty document gets one
                    // paragraph first; without it there would be nowhere to store the value.
                    if (textDoc.ParagraphCount == 0)
                        textDoc.AddParagraph(textDoc.CreateParagraph(false));
                    textDoc[0].TextAlign = (GrapeCity.Drawing.TextAlign)(HorizontalAlignment)value;
                    shape.PerformAutoSize();
                    break;
                case UpdateTextFrameType.HorizontalOverflow:
                    // true (overflow allowed) is stored as overflow type 0 and false as type 2;
                    // the same mapping is used for vertical overflow.
                    bodyExtra.HorizontalOverflowValue = (TextOverflowType)(((bool)value == true) ? 0 : 2);
                    shape.PerformAutoSize();
                    break;
                case UpdateTextFrameType.MarginBottom:
                    bodyExtra.InsetBottom = (double)value;
                    break;
                case UpdateTextFrameType.MarginLeft:
                    bodyExtra.InsetLeft = (double)value;
                    break;
                case UpdateTextFrameType.MarginRight:
                    bodyExtra.InsetRight = (double)value;
                    break;
                case UpdateTextFrameType.MarginTop:
                    bodyExtra.InsetTop = (double)value;
                    break;
                case UpdateTextFrameType.Orientation:
                    bodyExtra.VerticalText = (TextOrientation)value;
                    shape.PerformAutoSize();
                    break;
                case UpdateTextFrameType.PresetTextEffect:
                    GrapeCity.Spreadsheet.Drawing.Internals.TextEffectFormatImpl.SetPresetTextEffect(shape, (PresetTextEffect)value);
                    shape.PerformAutoSize();
                    break;
                case UpdateTextFrameType.VerticalAnchor:
                    // The vertical anchor is converted through byte, so the two enums are expected
                    // to share numeric values.
                    bodyExtra.AnchorAlignment = (VerticalAlignment)(byte)(VerticalAnchor)value;
                    shape.PerformAutoSize();
                    break;
                case UpdateTextFrameType.VerticalOverflow:
                    bodyExtra.VerticalOverflowValue = (TextOverflowType)(((bool)value == true) ? 0 : 2);
                    shape.PerformAutoSize();
                    break;
                case UpdateTextFrameType.WordWrap:
                    bodyExtra.WrapText = (bool)value;
                    shape.PerformAutoSize();
                    break;
                case UpdateTextFrameType.CanEditText:
                    shape.CanEditText = (bool?)value;
                    break;
            }

            // Setting any single margin switches auto margins off, so the explicit inset is not
            // replaced, and then re-runs auto-size.
            if (updateType == UpdateTextFrameType.MarginBottom || updateType == UpdateTextFrameType.MarginLeft
                || updateType == UpdateTextFrameType.MarginRight || updateType == UpdateTextFrameType.MarginTop)
            {
                ((IShapeBase)shape).TextFrame.AutoMargins = false;
                shape.PerformAutoSize();
            }
        }

        /// <summary>
        /// Applies one update to every shape in the frame, notifying the UI before and after each
        /// change; changing only the edit permission neither clears the painting cache nor sends
        /// the second notice.
        /// </summary>
        private void SetTextFrameInfor(UpdateTextFrameType updateType, object value)
        {
            var shape = _shapes[0];
            // The loop always handles the first shape before it checks this count, so the array
            // must hold at least one shape.
            int shapesLength = _shapes == null ? 0 : _shapes.Length;
            int i = 0;
            while (true)
            {
                shape.NotifyUI(false, true, true);

                SetTextFrameInfor(shape, updateType, value);

                var wsDrawing = shape.Root.WorksheetDrawing;
                if (wsDrawing != null && updateType != UpdateTextFrameType.CanEditText)
                {
                    wsDrawing.ClearCachePaintingLayout(shape, true, true, false);
                    shape.NotifyUI(true, true, true);

                }
                if (++i >= shapesLength)
                {
                    break;
                }
                shape = _shapes[i];
                continue;

            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use plain text inset values when formatting text within the text box. 
        /// The left and right inset values should be 0.125 inches and the top and bottom values should be 0.05 inches.
        /// </summary>
        /// <value>
        ///   <c>true</c> if auto margins; otherwise, <c>false</c>.
        /// </value>
        public bool AutoMargins
        {
            get { return _shapes[0].AutoMargins; }
            set { SetTextFrameInfor(UpdateTextFrameType.AutoMargins, value); }
        }

        /// <summary>
        /// Gets the horizontal alignment.
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static HorizontalAlignment GetHorizontalAlignment(Shape shape)
        {
            var textDoc = TextRangeImpl.GetOrCreateTextDocument(shape);
            // With no document or no paragraphs the alignment reads as Left.
            if (textDoc == null || textDoc.ParagraphCount <=0 )
                return HorizontalAlignment.Left;

            return (HorizontalAlignment)textDoc[0].TextAlign;
        }


        /// <summary>
        /// Sets the horizontal alignment.
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="alignment"></param>
        public static void SetHorizontalAlignment(Shape shape, HorizontalAlignment alignment)
        {
            var textDoc = TextRangeImpl.GetOrCreateTextDocument(shape);
            // Unlike the frame setter, this helper does not add a paragraph, so it does nothing on
            // a shape with empty text.
            if (textDoc == null || textDoc.ParagraphCount == 0)
                return;
            textDoc[0].TextAlign = (GrapeCity.Drawing.TextAlign)alignment;
        }


        /// <summary>
        /// Gets or sets the horizontal alignment of the shape text.
        /// </summary>
        /// <value>
        /// The horizontal alignment.
        /// </value>
        public HorizontalAlignment HorizontalAlignment
        {
            get { return GetHorizontalAlignment(_shapes[0]); }
            set { SetTextFrameInfor(UpdateTextFrameType.HorizontalAlignment, value); }
        }

        /// <summary>
        /// Gets the vertical alignment.
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static VerticalAlignment GetVerticalAlignment(Shape shape)
        {
            var textDoc = TextRangeImpl.GetOrCreateTextDocument(shape);
            var bodyExtra = textDoc?.BodyProperties;
            if (bodyExtra == null)
                return VerticalAlignment.Top;

            return bodyExtra.AnchorAlignment;
        }

        /// <summary>
        /// Sets the vertical alignment.
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="alignment"></param>
        public static void SetVerticalAlignment(Shape shape, VerticalAlignment alignment)
        {
            var textDoc = TextRangeImpl.GetOrCreateTextDocument(shape, true);
            // Body properties are created when missing; the text document itself is created
            // when missing as well.
            if (textDoc.BodyProperties == null)
            {
                textDoc.BodyProperties = new TextBodyProperties();
            }

            textDoc.BodyProperties.AnchorAlignment = alignment;
        }


        /// <summary>
        /// Gets or sets the vertical alignment of the shape text.
        /// </summary>
        /// <value>
        /// The vertical alignment.
        /// </value>
        public VerticalAlignment VerticalAlignment
        {
            get { return GetVerticalAlignment(_shapes[0]); }
            set { SetTextFrameInfor(UpdateTextFrameType.VerticalAlignment, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether turn on to autofit text to fully fit within the bounding box.
        /// </summary>
        /// <value>
        ///   <c>true</c> if auto size; otherwise, <c>false</c>.
        /// </value>
        public bool AutoSize
        {
            get { return _shapes[0].AutoSize; }
            set { SetTextFrameInfor(UpdateTextFrameType.AutoSize, value); }
        }

        /// <summary>
        /// Gets a value indicating whether [has text].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [has text]; otherwise, <c>false</c>.
        /// </value>
        public bool HasText
        {
            get
            {
                var shape = _shapes[0];
                var textDoc = TextRangeImpl.GetOrCreateTextDocument(shape);
                // A shape counts as having text only when it has at least one paragraph and the
                // combined text is not empty.
                return shape._txBody != null && shape._txBody.ParagraphCount > 0 && textDoc != null && !string.IsNullOrEmpty(textDoc.Text);
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the position of the shape's text boundary horizontally.
        /// </summary>
        /// <value>
        /// The horizontal anchor.
        /// </value>
        public HorizontalAnchor HorizontalAnchor
        {
            get
            {
                var shape = _shapes[0];
                var textDoc = TextRangeImpl.GetOrCreateTextDocument(shape);
                var bodyExtra = textDoc?.BodyProperties;
                // Only an explicit centered flag reads as Center; unset or false reads as None.
                if (bodyExtra != null && bodyExtra.AnchorCentered.HasValue && bodyExtra.AnchorCentered.Value == true)
                    return GrapeCity.Spreadsheet.Drawing.HorizontalAnchor.Center;
                else
                    return GrapeCity.Spreadsheet.Drawing.HorizontalAnchor.None;
            }
            set { SetTextFrameInfor(UpdateTextFrameType.HorizontalAnchor, value); }
        }

        /// <summary>
        /// Gets or sets the size (in points) of the bottom internal margin of a text box or shape.
        /// </summary>
        /// <value>
        /// The margin bottom.
        /// </value>
        public double MarginBottom
        {
            get
            {
                var shape = _shapes[0];
                var textDoc = TextRangeImpl.GetOrCreateTextDocument(shape);
                if (textDoc == null)
                    return 0;
                return textDoc.BodyProperties.InsetBottom;
            }
            set { SetTextFrameInfor(UpdateTextFrameType.MarginBottom, value); }
        }

        /// <summary>
        /// Gets or sets the size (in points) of the left internal margin of a text box or shape.
        /// </summary>
        /// <value>
        /// The margin left.
        /// </value>
        public double MarginLeft
        {
            get
            {
                var shape = _shapes[0];
                var textDoc = TextRangeImpl.GetOrCreateTextDocument(shape);
                if (textDoc == null)
                    return 0;
                return textDoc.BodyProperties.InsetLeft;
            }
            set { SetTextFrameInfor(UpdateTextFrameType.MarginLeft, value); }
        }

        /// <summary>
        /// Gets or sets the size (in points) of the right internal margin of a text box or shape.
        /// </summary>
        /// <value>
        /// The margin right.
        /// </value>
        public double MarginRight
        {
            get
            {
                var shape = _shapes[0];
                var textDoc = TextRangeImpl.GetOrCreateTextDocument(shape);
                if (textDoc == null)
                    return 0;
                return textDoc.BodyProperties.InsetRight;
            }
            set { SetTextFrameInfor(UpdateTextFrameType.MarginRight, value); }
        }

        /// <summary>
        /// Gets or sets the size (in points) of the top internal margin of a text box or shape.
        /// </summary>
        /// <value>
        /// The margin top.
        /// </value>
        public double MarginTop
        {
            get
            {
                var shape = _shapes[0];
                var textDoc = TextRangeImpl.GetOrCreateTextDocument(shape);
                if (textDoc == null)
                    return 0;
                return textDoc.BodyProperties.InsetTop;
            }
            set { SetTextFrameInfor(UpdateTextFrameType.MarginTop, value); }
        }

        /// <summary>
        /// Gets or sets a value that specifies the text flow for the shape's text.
        /// </summary>
        /// <value>
        /// The orientation.
        /// </value>
        public TextOrientation Orientation
        {
            get
            {
                var shape = _shapes[0];
                var textDoc = TextRangeImpl.GetOrCreateTextDocument(shape);
                if (textDoc != null)
                    return textDoc.BodyProperties.VerticalText;
                return TextOrientation.Horizontal;
            }
            set { SetTextFrameInfor(UpdateTextFrameType.Orientation, value); }
        }

        /// <summary>
        /// Gets or sets the vertical anchor.
        /// </summary>
        /// <value>
        /// The vertical anchor.
        /// </value>
        public VerticalAnchor VerticalAnchor
        {
            get
            {
                var shape = _shapes[0];
                var textDoc = TextRangeImpl.GetOrCreateTextDocument(shape);
                if (textDoc != null)
                    return (VerticalAnchor)textDoc.BodyProperties.AnchorAlignment;
                return GrapeCity.Spreadsheet.Drawing.VerticalAnchor.Top;
            }
            set { SetTextFrameInfor(UpdateTextFrameType.VerticalAnchor, value); }
        }

        /// <summary>
        /// Gets or sets the index of a preset of transform effects.
        /// </summary>
        /// <value>
        /// The preset text effect.
        /// </value>
        public PresetTextEffect PresetTextEffect
        {
            get
            {
                var shape = _shapes[0];
                return GrapeCity.Spreadsheet.Drawing.Internals.TextEffectFormatImpl.GetPresetTextEffect(shape);
            }
            set { SetTextFrameInfor(UpdateTextFrameType.PresetTextEffect, value); }
        }

        /// <summary>
        /// Gets the word wrap.
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static bool GetWordWrap(Shape shape)
        {
            var textDoc = TextRangeImpl.GetOrCreateTextDocument(shape);
            // A shape with no text document reads as wrapping.
            return textDoc == null ? true : textDoc.BodyProperties.IsWrapEnabled();
        }

        /// <summary>
        /// Gets or sets a value indicating whether to wrap the shape's text within the shape.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [word wrap]; otherwise, <c>false</c>.
        /// </value>
        public bool WordWrap
        {
            get { return GetWordWrap(_shapes[0]); }
            set { SetTextFrameInfor(UpdateTextFrameType.WordWrap, value); }
        }

        /// <summary>
        /// Gets a ITextRange object that represents the range of text in the shape.
        /// </summary>
        /// <value>
        /// The text range.
        /// </value>
        public virtual ITextRange TextRange
        {
            get
            {
                return new TextRangeImpl(_shapes);
            }
        }



        /// <summary>
        /// Gets or sets a value indicating whether text which can not be displayed horizontally will overflow(extends beyond the boundary) or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [horizontal overflow]; otherwise, <c>false</c>.
        /// </value>
        public bool HorizontalOverflow
        {
            get
            {
                var shape = _shapes[0];
                var textDoc = shape._txBody;
                // Returns true only when the stored horizontal overflow type counts as unset,
                // which matches the type 0 written for true.
                return textDoc != null && textDoc.BodyProperties.IsHorizontalOverflowUnset() == true;
            }
            set { SetTextFrameInfor(UpdateTextFrameType.HorizontalOverflow, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether text which can not be displayed vertically will overflow(extends beyond the boundary) or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [vertical overflow]; otherwise, <c>false</c>.
        /// </value>
        public bool VerticalOverflow
        {
            get
            {
                var shape = _shapes[0];
                var textDoc = shape._txBody;
                return textDoc != null && textDoc.BodyProperties.IsVerticalOverflowUnset() == true;
            }
            set { SetTextFrameInfor(UpdateTextFrameType.VerticalOverflow, value); }
        }

        /// <summary>
        /// Deletes the content of the shape.
        /// </summary>
        public void DeleteText()
        {
            // Setting null goes through the normal text setter, so every shape in the frame is
            // cleared and re-laid out.
            TextRange.Text = null;
        }
    }
}
