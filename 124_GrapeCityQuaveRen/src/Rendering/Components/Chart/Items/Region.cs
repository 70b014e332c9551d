using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
    // this class is a rectangular area with a backgroud
    // it may be not visible, but can contain layout
    internal class Region : ChartObject
    {
        public Region()
        {
        }

        // border of the region may be missing
        public Border Border
        {
            get { return _border; }
            set { _border = value; }
        }

        // backdrop of the region may be missing too
        public Backdrop Backdrop
        {
            get { return backdrop; }
            set { backdrop = value; }
        }

        // every region may have a table layout manager
        public LayoutMgr Layout
        {
            get { return _layout; }
            set { _layout = value; }
        }

        // This parameter may be null
        public Region Parent
        {
            set { parent = value; }
            get { return parent; }
        }

        /// <summary>
        /// Paint order is backdrop, then laid-out children, then floating children, then border, so
        /// the border stays on top.
        /// </summary>
        public override void Draw(DrawingDevice device, IMeasurementsContext measurementsContext)
        {
            if (Backdrop != null)
            {
                Backdrop.Draw(device, measurementsContext);
            }

            if (Layout != null)
            {
                var floatingObjs = new ArrayList();

                // paint all subitems of the layout
                foreach (Region item in Layout.VisibleItems)
                {
                    // Children with zero or negative width or height, or a NaN size, are skipped.
                    if (!(item.BoundRect.Width > 0)) continue;
                    if (!(item.BoundRect.Height > 0)) continue;
                    // Floating children are deferred so they paint over every non-floating
                    // sibling.
                    if (Layout.IsObjectFloating(item))
                    {
                        floatingObjs.Add(item);
                    }
                    else
                    {
                        item.Draw(device, measurementsContext);
                    }
                }

                // paint all floating subitems of the layout
                foreach (object item in floatingObjs)
                {
                    ((ChartObject)item).Draw(device, measurementsContext);
                }
            }

            if (Border != null)
            {
                Border.Draw(device, measurementsContext);
            }
        }

        /// <summary>
        /// The border takes the full rectangle first and then shrinks rc to its inner area, so
        /// backdrop, base bounds and layout all use the inner rectangle.
        /// </summary>
        public override void SetBoundRect(MeasuringDevice device, RectangleF rc)
        {
            // put the backdrop in the bounding rectangle
            if (Border != null)
            {
                Border.SetBoundRect(device, rc);
                Border.RecalcBoundRect(ref rc, true);
            }
            if (Backdrop != null)
                Backdrop.SetBoundRect(device, rc);

            // set it up as a rectangular chart area and
            // recalculate it after the border
            base.SetBoundRect(device, rc);

            // update rectangular layout if any
            if (Layout != null)
                Layout.RecalcLayout(device, rc);
        }

        /// <summary>
        /// The minimum size is the larger of the own content size and the layout minimum, then
        /// grown by the border.
        /// </summary>
        public override void Prepare(MeasuringDevice device)
        {
            SizeF internalSize = calcInternalSize(device);
            // Content size is floored to whole units before it is compared with the layout
            // minimum.
            internalSize.Width = (float)Math.Floor(internalSize.Width);
            internalSize.Height = (float)Math.Floor(internalSize.Height);
            // if we have a layout, callculate the minimal rect
            if (Layout != null)
            {
                Layout.Prepare(device);
                SizeF layoutMinSize = Layout.MinSize;
                // should be not less than our sizes
                internalSize.Width = Math.Max(internalSize.Width, layoutMinSize.Width);
                internalSize.Height = Math.Max(internalSize.Height, layoutMinSize.Height);
            }

            // if we have a border, add it to the minimal rect
            if (Border != null)
            {
                var minSize = new RectangleF(new PointF(0, 0), internalSize);
                // Passing false grows the rectangle outward by the border, the opposite of
                // SetBoundRect.
                Border.RecalcBoundRect(ref minSize, false);
                internalSize = minSize.Size;
            }

            // set it up
            _minSize = internalSize;
        }

        /// <summary>
        /// Subclasses override this to report their content size; the base region asks for 10 by
        /// 10.
        /// </summary>
        protected virtual SizeF calcInternalSize(MeasuringDevice device)
        {
            // default should be something
            return new SizeF(10, 10);
        }

        /// <summary>
        /// Elasticity comes from the layout; a region without one reports 0.
        /// </summary>
        public virtual float VerticalElasticity
        {
            get
            {
                if (_layout != null)
                    return _layout.VerticalElasticity;
                return 0;
            }
        }

        public virtual float HorizontalElasticity
        {
            get
            {
                if (_layout != null)
                    return _layout.HorizontalElasticity;
                return 0;
            }
        }

        public virtual SizeF MinSize
        {
            get { return _minSize; }
        }

        private SizeF _minSize = (SizeF)Size.Empty;
        private Border _border;
        private Backdrop backdrop;
        private LayoutMgr _layout;
        private Region parent;
    }

    // simple region that can be vertically or horizontally elastic and has no constraint on its MinSize
    internal sealed class SimpleElasticRegion : Region
    {
        private float verticalElasticity = 0;
        private float horizontalElasticity = 0;

        /// <summary>
        /// Defaults to full elasticity of 1 in both directions.
        /// </summary>
        public SimpleElasticRegion()
            : this(1) { }

        public SimpleElasticRegion(float elasticity)
        {
            verticalElasticity = horizontalElasticity = elasticity;
        }

        public override float VerticalElasticity
        {
            get
            {
                return verticalElasticity;
            }
        }

        public override float HorizontalElasticity
        {
            get
            {
                return horizontalElasticity;
            }
        }

        /// <summary>
        /// Always empty, so this region never forces its container to grow.
        /// </summary>
        public override SizeF MinSize
        {
            get
            {
                return SizeF.Empty;
            }
        }
    }
}
