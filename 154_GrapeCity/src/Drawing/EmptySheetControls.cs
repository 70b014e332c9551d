/*
 * Declares two editor-hidden interfaces for retained drawing. An IDrawingVisual opens an
 * IDrawingContext through RenderOpen and can then be turned into an ImageBrush or native handles.
 * An IVisualShape forms a tree of shapes, with a parent, indexed children, geometries, fill,
 * stroke and effects. Both extend IDisposable.
 */
using System;
using System.ComponentModel;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Imaging.Filters;

namespace  GrapeCity.Drawing
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IDrawingVisual : IDisposable
    {
        /// <summary>
        /// Handles come back as nint, so they are pointer-sized in both 32-bit and 64-bit
        /// processes.
        /// </summary>
        nint GetEnhanceMetafileHandle();
        nint GetCompatibleBitmapHandle();
        ImageBrush ToBrush();
        /// <summary>
        /// When the caller passes no zoomScale, it defaults to 0.
        /// </summary>
        IDrawingContext RenderOpen(IWorkbook workbook, double zoomScale = 0);
        void Reset();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IVisualShape : IDisposable
    {
        bool DpiAwareness { get; set; }
        bool IsSupportedText();
        bool IsSupportRotatedText(IWorkbook workbook);
        bool IsCompatible(IDrawingContext drawingSurface);
        Effect[] Effects { get; set; }
        bool AntiAlias { get; set; }
        IGeometry CreateGeometry(bool add = true);
        void AddGeometry(IGeometry geometry);
        int ChildCount { get; }
        /// <summary>
        /// Children are read by index alongside ChildCount and added through AddChild, while Parent
        /// leads back up the tree.
        /// </summary>
        IVisualShape this[int index] { get; }
        void AddChild(IVisualShape child);
        Rectangle Bounds { get; set; }
        Brush Fill { get; set; }
        Pen Stroke { get; set; }
        IVisualShape Parent { get; }
        IVisualShape TextVisualElement { get; set; }
        bool ClipToBounds { get; set; }
        bool HitTest(double x, double y, Spreadsheet.Drawing.Shape shape, Rectangle shapeRect);
        void ApplyTransform(IShape shape, Rectangle rect);
        void TextOut(IDrawingContext drawingContext, string text, bool cjk, Rectangle textRect, TextFormat format, bool wordWrap, TextAlign textAlign, VerticalAnchor verticalAnchor, Spreadsheet.Drawing.TextOrientation textOrientation, TextOverflowType horizontalOverflow, TextOverflowType verticalOverflow, Spreadsheet.Workbook workbook);
        void Reset();
        bool DrawText(IDrawingContext drawingContext, TextDocument txBody, Rectangle textRect);
        IGeometry[] GetGeometries();
    }
}
