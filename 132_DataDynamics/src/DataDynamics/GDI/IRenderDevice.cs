/*
 * Declares a drawing-device contract in the style of GDI device contexts, with nothing implemented
 * here. Callers draw lines, Béziers, polygons, shapes, images and text, and build and draw or fill
 * paths. They also save and restore context and handle-table state, clip, and map coordinates
 * through window/viewport origins and extents, a map mode and matrices. Pens, brushes, fonts,
 * colors, text alignment and fill modes are kept as settable properties.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace DataDynamics.GDI
{
    ///<exclude/>
    internal interface IRenderDevice : IDisposable
    {
        void DrawLines(PointF[] points);
        /// <summary>
        /// The "To" variants take PointF arrays like the plain ones, while MoveTo and DrawLineTo
        /// take integer Point values.
        /// </summary>
        void DrawLinesTo(PointF[] points);
        void DrawBeziers(PointF[] points);
        void DrawBeziersTo(PointF[] points);
        void DrawLineTo(Point toPoint);
        void MoveTo(Point toPoint);
        void Polygon(PointF[] points);
        void Polygons(GdiPolygon[] polys);
        void Rectangle(int x, int y, int width, int height);
        void FillRectangle(int x, int y, int width, int height, Color color);
        /// <summary>
        /// Unlike the color-only overload, this one takes an Image together with a Color, and its
        /// parameters are named left and top rather than x and y.
        /// </summary>
        void FillRectangle(int left, int top, int width, int height, Image image, Color color);
        void RoundRectangle(int x, int y, int width, int height, int cornerWidth, int cornerHeight);
        void Ellipse(Rectangle boundingBox);
        void DrawCurrentPath();
        void FillCurrentPath();
        void DrawImage(Image image, Rectangle destRect, Rectangle srcRect);
        void DrawString(string text, Point point);
        void DrawPie(RectL box, PointF ptStart, PointF ptEnd);
        bool IsWordpadDocObject { get; set; }
        void SaveContext();
        /// <summary>
        /// Only RestoreContext takes an argument, an int named relative; SaveContext takes none.
        /// </summary>
        void RestoreContext(int relative);
        void SaveHandleTable();
        void RestoreHandleTable();

        void IntersectClip(Rectangle clipRect);
        void IntersectClipDeviceUnits(GraphicsPath clipPath);

        void ResetClip();
        void IntersectClipWithCurrentPath();


        /// <summary>
        /// The table is an untyped ArrayList, so callers must cast the elements they read.
        /// </summary>
        ArrayList HandleTable { get; }
        Pen Pen { get; set; }
        ROP2 Rop2 { get; set; }
        Brush Brush { get; set; }
        Font Font { get; set; }

        int FontEscapement { get; set; }
        void BeginPath();
        void EndPath();
        void CloseFigure();
        SizeF Frame { get; set; }
        float SourceDpiX { get; set; }
        float SourceDpiY { get; set; }

        #region Transform Functionallity
        Point WindowOrigin { get; set; }
        Size WindowExtent { get; set; }
        Point ViewportOrigin { get; set; }
        Size ViewportExtent { get; set; }

        MapMode MapMode { get; set; }

        /// <summary>
        /// MultiplyTransform takes a System.Drawing MatrixOrder, which selects prepending or
        /// appending the matrix; MultiplyScaleTransform takes no order.
        /// </summary>
        void SetScaleTransform(Matrix matrix);
        void MultiplyScaleTransform(Matrix matrix);
        void MultiplyTransform(Matrix matrix, MatrixOrder order);
        void SetTransform(Matrix matrix);

        Color BackgroundFillColor { get; set; }
        PointF LocationOffset
        {
            get;
            set;
        }
        Color TextColor { get; set; }
        Color BackColor { get; set; }
        GdiTextAlign TextAlign { get; set; }
        GdiBackgroundFillMode BackgroundFillMode { get; set; }
        GdiPolyFillMode PolyFillMode { get; set; }

        Size Size
        {
            get;
            set;
        }

        #endregion
    }
}
