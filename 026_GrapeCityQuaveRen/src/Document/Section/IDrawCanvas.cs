/*
 * Declares a drawing surface whose properties get and set text, pen, color and layout settings.
 * Its methods draw rectangles, round rectangles, ellipses, lines, text, images, tables and
 * borders, and they narrow or restore the clip area. Most shape, text and border methods come in a
 * four-float form (left, top, width, height) and a RectangleF form. DrawText and DrawImage also
 * have overloads that add a strLink string. Clip changes go through SaveClip, RestoreClip and
 * IntersectClip.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace GrapeCity.QuaveRen.Document.Section
{
    internal interface IDrawCanvas
    {
        FontsCollection Fonts { get; set; }
        /// <summary>
        /// XmlIgnore keeps Font out of XmlSerializer output, while the Fonts collection above
        /// carries no such attribute.
        /// </summary>
        [XmlIgnore]
        Font Font { get; set; }
        Color ForeColor { get; set; }
        GrapeCity.QuaveRen.Drawing.TextAlignment TextAlignment { get; set; }
        GrapeCity.QuaveRen.Drawing.TextJustify TextJustify { get; set; }
        GrapeCity.QuaveRen.Drawing.VerticalTextAlignment VerticalTextAlignment { get; set; }
        Units Units { get; set; }
        /// <summary>
        /// WordWrap is excluded from XML serialization and marked obsolete with a pointer to
        /// WrapMode, so new code should set WrapMode instead.
        /// </summary>
        [XmlIgnore]
        [Obsolete("Do not use this property, use WrapMode instead")]
        bool WordWrap { get; set; }
        GrapeCity.QuaveRen.Drawing.WrapMode WrapMode { get; set; }
        float CharacterSpacing { get; set; }
        float LineSpacing { get; set; }
        Color BackColor { get; set; }
        bool VerticalText { get; set; }
        /// <summary>
        /// PenWidth is a short and TextAngle an int, so fractional widths or angles cannot be
        /// passed through these properties.
        /// </summary>
        short PenWidth { get; set; }
        PenStyles PenStyle { get; set; }
        int TextAngle { get; set; }
        TextRenderHint TextRenderHint { get; set; }
        bool RightToLeft { get; set; }
        PaddingEx Padding { get; set; }
        TabStopsItem.TabStop[] TabStops { get; set; }
        float ScaleX { get; set; }

        void SetTextBoundsRange(float startPos, float endPos);
        void DrawRect(float left, float top, float width, float height);
        void DrawRect(RectangleF rc);
        void FillRect(float left, float top, float width, float height);
        void FillRect(RectangleF rc);
        void DrawRoundRect(float left, float top, float width, float height, float edgeWidth, float edgeHeight);
        /// <summary>
        /// This overload takes a separate value for each corner plus a precision argument, unlike
        /// the overload above, which takes one edgeWidth and one edgeHeight.
        /// </summary>
        void DrawRoundRect(float left, float top, float width, float height, float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge, float precision);
        void DrawEllipse(float left, float top, float width, float height);
        void DrawText(string strText, float left, float top, float width, float height);
        void DrawText(string strText, RectangleF text);
        /// <summary>
        /// The Fallback variants take a second string array, astrTextFallback, alongside the main
        /// text lines.
        /// </summary>
        void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string[] astrTextFallback);
        void DrawText(string[] astrText, float left, float top, float width, float height);
        void DrawText(string[] astrText, RectangleF text);
        void DrawText(string strText, float left, float top, float width, float height, string strLink);
        void DrawText(string strText, RectangleF text, string strLink);
        void DrawTextFallback(string[] astrText, float left, float top, float width, float height, string strLink, string[] astrTextFallback);
        void DrawText(string[] astrText, float left, float top, float width, float height, string strLink);
        void DrawText(string[] astrText, RectangleF text, string strLink);
        void DrawImage(Image image, float left, float top, float width, float height);
        /// <summary>
        /// Overloads with a managedImage flag take that bool right after the image; the other
        /// overloads leave it out.
        /// </summary>
        void DrawImage(Image image, bool managedImage, float left, float top, float width, float height);
        void DrawImage(Image image, RectangleF bounds);
        void DrawImage(Image image, bool managedImage, RectangleF bounds);
        void DrawImage(Image image, float left, float top, float width, float height, string strLink);
        /// <summary>
        /// Two overloads take title and description strings, one of them together with strLink.
        /// </summary>
        void DrawImage(Image image, float left, float top, float width, float height, string title, string description);
        void DrawImage(Image image, float left, float top, float width, float height, string strLink, string title, string description);
        void DrawImage(Image image, bool managedImage, float left, float top, float width, float height, string strLink);
        void DrawImage(Image image, RectangleF bounds, string strLink);
        void DrawImage(Image image, bool imageChanged, RectangleF text, string strLink);
        /// <summary>
        /// Unlike the other draw calls, DrawTable returns a value: a PageTable for the given
        /// bounds.
        /// </summary>
        PageTable DrawTable(RectangleF bounds);
        void SaveClip();
        void RestoreClip();
        void IntersectClip(RectangleF clip);
        void IntersectClip(float left, float top, float width, float height);
        void DrawLine(float x1, float y1, float x2, float y2);
        void DrawBorder(Border border, float left, float top, float width, float height);
        void DrawBorder(Border border, RectangleF bounds);
        /// <summary>
        /// The per-side widths come in the order bWidthT, bWidthL, bWidthB, bWidthR (top, left,
        /// bottom, right), which differs from the left-top order of the bounds.
        /// </summary>
        void DrawBorder(Border border, RectangleF bounds, float bWidthT, float bWidthL, float bWidthB, float bWidthR);
    }
}
