/*
 * Base class for designer adorners: subclasses supply hit testing, painting and the designer
 * control, and the base class derives bounds, clipping, drag feedback and snap points from them.
 * Snap-point methods read the designer's component position in twips, shifted by the report
 * offset, and then pick which corners and edges move for a given handle. The explicit
 * ISnapPointProvider members forward to internal virtual overloads, so subclasses override
 * snapping without widening its visibility. Drag feedback goes through services found on the
 * component's site, a DecorationLayer and a Ruler. GlyphCollection is a typed wrapper over
 * CollectionBase's inner list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ReportDefinitionDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
    /// <summary>
    /// The abstract glyph class, which is used to draw adorner.
    /// </summary>
    public abstract class Glyph : ISnapPointProviderExtended
    {
        /// <summary>
        /// Stores the given behavior without a null check; subclasses can replace it later through
        /// the protected setter.
        /// </summary>
        protected Glyph(Behavior behavior)
        {
            this.Behavior = behavior;
        }

        public abstract Cursor GetHitTest(Point point);

        /// <summary>
        /// Implementations can call PaintSelectionOnly to tell a pass with an empty clip rectangle
        /// from a full repaint.
        /// </summary>
        public abstract void Paint(PaintEventArgs pe);


        public virtual Behavior Behavior { get; protected set; }

        /// <summary>
        /// By default the bounds are an empty rectangle at the origin, so a subclass that doesn't
        /// override this has zero size and a 1x1 ClipBounds.
        /// </summary>
        public virtual Rectangle Bounds => new Rectangle();

        internal virtual bool CanBeTransparent => false;

        /// <summary>
        /// Defaults to Bounds; subclasses can report a different rectangle for the control.
        /// </summary>
        protected internal virtual Rectangle ControlBounds => Bounds;

        /// <summary>
        /// Selection hit testing uses the ordinary cursor test unless a subclass overrides it.
        /// </summary>
        internal virtual Cursor GetHitSelectionTest(Point point)
        {
            return GetHitTest(point);
        }

        /// <summary>
        /// Base glyphs report no handle under the point; for HitNull, GetMovingPoints returns an
        /// empty list, and GetMovingPoint throws because it isn't one of its cases.
        /// </summary>
        internal virtual HitTestPoints GetHitTestPoints(Point point)
        {
            return HitTestPoints.HitNull;
        }

        /// <summary>
        /// The base glyph has no component, so GetObjectAtPoint returns null; DrawDragged and
        /// DrawShadow read Component.Site and need a subclass that returns a non-null component.
        /// </summary>
        public virtual IComponent Component => null;

        internal virtual object GetObjectAtPoint(Point point)
        {
            return Component;
        }

        /// <summary>
        /// True only for non-null arguments whose clip rectangle is empty; a null argument gives
        /// false.
        /// </summary>
        protected bool PaintSelectionOnly(PaintEventArgs eventArgs)
        {
            if (eventArgs == null)
                return false;
            return eventArgs.ClipRectangle.IsEmpty;
        }

        /// <summary>
        /// Draws the component during drag.
        /// </summary>
        internal virtual void DrawDragged(Rectangle frame)
        {
            // Adds the frame outline behind other decorations first, then the ruler shadow for the
            // same frame.
            DrawDragged(Component, frame);
            DrawShadow(frame);
        }

        /// <summary>
        /// Draws the component during drag.
        /// </summary>
        /// <param name="component">Component to draw.</param>
        /// <param name="frame">Component bounds.</param>
        internal static void DrawDragged(IComponent component, Rectangle frame)
        {
            // The component itself must be non-null; a missing site or a missing DecorationLayer
            // service skips the drawing without error.
            var site = component.Site;
            var decorationLayer = site?.GetService(typeof(DecorationLayer)) as DecorationLayer;
            decorationLayer?.AddBehind(new GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.Decoration.BoundsRectangle(frame));
        }

        internal virtual void DrawShadow(Rectangle frame)
        {
            DrawShadow(Component, frame);
        }

        /// <summary>
        /// Same pattern as DrawDragged: the ruler shadow is added only when the site provides a
        /// Ruler service.
        /// </summary>
        internal static void DrawShadow(IComponent component, Rectangle frame)
        {
            var site = component.Site;
            (site?.GetService(typeof(Ruler)) as Ruler)?.AddShadow(frame);
        }

        protected Brush BackgroundBrush
        {
            get
            {
                // Falls back to the system window brush when the designer isn't a
                // ReportComponentDesigner or has no brush.
                var reportComponentDesigner = ComponentDesigner as ReportComponentDesigner;
                var brush = reportComponentDesigner?.BackgroundBrush;
                return brush ?? SystemBrushes.Window;
            }
        }

        [Conditional("DEBUG")]
        private void DoHitTest(Point point)
        {
            var hitTest = GetHitTest(point) == null;
        }

        public abstract Control ComponentDesigner { get; }

        public virtual Rectangle ClipBounds
        {
            get
            {
                // Grows the bounds by one pixel in width and height, e.g. (10,10,50,20) becomes
                // (10,10,51,21), which covers the extra right and bottom pixel that a GDI+
                // DrawRectangle outline over Bounds occupies.
                var clipBounds = Bounds;
                clipBounds.Width += 1;
                clipBounds.Height += 1;
                return clipBounds;
            }
        }

        /// <summary>
        /// Each access builds a new Region, which is IDisposable, so the caller owns and disposes
        /// it.
        /// </summary>
        public virtual Region ClipRegion => new Region(ClipBounds);

        public virtual Guid UIContext => CommandConstants.DefaultUIContext;

        /// <summary>
        /// Bounds of the component in Twips in parent coordinates
        /// </summary>
        /// <returns>Glyph bounds in twips (height - including caption).</returns>
        internal virtual RectangleF GetComponentBoundsAsTwips()
        {
            // Designers that aren't ReportComponentDesigner yield an empty rectangle, so every
            // derived snap point collapses to the origin.
            var reportComponentDesigner = ComponentDesigner as ReportComponentDesigner;
            if (reportComponentDesigner == null)
            {
                return new RectangleF();
            }

            // Only the position is shifted by the report offset; the size is not. E.g. left 1440
            // twips with an offset width of 200 gives X 1640.
            var offset = reportComponentDesigner.GetReportOffset();
            var bounds = new RectangleF(
                reportComponentDesigner.ComponentLeft.ToTwips() + offset.Width,
                reportComponentDesigner.ComponentTop.ToTwips() + offset.Height,
                reportComponentDesigner.ComponentWidth.ToTwips(),
                reportComponentDesigner.ComponentHeight.ToTwips());
            return bounds;
        }

        /// <summary>
        /// Explicit interface members forward to the internal virtual methods, so subclasses can
        /// override snapping while it stays non-public.
        /// </summary>
        IEnumerable<SnapPoint> ISnapPointProvider.GetMovingPoints(HitTestPoints hitTestPoints)
        {
            return GetMovingPoints(hitTestPoints);
        }

        internal virtual IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
        {
            return GetMovingPoints(hitTestPoints, GetComponentBoundsAsTwips());
        }

        /// <summary>
        /// An edge handle yields both end points of that edge, tagged with the edge's type. A
        /// corner handle yields that corner twice, once for each edge that moves. HitMove yields
        /// all eight fixed points, and any other value gives an empty read-only list. E.g.
        /// HitUpperRight on (100,200,300,50) gives BoundTop and BoundRight at (400,200).
        /// </summary>
        internal static IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints,
            RectangleF bounds)
        {
            var movingPoints = new List<SnapPoint>();
            switch (hitTestPoints)
            {
                case HitTestPoints.HitTop:
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundTop,
                        bounds.Location));
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundTop,
                        new PointF(bounds.Right, bounds.Top)));
                    break;
                case HitTestPoints.HitBottom:
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundBottom,
                        new PointF(bounds.Left, bounds.Bottom)));
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundBottom,
                        new PointF(bounds.Right, bounds.Bottom)));
                    break;
                case HitTestPoints.HitLeft:
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundLeft,
                        bounds.Location));
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundLeft,
                        new PointF(bounds.Left, bounds.Bottom)));
                    break;
                case HitTestPoints.HitRight:
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundRight,
                        new PointF(bounds.Right, bounds.Top)));
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundRight,
                        new PointF(bounds.Right, bounds.Bottom)));
                    break;
                case HitTestPoints.HitUpperLeft:
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundLeft,
                        bounds.Location));
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundTop,
                        bounds.Location));
                    break;
                case HitTestPoints.HitLowerLeft:
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundBottom,
                        new PointF(bounds.Left, bounds.Bottom)));
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundLeft,
                        new PointF(bounds.Left, bounds.Bottom)));
                    break;
                case HitTestPoints.HitUpperRight:
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundTop,
                        new PointF(bounds.Right, bounds.Top)));
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundRight,
                        new PointF(bounds.Right, bounds.Top)));
                    break;
                case HitTestPoints.HitLowerRight:
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundRight,
                        new PointF(bounds.Right, bounds.Bottom)));
                    movingPoints.Add(new SnapPoint(SnapLineType.BoundBottom,
                        new PointF(bounds.Right, bounds.Bottom)));
                    break;
                case HitTestPoints.HitMove:
                    return GetFixedPoints(bounds);
            }
            return movingPoints.AsReadOnly();
        }

        PointF ISnapPointProvider.GetMovingPoint(HitTestPoints hitTestPoints)
        {
            return GetMovingPoint(hitTestPoints);
        }

        /// <summary>
        /// Starts at the top-left corner and adds the width or height for handles on the right or
        /// bottom, then jumps to the shared return. E.g. HitLowerRight on (100,200,300,50) gives
        /// (400,250). Any value not listed, HitNull included, throws InvalidEnumArgumentException.
        /// </summary>
        internal virtual PointF GetMovingPoint(HitTestPoints hitTestPoints)
        {
            var bounds = GetComponentBoundsAsTwips();

            var pt = bounds.Location;
            switch (hitTestPoints)
            {
                case HitTestPoints.HitRight:
                case HitTestPoints.HitUpperRight:
                    pt.X += bounds.Width;
                    goto case HitTestPoints.HitLeft;
                case HitTestPoints.HitBottom:
                case HitTestPoints.HitLowerLeft:
                    pt.Y += bounds.Height;
                    goto case HitTestPoints.HitLeft;
                case HitTestPoints.HitLowerRight:
                    pt.Y += bounds.Height;
                    pt.X += bounds.Width;
                    goto case HitTestPoints.HitLeft;
                case HitTestPoints.HitLeft:
                case HitTestPoints.HitTop:
                case HitTestPoints.HitUpperLeft:
                case HitTestPoints.HitMove:
                case HitTestPoints.HitBorder:
                    return pt;
                default:
                    throw new InvalidEnumArgumentException(nameof(hitTestPoints));
            }
        }

        IEnumerable<SnapPoint> ISnapPointProvider.GetFixedPoints()
        {
            return GetFixedPoints();
        }

        internal virtual IEnumerable<SnapPoint> GetFixedPoints()
        {
            return GetFixedPoints(GetComponentBoundsAsTwips());
        }

        /// <summary>
        /// Returns the two end points of each of the four edges, tagged with that edge, so each
        /// corner appears twice with different types.
        /// </summary>
        internal static IEnumerable<SnapPoint> GetFixedPoints(RectangleF bounds)
        {
            return new[]
                {
                    new SnapPoint(SnapLineType.BoundTop, bounds.Location),
                    new SnapPoint(SnapLineType.BoundTop, new PointF(bounds.Right, bounds.Top)),
                    new SnapPoint(SnapLineType.BoundBottom, new PointF(bounds.Left, bounds.Bottom)),
                    new SnapPoint(SnapLineType.BoundBottom, new PointF(bounds.Right, bounds.Bottom)),
                    new SnapPoint(SnapLineType.BoundLeft, bounds.Location),
                    new SnapPoint(SnapLineType.BoundLeft, new PointF(bounds.Left, bounds.Bottom)),
                    new SnapPoint(SnapLineType.BoundRight, new PointF(bounds.Right, bounds.Top)),
                    new SnapPoint(SnapLineType.BoundRight, new PointF(bounds.Right, bounds.Bottom)),
                };
        }

        /// <summary>
        /// The base glyph contributes only itself; overrides can return several glyphs.
        /// </summary>
        internal virtual IEnumerable<Glyph> GetAllSnapGlyphs()
        {
            return new[] { this };
        }

        int ISnapPointProviderExtended.GetSectionIndex()
        {
            return Utils.GetSectionIndex(Component);
        }

        internal virtual bool HitTestMoveOrSizeHandle(Point point)
        {
            return false;
        }

        /// <summary>
        /// Whether a focused editor contains the point is decided by the shared Utils helper, from
        /// the designer control.
        /// </summary>
        public virtual bool ContainsFocusedEditor(Point point)
        {
            return Utils.ContainsFocusedEditor(ComponentDesigner, point);
        }
    }

    /// <summary>
    /// This class represents a collection of Behavior.Glyph objects
    /// </summary>
    public sealed class GlyphCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Adds a Glyph object to this collection.
        /// </summary>
        public int Add(Glyph value)
        {
            // Writes straight to InnerList, so CollectionBase's OnInsert and OnValidate hooks
            // aren't called; returns the new item's index.
            return InnerList.Add(value);
        }

        /// <summary>
        /// Adds the specified Glyphs.
        /// </summary>
        public void AddRange(GlyphCollection collection)
        {
            // Appends the other collection's items in order; a null argument makes
            // ArrayList.AddRange throw.
            InnerList.AddRange(collection);
        }

        /// <summary>
        /// Inserts a Glyph object at the specified index in this collection.
        /// </summary>
        public void Insert(int index, Glyph value)
        {
            InnerList.Insert(index, value);
        }

        /// <summary>
        /// Returns or sets the Behavior.Glyph at the specfied index within the current collection.
        /// </summary>
        public Glyph this[int index]
        {
            // The as cast gives null for an item that isn't a Glyph; an index out of range throws.
            get { return InnerList[index] as Glyph; }
            set { InnerList[index] = value; }
        }

        /// <summary>
        /// Determines whether the collection contains a specific object.
        /// </summary>
        public bool Contains(Glyph glyph)
        {
            return InnerList.Contains(glyph);
        }

        /// <summary>
        /// Removes the specified Glyph object from this collection
        /// </summary>
        public void Remove(Glyph glyph)
        {
            // Removing an item that isn't present does nothing.
            InnerList.Remove(glyph);
        }

        /// <summary>
        /// Determines the index of a specific object
        /// </summary>
        public int IndexOf(Glyph glyph)
        {
            return InnerList.IndexOf(glyph);
        }

        /// <summary>
        /// Copies the specified collection's contents to a compatible one-dimentional Array, starting at the given index within the target.
        /// </summary>
        public void CopyTo(Glyph[] glyphs, int index)
        {
            InnerList.CopyTo(glyphs, index);
        }
    }
}
