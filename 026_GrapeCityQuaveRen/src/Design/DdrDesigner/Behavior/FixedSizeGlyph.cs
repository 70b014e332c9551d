/*
 * Adds a resizable "fixed size" frame to a report item on the design surface, drawn around the
 * item's control and edited by dragging its handles. The glyph only acts when IsFPL is true;
 * otherwise every hit test, paint and mouse handler returns early. A drag runs in three stages.
 * OnMouseDown in the nested FixedSizeBehavior records the starting size. OnMouseMove stores a
 * preview in RenderingFixedSize and invalidates the area. OnMouseUp either writes the preview to
 * the designer's "FixedSize" shadow property and raises a component-change notification, or drops
 * the preview. The MainGlyph* methods keep the stored fixed size consistent while the item's own
 * control is resized from its left or top edge.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
    /// <summary>
    /// Glyph for component fixed size resizing.
    /// </summary>
    public sealed class FixedSizeGlyph : Glyph
    {
        private readonly BehaviorService _behaviorService;
        private readonly IComponentChangeService _componentChangeService;
        private readonly ReportItemDesigner _designer;
        /// <summary>
        /// Decides which handles exist: AdjustOnlyHeight gives a bottom handle only, and the width
        /// is forced to zero in every MainGlyph* calculation.
        /// </summary>
        private readonly FixedSizeGlyphBehavior _behavior;
        private readonly FixedSizeHandles _fixedSizeHandles;
        /// <summary>
        /// Cached descriptor of the designer's "FixedSize" shadow property; filled lazily by
        /// FixedSizeProperty.
        /// </summary>
        private PropertyDescriptor _fixedSizeProperty;

        /// <summary>
        /// Fixed size frame size.
        /// </summary>
        public static Size FixedSizeFrameSize
        {
            // The frame margin is the same 8x8 pixel size used for each grab handle.
            get { return GrabHandleSize; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="behaviorService">Behavior service.</param>
        /// <param name="designer">Designer.</param>
        /// <param name="behavior">Fixed size glyph behavior.</param>
        public FixedSizeGlyph(BehaviorService behaviorService, ReportItemDesigner designer, FixedSizeGlyphBehavior behavior)
            : base(new FixedSizeBehavior())
        {
            _behaviorService = behaviorService;
            _designer = designer;
            _behavior = behavior;
            // Any behavior other than AdjustOnlyHeight enables all three handles (right, bottom,
            // bottom-right).
            _fixedSizeHandles = new FixedSizeHandles(this, designer, behavior == FixedSizeGlyphBehavior.AdjustOnlyHeight ? FixedSizeHandles.GrabHandles.Bottom : FixedSizeHandles.GrabHandles.All, behaviorService.ConversionService);
            // Resolved with "as", so this may be null; every notification site checks for null
            // before raising OnComponentChanged.
            _componentChangeService = designer.Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
        }

        private bool IsFPL
        {
            // Gate for the whole glyph: false when there is no designer or the component is not
            // the report kind Utils.IsFplReport accepts.
            get { return _designer != null && Utils.IsFplReport(_designer.Component); }
        }

        /// <summary>
        /// Preview-only update while the main control is dragged from its left or top edge: each
        /// dimension of the stored size is reduced by the matching shift, and the stored property
        /// is not touched. Example: stored width 3in with a left shift of 1in previews 2in.
        /// </summary>
        internal void MainGlyphResizing(Length componentLeftShift, Length componentTopShift)
        {
            if (!IsFPL)
                return;

            // With no shift at all, RenderingFixedSize is left as it was.
            if (Utils.ApproxEquals(componentLeftShift, Length.Zero) && Utils.ApproxEquals(componentTopShift, Length.Zero))
                return;

            var fixedSize = FixedSize;
            // In AdjustOnlyHeight mode the previewed width is zero regardless of the stored width.
            RenderingFixedSize = new DesignSize(
                _behavior == FixedSizeGlyphBehavior.AdjustOnlyHeight ? Length.Zero : fixedSize.Width - componentLeftShift,
                fixedSize.Height - componentTopShift);
        }

        /// <summary>
        /// Before the main control is resized, commits a fixed size shrunk by the shifts when that
        /// makes it smaller, so the frame does not jump. The stored size is normalised first, so
        /// dimensions not larger than the control are zero. Zero dimensions stay zero. Each branch
        /// below commits only the dimensions that actually decreased.
        /// </summary>
        internal void MainGlyphUpdateBeforeResize(Length componentLeftShift, Length componentTopShift)
        {
            if (!IsFPL)
                return;

            var fixedSize = UpdateFixedSize(FixedSize, Length.Zero, Length.Zero);
            var newFixedSizeBeforeResize = new DesignSize(
                _behavior == FixedSizeGlyphBehavior.AdjustOnlyHeight || Utils.ApproxLessOrEquals(fixedSize.Width, Length.Zero) ? Length.Zero : fixedSize.Width - componentLeftShift,
                Utils.ApproxLessOrEquals(fixedSize.Height, Length.Zero) ? Length.Zero : fixedSize.Height - componentTopShift);

            // Both dimensions shrink: re-normalise against the control reduced by both shifts,
            // commit, and preview the same value.
            if (Utils.ApproxLess(newFixedSizeBeforeResize.Width, fixedSize.Width) && Utils.ApproxLess(newFixedSizeBeforeResize.Height, fixedSize.Height))
            {
                newFixedSizeBeforeResize = UpdateFixedSize(newFixedSizeBeforeResize, componentLeftShift, componentTopShift);
                MainGlyphUpdateImpl(newFixedSizeBeforeResize);
                RenderingFixedSize = newFixedSizeBeforeResize;
            }
            else if (Utils.ApproxLess(newFixedSizeBeforeResize.Width, fixedSize.Width))
            {
                // Only the width shrinks: the stored height is kept, and only the left shift is
                // applied when normalising.
                newFixedSizeBeforeResize = UpdateFixedSize(
                    new DesignSize(newFixedSizeBeforeResize.Width, fixedSize.Height),
                    componentLeftShift,
                    Length.Zero);
                MainGlyphUpdateImpl(newFixedSizeBeforeResize);
                RenderingFixedSize = newFixedSizeBeforeResize;
            }
            else if (Utils.ApproxLess(newFixedSizeBeforeResize.Height, fixedSize.Height))
            {
                // Only the height shrinks: the stored width is kept, and only the top shift is
                // applied when normalising.
                newFixedSizeBeforeResize = UpdateFixedSize(
                    new DesignSize(fixedSize.Width, newFixedSizeBeforeResize.Height), 
                    Length.Zero,
                    componentTopShift);
                MainGlyphUpdateImpl(newFixedSizeBeforeResize);
                RenderingFixedSize = newFixedSizeBeforeResize;
            }
            else
                RenderingFixedSize = fixedSize;
        }

        /// <summary>
        /// Commits the previewed size after the main control resize. RenderingFixedSize must hold a
        /// value here; calling .Value on an empty nullable throws InvalidOperationException.
        /// </summary>
        internal void MainGlyphUpdate(Length componentLeftShift, Length componentTopShift)
        {
            if (!IsFPL)
                return;

            var renderedFixedSize = RenderingFixedSize.Value;
            // The preview is cleared before committing, so later paints read the stored property.
            RenderingFixedSize = null;
            // Non-positive dimensions, and the width in AdjustOnlyHeight mode, are normalised to
            // exactly zero.
            var newFixedSize = new DesignSize(
                _behavior == FixedSizeGlyphBehavior.AdjustOnlyHeight || Utils.ApproxLessOrEquals(renderedFixedSize.Width, Length.Zero) ? Length.Zero : renderedFixedSize.Width,
                Utils.ApproxLessOrEquals(renderedFixedSize.Height, Length.Zero) ? Length.Zero : renderedFixedSize.Height);

            // A negative shift means the control's edge moved outward, so a non-zero dimension
            // grows by that amount. Example: width 2in with left shift -0.5in becomes 2.5in.
            if (Utils.ApproxGreater(newFixedSize.Width, Length.Zero) && Utils.ApproxLess(componentLeftShift, Length.Zero))
            {
                newFixedSize = new DesignSize(newFixedSize.Width - componentLeftShift, newFixedSize.Height);
            }
            if (Utils.ApproxGreater(newFixedSize.Height, Length.Zero) && Utils.ApproxLess(componentTopShift, Length.Zero))
            {
                newFixedSize = new DesignSize(newFixedSize.Width, newFixedSize.Height - componentTopShift);
            }
            // Drop any dimension that no longer exceeds the control before writing.
            newFixedSize = UpdateFixedSize(newFixedSize, Length.Zero, Length.Zero);

            MainGlyphUpdateImpl(newFixedSize);
        }

        /// <summary>
        /// Writes a new fixed size through the shadow property and reports it; does nothing when
        /// the property is unavailable.
        /// </summary>
        private void MainGlyphUpdateImpl(DesignSize newFixedSize)
        {
            if (FixedSizeProperty == null)
                return;

            // The old value is read before SetValue so the notification carries the true before
            // and after values.
            var oldFixedSize = FixedSize;
            FixedSizeProperty.SetValue(_designer, newFixedSize);
            if (_componentChangeService != null)
                _componentChangeService.OnComponentChanged(_designer.Component, FixedSizeProperty, oldFixedSize, newFixedSize);
        }

        /// <summary>
        /// Zeroes each dimension that the control, reduced by the given shift, already covers. A
        /// fixed dimension therefore survives only when it is larger than the control. Example:
        /// control width 2in, left shift 0.5in gives 1.5in; a fixed width of 1.2in becomes zero,
        /// while 1.8in is kept.
        /// </summary>
        private DesignSize UpdateFixedSize(DesignSize newFixedSize, Length componentLeftShift, Length componentTopShift)
        {
            if (Utils.ApproxGreaterOrEquals(_designer.ComponentWidth - componentLeftShift, newFixedSize.Width))
            {
                newFixedSize = new DesignSize(_designer.DesignerCultureService.ZeroLength, newFixedSize.Height);
            }
            if (Utils.ApproxGreaterOrEquals(_designer.ComponentHeight - componentTopShift, newFixedSize.Height))
            {
                newFixedSize = new DesignSize(newFixedSize.Width, _designer.DesignerCultureService.ZeroLength);
            }
            return newFixedSize;
        }

        /// <summary>
        /// Abandons any preview so the frame falls back to the stored fixed size.
        /// </summary>
        internal void MainGlyphReset()
        {
            if (!IsFPL)
                return;

            RenderingFixedSize = null;
        }

        /// <summary>
        /// Gets the cursor to display when the specified point is the specified glyph.
        /// </summary>
        /// <param name="point">Current mouse position.</param>
        public override Cursor GetHitTest(Point point)
        {
            if (!IsFPL)
                return null;

            Cursor cursor = null;
            // Resize cursors appear only when this component is the single selected item;
            // otherwise null is returned.
            if (_designer.IsComponentSelected && _designer.SelectionService.SelectionCount == 1)
            {
                // Each handle maps to the cursor for its drag direction: bottom is vertical, right
                // is horizontal, bottom-right is diagonal.
                switch (_fixedSizeHandles.HitTest(point))
                {
                    case FixedSizeHandles.HitResult.GrabHandleBottom:
                        cursor = Cursors.SizeNS;
                        break;
                    case FixedSizeHandles.HitResult.GrabHandleRight:
                        cursor = Cursors.SizeWE;
                        break;
                    case FixedSizeHandles.HitResult.GrabHandleBottomRight:
                        cursor = Cursors.SizeNWSE;
                        break;
                }

            }
            return cursor;
        }

        /// <summary>
        /// Unlike GetHitTest, this does not check selection. It maps handles to the edge codes that
        /// the drag and snap logic use.
        /// </summary>
        internal override HitTestPoints GetHitTestPoints(Point point)
        {
            if (!IsFPL)
                return HitTestPoints.HitNull;

            switch (_fixedSizeHandles.HitTest(point))
            {
                case FixedSizeHandles.HitResult.GrabHandleRight:
                    return HitTestPoints.HitRight;
                case FixedSizeHandles.HitResult.GrabHandleBottom:
                    return HitTestPoints.HitBottom;
                case FixedSizeHandles.HitResult.GrabHandleBottomRight:
                    return HitTestPoints.HitLowerRight;
                default:
                    return HitTestPoints.HitNull;
            }
        }

        /// <summary>
        /// Gets the rectangle that defines the bounds of the glyph.
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                // Starts from the control rectangle and grows it to cover both the control's own
                // handles and the fixed-size frame plus its handle margin.
                var bounds = ControlBounds;
                if (!IsFPL)
                    return bounds;

                var fixedSize = GetFixedSize();
                var controlHandleSize = ControlBodyGlyph.GrabHandleSize;

                // Each dimension takes the larger extent. Example: with a fixed height of 200 px
                // on a 50 px control, the first branch applies whenever the control handle height
                // is under 150, giving 200 + 8 = 208.
                if (fixedSize.Height > bounds.Height + controlHandleSize.Height)
                {
                    fixedSize.Height = fixedSize.Height + GrabHandleSize.Height;
                }
                else
                {
                    // Frame not beyond the control and its handles: the bounds cover the control,
                    // its handle size, and this glyph's handle size.
                    fixedSize.Height = bounds.Height + controlHandleSize.Height + GrabHandleSize.Height;
                }
                if (fixedSize.Width > bounds.Width + controlHandleSize.Width)
                {
                    fixedSize.Width = fixedSize.Width + GrabHandleSize.Width;
                }
                else
                {
                    fixedSize.Width = bounds.Width + controlHandleSize.Width + GrabHandleSize.Width;
                }

                // The location stays at the control's top-left; only the size is enlarged.
                return new Rectangle(bounds.Location, fixedSize);
            }
        }

        /// <summary>
        /// Gets the rectangle that defines the bounds of the control portion of the glyph.
        /// </summary>
        protected internal override Rectangle ControlBounds
        {
            get
            {
                // No designer, or a designer without a parent, yields an empty rectangle, which
                // gives the glyph no area.
                if (_designer == null || _designer.Parent == null)
                    return Rectangle.Empty;
                if (_behaviorService == null)
                {
                    Trace.TraceError("BehavioService is underfined for fixed size glyph");
                    // Falls back to the designer's own bounds, which are not converted to
                    // adorner-window coordinates.
                    return _designer.Bounds;
                }

                // Normal case: the control's rectangle in the adorner window's coordinate space,
                // where glyphs are painted and hit-tested.
                return _behaviorService.ControlRectInAdornerWindow(_designer);
            }
        }

        private PropertyDescriptor FixedSizeProperty
        {
            // If the lookup returns null, nothing is cached and the lookup is repeated on the next
            // access.
            get { return _fixedSizeProperty ?? (_fixedSizeProperty = _designer.ShadowProperties["FixedSize"]); }
        }

        internal DesignSize FixedSize
        {
            get
            {
                // Returns DesignSize.Empty when the property is missing or holds null, so callers
                // always receive a value.
                if (FixedSizeProperty != null)
                {
                    var value = FixedSizeProperty.GetValue(_designer);
                    if (value != null)
                    {
                        return (DesignSize)value;
                    }
                }
                return DesignSize.Empty;
            }
        }

        /// <summary>
        /// Transient preview used during drags and main-control resizes; null means the stored
        /// FixedSize is shown.
        /// </summary>
        private DesignSize? RenderingFixedSize { get; set; }

        /// <summary>
        /// Draws fixed size frame
        /// </summary>
        /// <param name="graphics">Graphics context</param>
        public void RenderFixedSizeFrame(Graphics graphics)
        {
            // Nothing is drawn unless Utils.IsFixedSizeApplicable accepts the component as a
            // ReportItem; a non-ReportItem reaches that check as null.
            if (!IsFPL || !Utils.IsFixedSizeApplicable(Component as ReportItem))
                return;

            Utils.RenderFixedSizeFrame(graphics, ControlBounds, GetFixedSizeBounds(), ReportComponentDesigner.ComponentBorders.DefaultColor);
        }

        /// <summary>
        /// Returns fixed size bounds.
        /// If not applicable, returns control bounds.
        /// </summary>
        public Rectangle GetFixedSizeBounds()
        {
            if (!IsFPL || !Utils.IsFixedSizeApplicable(Component as ReportItem))
                return ControlBounds;

            // An active preview takes precedence over the stored value, so the frame follows the
            // mouse during a drag.
            return Utils.GetFixedSizeBounds(RenderingFixedSize ?? FixedSize, ControlBounds, _designer.ConversionService);
        }

        private Size GetFixedSize()
        {
            // The frame's size in display pixels, used for handle geometry, bounds and the drag's
            // starting size.
            return GetFixedSizeBounds().Size;
        }

        /// <summary>
        /// Frame rectangle in twips for snap-line calculations. The origin is the component
        /// position plus the report offset.
        /// </summary>
        private RectangleF GetFixedSizeBoundsAsTwips()
        {
            if (_designer == null)
                return RectangleF.Empty;

            SizeF offset = _designer.GetReportOffset();
            // During a drag this uses the size captured at mouse down, so snap points stay fixed
            // while the preview changes.
            DesignSize fixedSize = Behavior.FixedSize ?? FixedSize;

            return new RectangleF(
                _designer.ComponentLeft.ToTwips() + offset.Width,
                _designer.ComponentTop.ToTwips() + offset.Height,
                fixedSize.Width.ToTwips(),
                fixedSize.Height.ToTwips());
        }

        /// <summary>
        /// Paints the behavior.
        /// </summary>
        /// <param name="pe">PaintEventArgs for the event.</param>
        public override void Paint(PaintEventArgs pe)
        {
            if (!IsFPL)
                return;

            // Only the handles are painted here; the frame outline is drawn by
            // RenderFixedSizeFrame.
            _fixedSizeHandles.Draw(pe.Graphics);
        }

        /// <summary>
        /// Gets the designer this behavior is attached to.
        /// </summary>
        public override Control ComponentDesigner
        {
            get
            {
                return _designer;
            }
        }

        /// <summary>
        /// Gets the component 
        /// </summary>
        public override IComponent Component
        {
            get
            {
                if (_designer == null)
                {
                    return null;
                }
                return _designer.Component;
            }
        }

        private BehaviorService BehaviorService
        {
            get
            {
                return _behaviorService;
            }
        }

        private FixedSizeBehavior Behavior
        {
            get
            {
                // The behavior passed to the base constructor, typed back to the nested class so
                // its drag state can be read.
                return base.Behavior as FixedSizeBehavior;
            }
        }

        private IComponentChangeService ComponentChangeService
        {
            get
            {
                return _componentChangeService;
            }
        }

        /// <summary>
        /// Snapping uses the fixed-size frame rather than the control, so the frame edges align to
        /// snap lines.
        /// </summary>
        internal override IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
        {
            return GetMovingPoints(hitTestPoints, GetFixedSizeBoundsAsTwips());
        }

        internal override IEnumerable<SnapPoint> GetFixedPoints()
        {
            return GetFixedPoints(GetFixedSizeBoundsAsTwips());
        }

        /// <summary>
        /// Returns the twips point that moves with the dragged handle. Example: frame at (1000,
        /// 500) with size 2000x300 and HitLowerRight gives (3000, 800). Any other code, including
        /// HitNull, throws.
        /// </summary>
        internal override PointF GetMovingPoint(HitTestPoints hitTestPoints)
        {
            var r = GetFixedSizeBoundsAsTwips();
            var point = r.Location;
            switch (hitTestPoints)
            {
                case HitTestPoints.HitRight:
                    point.X += r.Width;
                    break;
                case HitTestPoints.HitBottom:
                    point.Y += r.Height;
                    break;
                case HitTestPoints.HitLowerRight:
                    point.Y += r.Height;
                    point.X += r.Width;
                    break;
                default:
                    throw new InvalidEnumArgumentException("hitTestPoints");
            }
            return point;
        }

        /// <summary>
        /// Pixel size of every grab handle and of the frame margin.
        /// </summary>
        private static readonly Size GrabHandleSize = new Size(8, 8);

        /// <summary>
        /// Computes, paints and hit-tests the frame's grab handles from the glyph's current size.
        /// </summary>
        private class FixedSizeHandles
        {
            /// <summary>
            /// Flag values combine bitwise: All is 7, which is 1 | 2 | 4.
            /// </summary>
            [Flags]
            public enum GrabHandles { Right = 1, Bottom = 2, BottomRight = 4, All = 7 }

            public enum HitResult { Nothing, GrabHandleRight, GrabHandleBottom, GrabHandleBottomRight }

            private readonly FixedSizeGlyph _fixedSizeGlyph;
            private readonly ReportItemDesigner _designer;
            private readonly GrabHandles _grabHandles;
            private readonly ConversionService _conversionService;
            /// <summary>
            /// Handle rectangles stay null for disabled handles; enabled ones are recomputed before
            /// each draw and hit test.
            /// </summary>
            private Rectangle? _grabRight;
            private Rectangle? _grabBottom;
            private Rectangle? _grabBottomRight;

            public FixedSizeHandles(FixedSizeGlyph fixedSizeGlyph, ReportItemDesigner designer, GrabHandles grabHandles, ConversionService conversionService)
            {
                _fixedSizeGlyph = fixedSizeGlyph;
                _designer = designer;
                _grabHandles = grabHandles;
                _conversionService = conversionService;
            }

            public void Draw(Graphics graphics)
            {
                if (!_fixedSizeGlyph.IsFPL)
                    return;

                // No handles when the control cannot be moved (ControlIsBound) or fixed size does
                // not apply to the item.
                if (ControlIsBound || !Utils.IsFixedSizeApplicable(_designer.ReportItem))
                    return;

                CalculateGeometry();
                if (_grabRight != null)
                {
                    DrawGrabHandle(graphics, _grabRight.Value);
                }
                if (_grabBottomRight != null)
                {
                    DrawGrabHandle(graphics, _grabBottomRight.Value);
                }
                if (_grabBottom != null)
                {
                    DrawGrabHandle(graphics, _grabBottom.Value);
                }
            }

            private static void DrawGrabHandle(Graphics graphics, Rectangle rectangle)
            {
                // Each side is shrunk by one pixel because DrawEllipse's outline extends one pixel
                // past the width and height, which keeps the circle inside the 8x8 cell.
                rectangle.Width--;
                rectangle.Height--;

                graphics.FillEllipse(Brushes.Gray, rectangle);
                graphics.DrawEllipse(Pens.Black, rectangle);
            }

            private void CalculateGeometry()
            {
                if (ControlIsBound)
                    return;

                var fixedSize = _fixedSizeGlyph.GetFixedSize();
                // A preview size in design units is converted to display pixels and takes
                // precedence over the stored frame size.
                if (_fixedSizeGlyph.RenderingFixedSize != null)
                {
                    var designFixedSize = _fixedSizeGlyph.RenderingFixedSize.Value;
                    fixedSize = new Size(_conversionService.ToDisplayWidth(designFixedSize.Width), _conversionService.ToDisplayHeight(designFixedSize.Height));
                }

                var clipBounds = _fixedSizeGlyph.ClipBounds;
                // The origin comes from the glyph's clip bounds, and the size is the frame plus
                // one handle. Example: origin (10, 20) with frame 100x60 gives 108x68, so the
                // right handle sits at (118, 46).
                clipBounds.Size = fixedSize + GrabHandleSize;
                if ((_grabHandles & GrabHandles.Right) == GrabHandles.Right)
                {
                    _grabRight = new Rectangle(
                        clipBounds.Right,
                        clipBounds.Top + (fixedSize.Height - GrabHandleSize.Height) / 2,
                        GrabHandleSize.Width,
                        GrabHandleSize.Height);
                }

                if ((_grabHandles & GrabHandles.Bottom) == GrabHandles.Bottom)
                {
                    // The bottom handle is centred under the frame. With the same numbers it sits
                    // at (56, 88), and the bottom-right handle at (118, 88).
                    _grabBottom = new Rectangle(
                        clipBounds.Left + (fixedSize.Width - GrabHandleSize.Width) / 2,
                        clipBounds.Bottom,
                        GrabHandleSize.Width,
                        GrabHandleSize.Height);
                }

                if ((_grabHandles & GrabHandles.BottomRight) == GrabHandles.BottomRight)
                {
                    _grabBottomRight = new Rectangle(clipBounds.Right, clipBounds.Bottom, GrabHandleSize.Width, GrabHandleSize.Height);
                }
            }

            /// <summary>
            /// Handles are tested in the order right, bottom, bottom-right; the first rectangle
            /// containing the point wins.
            /// </summary>
            public HitResult HitTest(Point point)
            {
                if (!_fixedSizeGlyph.IsFPL)
                    return HitResult.Nothing;

                if (ControlIsBound)
                    return HitResult.Nothing;
                CalculateGeometry();

                if (_grabRight != null)
                {
                    if (_grabRight.Value.Contains(point))
                    {
                        return HitResult.GrabHandleRight;
                    }
                }

                if (_grabBottom != null)
                {
                    if (_grabBottom.Value.Contains(point))
                    {
                        return HitResult.GrabHandleBottom;
                    }
                }
                if (_grabBottomRight != null)
                {
                    if (_grabBottomRight.Value.Contains(point))
                    {
                        return HitResult.GrabHandleBottomRight;
                    }
                }
                return HitResult.Nothing;
            }

            /// <summary>
            /// True when there is no control glyph, no behavior, or the behavior refuses to move
            /// the control; in that case the handles are hidden and inert.
            /// </summary>
            private bool ControlIsBound
            {
                get
                {
                    var controlGlyph = _designer.ControlGlyph;
                    return controlGlyph == null || controlGlyph.Behavior == null || !controlGlyph.Behavior.CanMoveGlyph(controlGlyph);
                }
            }
        }

        /// <summary>
        /// Mouse behavior for dragging the frame handles, built on the default control behavior's
        /// tracking state.
        /// </summary>
        private class FixedSizeBehavior : DefaultControlBehavior
        {
            /// <summary>
            /// Stored fixed size captured at mouse down. It is used as the old value in the change
            /// notification and as the snapping size; it is null outside a drag.
            /// </summary>
            internal DesignSize? FixedSize;
            /// <summary>
            /// Frame size in pixels at mouse down; the drag delta is added to it.
            /// </summary>
            private Size _fixedSize;
            private HitTestPoints _hitTestPoints;

            /// <summary>
            /// MouseDown behavior method
            /// </summary>
            public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLocation)
            {
                var fixedSizeGlyph = glyph as FixedSizeGlyph;
                if (fixedSizeGlyph == null || fixedSizeGlyph.ComponentDesigner == null)
                {
                    Trace.TraceError("FixedSizeBehavior.OnMouseDown: Invalid glyph for this behavior");
                    return false;
                }

                if (!fixedSizeGlyph.IsFPL)
                    return false;

                // The handle under the cursor is remembered for dimension lines, and a drag is
                // prepared only for the left button on a handle.
                _hitTestPoints = fixedSizeGlyph.GetHitTestPoints(mouseLocation);
                if (button == MouseButtons.Left && _hitTestPoints != HitTestPoints.HitNull)
                {
                    AddDimensionHelperForFixedSize(fixedSizeGlyph);
                    FixedSize = fixedSizeGlyph.FixedSize;
                    _fixedSize = fixedSizeGlyph.GetFixedSize();
                }
                // Returns true for every IsFPL glyph, even when no handle was hit.
                return true;
            }

            /// <summary>
            /// MouseUp behavior method
            /// </summary>
            public override bool OnMouseUp(Glyph glyph, MouseButtons button)
            {
                var fixedSizeGlyph = glyph as FixedSizeGlyph;
                if (fixedSizeGlyph == null || fixedSizeGlyph.ComponentDesigner == null)
                {
                    Trace.TraceError("FixedSizeBehavior.OnMouseUp: Invalid glyph for this behavior");
                    return false;
                }

                if (!fixedSizeGlyph.IsFPL)
                    return false;

                // TrackSize is set once OnMouseSizeCapture creates tracking info. A left-button
                // release commits the preview; any other button discards it.
                if (TrackingInfo.TrackSize)
                {
                    ClearDraggedGlyphs(fixedSizeGlyph);
                    if (button == MouseButtons.Left)
                    {
                        ResizeComponentFixedSize(fixedSizeGlyph);
                    }
                    else
                    {
                        RevertComponentDesignerFixedSize(fixedSizeGlyph);
                    }
                }

                // Drag state is always reset so the next drag starts clean.
                FixedSize = null;
                TrackingInfo = new MouseTrackingInfo();
                return false;
            }

            /// <summary>
            /// MouseMove behavior method.
            /// </summary>
            public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLocation)
            {
                var fixedSizeGlyph = glyph as FixedSizeGlyph;
                if (fixedSizeGlyph == null || fixedSizeGlyph.ComponentDesigner == null)
                {
                    Trace.TraceError("FixedSizeBehavior.OnMouseMove: Invalid glyph for this behavior");
                    return false;
                }

                if (!fixedSizeGlyph.IsFPL)
                    return false;

                // A repeated event at the same location is ignored, which avoids redundant
                // resizing and repainting.
                if (TrackingInfo.TrackSize && TrackingInfo.LastLocation != mouseLocation)
                {
                    // The previous shadow is cleared before the preview changes, then redrawn at
                    // the new frame bounds.
                    ClearShadows(fixedSizeGlyph.Component, false);
                    var result = ResizeComponentDesignerFixedSize(fixedSizeGlyph);

                    TrackingInfo.LastLocation = mouseLocation;
                    fixedSizeGlyph.DrawShadow(fixedSizeGlyph.GetFixedSizeBounds());
                    return result;
                }
                return false;
            }

            internal override void OnMouseSizeCapture(Glyph glyph, MouseSizeCaptureEventArgs captureEvent)
            {
                var fixedSizeGlyph = glyph as FixedSizeGlyph;
                if(fixedSizeGlyph != null && !fixedSizeGlyph.IsFPL)
                    return;
                // Starts size tracking, which the move and up handlers rely on. Non-IsFPL glyphs
                // of this type are ignored.
                TrackingInfo = new MouseTrackingInfo(glyph, captureEvent);
            }

            public override void OnLoseCapture(Glyph glyph, EventArgs e)
            {
                var fixedSizeGlyph = glyph as FixedSizeGlyph;
                if (fixedSizeGlyph != null && !fixedSizeGlyph.IsFPL)
                    return;

                // Losing capture mid-drag discards the preview without committing it.
                if (TrackingInfo.TrackSize)
                {
                    RevertComponentDesignerFixedSize(glyph as FixedSizeGlyph);
                }
                FixedSize = null;
                TrackingInfo = new MouseTrackingInfo();
            }

            public override void OnDragEnter(Glyph g, DragEventArgs e)
            {
                //Nothing to do
            }

            public override void OnDragOver(Glyph glyph, DragEventArgs e)
            {
                if (e != null)
                {
                    // Drops onto the handles are refused by setting the effect to None.
                    e.Effect = DragDropEffects.None;
                }
            }

            public override void OnDragLeave(Glyph glyph, EventArgs e)
            {
                //Nothing to do
            }

            public override void OnDragDrop(Glyph glyph, DragEventArgs e)
            {
                //Nothing to do
            }

            public override void OnGiveFeedback(Glyph glyph, GiveFeedbackEventArgs e)
            {
                // Nothing to do
            }

            public override bool OnFieldSelected(Glyph glyph, IDataObject data)
            {
                return true;
            }

            private bool ResizeComponentDesignerFixedSize(FixedSizeGlyph glyph)
            {
                if (glyph == null || glyph.Component == null || glyph.Component.Site == null)
                    return false;

                if (!glyph.IsFPL)
                    return false;

                if (!TrackingInfo.TrackSize)
                    return false;

                ClearDecorationLayer(glyph.Component);

                var designer = glyph.ComponentDesigner as ReportItemDesigner;
                if (designer == null)
                    return false;

                var conversionService = Utils.GetService<ConversionService>(glyph.Component.Site, "Unable to retrieve ConversionService");
                var sizeMoveService = Utils.GetService<IDesignSurfaceConstraintsService>(glyph.Component.Site, "Unable to retrieve SizeMoveLayer");

                // The constrained delta from the surface constraints service, converted to pixels,
                // is added to the starting size. Example: 120x80 with delta (15, -5) gives 135x75.
                var delta = conversionService.ToDisplaySize(sizeMoveService.ConstrainedDelta);
                var newSize = _fixedSize + delta;

                if (_fixedSize != newSize)
                {
                    // The previous preview, or the stored value, is captured so the invalidated
                    // area covers the old frame as well as the new one.
                    var fixedSize = glyph.RenderingFixedSize ?? glyph.FixedSize;
                    var newFixedSize = conversionService.ToDesignTwips(newSize);
                    var newDesFixedSize = new DesignSize(Length.FromTwips(newFixedSize.Width, conversionService.DefaultLengthUnit),
                        Length.FromTwips(newFixedSize.Height, conversionService.DefaultLengthUnit));
                    // The pixel size is converted to twips and then to lengths in the default
                    // unit, and the designer clamps it to its minimum and maximum.
                    glyph.RenderingFixedSize = designer.RestrictToMinMaxSize(newDesFixedSize);

                    var bounds = glyph.ClipBounds;
                    bounds = Rectangle.Union(bounds, new Rectangle(bounds.Location, conversionService.ToDisplaySize(fixedSize.Width, fixedSize.Height)));
                    // Grown by two handle sizes so the handles past the frame edge are repainted
                    // too.
                    bounds = new Rectangle(bounds.Location, bounds.Size + GrabHandleSize + GrabHandleSize);
                    glyph.BehaviorService.Invalidate(bounds);
                }

                AddDimensionHelperForFixedSize(glyph);

                // True only when the size differed from the mouse-down size.
                return _fixedSize != newSize;
            }

            private void RevertComponentDesignerFixedSize(FixedSizeGlyph fixedSizeGlyph)
            {
                if (fixedSizeGlyph == null || fixedSizeGlyph.Component == null || fixedSizeGlyph.Component.Site == null)
                    return;
                if(!fixedSizeGlyph.IsFPL)
                    return;

                var designer = fixedSizeGlyph.ComponentDesigner as ReportItemDesigner;
                if (designer != null)
                {
                    // Only an active preview needs clearing; the whole adorner area is then
                    // repainted.
                    var size = fixedSizeGlyph.RenderingFixedSize;
                    if (size != null)
                    {
                        fixedSizeGlyph.RenderingFixedSize = null;
                        fixedSizeGlyph.BehaviorService.Invalidate();
                    }
                }
            }

            private void ResizeComponentFixedSize(FixedSizeGlyph fixedSizeGlyph)
            {
                if (fixedSizeGlyph == null || fixedSizeGlyph.Component == null || fixedSizeGlyph.Component.Site == null)
                    return;
                if(!fixedSizeGlyph.IsFPL)
                    return;

                var designer = fixedSizeGlyph.ComponentDesigner as ReportItemDesigner;
                if (designer != null)
                {
                    // Commits only when a preview exists, a mouse-down size was captured, and the
                    // shadow property resolves.
                    if (fixedSizeGlyph.RenderingFixedSize != null && FixedSize != null && fixedSizeGlyph.FixedSizeProperty != null)
                    {
                        var renderingFixedSize = fixedSizeGlyph.RenderingFixedSize.Value;
                        var conversion = Utils.GetService<ConversionService>(fixedSizeGlyph.Component.Site, "Unable to retrieve ConversionService");
                        // Each dimension is rounded to a design length via its display size,
                        // keeping the unit the preview carried.
                        var newWidth = conversion.XToRoundedDesignLength(conversion.ToDisplayWidth(renderingFixedSize.Width), renderingFixedSize.Width.OriginalUnit);
                        var newHeight = conversion.YToRoundedDesignLength(conversion.ToDisplayHeight(renderingFixedSize.Height), renderingFixedSize.Height.OriginalUnit);
                        var newFixedSize = new DesignSize(newWidth, newHeight); 
                        // The notification reports the size captured at mouse down as the old
                        // value.
                        var oldFixedSize = FixedSize.Value;
                        fixedSizeGlyph.FixedSizeProperty.SetValue(designer, newFixedSize);
                        if (fixedSizeGlyph.ComponentChangeService != null)
                            fixedSizeGlyph.ComponentChangeService.OnComponentChanged(designer.Component, fixedSizeGlyph.FixedSizeProperty, oldFixedSize, newFixedSize);
                    }
                }

                // The preview is cleared even when nothing was committed, so the frame shows the
                // stored size again.
                fixedSizeGlyph.RenderingFixedSize = null;
            }

            private void AddDimensionHelperForFixedSize(FixedSizeGlyph fixedSizeGlyph)
            {
                if (fixedSizeGlyph == null || fixedSizeGlyph.Component == null || fixedSizeGlyph.Component.Site == null)
                {
                    return;
                }

                // Dimension lines are shown for the frame bounds and the handle recorded at mouse
                // down, not for the control.
                EnsureDimensionLinesController(fixedSizeGlyph);

                var item = fixedSizeGlyph.Component as ReportItem;
                var designer = fixedSizeGlyph.ComponentDesigner as ReportItemDesigner;
                if (item != null && designer != null)
                {
                    DimensionLinesController.AddDimensionHelper(item, fixedSizeGlyph.GetFixedSizeBounds(), Point.Empty, _hitTestPoints, false);
                }
            }
        }
    }
}
