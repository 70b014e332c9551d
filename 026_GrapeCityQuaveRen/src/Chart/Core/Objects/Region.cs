/*
 * Lays out and paints a rectangular chart area made of an optional backdrop, a layout of child
 * objects and a border, which is either the plain Border or a CustomBorder built from a drawing
 * handler. Prepare works out MinSize from the inside out: it starts from the content size, widens
 * it to the layout's minimum, then grows it by the border. SetBoundRect works from the outside in:
 * the border takes the given rectangle and hands back its inner area, which the backdrop, the
 * region's own bounds and the layout then share. draw paints in the order backdrop, child
 * components, border, so the border ends up on top. SimpleElasticRegion fixes both elasticities to
 * one value and reports an empty minimum size.
 */
using System;
using System.Drawing;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

using System.Collections;
using System.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
    internal class Region : ChartObject, IElastic, Chart.Core.Objects.CustomizableBorderDrawer
    {
        private Border _Border;
        private Backdrop _Backdrop;
        /// <summary>
        /// Starts empty and is replaced only by Prepare; MinSize returns it.
        /// </summary>
        SizeF _MinSize = System.Drawing.Size.Empty;
        LayoutMgr _Layout;

        public Border Border
        {
            get { return _Border; }
            set { _Border = value; }
        }

        public BorderBase CompositeBorder
        {
            get
            {
                // When a custom border drawer is set, the CustomBorder built from it stands in for
                // Border in all sizing and drawing that goes through CompositeBorder; Border is
                // kept but not used.
                if (customBorderDrawer == null)
                    return this.Border;
                else
                    return customBorder;

            }
        }

        public Backdrop Backdrop
        {
            get { return _Backdrop; }
            set { _Backdrop = value; }
        }

        public LayoutMgr Layout
        {
            get { return _Layout; }
            set { _Layout = value; }
        }

        /// <summary>
        /// Gets the minimal size of region which is appropriate to fit all region's child objects
        /// </summary>
        public virtual SizeF MinSize { get { return _MinSize; } }

        #region Draw functions

        // draw ourself to the device
        protected override void draw(Device device)
        {
            if (!Visible)
                return;

            // backdrop first
            if (this.Backdrop != null)
                this.Backdrop.DrawAll(device);

            // layout then
            if (this.Layout != null)
            {
                // Floating components are set aside here and drawn after all the others, so they
                // paint over the docked ones.
                ArrayList _ListFloating = new ArrayList();
                foreach (ChartObject _Object in this.Layout.Components)
                {
                    // Hidden components, and those whose width or height is zero or negative, are
                    // skipped whether floating or not.
                    if (_Object.Visible &&
                       _Object.BoundRect.Width > 0 && _Object.BoundRect.Height > 0)
                    {
                        if (this.Layout.isObjectFloating(_Object))
                        {
                            _ListFloating.Add(_Object);
                        }
                        else
                            _Object.DrawAll(device);
                    }
                }
                //Notice: draw floating objects last
                foreach (ChartObject _FloatingObject in _ListFloating)
                {
                    _FloatingObject.DrawAll(device);
                }
            }
            // border last
            if (CompositeBorder != null)
                CompositeBorder.DrawAll(device);
        }//draw

        #endregion


        #region Prepare functions

        // set true bounds for this object
        // area inside border scaled appropriately and layout proccessed also
        public override void SetBoundRect(Device device, RectangleF rc)
        {
            // recalc bounds from border
            if (CompositeBorder != null)
            {
                // The border gets the full outer rectangle first; RecalcBoundRect with true then
                // shrinks rc to the inner area, so the backdrop and layout only receive the space
                // inside the border.
                CompositeBorder.SetBoundRect(device, rc);
                // and retrieve new inner bounds from border object
                CompositeBorder.RecalcBoundRect(ref rc, true);
            }

            // scale backdrop
            if (this.Backdrop != null)
                this.Backdrop.SetBoundRect(device, rc);

            // rc now contains region's region able to contain layout

            boundRect = rc;

            // recalc and refit layout
            if (this.Layout != null)
                this.Layout.RecalcLayout(device, boundRect);

        }//SetBoundRect


        public override void Prepare(Device device)
        {
            // calc Internal size for all objects
            SizeF sz = calcInternalSize(device);
            // The content size is floored to whole units, e.g. 42.7 x 15.2 becomes 42 x 15.
            sz.Width = (float)Math.Floor((double)sz.Width);
            sz.Height = (float)Math.Floor((double)sz.Height);

            // recalc layout and clipping rect
            if (this.Layout != null)
            {
                this.Layout.Prepare(device);
                System.Drawing.SizeF layoutMinSize = this.Layout.MinSize;
                // The layout can only enlarge the size, one axis at a time: content 42 x 15 with a
                // layout minimum of 30 x 20 gives 42 x 20.
                sz.Width = Math.Max(sz.Width, layoutMinSize.Width);
                sz.Height = Math.Max(sz.Height, layoutMinSize.Height);
            }
            if (CompositeBorder != null)
            {
                // RecalcBoundRect with false works opposite to the call in SetBoundRect, turning
                // the content size into an outer size that includes the border.
                RectangleF rcTemp = new RectangleF(new PointF(0, 0), sz);
                CompositeBorder.RecalcBoundRect(ref rcTemp, false);
                sz = rcTemp.Size;
            }

            _MinSize = sz;
        }//Prepare

        protected virtual SizeF calcInternalSize(Device device)
        {
            // The base region reports a fixed 10 x 10 content size; Title overrides this with the
            // measured text.
            return new SizeF(10, 10);
        }

        #region IElastic Members

        public virtual float VerticalElasticity
        {
            get
            {
                // A region without a layout does not stretch in either direction.
                if (this.Layout == null)
                    return 0.0f;
                return Layout.VerticalElasticity;
            }
        }
        public virtual float HorizontalElasticity
        {
            get
            {
                if (this.Layout == null)
                    return 0.0f;
                return Layout.HorizontalElasticity;
            }
        }

        #endregion

        #endregion

        public Region()
            : base()
        {
        }


        #region CustomizableBorderDrawer Members

        IDrawBorderHandler customBorderDrawer;
        Chart.Core.Objects.CustomBorder customBorder;

        public IDrawBorderHandler CustomBorderDrawer
        {
            get
            {
                return customBorderDrawer;
            }
            set
            {
                // The CustomBorder wrapper is rebuilt on every assignment; assigning null drops it
                // so CompositeBorder falls back to Border.
                customBorderDrawer = value;
                if (customBorderDrawer != null)
                {
                    customBorder = new Chart.Core.Objects.CustomBorder(customBorderDrawer);
                }
                else
                {
                    customBorder = null;
                }
            }
        }

        #endregion


    }

    //extends this class in order to avoid boilerplate unnecessary defining of vertical and horizontal elasticities
    class SimpleElasticRegion : Region
    {
        private float verticalElasticity;
        private float horizontalElasticity;

        /// <summary>
        /// The default elasticity is 1 in both directions.
        /// </summary>
        public SimpleElasticRegion() : this(1) { }
        public SimpleElasticRegion(float elasticity)
        {
            this.verticalElasticity = this.horizontalElasticity = elasticity;
        }

        public override float VerticalElasticity { get { return verticalElasticity; } }
        public override float HorizontalElasticity { get { return horizontalElasticity; } }

        /// <summary>
        /// Overrides the getter rather than _MinSize, so an empty size is reported whatever Prepare
        /// computed.
        /// </summary>
        public override SizeF MinSize { get { return SizeF.Empty; }  }
    }

}
