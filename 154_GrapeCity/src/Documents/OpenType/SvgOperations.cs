/*
 * Records SVG drawing steps as objects, so that a sequence of graphics calls can be kept and
 * replayed later. Each subclass reports its kind through OperationType and holds the arguments of
 * one call: a transform, a clip, a shape with its pen or fill, an image, or text settings. Most
 * shapes come in three forms: stroked with a pen, filled with a solid color, or filled with a
 * brush. For the brush form, PaintOperation.SetBrush clones the brush and turns image brushes into
 * GcBitmap through a dictionary that the caller shares. Many subclasses redeclare inherited
 * property names with other types, so the value a reader gets depends on the static type of the
 * reference it uses.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Svg;
using GrapeCity.Documents.Text;
using Brush = GrapeCity.Documents.Drawing.Brush;
using Pen = GrapeCity.Documents.Drawing.Pen;
using SolidBrush = GrapeCity.Documents.Drawing.SolidBrush;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Base of every recorded step. Nothing here assigns these fields, so they keep their defaults
    /// until a subclass or caller sets them.
    /// </summary>
    internal abstract class SvgOperation
    {
        private Matrix3x2 transform;
        private SvgElement element;
        private SvgClipPathElement clipPath;
        /// <summary>
        /// For these nullable fields, null means no value was supplied. Among the shown types, only
        /// SetTransformOperation assigns NewTransform.
        /// </summary>
        private Matrix3x2? newTransform;
        private float? opacity;
        private RectangleF? clipRect;

        /// <summary>
        /// Lets a consumer switch on the kind without type tests. Each concrete subclass returns
        /// one fixed constant.
        /// </summary>
        internal abstract SvgGraphicsOperationType OperationType { get; }

        internal Matrix3x2 Transform { get => transform; set => transform = value; }
        internal SvgElement Element { get => element; set => element = value; }
        internal SvgClipPathElement ClipPath { get => clipPath; set => clipPath = value; }
        internal Matrix3x2? NewTransform { get => newTransform; set => newTransform = value; }
        internal float? Opacity { get => opacity; set => opacity = value; }
        internal RectangleF? ClipRect { get => clipRect; set => clipRect = value; }
    }

    internal class SetTransformOperation : SvgOperation
    {
        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.SetTransform;

        internal SetTransformOperation(Matrix3x2 transform)
        {
            // The matrix goes into NewTransform, not into the inherited Transform, which keeps its
            // default value.
            NewTransform = transform;
        }
    }

    internal class SetClipOperation : SvgOperation
    {
        /// <summary>
        /// Stores the clip value as given. RemoveClipOperation has the same shape and differs only
        /// in the OperationType it reports.
        /// </summary>
        internal SetClipOperation(GcSvgGraphics.cli clip) => Clip = clip;

        internal GcSvgGraphics.cli Clip { get; private set; }

        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.SetClip;
    }

    internal class RemoveClipOperation : SvgOperation
    {
        internal RemoveClipOperation(GcSvgGraphics.cli clip) => Clip = clip;

        internal GcSvgGraphics.cli Clip { get; private set; }

        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.RemoveClip;
    }

    internal abstract class PaintOperation : SvgOperation
    {
        /// <summary>
        /// Replaces Brush with a new SolidBrush and leaves SourceRect, BrushTransform and Bitmap as
        /// they were.
        /// </summary>
        internal void SetSolidColor(System.Drawing.Color color) => Brush = new SolidBrush(color);

        internal void SetBrush(
          Brush brush,
          Dictionary<IImage, GcBitmap> bitmapCache,
          RectangleF? sourceRect,
          Matrix3x2? transform)
        {
            // PixelOps.fl and PixelOps.fm run only for arguments that have a value. The stored
            // values are the ones passed in.
            if (sourceRect.HasValue)
                PixelOps.fl(sourceRect.Value);
            if (transform.HasValue)
                PixelOps.fm(transform.Value);
            // Stores the result of brush.Clone() rather than the caller's object. SourceRect and
            // BrushTransform are recorded before the image-brush checks run.
            Brush = brush.Clone();
            SourceRect = sourceRect;
            BrushTransform = transform;
            // For any brush that is not an ImageBrush, SetBrush stops here, and Bitmap keeps
            // whatever value it had before.
            if (!(brush is ImageBrush imageBrush))
                return;
            IImage image = imageBrush.Image;
            if (image == null)
            {
                // An ImageBrush without an image leaves Brush null. The SourceRect and
                // BrushTransform already stored are kept.
                Brush = null;
            }
            else
            {
                GcBitmap gcBitmap;
                // The cache is keyed by the IImage. The first operation that uses an image
                // converts it, and later operations sharing the dictionary reuse the same
                // GcBitmap. Checking TryGetValue before Add keeps Add from throwing on a duplicate
                // key.
                if (!bitmapCache.TryGetValue(image, out gcBitmap))
                {
                    var cached = false;
                    gcBitmap = image.ToGcBitmap(out cached);
                    // When ToGcBitmap reports false through its out flag, a clone is stored and
                    // shared instead of the returned bitmap.
                    if (!cached)
                        gcBitmap = gcBitmap.Clone(false, false);
                    bitmapCache.Add(image, gcBitmap);
                }
                Bitmap = gcBitmap;
            }
        }

        internal Brush Brush { get; set; }

        internal RectangleF? SourceRect { get; set; }

        internal Matrix3x2? BrushTransform { get; set; }

        internal GcBitmap Bitmap { get; set; }
    }

    /// <summary>
    /// Constructors set PaintKind to FillRule.a for the pen form, which sets no brush. The color
    /// and brush forms set FillRule.b after the paint has been set.
    /// </summary>
    internal abstract class ShapeOperation : PaintOperation
    {
        internal ShapeOperation(SvgShapeRendering shapeRendering)
        {
            PaintKind = FillRule.a;
            ShapeRendering = shapeRendering;
        }

        internal ShapeOperation(SvgShapeRendering shapeRendering, System.Drawing.Color color)
        {
            SetSolidColor(color);
            PaintKind = FillRule.b;
            ShapeRendering = shapeRendering;
        }

        internal ShapeOperation(
          SvgShapeRendering shapeRendering,
          Brush brush,
          Dictionary<IImage, GcBitmap> bitmapCache,
          RectangleF? sourceRect,
          Matrix3x2? transform)
        {
            SetBrush(brush, bitmapCache, sourceRect, transform);
            PaintKind = FillRule.b;
            ShapeRendering = shapeRendering;
        }

        internal FillRule PaintKind { get; set; }

        internal SvgShapeRendering ShapeRendering { get; set; }
    }

    internal class PathOperation : ShapeOperation
    {
        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.Path;

        internal PathOperation(SvgShapeRendering shapeRendering, PathRecorder path, Pen pen)
          : base(shapeRendering)
        {
            // PaintKind and ShapeRendering here are this class's own properties, holding the path
            // and a new Pen built from pen. The shapeRendering argument lives only in the
            // inherited ShapeOperation.ShapeRendering, and the inherited PaintKind stays
            // FillRule.a.
            PaintKind = path;
            ShapeRendering = new Pen(pen);
        }

        internal PathOperation(SvgShapeRendering shapeRendering, PathRecorder path, System.Drawing.Color color)
          : base(shapeRendering, color)
          => PaintKind = path;

        internal PathOperation(
          SvgShapeRendering shapeRendering,
          PathRecorder path,
          Brush brush,
          Dictionary<IImage, GcBitmap> bitmapCache,
          RectangleF? sourceRect,
          Matrix3x2? transform)
          : base(shapeRendering, brush, bitmapCache, sourceRect, transform)
          => PaintKind = path;

        /// <summary>
        /// Hides the inherited FillRule PaintKind. Code holding a ShapeOperation reference reads
        /// the fill rule; code holding a PathOperation reference reads the path.
        /// </summary>
        internal PathRecorder PaintKind { get; private set; }

        /// <summary>
        /// Set only by the pen constructor; it stays null for the color and brush forms.
        /// </summary>
        internal Pen ShapeRendering { get; set; }
    }

    /// <summary>
    /// Derives straight from SvgOperation, so a line has no brush or fill and only the pen form
    /// exists. Its ShapeRendering is its own, holding the shapeRendering argument.
    /// </summary>
    internal class LineOperation : SvgOperation
    {
        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.Line;

        internal LineOperation(
          SvgShapeRendering shapeRendering,
          PointF startPoint,
          PointF endPoint,
          Pen pen)
        {
            ShapeRendering = shapeRendering;
            StartPoint = startPoint;
            EndPoint = endPoint;
            Pen = new Pen(pen);
        }

        internal SvgShapeRendering ShapeRendering { get; set; }

        internal PointF StartPoint { get; private set; }

        internal PointF EndPoint { get; private set; }

        internal Pen Pen { get; private set; }
    }

    internal class PolylineOperation : SvgOperation
    {
        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.Polyline;

        internal PolylineOperation(SvgShapeRendering shapeRendering, PointF[] points, Pen pen)
        {
            ShapeRendering = shapeRendering;
            // The array reference is kept as given, so later changes the caller makes to it show
            // up in this operation.
            Points = points;
            Pen = new Pen(pen);
        }

        internal SvgShapeRendering ShapeRendering { get; set; }

        internal PointF[] Points { get; private set; }

        internal Pen Pen { get; private set; }
    }

    internal class PolygonOperation : ShapeOperation
    {
        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.Polygon;

        internal PolygonOperation(SvgShapeRendering shapeRendering, PointF[] points, Pen pen)
          : base(shapeRendering)
        {
            // Stores the points by reference, like PolylineOperation.
            PaintKind = points;
            ShapeRendering = new Pen(pen);
        }

        internal PolygonOperation(
          SvgShapeRendering shapeRendering,
          PointF[] points,
          FillMode fillMode,
          System.Drawing.Color color)
          : base(shapeRendering, color)
        {
            PaintKind = points;
            // In the color and brush forms, the FillMode goes into this class's BrushTransform. In
            // the brush form, the transform argument is stored separately in the inherited
            // PaintOperation.BrushTransform, and both values coexist.
            BrushTransform = fillMode;
        }

        internal PolygonOperation(
          SvgShapeRendering shapeRendering,
          PointF[] points,
          FillMode fillMode,
          Brush brush,
          Dictionary<IImage, GcBitmap> bitmapCache,
          RectangleF? sourceRect,
          Matrix3x2? transform)
          : base(shapeRendering, brush, bitmapCache, sourceRect, transform)
        {
            PaintKind = points;
            BrushTransform = fillMode;
        }

        internal PointF[] PaintKind { get; private set; }

        internal Pen ShapeRendering { get; set; }

        internal FillMode BrushTransform { get; set; }
    }

    /// <summary>
    /// Follows the same three-form pattern as PathOperation, with the rectangle held in PaintKind.
    /// </summary>
    internal class RectOperation : ShapeOperation
    {
        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.Rect;

        internal RectOperation(SvgShapeRendering shapeRendering, RectangleF rect, Pen pen)
          : base(shapeRendering)
        {
            PaintKind = rect;
            ShapeRendering = new Pen(pen);
        }

        internal RectOperation(SvgShapeRendering shapeRendering, RectangleF rect, System.Drawing.Color color)
          : base(shapeRendering, color)
          => PaintKind = rect;

        internal RectOperation(
          SvgShapeRendering shapeRendering,
          RectangleF rect,
          Brush brush,
          Dictionary<IImage, GcBitmap> bitmapCache,
          RectangleF? sourceRect,
          Matrix3x2? transform)
          : base(shapeRendering, brush, bitmapCache, sourceRect, transform)
          => PaintKind = rect;

        internal RectangleF PaintKind { get; private set; }

        internal Pen ShapeRendering { get; set; }
    }

    /// <summary>
    /// Same pattern as RectOperation; PaintKind holds the bounds rectangle the ellipse is drawn in.
    /// </summary>
    internal class EllipseOperation : ShapeOperation
    {
        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.Ellipse;

        internal EllipseOperation(SvgShapeRendering shapeRendering, RectangleF bounds, Pen pen)
          : base(shapeRendering)
        {
            PaintKind = bounds;
            ShapeRendering = new Pen(pen);
        }

        internal EllipseOperation(SvgShapeRendering shapeRendering, RectangleF bounds, System.Drawing.Color color)
          : base(shapeRendering, color)
          => PaintKind = bounds;

        internal EllipseOperation(
          SvgShapeRendering shapeRendering,
          RectangleF bounds,
          Brush brush,
          Dictionary<IImage, GcBitmap> bitmapCache,
          RectangleF? sourceRect,
          Matrix3x2? transform)
          : base(shapeRendering, brush, bitmapCache, sourceRect, transform)
          => PaintKind = bounds;

        internal RectangleF PaintKind { get; private set; }

        internal Pen ShapeRendering { get; set; }
    }

    internal class RoundRectOperation : ShapeOperation
    {
        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.RoundRect;

        /// <summary>
        /// The radii go into redeclared float properties. For example, rect (0,0,100,50) with radii
        /// 10 and 5 gives ShapeRendering 10 and BrushTransform 5. The pen, if any, is stored in
        /// Bitmap.
        /// </summary>
        internal RoundRectOperation(
          SvgShapeRendering shapeRendering,
          RectangleF rect,
          float radiusX,
          float radiusY,
          Pen pen)
          : base(shapeRendering)
        {
            PaintKind = rect;
            ShapeRendering = radiusX;
            BrushTransform = radiusY;
            Bitmap = new Pen(pen);
        }

        internal RoundRectOperation(
          SvgShapeRendering shapeRendering,
          RectangleF rect,
          float radiusX,
          float radiusY,
          System.Drawing.Color color)
          : base(shapeRendering, color)
        {
            PaintKind = rect;
            ShapeRendering = radiusX;
            BrushTransform = radiusY;
        }

        internal RoundRectOperation(
          SvgShapeRendering shapeRendering,
          RectangleF rect,
          float radiusX,
          float radiusY,
          Brush brush,
          Dictionary<IImage, GcBitmap> bitmapCache,
          RectangleF? sourceRect,
          Matrix3x2? transform)
          : base(shapeRendering, brush, bitmapCache, sourceRect, transform)
        {
            PaintKind = rect;
            ShapeRendering = radiusX;
            BrushTransform = radiusY;
        }

        internal RectangleF PaintKind { get; private set; }

        internal float ShapeRendering { get; private set; }

        internal float BrushTransform { get; private set; }

        /// <summary>
        /// Hides the inherited GcBitmap Bitmap with a Pen. It is set only by the pen constructor
        /// and is null in the color and brush forms.
        /// </summary>
        internal Pen Bitmap { get; set; }
    }

    internal class ImageOperation : SvgOperation
    {
        internal override SvgGraphicsOperationType OperationType => SvgGraphicsOperationType.Image;

        /// <summary>
        /// Copies the image, rendering mode, transform flag and size from other.
        /// </summary>
        internal ImageOperation(ImageOperation other)
        {
            Image = other.Image;
            ImageRendering = other.ImageRendering;
            Transform = other.Transform;
            Width = other.Width;
            Height = other.Height;
        }

        internal ImageOperation(
          IImage image,
          SvgImageRendering imageRendering,
          bool transform,
          RectangleF bounds,
          float opacity)
        {
            Image = image;
            ImageRendering = imageRendering;
            // Transform here is a bool that hides the inherited matrix. Opacity is the inherited
            // float?, so it always has a value after this constructor.
            Transform = transform;
            Width = bounds.Width;
            Height = bounds.Height;
            X = bounds.X;
            Y = bounds.Y;
            Opacity = opacity;
        }

        internal IImage Image { get; private set; }

        internal float Width { get; private set; }

        internal float Height { get; private set; }

        internal float X { get; private set; }

        internal float Y { get; private set; }

        internal SvgImageRendering ImageRendering { get; set; }

        internal bool Transform { get; private set; }

        /// <summary>
        /// Hides the inherited SvgElement Element. Neither constructor sets it.
        /// </summary>
        internal ImageOperation Element { get; set; }

        /// <summary>
        /// Image is compared with == on an interface type, which is reference equality. Position
        /// and opacity are not compared, so the same image drawn at the same size at (0,0) and at
        /// (50,50) counts as equivalent. A null other throws.
        /// </summary>
        internal bool IsEquivalentTo(ImageOperation other) => Image == other.Image && Width == other.Width && Height == other.Height && ImageRendering == other.ImageRendering && Transform == other.Transform;
    }

    /// <summary>
    /// Holds font and layout settings for text painted with the brush from PaintOperation.
    /// BrushTransform, Bitmap, Transform, Element, ClipPath, NewTransform, Opacity and ClipRect
    /// reuse inherited names with other types. They hide the base members only when reached through
    /// a TextOperation reference.
    /// </summary>
    internal abstract class TextOperation : PaintOperation
    {
        internal string FontFamily { get; set; }

        internal int FontWeight { get; set; }

        internal FontFeature[] BrushTransform { get; set; }

        internal System.Drawing.Color? Bitmap { get; set; }

        /// <summary>
        /// For the nullable settings, null means no value was given.
        /// </summary>
        internal float? FontSize { get; set; }

        internal float? LetterSpacing { get; set; }

        internal float? Transform { get; set; }

        internal bool Element { get; set; }

        internal bool ClipPath { get; set; }

        internal bool NewTransform { get; set; }

        internal bool Opacity { get; set; }

        internal bool ClipRect { get; set; }

        /// <summary>
        /// Plain flags that default to false until a caller sets them.
        /// </summary>
        internal bool Kerning { get; set; }

        internal bool Ligatures { get; set; }
    }
}
