using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Document.Section.Canvas
{
    /// <summary>
    /// Specifies the type of a canvas operator.
    /// </summary>
    public enum CanvasType
    {
        /// <summary>
        /// A line segment MoveTo + LineTo(s).
        /// </summary>
        LineItem = 0,
        /// <summary>
        /// A rectangle.
        /// </summary>
        Rect = 1,
        /// <summary>
        /// Specifies fore color to use when drawing of lines, rectangles and text.
        /// </summary>
        ForeColor = 2,
        /// <summary>
        /// Fill rectangle area with specified background color.
        /// </summary>
        BackColor = 3,
        /// <summary>
        /// The simplest text output operator DrawText one line only: length <= 260.
        /// </summary>
        TextOut = 4,
        /// <summary>
        /// Universal text outpu operator (multi-line/alignment/color/font/etc.).
        /// </summary>
        DrawText = 5,
        /// <summary>
        /// Specifies text outpt font.
        /// </summary>
        SelectFont = 6 ,
        /// <summary>
        /// Windows metafile as image.
        /// </summary>
        EnhMeta = 7,
        /// <summary>
        /// Text output will be horizontally aligned at left.
        /// </summary>
        AlignLeft = 8,
        /// <summary>
        /// Text output will be horizontally aligned at right.
        /// </summary>
        AlignRight = 9,
        /// <summary>
        /// Text output will be horizontally centered.
        /// </summary>
        AlignCenter = 10,
        /// <summary>
        /// The character base-lines of the output text will be inclined at specified angle.
        /// </summary>
        TextAngle = 11,
        /// <summary>
        /// Text output will be aligned at top of output rectangle.
        /// </summary>
        AlignTop = 12,
        /// <summary>
        /// Text output will be vertically centered.
        /// </summary>
        AlignMiddle = 13,
        /// <summary>
        /// Text output will be aligned at bottom of output rectangle.
        /// </summary>
        AlignBottom = 14,
        /// <summary>
        /// Specifies pen style: solid, dashed, etc.
        /// </summary>
        PenStyle = 15,
        /// <summary>
        /// Draws a border around specified rectangle area with specified line style (dashed etc.), line width, color.
        /// </summary>
        Border = 16,
        /// <summary>
        /// Specifies linear width for lines and rectangles drawn with this pen.
        /// <remarks>
        /// Pen width is intpretted according to the value of the <see cref="Units"./ attribute ofr the <see cref="ExCanvasDone" /> operator.
        /// </remarks> 
        /// </summary>
        PenWidth = 17,
        /// <summary>
        /// Background is transparent for text output operators.
        /// </summary>
        BackStyleTransparent = 18,
        /// <summary>
        /// Specifies background color, which will be filled under backgrond of text output (<see cref="CanvasType.BackColor"/> for text background)
        /// </summary>
        BackStyleOpaque = 19,
        /// <summary>
        /// Draws an ellipse.
        /// </summary>
        Ellipse = 20,
        /// <summary>
        /// Draws a round rectangle.
        /// </summary>
        RoundRect = 21,
        /// <summary>
        /// Fills a rectangle area using specified color.
        /// <remarks>
        /// For transparency, set transparently the fore color (SetForeColor)
        /// </remarks>
        /// </summary>
        FillRect = 22,
        /// <summary>
        /// Clip area to intersection of previous area and specified rectangle area (set constaints for further drawing).
        /// </summary>
        IntersectClip = 23,
        /// <summary>
        /// Save clipping area information, push it onto the stack and make intersect clipping.
        /// </summary>
        PushClipRect = 24,
        /// <summary>
        /// Restore previous clipping area (saved by <see cref="CanvasType.PushClipRect"/>).
        /// </summary>
        PopClipRect = 25,
        /// <summary>
        /// Reset all drawing/output constaints to initial persistent state.
        /// Usually this operator is used at the beginning of a section's canvas.
        /// </summary>
        ResetContext = 26,
        /// <summary>
        /// Universal text output operator (assumes specified alignment and return a page links of output text and nested pictures.
        /// </summary>
        DrawText2 = 27,
        /// <summary>
        /// Signals extended structure in the canvas stream.
        /// </summary>
        Extension = 28,
        /// <summary>
        /// Mark specified rectangle area as a hyperlink.
        /// </summary>
        DrawTextLink = 29,
        /// <summary>
        /// Draws a windows metafile and mark it as a hyperlink.
        /// </summary>
        EnhMetaLink = 30,
        /// <summary>
        /// Text is allowed to simple word-wrap (system word) to be output inside the rectangle area.
        /// </summary>
        WordWrapOn = 31,
        /// <summary>
        /// Prevents text output from word wrap potentially " over word"
        /// </summary>
        WordWrapOff = 32,
        /// <summary>
        /// JPEG picture.
        /// </summary>
        JPEG = 33,
        /// <summary>
        /// JPEG picture and mark it as a link.
        /// </summary>
        JPEGLink = 34,
        /// <summary>
        /// PNG picture.
        /// </summary>
        PING = 35,
        /// <summary>
        /// PNG picture and mark it as a link
        /// </summary>
        PINGLink = 36,
        /// <summary>
        /// Specifies alignment of text horizontally by keep spaces between words.
        /// </summary>
        AlignJustify = 37,
        /// <summary>
        /// When draw text, raw by raw, expand this text from left to right.
        /// </summary>
        LeftToRight = 38,
        /// <summary>
        /// When draw text, raw by raw, expand this text from right to left.
        /// </summary>
        RightToLeft = 39 ,
        /// <summary>
        /// Resource (Images are now the only allowable resources embedded into a page canvas)
        /// </summary>
        Resource = 40,
        /// <summary>
        /// Control information follows
        /// </summary>
        ControlInfo = 41,
        /// <summary>
        /// Table embedded resource
        /// </summary>
        Table = 42,
        /// <summary>
        /// Specifies text will be output vertically from top to down
        /// </summary>
        VerticalText = 43,
        /// <summary>
        /// The section information canvas resource that allows access to section level API information in a rendering extension.
        /// </summary>
        SectionInfo = 44 ,
        /// <summary>
        /// End of the control information
        /// </summary>
        ControlInfoEnd = 45,
        /// <summary>
        /// End of the Section information
        /// </summary>
        SectionInfoEnd = 46,
        /// <summary>
        /// Is the special macro-operator aimed at indicating canvas code block, which should be interpreted on preview (in viewer)
        /// </summary>
        EvaluationStart = 47,
        /// <summary>
        /// End of the EvaluateStart operator
        /// </summary>
        EvaluationEnd = 48,
        /// <summary>
        /// Is the macro-operator which set character spacing
        /// </summary>
        SetCharacterSpacing = 49,
        /// <summary>
        /// Is the macro-operator which set line spacing between paragraph and images
        /// </summary>
        SetLineSpacing = 50,
        /// <summary>
        /// Is the macro-operator which used to justify text
        /// </summary>
        JustifyDistribute = 51,
        /// <summary>
        /// Is the macro-operator which used to justify all lines of text
        /// </summary>
        JustifyDistributeAllLines = 52,
        /// <summary>
        /// Is the macro-operator which set text padding in textboxes
        /// </summary>
        SetPadding = 53,
        /// <summary>
        /// Indicates type of rendering using
        /// </summary>
        TextRenderHint = 64,
        /// <summary>
        /// Specifies processing of text in the text area
        /// </summary>
        WrapMode = 65,
        /// <summary>
        /// Special text info
        /// </summary>
        TextInfo = 66,
        /// <summary>
        /// Defines a rectangle with rounded corners.
        /// </summary>
        RoundRectEx = 67,
        /// <summary>
        /// Particular text tabbing
        /// </summary>
        TabStops = 68,
        /// <summary>
        /// Adjust the width of the text or other objects on X axis
        /// </summary>
        SetScaleX = 69,
        /// <summary>
        /// Specifies the positions of the beginning and the end of the range of characters to process
        /// </summary>
        TextBoundsRange = 70
    };
}
