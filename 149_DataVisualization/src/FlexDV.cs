/*
 * Hosts a chart by turning a DVOption into a _DvView, then driving that view's layout, drawing and
 * hit testing through a wrapped render engine. The static constructor runs the core, Financial and
 * Map plugin registries once, before any instance exists. Layout and Render work the same way:
 * each opens a render pass, sets the viewport to the stored size, hands the whole area to the view
 * and closes the pass. HitTest turns a point inside the view into a touch-down event for the view
 * to resolve.
 */
using DataVisualization.core;
using DataVisualization.models;
using DataVisualization.options;
using DataVisualization.RenderEngine;
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization
{
    public class FlexDV
    {
        private DVOption _option;
        private IRender _render;
        private SizeF _size;
        private _DvView _dv;

        /// <summary>
        /// Runs once, before the first instance is created or the class is first used, so all three
        /// registries have run before any _DvView is built from options.
        /// </summary>
        static FlexDV()
        {
            plugins.Registry.registry();
            Financial.plugins.Registry.registry();
            Map.plugins.Registry.registry();
        }

        public FlexDV(IRenderEngine renderEngine, DVOption option, SizeF size)
        {
            // The engine is wrapped once here, and Layout and Render share this single _Render
            // instance.
            _render = new _Render(renderEngine);
            _option = option;
            _size = size;
            // initialize must run after the fields are set, because it passes this instance to the
            // new view.
            initialize(option);
        }

        private IRender Renderer
        {
            get { return _render; }
        }

        internal _DvView DvView
        {
            get { return _dv; }
        }

        public DVOption Option
        {
            get { return _option; }
        }

        public SizeF Size
        {
            get { return _size; }
        }

        /// <summary>
        /// Returns the same object as DvView, typed as the public model interface.
        /// </summary>
        public IDvModel DvModel
        {
            get { return _dv; }
        }

        /// <summary>
        /// A null option still produces a view, built from a default config and default data with
        /// no plots or transforms. Otherwise the single optional transform becomes a list with zero
        /// or one entry.
        /// </summary>
        private void initialize(DVOption option)
        {
            if (option != null)
            {
                var transforms = new List<_BinTransformOption>();
                if (option.transform != null)
                {
                    transforms.Add(option.transform);
                }
                _dv = new _DvView(this, option.config, option.data, option.plots, transforms);
            }
            else
            {
                _dv = new _DvView(this, new _ConfigOption(), new _DataOption(), null, null);
            }
        }

        public virtual void Layout()
        {
            Renderer.beginRender();
            Renderer.setViewportSize(Size.Width, Size.Height);
            if (DvView != null)
            {
                // Layout always covers the whole control, from (0, 0) to the stored width and
                // height.
                DvView._layout(Renderer, new RectangleF(0, 0, Size.Width, Size.Height));
            }
            Renderer.endRender();
        }

        public virtual void Render()
        {
            Renderer.beginRender();
            Renderer.setViewportSize(Size.Width, Size.Height);
            if (DvView != null)
            {
                DvView._render(new _RenderContext(Renderer));
            }
            Renderer.endRender();
        }

        public HitTestEventArgs HitTest(PointF pt)
        {
            // A point outside the view's rectangle returns null without asking the view. A point
            // inside is passed on as an ACTION_DOWN event at the same coordinates.
            if (DvView != null && DvView._rectangle().Contains(pt))
            {
                return DvView.onHitted(new MotionEvent(MotionEvent.ACTION_DOWN, pt.X, pt.Y));
            }
            return null;
        }
    }
}
